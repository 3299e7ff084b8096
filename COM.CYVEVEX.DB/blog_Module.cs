/*
 * Supplies the blog's front page and side panels with read-only queries: modules, posts in a date
 * range for the calendar, the single settings row, monthly archive counts, categories, the newest
 * comments and visible links. Each method returns the dataView result of one SQL string, with any
 * caller values escaped through SqlSafe.
 */
using System.Data;
using System.Data.OleDb;
using System.Web;
using CN.RALLANIX.DB;
namespace COM.CYVEVEX.DB
{
	/// <summary>
	/// 博客模块及前台数据访问
	/// </summary>
	public class blog_module:DataAccess
	{
		/*===========blog_module===========*/
		/// <summary>
		/// 显示模块列表
		/// </summary>
		public DataView module_Select() 
		{    
			return dataView("SELECT * FROM blog_module ORDER BY type DESC, SortID");
		} 
		/// <summary>
		/// 找单个的模块
		/// </summary>
		public DataView module_Select(string id) 
		{     
			// A non-numeric id becomes 0 through SqlSafe.Number.
			return dataView("SELECT * FROM blog_module  where id=" + SqlSafe.Number(id) + "");    
		} 

		public DataView Content_Side_Calendar(string S_Date,string E_Date) 
		{     
			// The #...# parts are Jet/Access date literals. Both bounds are exclusive, so a post
			// stamped exactly at midnight of S_Date or at 23:59:59 of E_Date is left out; drafts
			// are excluded.
			return dataView("SELECT log_id,log_title,log_PostTime,log_IsShow FROM blog_Content where log_PostTime > #" + SqlSafe.DateText(S_Date) + " 00:00:00# And log_PostTime < #" + SqlSafe.DateText(E_Date) + " 23:59:59# and log_IsDraft=0  ORDER BY log_PostTime");    
		}

		public DataView blog_Info() 
		{  
			// 返回数据
			string strsql="select top 1 blog_Name,blog_URL,blog_PerPage,blog_LogNums,blog_CommNums,blog_MemNums,";
			strsql+="blog_VisitNums,blog_BookPage,blog_MessageNums,blog_commPage,blog_affiche,";
			strsql+="blog_about,blog_colPage,blog_colNums,blog_tbNums,blog_showtotal,";
			strsql+="blog_FilterName,blog_FilterIP,blog_commTimerout,blog_commUBB,blog_commImg,";
			strsql+="blog_postFile,blog_postCalendar,blog_DefaultSkin,blog_SkinName,blog_SplitType,";
			strsql+="blog_introChar,blog_introLine,blog_validate,blog_Title,blog_ImgLink,";
			strsql+="blog_commLength,blog_downLocal,blog_DisMod,blog_Disregister,blog_master,blog_email,blog_CountNum,";
			strsql+="blog_wapNum,blog_wapImg,blog_wapHTML,blog_wapLogin,blog_wapComment,blog_wap,blog_wapURL,blog_tbKey";
			strsql+=" from blog_Info"; 
			//SQL语句
			return dataView(strsql);
		} 

		public DataView Content_archive() 
		{     
			// Returns one row per year and month that has non-draft posts, with that month's post
			// count, newest month first.
			return dataView("SELECT COUNT(log_ID) AS [count], YEAR(log_PostTime) AS PostYear,MONTH(log_PostTime) AS PostMonth FROM blog_Content WHERE (log_IsDraft = 0) GROUP BY YEAR(log_PostTime), MONTH(log_PostTime) ORDER BY YEAR(log_PostTime) DESC, MONTH(log_PostTime) DESC");    
		} 

		public DataView Category_CategoryList() 
		{     
			return dataView("SELECT cate_ID,cate_Name,cate_Order,cate_Intro,cate_OutLink,cate_URL,cate_icon,cate_count,cate_Lock,cate_local,cate_Secret FROM blog_Category ORDER BY cate_Order ASC");    
		} 

		public DataView Comment_New() 
		{  
			// 返回数据
			string strsql="SELECT top 10 comm_ID,blog_ID,comm_Author,comm_Content,comm_PostTime";
			// The implicit joins keep only comments on posts with log_IsShow=1 in categories with
			// cate_Secret=0, newest first.
			strsql+=" FROM blog_Comment as C,blog_Content as T,blog_Category as A where C.blog_ID=T.log_ID and T.log_IsShow=1 and T.log_CateID=A.cate_ID and A.cate_Secret=0 order by C.comm_PostTime Desc";
			//SQL语句
			return dataView(strsql);
		} 

		public DataView log_BlogLinks() 
		{     
			// Reads the blog_Links table, not the T_Links table that the blog_Links class edits.
			return dataView("SELECT link_Name,link_URL,link_Image FROM blog_Links WHERE link_IsShow=1 ORDER BY link_Order ASC");    
		}
	}
}
