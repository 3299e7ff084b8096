/*
 * Name lookups: getBihua returns the id of a bihua row whose cname contains the given text,
 * getWuGe reads table [81] by num, and getSancai reads sancai by title.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using COM.CYVEVEX.COMP;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// xingming 的摘要说明
    /// </summary>
    public class xingming : DataAccess
    {
        public int getBihua(string hanzi)
        {
            // charindex>0 means the text occurs in cname; with several matches the scalar comes
            // from whichever row the query returns first, and 0 means no match.
            object obj = ExecuteScalar("select id from bihua where charindex('" + SafeSql(hanzi) + "',cname)>0 ");
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }

        public DataView getWuGe(int num)
        {
            // The brackets let the numeric table name 81 be used as an identifier.
            return dataView("select * from [81] where num=" + num + "");
        }

        public DataView getSancai(string sancai)
        {
            return dataView("select * from sancai where title='" + SafeSql(sancai) + "'");
        }

        private static string SafeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
