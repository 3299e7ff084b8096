/*
 * Lets an administrator set a new password: both trimmed entries must match, then "admin" and the
 * new value are passed to Users.UP_blog_Member.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using COM.CYVEVEX.DB;
public class admin_modipwd : System.Web.UI.Page
{
    protected TextBox txtpwd;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected TextBox txtpwd1;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected Label Label1;
    protected Button Button1;

    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // 两个密码框必填：客户端没有校验时也不改成空密码
        if (!Page.IsValid)
        {
            return;
        }
        string pwd = txtpwd.Text.Trim();
        string pwd1 = txtpwd1.Text.Trim();

        // Ordinal, case-sensitive comparison after trimming, so "Abc " matches "Abc" but "abc"
        // does not.
        if (!pwd.Equals(pwd1))
        {
            Label1.Text = "两次输入密码不一致";
            return;
        }

        Users users = new Users();
        // Reached only after validation and the match check, so pwd1 is non-blank here.
        users.UP_blog_Member("admin",pwd1,"","","","","");

        // Shown only if the call above returns without throwing.
        Label1.Text = "密码修改成功";
    }
}
