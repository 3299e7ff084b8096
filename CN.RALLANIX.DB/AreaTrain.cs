/*
 * Keeps station names in T_TrainArea unique. Area_Insert looks a name up with QueryAreaName, then
 * does nothing, updates the first matching row through Area_Update, or inserts a new row. Every
 * text value passes through SafeSql before it is joined into the SQL text.
 */
using System;
using System.Data;
using System.Web;
using COM.CYVEVEX.COMP;

namespace CN.RALLANIX.DB 
{
    /// <summary>
    /// AreaTrain 。
    /// </summary>
    public class AreaTrain: DataAccess
    {
        public void Area_Insert(string areaName, string provice, string area_pinyin)
        {
            DataView dv = QueryAreaName(areaName);
            if (dv.Count > 0)
            {
                // Pinyin is not compared, so a call with the same name and province but a new
                // pinyin leaves the stored row unchanged.
                if (areaName.Equals(dv[0]["Area_Name"]) && dv[0]["Area_Provice"].Equals(provice))
                {
                    return;
                }
                else
                {
                    Area_Update(Convert.ToInt32(dv[0]["id"]), areaName, provice, area_pinyin);
                    return;
                }
            }
            ExecuteSqlWithTransaction("Insert into T_TrainArea (Area_Name,Area_Provice,area_pinyin) values ('" + SafeSql(areaName) + "','" + SafeSql(provice) + "','" + SafeSql(area_pinyin) + "')");
        }

        public DataView QueryAreaName(string Area_Name)
        {
            return dataView("select id,Area_Name,Area_Provice from T_TrainArea where Area_Name='" + SafeSql(Area_Name) + "'");
        }

        public void Area_Update(int id, string Area_Name, string provice, string area_pinyin)
        {
            ExecuteSqlWithTransaction("Update T_TrainArea set Area_provice='" + SafeSql(provice) + "',Area_name='" + SafeSql(Area_Name) + "',area_pinyin='" + SafeSql(area_pinyin) + "' where id=" + id + "");
        }

        private static string SafeSql(string value)
        {
            // Doubles each single quote so the value stays inside the quoted literal it is joined
            // into; null passes through and then concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
