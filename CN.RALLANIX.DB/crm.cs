/*
 * Stores documents in the crm table, each with a title, a keyword, content and a type id. Add,
 * update and delete each run one parameterized statement in a transaction, and the single-record
 * read uses a parameter. GWContent_List builds a paged query as text from the caller's filter and
 * order strings.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using COM.CYVEVEX.GeneralEventLog;
using CN.RALLANIX.DB;
using COM.CYVEVEX.COMP;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// crm 的摘要说明
    /// </summary>
    public class crm:DataAccess 
	{


        	 #region 公文管理

        #region 添加公文   GWContent_INSERT(ctitle,ckey,content,typeid)
        /// <summary>
        /// 添加公文
        /// </summary>
        public void GWContent_INSERT(string ctitle,string ckey,string content,string typeid)
        {
            string strSQL = "INSERT INTO crm ";
                 strSQL+="(ctitle,ckey,content,typeid) VALUES (";
                 strSQL+="@ctitle,@ckey,@content,@typeid )";
            this.ExecuteSqlWithTransaction(strSQL, sqlParam("@ctitle", ctitle), sqlParam("@ckey", ckey), sqlParam("@content", content), sqlParam("@typeid", typeid));
        }
        #endregion 

        #region 能过ID获取公文记录 getCrmbyID(id)
        /// <summary>
        /// 能过ID获取公文记录
        /// </summary>
        public DataView getCrmbyID(string id)
        {
            // Returns every column of the matching row; an unknown id gives an empty view.
            return this.dataView("select * from crm where id=@id", sqlParam("@id", id));
        }
        #endregion 

        
        #region 删除公文 GWDelete(id) 
        /// <summary>
        /// 删除公文
        /// </summary>
        public void GWDelete(string id)
        {
            // T-SQL accepts DELETE without FROM, so this removes the row with that id.
            this.ExecuteSqlWithTransaction("delete crm where id=@id", sqlParam("@id", id));
        }
        #endregion 


        #region 修改公文  GWContent_Update()
        /// <summary>
        /// 修改公文
        /// </summary>
        public void GWContent_Update(string ctitle, string ckey, string content, string typeid,string cid)
        {
            // Parameter @cid carries the id of the row to change; all four columns are
            // overwritten, with null arguments stored as empty strings.
            string strSQL = "Update crm set ctitle=@ctitle";
            strSQL += ",ckey=@ckey,content=@content,typeid=@typeid where id=@cid";
            this.ExecuteSqlWithTransaction(strSQL, sqlParam("@ctitle", ctitle), sqlParam("@ckey", ckey), sqlParam("@content", content), sqlParam("@typeid", typeid), sqlParam("@cid", cid));
        }
        #endregion 

        #region 公文内容列表
        /// <summary>
        /// 公文内容列表
        /// </summary>
        /// <param name="SearchCondition">查询附加条件</param>
        /// <param name="OrderList">排序字段</param>
        /// <param name="PageSize">每页显示数</param>
        /// <param name="PageIndex">页码</param>
        /// <returns></returns>
        public DataView GWContent_List(string SearchCondition, string OrderList, string PageSize, string PageIndex)
        {
            // Same paging scheme as weizhang.GetWZ_List: PageSize "20" and PageIndex "2" skip the
            // first (2 - 1) * 20 = 20 ids, so TOP 20 returns rows 21 to 40.
            int shang = (Convert.ToInt32(PageIndex) - 1) * Convert.ToInt32(PageSize);
            string sql = "Select top " + Convert.ToInt32(PageSize) + " * From crm where 1=1 ";
            if (SearchCondition != "") { sql += " and " + SearchCondition; }
            // The subquery must use the same filter and order as the outer query, or the skipped
            // ids would not be the earlier pages; SearchCondition and OrderList are pasted in as
            // SQL text.
            if (Convert.ToInt32(PageIndex) > 1) { sql += " and id not in (select top " + shang + " id from crm where 1=1" + (SearchCondition != "" ? " and " + SearchCondition : "") + (OrderList != "" ? " order by " + OrderList : "") + ")"; }          
            if (OrderList != "") { sql += " order by " + OrderList; }
            return this.dataView(sql);
        }

        #endregion

        #endregion

		
    }
}
