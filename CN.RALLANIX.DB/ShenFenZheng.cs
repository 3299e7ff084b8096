/*
 * Looks up region names in t_shenfenzhen by code (sfid). Single names come from ExecuteScalar.
 * Child lists come from a prefix LIKE filtered by code length: 4 characters under a given code, 6
 * under a city. getSfArea also reads the parent name from the first two characters of the code.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using COM.CYVEVEX.COMP;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// 身份证。
    /// </summary>
    public class shenfenzheng : DataAccess
    {
        public string getSFZinfo(string sfid)
        {
            object obj=ExecuteScalar("select top 1 sfprov from t_shenfenzhen where sfid='" + SafeSql(sfid) + "' ");
            if (obj == null)
            {
                // Returned when no row matches, so callers get a fixed message instead of null.
                return "抱歉，没有查到";
            }
            else
            {
                return obj.ToString();
            }
        }

        public DataView getSciyt(string sfid, out string sfprov)
        {
            object obj = ExecuteScalar("select sfprov from t_shenfenzhen where sfid='" + SafeSql(sfid) + "' ");
            if (obj == null)
            {
                sfprov = "";
            }
            else
            {
                sfprov = obj.ToString();
            }
            // Example: sfid "11" lists codes such as "1101", while sfprov carries the name stored
            // for "11" itself, or "" when that row is absent.
            return dataView("select id,sfid,sfprov from t_shenfenzhen where sfid like'" + SafeSql(sfid) + "%' and len(sfid)=4 ");
        }

        public DataView getSfArea(string cityid, out string sfcityname,out string sfprovname)
        {
            object obj = ExecuteScalar("select sfprov from t_shenfenzhen where sfid='" + SafeSql(cityid) + "' ");
            if (obj == null)
            {
                sfcityname = "";
            }
            else
            {
                sfcityname= obj.ToString();
            }

            // The first two characters of cityid pick the parent row, so cityid needs at least two
            // characters or Substring throws.
            obj = ExecuteScalar("select sfprov from t_shenfenzhen where sfid='" + SafeSql(cityid.Substring(0,2)) + "' ");
            if (obj == null)
            {
                sfprovname = "";
            }
            else
            {
                sfprovname= obj.ToString();
            }
            // Example: cityid "1101" lists six-character codes starting with "1101".
            return dataView("select id,sfid,sfprov from t_shenfenzhen where sfid like'" + SafeSql(cityid) + "%' and len(sfid)=6 ");
        }

        private static string SafeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
