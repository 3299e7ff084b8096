/*
 * Gates an admin area: users without the admin flag are sent away, others see a password panel
 * until a key exists, and then they go to the welcome page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using COM.CYVEVEX.DB;
using COM.CYVEVEX.COMP;

public partial class control : System.Web.UI.Page
{
    COM.CYVEVEX.DB.Users users = new Users();
    protected void Page_Load(object sender, EventArgs e)
    {
        //验证权限
        if (UsersInfo.GetUserCode.Substring(10, 1) != "1")
        {
            Jscript.AlertAndRedirect("您不是管理员，不可以使用本功能!", "default.aspx");
            // Ends the handler so the key check below does not also issue a redirect.
            return;
        }
        //检查登陆，提示显示登陆界面
        if (UsersInfo.GetmemhashKey == null || UsersInfo.GetmemhashKey == "")
        {
            Control.Visible = true;
        }
        else
        {
            Jscript.JavaScriptLocationHref("admin/welCome.aspx");
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        users.VldAminLogin(UsersInfo.GetUserName, this.adpass.Text);
        // Reloads the same URL so that Page_Load runs its key check again.
        Jscript.JavaScriptLocationHref(this.Request.Url.ToString());
    }
}
