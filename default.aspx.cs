/*
 * Builds two HTML fragments into public string fields on each load. s_title joins the non-empty
 * status entries of a shared zhuangtai instance. s_cookie turns the "zz", "cz" and "cc" cookies
 * into links to recently viewed queries.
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

public partial class _Default : System.Web.UI.Page
{
    /// <summary>
    /// Entries are separated by three non-breaking spaces; it stays empty when every entry is
    /// empty.
    /// </summary>
    public string s_title = string.Empty;
    public string s_cookie = string.Empty;
   
    protected void Page_Load(object sender, EventArgs e)
    {
        GetZhuangtai();
        getAllCookie();
    }
    //实时状态
    private void GetZhuangtai()
    {
        zhuangtai zt = zhuangtai.getInstance();
        StringBuilder sb = new StringBuilder();
        // Reads indices 0 through 8, calling Dataout twice for each non-empty entry.
        for (int i = 0; i < 9; i++)
        {
            if (zt.Dataout(i) != "")
            {
                sb.Append(zt.Dataout(i) + "&nbsp;&nbsp;&nbsp;");
            }
        }
        s_title = sb.ToString();     
    }
    //读cookie
    private string ReadCook(string cookname)
    {
        if (System.Web.HttpContext.Current.Request.Cookies[cookname] != null)
        {
            // URL-decoded so that encoded separators and characters are restored before splitting.
            return System.Web.HttpUtility.UrlDecode(Request.Cookies[cookname].Value);
        }
        return null;
    }
    private void getAllCookie()
    {
        StringBuilder cook = new StringBuilder();
        string cs = ReadCook("zz");
        if (cs!=null)
        {
            // A value such as "A-B" gives origin A in s[0] and destination B in s[1].
            string[] s = cs.Split("-".ToCharArray());
            cook.Append("<a href='/liecheshikebiao.aspx?chufa=" + Server.UrlEncode(s[0]) + "&zhongdian=" + Server.UrlEncode(s[1]) + "&qyerytype=queryzhanzhan'>" + HttpUtility.HtmlEncode(cs) + "</a>");
        }
        cs = ReadCook("cz");
        if (cs != null)
        {
            string[] s = cs.Split("-".ToCharArray());
            cook.Append("&nbsp;&nbsp;<a href='/chezhan/" + HttpUtility.HtmlEncode(s[1]) + ".html'>" + HttpUtility.HtmlEncode(s[0]) + "站</a>");
        }
        cs = ReadCook("cc");
        if (cs != null)
        {
            cook.Append("&nbsp;&nbsp;<a href='/checi/" + HttpUtility.HtmlEncode(cs) + ".html'>" + HttpUtility.HtmlEncode(cs) + "次</a>");
        }
        // Any appended link exceeds one character, so the paragraph appears only when at least one
        // cookie exists.
        if (cook.Length > 1)
        {
            s_cookie = "<p class='f14 l150'>最近查询过:" + cook.ToString() + "</p>";
        }
    }
}
