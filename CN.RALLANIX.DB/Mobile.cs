/*
 * Keeps the t_mobile table, which maps each haoduan to a province, city and card type.
 * Mobile_Insert looks the haoduan up with QueryMobile, then does nothing, updates the first match
 * through Mobile_Update, or inserts a new row, so collecting the same haoduan again does not add
 * rows. GetQueryMobile returns a province-and-city string, and getLastHaoduan reports the newest
 * row by atime.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
namespace CN.RALLANIX.DB
{
	/// <summary>
	/// Mobile 的摘要说明
    /// 手机来电地
	/// </summary>
	public class Mobile : DataAccess
	{
       public void Mobile_Insert(string haoduan, string provice, string city, string cardtype)
        {

            DataView dv = QueryMobile(haoduan);
            if (dv.Count > 0)
            {
                // Each comparison is an object Equals between a column value and a string. A NULL
                // column is DBNull and never equals a string, so it forces an update.
                if (haoduan.Equals(dv[0]["haoduan"])
                && dv[0]["provice"].Equals(provice) && dv[0]["city"].Equals(city)
                && dv[0]["cardtype"].Equals(cardtype))
                {
                    return;
                }
                else
                {
                    // Only provice, city and cardtype are rewritten, on the row with this id;
                    // haoduan and areanumber stay as they are.
                    Mobile_Update(Convert.ToInt32(dv[0]["id"]), haoduan, provice, city, cardtype);
                    return;
                }
            }
            ExecuteSqlWithTransaction(@"Insert into t_mobile (haoduan,provice,city,cardtype) values ('"
                       + SqlSafe.Text(haoduan) + "','" + SqlSafe.Text(provice) + "','" + SqlSafe.Text(city) + "','" + SqlSafe.Text(cardtype) + "')");
          
        }
        public DataView QueryMobile(string haoduan)
        {
            // Only the first matching row is returned, even when duplicates exist.
            return dataView("select top 1 id,haoduan,provice,city,cardtype,areanumber from T_mobile where haoduan='" + SqlSafe.Text(haoduan) + "'");
        }
        public string GetQueryMobile(string haoduan)
        {
            string str;
            // Only a null result turns into the not-found text; any other value goes through
            // ToString.
            object obj = ExecuteScalar("select provice+' '+city from T_mobile where haoduan='" + SqlSafe.Text(haoduan) + "'");
            if (obj == null)
            {
                str = "没有找到";
            }
            else
            {
                str = obj.ToString();
            }
            return str;
        }

        /// <summary>
        /// 修改号段信息
        /// </summary>
        public void Mobile_Update(int id, string haoduan, string provice, string city, string cardtype)
        {

            ExecuteSqlWithTransaction("Update t_mobile set provice='" + SqlSafe.Text(provice) + "',city='" + SqlSafe.Text(city) + "',cardtype='" + SqlSafe.Text(cardtype) + "' where id=" + id + "");

        }
        public string getLastHaoduan()
        {
            string str="";
            // Ties on atime are broken by the highest id.
            DataView dv = dataView("select top 1 haoduan,atime from t_mobile order by atime desc,id desc");
            if (dv.Count > 0)
            {
                str = "最近一次采集的号段：" + dv[0]["haoduan"].ToString() + "\u3000时间：" + dv[0]["atime"].ToString();
            }
            return str;
        }
	}
}
