/*
 * Reads and updates the xzqh table, where the first two and four characters of an xzid give its
 * parent rows, so prefix and length filters find children and parents. Every method concatenates
 * escaped caller values into SQL for the inherited helpers. The lookups return names through out
 * parameters, which are set to an empty string when no row matches.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace CN.RALLANIX.DB
{
    public class xzqh : DataAccess
    {        
       
        /// <summary>
        /// Doubling each single quote keeps the value inside its quoted SQL literal; null passes
        /// through as null.
        /// </summary>
        private static string escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public DataView getSciyt(string sfid,out string sfprov) {
            object objSfprov = ExecuteScalar("select xzname from xzqh where xzid='" + escape(sfid) + "' ");

            if (objSfprov != null)
            {
                sfprov = objSfprov.ToString();
            }
            else {
                sfprov = "";
            }

            // Example: sfid "11" returns four-character ids starting "11", except those whose name
            // ends in 直辖县级行政单位, plus six-character ids flagged provzhixia=1.
            return dataView("select id,xzid,xzname,provzhixia from xzqh where (xzid like'" + escape(sfid) + "%') and ( (len(xzid)=4 and xzname not like '%直辖县级行政单位' ) or ( len(xzid)=6 and provzhixia=1)) order by xzid,provzhixia");

        }

        public DataView getSfArea(string cityid, out string sfcityname,out string sfprovname) {
            object objCityname = ExecuteScalar("select xzname from xzqh where xzid='" + escape(cityid) + "' ");

            if (objCityname != null)
            {
                sfcityname= objCityname.ToString();
            }
            else {
                sfcityname = "";
            }
            // The first two characters give the parent row, so "1101" looks up "11". A cityid
            // shorter than two characters throws here.
            objCityname = ExecuteScalar("select xzname from xzqh where xzid='" + escape(cityid.Substring(0,2)) + "' ");

            if (objCityname != null)
            {
                sfprovname = objCityname.ToString();
            }
            else
            {
                sfprovname = "";
            }

            return dataView("select id,xzid,xzname from xzqh where xzid like'"+escape(cityid)+"%' and len(xzid)=6 and provzhixia=0 and xzname<>'市辖区' "); 

        }
        public DataView getSfxian(string cityid) { 

            // Left self-joins on the four- and two-character prefixes add cityname and provname,
            // which are null when no such row exists.
            return dataView("select a.xzid,a.xzname,a.xzqhcontent,a.gaikuang,b.xzname as cityname ,c.xzname as provname   from xzqh a  left join xzqh b on  left(a.xzid,4)=b.xzid left join xzqh c on left(a.xzid,2)=c.xzid where  a.xzid='" + escape(cityid) + "'  "); 
        }

        public void UpdateGaiKuang(string gaikuang, string xzqh, string xzid)
        {
            ExecuteSqlWithTransaction("Update xzqh set gaikuang='" + escape(gaikuang) + "',xzqhcontent='" + escape(xzqh) + "' where xzid='" + escape(xzid) + "'");
        }
        
    }
}
