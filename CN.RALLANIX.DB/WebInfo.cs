/*
 * Read-only queries for site pages: one settings row from Web_Info, the category list in
 * cate_Order, the newest visible comments, and shown links in link_Order.
 */
using System.Data;
using System.Web;
using COM.CYVEVEX.COMP;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// WebInfo 网站信息。
    /// </summary>
    public class WebInfo : DataAccess
    {
        public DataView blog_Info()
        {
            // top 1 limits the result to a single settings row.
            string blogSql = "select top 1 Web_Name,Web_Url,Web_Title,";
            blogSql += "Web_logo,Web_KeyWords,Web_Desc,Web_email,Web_BA";
            blogSql += " from Web_Info";
            return dataView(blogSql);
        }



        public void UPApplication()
        {          
        }
        // 栏目列表
        public DataView Category_CategoryList()
        {
            return dataView("SELECT cate_ID,cate_Name,cate_Order,cate_Intro,cate_OutLink,cate_URL,cate_icon,cate_count,cate_Lock,cate_local,cate_Secret FROM blog_Category ORDER BY cate_Order ASC");
        }

        // 最新留言
        public DataView Comment_New()
        {
            // A comment counts only when its post has log_IsShow=1 and the post's category has
            // cate_Secret=0; the ten newest by comm_PostTime are kept.
            string sql = "SELECT top 10 comm_ID,blog_ID,comm_Author,comm_Content,comm_PostTime";
            sql += " FROM blog_Comment as C,blog_Content as T,blog_Category as A where C.blog_ID=T.log_ID and T.log_IsShow=1 and T.log_CateID=A.cate_ID and A.cate_Secret=0 order by C.comm_PostTime Desc";
            return dataView(sql);
        }
        // 友情链接
        public DataView log_BlogLinks()
        {
            return dataView("SELECT link_Name,link_URL,link_Image FROM blog_Links WHERE link_IsShow=1 ORDER BY link_Order ASC");
        }
    }
}
