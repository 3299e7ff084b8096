/*
 * Keeps a content history in the CHistroy table, counting repeats instead of storing duplicate
 * rows.
 */
using System.Data;
using System.Data.OleDb;
using CN.RALLANIX.DB;

namespace COM.CYVEVEX.DB
{
	/// <summary>
	/// CHistroy 的摘要说明。
	/// </summary>
	public class CHistroy:DataAccess
	{
		public CHistroy ()
		{
		}
		public void addC(string tmp)
		{
			string strsql;
			// A null result is taken to mean no matching row: new content is inserted, and
			// repeated content has its ccount raised by 1.
			object objRecordNumber = this.ExecuteScalar("select '' from CHistroy where content='"+SqlSafe.Quote(tmp)+"' ");
			if (objRecordNumber == null) 
			{
				strsql="insert into CHistroy (content) values ('"+SqlSafe.Quote(tmp)+"' ) ";
			}
			else
			{
				strsql="update CHistroy set ccount=ccount+1 where content='"+SqlSafe.Quote(tmp)+"' ";
			}
			ExecuteSqlWithTransaction(strsql);
		}

		public DataView getCData()
		{
			// Returns the newest 200 rows by id; ccount only orders rows that share an id.
			return dataView("select top 200 * from CHistroy order by id desc,ccount desc ");
		}
	}
}
