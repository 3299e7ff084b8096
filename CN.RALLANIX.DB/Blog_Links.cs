/*
 * Reads and writes the rows of T_Links through the DataAccess helpers. The two readers return
 * DataViews sorted by link_IsMain descending and then link_Order, one over every row and one over
 * shown rows only. The insert, delete and update each run one parameterized statement inside its
 * own transaction, with every value passed as text through sqlParam, so a null argument becomes an
 * empty string.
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

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// blog_Links 的摘要说明
    /// </summary>
    public class blog_Links:DataAccess 
	{
        
        #region 取得链接列表
        /// <summary>
        /// 取得链接列表
        /// </summary>
        public DataView Links_List()
        {
            // Rows with a higher link_IsMain come first and ties are ordered by link_Order
            // ascending; on a query error dataView logs it and this returns an empty view.
            string strSQL = "SELECT link_ID,link_Name,link_URL,link_Image,link_Order,Link_IsShow,link_IsMain FROM T_Links order by link_IsMain DESC, link_Order";
            return this.dataView(strSQL);
        }
        #endregion 

        #region 取得显示链接

        /// <summary>
        /// 取得显示链接
        /// </summary>
        public DataView Links_Select()
        {
            // Same ordering as Links_List but limited to rows with Link_IsShow=1, and the
            // Link_IsShow column itself is left out of the result.
            string strSQL = "SELECT link_ID,link_Name,link_URL,link_Image,link_Order,link_IsMain FROM T_Links where Link_IsShow=1 order by link_IsMain DESC, link_Order";
            return this.dataView(strSQL);
        }
        #endregion 

        #region 增加连接 Links_INSERT
        /// <summary>
        /// 增加连接
        /// </summary>
        public void Links_INSERT(String link_Name, String link_URL, String link_Image, string link_Order)
        {
            // Only four columns are listed, so the insert supplies no value for link_IsShow or
            // link_IsMain.
            string strSQL = "INSERT INTO T_Links (link_Name, link_URL, link_Image, link_Order) VALUES (";
                   strSQL += "@link_Name,@link_URL,@link_Image,@link_Order)";
            this.ExecuteSqlWithTransaction(strSQL, sqlParam("@link_Name", link_Name), sqlParam("@link_URL", link_URL), sqlParam("@link_Image", link_Image), sqlParam("@link_Order", link_Order));
        }
        #endregion 

        #region 删除链接 Links_DELETE
        /// <summary>
        /// 删除链接
        /// </summary>
        public void Links_DELETE(String link_ID)
        {
            // link_ID is sent as a string parameter built by sqlParam.
            this.ExecuteSqlWithTransaction("DELETE FROM T_Links where link_ID=@link_ID", sqlParam("@link_ID", link_ID));
        }
        #endregion

        #region 修改链接 Links_UPDATE
        /// <summary>
        /// 修改链接
        /// </summary>
        public void Links_UPDATE(String link_ID, string link_Name, String link_URL, String link_Image, string link_Order, string link_IsShow, string link_IsMain)
        {
            string strSQL = "UPDATE T_Links SET link_Name = @link_Name";
                   strSQL += ", link_URL = @link_URL, link_Image = @link_Image";
                   strSQL += ", link_Order = @link_Order,link_IsShow=@link_IsShow";
                   // Every editable column is overwritten, so callers must pass the current value
                   // of any field they do not mean to change; a null argument is stored as an
                   // empty string.
                   strSQL += ", link_IsMain = @link_IsMain  where link_ID=@link_ID";      
            this.ExecuteSqlWithTransaction(strSQL, sqlParam("@link_Name", link_Name), sqlParam("@link_URL", link_URL), sqlParam("@link_Image", link_Image), sqlParam("@link_Order", link_Order), sqlParam("@link_IsShow", link_IsShow), sqlParam("@link_IsMain", link_IsMain), sqlParam("@link_ID", link_ID));
        }
        #endregion 

		
    }
}
