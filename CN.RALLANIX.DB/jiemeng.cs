/*
 * Reads the zhougongjiemeng table. getContentByName returns the zcontent of a row whose zdream
 * contains the search text, or an HTML not-found message. getContentByid returns zcontent for an
 * id and passes that row's zdream back through the out parameter.
 */
using System;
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
     /// jiemeng 的摘要说明
     /// </summary>
      public class jiemeng : DataAccess
     {
         /// <summary>
         /// 根据梦境特征查询
         /// </summary>
         /// <param name="jmname"></param>
         public string getContentByName(string jmname)
         {
             jmname = jmname.Replace("'", "").Trim();
             // When several rows match, the first row returned is used, and no order is specified.
             object obj = ExecuteScalar("select zcontent from zhougongjiemeng where charindex('" + jmname + "',  zdream)>0  ");
             if (obj == null)
             {
                 // The search text is escaped before it goes into the message, while a found
                 // zcontent is returned as stored.
                 return "没有找到<span class='redb'>" + System.Security.SecurityElement.Escape(jmname) + "</span>的相关解释";
             }
             else
             {
                 return obj.ToString();
             }
         }
         public string getContentByid(string id,out string jmname)
         {
             // zdream and zcontent come from two separate queries on the same id. A non-integer id
             // becomes NULL, so both queries find nothing and the method returns empty strings.
             object obj = ExecuteScalar("select zdream from zhougongjiemeng where id=" + SqlSafe.Number(id) + " ");
             if (obj == null)
             {
                 jmname = "";
             }
             else
             {
                 jmname = obj.ToString();
             }
             obj = ExecuteScalar("select zcontent from zhougongjiemeng where id=" + SqlSafe.Number(id) + " ");
             if (obj == null)
             {
                 return "";
             }
             else
             {
                 return obj.ToString();
             }
         }
         
     }
}
