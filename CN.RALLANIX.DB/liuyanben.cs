/*
 * Stores guestbook entries in table lyb: lists all of them with the highest id first, inserts
 * content, contact and site, and deletes by id. Text values pass through SafeSql quote doubling.
 */
using System;
using System.Data;
using System.Web;
using COM.CYVEVEX.COMP;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// liuyanben 留言本。
    /// </summary>
    public class liuyanben : DataAccess
    {
        public DataView liuyan_List()
        {
            return dataView("SELECT ly_ID,ly_content,ly_lianxi,ly_site,ly_time FROM lyb order by ly_ID DESC");
        }

        public void liuyan_INSERT(string ly_content, string ly_lianxi, string ly_site)
        {
            ExecuteSqlWithTransaction("INSERT INTO lyb (ly_content, ly_lianxi, ly_site ) VALUES ('" + SafeSql(ly_content) + "','" + SafeSql(ly_lianxi) + "','" + SafeSql(ly_site) + "')");
        }

        public void liuyan_DELETE(string ly_id)
        {
            // ly_id is compared as a quoted string literal.
            ExecuteSqlWithTransaction("DELETE FROM lyb where ly_id='" + SafeSql(ly_id) + "'");
        }

        private static string SafeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
