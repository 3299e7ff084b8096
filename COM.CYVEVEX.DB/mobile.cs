/*
 * Stores and looks up number prefixes (haoduan) in t_mobile, each with a province, city and card
 * type. Mobile_Insert first looks up the prefix through QueryMobile. If a row exists, it does
 * nothing when the values match and calls Mobile_Update otherwise; it inserts a new row only when
 * none exists.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using CN.RALLANIX.DB;
namespace COM.CYVEVEX.DB
{
	/// <summary>
	/// 手机号码相关的data access
	/// </summary>
	public  class Mobile:DataAccess 
	{
		/// <summary>
		/// 插入数据
		/// </summary>
		/// <param name="haoduan">号段</param>
		/// <param name="provice">省份</param>
		/// <param name="city">城市</param>
		/// <param name="cardtype">品牌</param>
		public void Mobile_Insert(string haoduan,string provice,string city,string cardtype)
		{
			DataView dv=QueryMobile(haoduan);
			if(dv.Count>0)
			{      
				// & evaluates all four comparisons. A stored NULL compares unequal to any string,
				// so it leads to an update; when all four match, nothing is written.
				if(haoduan.Equals(dv[0]["haoduan"]) & dv[0]["provice"].Equals(provice) & dv[0]["city"].Equals(city) & dv[0]["cardtype"].Equals(cardtype))
				{
					return;
				}
				else
				{
					// The update keeps the row's haoduan and replaces the other three fields.
					this.Mobile_Update(Convert.ToInt32(dv[0]["id"]),haoduan,provice,city,cardtype);
					return;
				}	
			}	
			ExecuteSqlWithTransaction("Insert into t_mobile (haoduan,provice,city,cardtype) values ('"+SqlSafe.Quote(haoduan)+"','"+SqlSafe.Quote(provice)+"','"+SqlSafe.Quote(city)+"','"+SqlSafe.Quote(cardtype)+"')");
		}
		/// <summary>
		/// 按号段查询号码信息
		/// </summary>
		public DataView QueryMobile(string haoduan)
		{
			return dataView("select top 1 id,haoduan,provice,city,cardtype,areanumber from T_mobile where haoduan='"+SqlSafe.Quote(haoduan)+"'");
		}
		/// <summary>
		/// 取得号段查询省市
		/// </summary>
		/// <param name="haoduan">手机号段</param>
		public string GetQueryMobile(string haoduan)
		{
			string sResult;
			// Returns province and city joined by a space, taken from the first matching row, or
			// "没有找到" when nothing matches.
			object value=ExecuteScalar("select provice+' '+city from T_mobile where haoduan='"+SqlSafe.Quote(haoduan)+"'");
			if(value==null)
			{
				sResult="没有找到";
			}
			else
			{
				sResult=value.ToString();
			}
			return sResult;
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="id">记录的ID</param>
		/// <param name="haoduan">号段</param>
		/// <param name="provice">省份</param>
		/// <param name="city">城市</param>
		/// <param name="cardtype">品牌</param>
		public void Mobile_Update(int id,string haoduan,string provice,string city,string cardtype)
		{
			// id is an int, so it is concatenated directly, without SqlSafe.
			ExecuteSqlWithTransaction("Update t_mobile set provice='"+SqlSafe.Quote(provice)+"',city='"+SqlSafe.Quote(city)+"',cardtype='"+SqlSafe.Quote(cardtype)+"' where id="+id+"");
		}

		/// <summary>
		/// 取得最近一次的更新
		/// </summary>
		public string getLastHaoduan()
		{
			string sResult="";
			// Picks the most recent row by atime, with id breaking ties; an empty table gives "".
			DataView dv=dataView("select top 1 haoduan,atime from t_mobile order by atime desc,id desc");
			if(dv.Count>0)
			{
				sResult="最近一次采集的号段："+dv[0]["haoduan"].ToString()+"　时间："+dv[0]["atime"].ToString();
			}
			return sResult;
		}
	}
}
