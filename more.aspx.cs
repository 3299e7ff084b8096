/*
 * Gathers the non-empty values from the shared zhuangtai instance on each page load and joins them
 * into the public s_title field.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COM.CYVEVEX.COMP;
using System.Text;
public partial class more : System.Web.UI.Page
{
    public string s_title = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        GetZhuangtai();
    }

    private void GetZhuangtai()
    {
        zhuangtai zhuang = zhuangtai.getInstance();
        StringBuilder sb = new StringBuilder();



        // Indices 0 to 98 are probed, and an empty string marks a slot to skip.
        for (int i = 0; i < 99; i++)
        {
            if (zhuang.Dataout(i) != "")
            {
                // Three non-breaking spaces follow each value, so a gap also trails the last one.
                sb.Append(zhuang.Dataout(i) + "&nbsp;&nbsp;&nbsp;");

            }
        }

        s_title = sb.ToString();
    }
}
