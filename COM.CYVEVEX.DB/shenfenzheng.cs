/*
 * Looks up names in table t_shenfenzhen by their code sfid, where the length of a code marks its
 * level: getSciyt lists four-character codes under a prefix and getSfArea lists six-character
 * ones. Each also hands back the matching names through out parameters. The methods share no
 * state, and each runs its own queries through the inherited ExecuteScalar and dataView.
 */
using System.Data;
using System.Data.OleDb;
using System.Web;
using CN.RALLANIX.DB;
namespace COM.CYVEVEX.DB
{
	/// <summary>
	/// shenfenzheng 的摘要说明。
	/// </summary>
	public class shenfenzheng:DataAccess
	{
		public shenfenzheng()
		{
		}

		public string getSFZinfo(string sfid)
		{
			// top 1 keeps a single value if several rows share the code; when ExecuteScalar yields
			// null, the fixed message is returned instead.
			object obj=this.ExecuteScalar("select top 1 sfprov from t_shenfenzhen where sfid='"+SqlSafe.Quote(sfid)+"' ");
			if(obj==null)
			{
				return "抱歉，没有查到";
			}
			else
			{
				return obj.ToString();
			}
		}

		/// <summary>
		/// 取得省市
		/// </summary>
		public DataView getSciyt(string sfid,out string sfprov)
		{
			object obj=this.ExecuteScalar("select sfprov from t_shenfenzhen where sfid='"+SqlSafe.Quote(sfid)+"' ");
			if(obj==null)
			{
				sfprov="";
			}
			else
			{
				sfprov=obj.ToString();
			}
			// The list runs even when sfprov was left empty. Example: sfid "11" matches "1101" and
			// "1102" but not "11" itself or "110101", because of len(sfid)=4.
			return dataView("select id,sfid,sfprov from t_shenfenzhen where sfid like'"+SqlSafe.Quote(sfid)+"%' and len(sfid)=4 ");
		}
		/// <summary>
		/// 根据城市得到地区
		/// </summary>
		/// <param name="cityid">城市代码</param>
		public DataView getSfArea(string cityid,out string sfcityname,out string sfprovname)
		{
			object obj;
			obj=this.ExecuteScalar("select sfprov from t_shenfenzhen where sfid='"+SqlSafe.Quote(cityid)+"' ");
			if(obj==null)
			{
				sfcityname="";
			}
			else
			{
				sfcityname=obj.ToString();
			}
			// The first two characters are taken as the parent code, so a cityid shorter than two
			// characters throws here, after sfcityname was already set.
			obj=this.ExecuteScalar("select sfprov from t_shenfenzhen where sfid='"+SqlSafe.Quote(cityid.Substring(0,2))+"' ");
			if(obj==null)
			{
				sfprovname="";
			}
			else
			{
				sfprovname=obj.ToString();
			}
			// Example: cityid "1101" takes sfprovname from code "11" and lists six-character codes
			// such as "110101".
			return dataView("select id,sfid,sfprov from t_shenfenzhen where sfid like'"+SqlSafe.Quote(cityid)+"%' and len(sfid)=6 ");
		}
	}
}
