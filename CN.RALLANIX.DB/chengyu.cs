/*
 * Queries the chengyu table by cname: getChengyu builds a LIKE pattern, getRom returns 30 random
 * rows, and getZishuChengyu filters by character count. getGeXing picks one of seven fixed
 * queries, where each letter code names positions 1 to 4 and a repeated letter marks positions
 * that must hold the same character.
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
    /// chengyu 的摘要说明
    /// </summary>
    public class chengyu : DataAccess
     {
         public DataView getChengyu(string para, string ctype)
         {
             // Quotes are stripped. Both ASCII and full-width question marks become %, which
             // matches any run of characters rather than exactly one.
             para = para.Replace("'", "");
             para = para.Replace("?", "%");
             para = para.Replace("？", "%");
             string sb_con="";
             switch (ctype)
             {
                 case "1":
                     // ctype 1 matches anywhere in cname, and ctype 2 matches from the start.
                     sb_con = "cname like '%" + para + "%'";
                     break;
                 case "2":
                     sb_con = "cname like '" + para + "%'";
                     break;
                 default:
                     // Any other ctype matches the end. The length used is taken after the
                     // replacements: ?马 has length 2, giving right(cname,2) like '%马'.
                     sb_con = "right(cname," + para.Length + ") like '" + para + "'";
                     break;

             }
             return dataView("select * from chengyu where " + sb_con);
         }
         public DataView getRom()
         {
             // Ordering by newid() returns a different random set of 30 on each call.
             return dataView("select top 30 * from chengyu order by newid()");
         }

         public DataView getZishuChengyu(int zcount)
         {
             return dataView("select  * from chengyu where len(cname)=" + zcount + "");
         }

         /// <summary>
         /// 获取个性成语
         /// </summary>
         /// <param name="ctype">个性类型</param>
         public DataView getGeXing(string ctype)
         {
             string sb_con = "";
             // For example, AABB requires characters 1=2 and 3=4. ACDA compares the first and last
             // characters whatever the length. Any other code leaves the query text empty.
             switch (ctype)
             {
                 case "ACAD":
                     sb_con = "select * from chengyu where substring(cname,1,1)=substring(cname,3,1)";
                     break;
                 case "AABB":
                     sb_con = "select * from chengyu where (substring(cname,1,1)=substring(cname,2,1)) and (substring(cname,3,1)=substring(cname,4,1))";
                     break;
                 case "AACD":
                     sb_con = "select * from chengyu where substring(cname,1,1)=substring(cname,2,1)";
                     break;
                 case "ACDA":
                     sb_con = "select * from chengyu where left(cname,1)=right(cname,1)";
                     break;
                 case "CAAD":
                     sb_con = "select * from chengyu where substring(cname,2,1)=substring(cname,3,1)";
                     break;
                 case "CADA":
                     sb_con = "select * from chengyu where substring(cname,2,1)=substring(cname,4,1)";
                     break;
                 case "CDAA":
                     sb_con = "select * from chengyu where substring(cname,3,1)=substring(cname,4,1)";
                     break;
                     

             }
             return dataView(sb_con);
         }
     }
}
