/*
 * Read-only queries for a blog's pages: modules, posts within a date range for the calendar, site
 * settings, the monthly archive, categories, the ten newest visible comments and the shown links.
 * Each method returns the DataView from DataAccess.dataView, which is empty after a logged query
 * failure.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// blog_module 的摘要说明
    /// </summary>
    public class blog_module:DataAccess 
	{


        #region 模块管理
        /// <summary>
        /// 取得模块信息
        /// </summary>
        public DataView module_Select()
        {
            // Rows are ordered by type descending, then by SortID ascending.
            return this.dataView("SELECT * FROM blog_module ORDER BY type DESC, SortID");
        }
        /// <summary>
        /// 根据ID取得模块信息
        /// </summary>
        public DataView module_Select(string id)
        {
            // Returns the rows whose id matches; the id is sent as a string parameter through
            // sqlParam.
            return this.dataView("SELECT * FROM blog_module  where id=@id", sqlParam("@id", id));
        }

        #endregion

        /// <summary>
        /// 取得日历中有记录的日期
        /// </summary>
        public DataView Content_Side_Calendar(string S_Date,string E_Date)
        {
            // The suffixes stretch the range from the start of S_Date to the last second of
            // E_Date, both bounds compared exclusively, and rows with log_IsDraft other than 0 are
            // left out; a null date leaves only the time text in its parameter.
            return this.dataView("SELECT log_id,log_title,log_PostTime,log_IsShow FROM blog_Content where log_PostTime > @S_Date And log_PostTime < @E_Date and log_IsDraft=0  ORDER BY log_PostTime", sqlParam("@S_Date", S_Date + " 00:00:00"), sqlParam("@E_Date", E_Date + " 23:59:59"));
        }

        /// <summary>
        /// 取得系统配置信息
        /// </summary>
        public DataView blog_Info()
        {
            // TOP 1 keeps the result to at most one settings row.
            string strSQL = "select top 1 blog_Name,blog_URL,blog_PerPage,blog_LogNums,blog_CommNums,blog_MemNums,";
                   strSQL += "blog_VisitNums,blog_BookPage,blog_MessageNums,blog_commPage,blog_affiche,";
                   strSQL += "blog_about,blog_colPage,blog_colNums,blog_tbNums,blog_showtotal,";
                   strSQL += "blog_FilterName,blog_FilterIP,blog_commTimerout,blog_commUBB,blog_commImg,";
                   strSQL += "blog_postFile,blog_postCalendar,blog_DefaultSkin,blog_SkinName,blog_SplitType,";
                   strSQL += "blog_introChar,blog_introLine,blog_validate,blog_Title,blog_ImgLink,";
                   strSQL += "blog_commLength,blog_downLocal,blog_DisMod,blog_Disregister,blog_master,blog_email,blog_CountNum,";
                   strSQL += "blog_wapNum,blog_wapImg,blog_wapHTML,blog_wapLogin,blog_wapComment,blog_wap,blog_wapURL,blog_tbKey";
                   strSQL += " from blog_Info";            
            return this.dataView(strSQL);
        }
        
        /// <summary>
        /// 取得文章归档
        /// </summary>
        public DataView Content_archive()
        {
            // Counts non-draft posts per calendar month, newest year and month first, with the
            // count in a column named count.
            return this.dataView("SELECT COUNT(log_ID) AS [count], YEAR(log_PostTime) AS PostYear,MONTH(log_PostTime) AS PostMonth FROM blog_Content WHERE (log_IsDraft = 0) GROUP BY YEAR(log_PostTime), MONTH(log_PostTime) ORDER BY YEAR(log_PostTime) DESC, MONTH(log_PostTime) DESC");
        }

      
       
        /// <summary>
        /// 取得栏目信息
        /// </summary>
        public DataView Category_CategoryList()
        {
            return this.dataView("SELECT cate_ID,cate_Name,cate_Order,cate_Intro,cate_OutLink,cate_URL,cate_icon,cate_count,cate_Lock,cate_local,cate_Secret FROM blog_Category ORDER BY cate_Order ASC");
        }

        
        /// <summary>
        /// 取得最新评论
        /// </summary>
        public DataView Comment_New()
        {
            string strSQL = "SELECT top 10 comm_ID,blog_ID,comm_Author,comm_Content,comm_PostTime";
                   // Joins each comment to its post and the post's category, keeping only comments
                   // on posts with log_IsShow=1 in categories with cate_Secret=0, newest first and
                   // at most 10.
                   strSQL += " FROM blog_Comment as C,blog_Content as T,blog_Category as A where C.blog_ID=T.log_ID and T.log_IsShow=1 and T.log_CateID=A.cate_ID and A.cate_Secret=0 order by C.comm_PostTime Desc";
            return this.dataView(strSQL);
        }

       

        /// <summary>
        /// 取得站点链接
        /// </summary>
        public DataView log_BlogLinks()
        {
            // Reads the blog_Links table, returning only name, URL and image for rows with
            // link_IsShow=1, in link_Order.
            return this.dataView("SELECT link_Name,link_URL,link_Image FROM blog_Links WHERE link_IsShow=1 ORDER BY link_Order ASC");
        }

		
    }
}
