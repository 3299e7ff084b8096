/*
 * Reads the site's settings and its sidebar lists as DataViews through the inherited dataView
 * helper. Each method runs one fixed query with no parameters and no shared state, and
 * UPApplication does nothing.
 */
using System.Data;
using System.Data.OleDb;
using System.Web;
using COM.CYVEVEX.COMP;
using CN.RALLANIX.DB;
namespace COM.CYVEVEX.DB
{
	/// <summary>
	/// webinfo 的摘要说明。
	/// </summary>
	public class WebInfo :DataAccess
	{
		public WebInfo()
		{
		}

		#region BlogInfo
		/// <summary>
		/// Only one Web_Info row is read, so if the table holds several, the database decides which
		/// one is returned.
		/// </summary>
		public DataView blog_Info() 
		{  
			// 返回数据
			string strsql="select top 1 Web_Name,Web_Url,Web_Title,";
			strsql+="Web_logo,Web_KeyWords,Web_Desc,Web_email,Web_BA";
			strsql+=" from Web_Info"; 
			//SQL语句
			return dataView(strsql);
		}

		#region 网站数据修改
		public void UPApplication()
		{

		}
		#endregion 

		#region 模块
		public DataView Category_CategoryList() 
		{     
			return dataView("SELECT cate_ID,cate_Name,cate_Order,cate_Intro,cate_OutLink,cate_URL,cate_icon,cate_count,cate_Lock,cate_local,cate_Secret FROM blog_Category ORDER BY cate_Order ASC");    
		} 

		public DataView Comment_New() 
		{  
			// 返回数据
			string strsql="SELECT top 10 comm_ID,blog_ID,comm_Author,comm_Content,comm_PostTime";
			// Keeps comments only on posts with log_IsShow=1 in categories whose cate_Secret=0,
			// newest first and at most ten.
			strsql+=" FROM blog_Comment as C,blog_Content as T,blog_Category as A where C.blog_ID=T.log_ID and T.log_IsShow=1 and T.log_CateID=A.cate_ID and A.cate_Secret=0 order by C.comm_PostTime Desc";
			//SQL语句
			return dataView(strsql);
		} 

		public DataView log_BlogLinks() 
		{     
			return dataView("SELECT link_Name,link_URL,link_Image FROM blog_Links WHERE link_IsShow=1 ORDER BY link_Order ASC");    
		}
		#endregion
		#endregion
	}
}
