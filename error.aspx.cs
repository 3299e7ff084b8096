/*
 * Shows the message from QueryString.GetErrMsg in Label1, or a fixed fallback message when it is
 * null.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COM.CYVEVEX.COMP;

public class error : System.Web.UI.Page
{
    protected Label Label1;

    protected void Page_Load(object sender, EventArgs e)
    {
        string strMessage = QueryString.GetErrMsg;
        if ( strMessage == null )
        {
            strMessage = "网络忙，请稍候重试。";
        }
        // HtmlEncode makes markup characters in the message display as literal text rather than
        // being parsed as HTML.
        Label1.Text = HttpUtility.HtmlEncode(strMessage);
    }
}
