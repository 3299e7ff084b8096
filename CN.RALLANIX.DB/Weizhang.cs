/*
 * Data access for the weizhang table, whose rows pair a province name and a city name with a URL,
 * plus a lookup of province names in t_provice. getWeiZhangInfo turns a province id into its name
 * and lists the matching rows, and GetWZ_List builds a paged query as text. The writers run single
 * parameterized statements in transactions, and insert and update first give the URL a scheme
 * prefix through addHttp.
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
    /// weizhang 的摘要说明
    /// </summary>
    public class weizhang:DataAccess 
	{
        #region 取当前位置信息
        /// <summary>
        /// 取当前位置信息
        /// </summary>
        public DataView getWeiZhangInfo(string provid, out string provname)
        {
            string strsql = "select provicename from t_provice where id=@provid ";
            // ExecuteScalar returns null when no province has that id, and the branch below turns
            // that into an empty name.
            object obj = this.ExecuteScalar(strsql, sqlParam("@provid", provid));
            if (obj == null)
            {
                provname = "";
            }
            else
            {
                provname = obj.ToString();
            }
            // The second query filters on the name just found, so an unknown id lists the rows
            // whose provname is the empty string.
            strsql = "select wzurl,cityname  from weizhang where provname=@provname";
            return this.dataView(strsql, sqlParam("@provname", provname));
        }
        #endregion
        #region 违章列表
        /// <summary>
        /// 列表
        /// </summary>
        /// <param name="SearchCondition">查询附加条件</param>
        /// <param name="OrderList">排序字段</param>
        /// <param name="PageSize">每页显示数</param>
        /// <param name="PageIndex">页码</param>
        /// <returns></returns>
        public DataView GetWZ_List(string SearchCondition, string OrderList, string PageSize, string PageIndex)
        {
          
            // Number of rows to skip: PageSize "10" and PageIndex "3" give (3 - 1) * 10 = 20.
            // Non-numeric text makes Convert.ToInt32 throw FormatException here, outside any
            // catch.
            int shang = (Convert.ToInt32(PageIndex) - 1) * Convert.ToInt32(PageSize);
            // The where 1=1 lets each optional condition start with " and "; SearchCondition and
            // OrderList are inserted as raw SQL text, so they must be SQL fragments written for
            // this table.
            string sql = "Select top " + Convert.ToInt32(PageSize) + " * From weizhang where 1=1 ";
            if (SearchCondition != "") { sql += " and " + SearchCondition; }
            // For pages after the first, the subquery repeats the filter and order and takes the
            // first shang ids, which the outer query excludes; with the example above the outer
            // TOP 10 then returns rows 21 to 30.
            if (Convert.ToInt32(PageIndex) > 1) { sql += " and id not in (select top " + shang + " id from weizhang where 1=1" + (SearchCondition != "" ? " and " + SearchCondition : "") + (OrderList != "" ? " order by " + OrderList : "") + ")"; }
            if (OrderList != "") { sql += " order by " + OrderList; }
            return this.dataView(sql);
        }
        #endregion

        #region 删除违章信息  | weizhang_Del(id)
        /// <summary>
        /// 删除违章信息
        /// </summary>
        public void weizhang_Del(string id)
        {
            this.ExecuteSqlWithTransaction("Delete from weizhang where id=@id ", sqlParam("@id", id));
        }
        #endregion

        #region 修改违章地址  | weizhang_Update
        /// <summary>
        /// 修改违章地址
        /// </summary>
        public void weizhang_Update(string provname, string wzurl, string cityname, string gw_id)
        {
            // The URL gets its scheme prefix before it is stored.
            wzurl = this.addHttp(wzurl);
            string strSQL = "Update weizhang set provname=@provname";
            strSQL += ",wzurl=@wzurl,cityname=@cityname  where id=@id";
            this.ExecuteSqlWithTransaction(strSQL, sqlParam("@provname", provname), sqlParam("@wzurl", wzurl), sqlParam("@cityname", cityname), sqlParam("@id", gw_id));
        }
        #endregion

        #region 增加违章地址
        /// <summary>
        /// 增加违章地址
        /// </summary>
        public void weizhang_INSERT(string provname, string wzurl, string cityname)
        {
            wzurl = this.addHttp(wzurl);
            string strSQL = "INSERT INTO weizhang ";
            strSQL += "(provname,wzurl,cityname) VALUES (";
            strSQL += "@provname,@wzurl,@cityname)";
            this.ExecuteSqlWithTransaction(strSQL, sqlParam("@provname", provname), sqlParam("@wzurl", wzurl), sqlParam("@cityname", cityname));
        }
        #endregion 

        /// <summary>
        /// 添加http://
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private string addHttp(string url)
        {
            if (!url.StartsWith("http://") && !url.StartsWith("https://")) { url = "http://" + url; }
            return url;
        }


		
    }
}
