/*
 * Returns the province name for an id through the out parameter, plus a view of matching chepai
 * rows joined by jiancheng prefix.
 */
using System;
using System.Data;
using COM.CYVEVEX.GeneralEventLog;

namespace CN.RALLANIX.DB
{
	/// <summary>
	/// 车牌信息查询
	/// </summary>
	public class chepai :DataAccess
	{
		public DataView getChePaiInfo(string provid,out string provname)
		{
			object obj=ExecuteScalar("select provicename from t_provice where id='"+SqlText(provid)+"' ");
			if(obj==null)
			{
				provname="";
			}
			else
			{
				provname=obj.ToString();
			}
			// Each row reads as chepai, a full-width colon, then areaname.
			return dataView("select chepai+'："+"'+areaname as chep  from chepai a left join  t_provice b on a.chepai like b.jiancheng+'%' where b.id='"+SqlText(provid)+"' ");
		}

		// 转义SQL字符串中的单引号
		private static string SqlText(string value)
		{
			return value==null ? "" : value.Replace("'","''");
		}
	}
}
