/*
 * Reads and edits the T_Links table of site links, serving both a full admin list and a
 * visible-only list. Each statement is built as SQL text with SqlSafe-escaped values, and every
 * write goes through ExecuteSqlWithTransaction.
 */
using System.Data;
using System.Data.OleDb;
using System.Web;
using CN.RALLANIX.DB;
namespace COM.CYVEVEX.DB
{
	/// <summary>
	/// 系统链接管理
	/// </summary>
	public class blog_Links:DataAccess
	{
		/// <summary>
		/// 显示链接列表
		/// </summary>
		public DataView Links_List() 
		{  
			// Main links come first (link_IsMain descending), then links sort by link_Order;
			// hidden links are included.
			return dataView("SELECT link_ID,link_Name,link_URL,link_Image,link_Order,Link_IsShow,link_IsMain FROM T_Links order by link_IsMain DESC, link_Order");  
		}
		/// <summary>
		/// 查找链接类型列表
		/// </summary>
		public DataView Links_Select() 
		{  
			// Uses the same ordering but keeps only rows with Link_IsShow=1, and leaves that
			// column out of the result.
			return dataView("SELECT link_ID,link_Name,link_URL,link_Image,link_Order,link_IsMain FROM T_Links where Link_IsShow=1 order by link_IsMain DESC, link_Order");  
		}
		/// <summary>
		/// 插入链接
		/// </summary>
		/// <param name="link_Name">类型名称</param>
		/// <param name="link_URL">类型登陆链接</param>
		/// <param name="link_Image">类型图片地址</param>
		/// <param name="link_Order">顺序号字段</param>
		public void Links_INSERT(string link_Name, string link_URL, string link_Image, string link_Order) 
		{             
			// Link_IsShow and link_IsMain are not set here, so new rows take the table's defaults
			// for them.
			string strsql="INSERT INTO T_Links (link_Name, link_URL, link_Image, link_Order)";         
			strsql=strsql+" VALUES ('"+SqlSafe.Quote(link_Name)+"','"+SqlSafe.Quote(link_URL)+"','"+SqlSafe.Quote(link_Image)+"','"+SqlSafe.Quote(link_Order)+"')";
			ExecuteSqlWithTransaction(strsql); 
		} 
		/// <summary>
		/// 删除链接
		/// </summary>
		public void Links_DELETE(string link_ID) 
		{            
			// A non-numeric link_ID becomes 0 through SqlSafe.Number.
			string strsql="DELETE FROM T_Links where link_ID="+SqlSafe.Number(link_ID)+"";
			ExecuteSqlWithTransaction(strsql); 
		}
		/// <summary>
		/// 更新链接
		/// </summary>
		/// <param name="link_ID">ID字段</param>
		/// <param name="link_Name">类型名称</param>
		/// <param name="link_URL">类型登陆链接</param>
		/// <param name="link_Image">类型图片地址</param>
		/// <param name="link_Order">顺序号字段</param>
		public void Links_UPDATE(string link_ID,string link_Name, string link_URL, string link_Image, string link_Order, string link_IsShow, string link_IsMain) 
		{            
			// Overwrites all six editable columns at once. Every value, including the order and
			// both flags, is written as a quoted string literal.
			string strsql="UPDATE T_Links SET link_Name = '"+SqlSafe.Quote(link_Name)+"', link_URL = '"+SqlSafe.Quote(link_URL)+"', link_Image = '"+SqlSafe.Quote(link_Image)+"', link_Order = '"+SqlSafe.Quote(link_Order)+"',link_IsShow='"+SqlSafe.Quote(link_IsShow)+"', link_IsMain = '"+SqlSafe.Quote(link_IsMain)+"'  where link_ID="+SqlSafe.Number(link_ID)+"";
			ExecuteSqlWithTransaction(strsql); 
		}
	}
}
