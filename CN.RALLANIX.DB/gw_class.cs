/*
 * Maintains a tree of document classes in gw_class, where fuid holds the parent's class_id and 0
 * marks a top-level class. GWCLASS_List returns only top-level classes and GWAllCLASS_List returns
 * every class with its parent's name, while the writers run single parameterized statements in
 * transactions.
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
    /// gwclass 的摘要说明
    /// </summary>
    public class gw_class:DataAccess 
	{
        #region 公文分类Dataview

        #region 公文分类列表 | GWCLASS_List
        /// <summary>
        /// 公文分类列表
        /// </summary>
        public DataView GWCLASS_List()
        {
            // The fuid=0 filter selects top-level classes, ordered by classsort.
            return this.dataView("SELECT class_id,classname,classmemo,classsort FROM gw_class where fuid=0 order by classsort");
        }
        #endregion 

        #region 公文所有分类列表 | GWAllCLASS_List
        /// <summary>
        /// 公文所有分类列表
        /// </summary>
        public DataView GWAllCLASS_List()
        {
            // The self left join keeps classes with no matching parent, and isnull turns their
            // missing funame and any null classmemo into empty strings.
            return this.dataView("select a.class_id,a.classname,isnull(a.classmemo,'') as classmemo  , a.fuid, isnull(b.classname,'') as funame ,a.classsort from gw_class a left join gw_class b on a.fuid=b.class_id order by a.classsort");
        }
        #endregion 

        #region 删除公文分类 GWCLASS_DELETE
        /// <summary>
        /// 删除公文分类
        /// </summary>
        public void GWCLASS_DELETE(string gwclass_ID)
        {
            // Only the row with this class_id is deleted; rows whose fuid points to it stay, and
            // GWAllCLASS_List then shows them with an empty funame.
            this.ExecuteSqlWithTransaction("DELETE FROM gw_class where class_id=@class_id", sqlParam("@class_id", gwclass_ID));
        }
        #endregion 

        #region 修改公文分类 GWCLASS_UPDATE
        /// <summary>
        /// 修改公文分类
        /// </summary>
        public void GWCLASS_UPDATE(string gwclass_ID, string className, string classsort, string classmemo, string fuid)
        {
            string strSQL = "UPDATE gw_class SET className = @className";
                   strSQL += ",  classsort = @classsort ,classmemo=@classmemo,fuid=@fuid  where class_id=@class_id";
            // fuid is rewritten too, so this call can also move a class under another parent;
            // passing "0" makes it top-level.
            this.ExecuteSqlWithTransaction(strSQL, sqlParam("@className", className), sqlParam("@classsort", classsort), sqlParam("@classmemo", classmemo), sqlParam("@fuid", fuid), sqlParam("@class_id", gwclass_ID));
        }
        #endregion 

        #region 公文分类插入 GWCLASS_INSERT
        /// <summary>
        /// 公文分类插入
        /// </summary>
        public void GWCLASS_INSERT( string className, string classSort, string classmemo, string fuid)
        {
            string strSQL = "INSERT INTO gw_class (className, classSort,classmemo,fuid) VALUES (";
                 strSQL += "@className,@classSort,@classmemo,@fuid)";
            this.ExecuteSqlWithTransaction(strSQL, sqlParam("@className", className), sqlParam("@classSort", classSort), sqlParam("@classmemo", classmemo), sqlParam("@fuid", fuid));
        }
        #endregion 



        #endregion

		
    }
}
