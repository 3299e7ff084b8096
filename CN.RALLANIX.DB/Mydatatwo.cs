/*
 * Static helpers that run one SQL command or stored procedure against the database named by the
 * "Myconn" app setting, and return a string, a row count, a reader, a DataSet or the first
 * DataTable. Each execute method makes its own connection with Mydataone.Createconnection, opens
 * it, and builds the command with Mydataone.Createcommand, with or without a parameter array. The
 * scalar, non-query, dataset and table methods close that connection in finally; the reader
 * methods leave closing to the returned reader. Connstring is declared before conn, and static
 * initialisers run in text order, so conn is built from the loaded setting.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using COM.CYVEVEX.GeneralEventLog;

namespace CN.RALLANIX.DB
{
	/// <summary>
	/// 数据访问帮助基本类
	/// </summary>
	public class Mydatatwo : Mydataone
	{
		public Mydatatwo()
		{
		}
		
		// 加载数据库连接字符串，从Web.Config中读取配置文件
		public static string Connstring = ConfigurationSettings.AppSettings["Myconn"];
		// 创建连接对象（Closeconnection 用；各执行方法每次另建自己的连接，请求之间不共用）
		public static IDbConnection conn = Mydataone.Createconnection(Connstring);

		// 执行SQL，返回单一记录（传入SQL语句）
		public static string Executescalar(string com, CommandType commandtype)
		{
			// The Closed check below expects Createconnection to return an unopened connection; if
			// it came back open, nothing would run and "" would be returned.
			IDbConnection conn = Mydataone.Createconnection(Connstring);
			// Stays "" when ExecuteScalar returns null because there is no row; a database NULL
			// arrives as DBNull, whose ToString also gives "".
			string obj = "";
			try
			{
				if(conn.State == ConnectionState.Closed)
				{
					conn.Open();
					IDbCommand dbcommand = Mydataone.Createcommand(com, commandtype, Connstring,conn);
					object value = dbcommand.ExecuteScalar();
					if(value != null)
					{
						obj = value.ToString();
					}
				}
			}
			catch(Exception e)
			{
				// The finally block still closes the connection before the exception reaches the
				// caller.
				throw e;
			}
			finally
			{
				// If Open itself threw, the state is not Open, so nothing is closed here.
				if(conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return obj;
		}

		// 执行SQL，返回单一记录（传入SQL语句）
		public static string Executescalar(string com, CommandType commandtype, IDataParameter[] param)
		{
			// Same flow as the overload above; the only difference is that the parameter array is
			// handed to Createcommand and attached to the command.
			IDbConnection conn = Mydataone.Createconnection(Connstring);
			string obj = "";
			try
			{
				if(conn.State == ConnectionState.Closed)
				{
					conn.Open();
					IDbCommand dbcommand = Mydataone.Createcommand(com, commandtype, Connstring, param, conn);
					object value = dbcommand.ExecuteScalar();
					if(value != null)
					{
						obj = value.ToString();
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				if(conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return obj;
		}

		// 执行SQL，返回受影响的行数（传入SQL语句）
		public static int Executenonquery(string com, CommandType commandtype)
		{
			IDbConnection conn = Mydataone.Createconnection(Connstring);
			// Stays 0 if the command never runs. ADO.NET returns -1 from ExecuteNonQuery for
			// statements such as SELECT that report no affected rows.
			int retcount = 0;
			try
			{
				if(conn.State == ConnectionState.Closed)
				{
					conn.Open();
					IDbCommand dbcommand = Mydataone.Createcommand(com, commandtype, Connstring, conn);
					retcount = dbcommand.ExecuteNonQuery();
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				if(conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return retcount;
		}

		// 执行SQL，返回受影响的行数（传入SQL语句）
		public static int Executenonquery(string com, CommandType commandtype,IDataParameter[] param)
		{
			IDbConnection conn = Mydataone.Createconnection(Connstring);
			int retcount = 0;
			try
			{
				if(conn.State == ConnectionState.Closed)
				{
					conn.Open();
					IDbCommand dbcommand = Mydataone.Createcommand(com, commandtype, Connstring, param, conn);
					retcount = dbcommand.ExecuteNonQuery();
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				if(conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return retcount;
		}

		// 执行SQL，返回DataReader对象（传入SQL语句）
		public static IDataReader Executereader(string com, CommandType commandtype)
		{
			IDbConnection conn = Mydataone.Createconnection(Connstring);
			IDataReader objreader = null;
			try
			{
				if(conn.State == ConnectionState.Closed)
				{
					conn.Open();
					IDbCommand dbcommand = Mydataone.Createcommand(com, commandtype, Connstring, conn);
					// CommandBehavior.CloseConnection ties the connection to the reader: closing
					// the reader closes the connection. There is no finally here, because closing
					// would make the returned reader unusable, so callers must close the reader.
					objreader = dbcommand.ExecuteReader(CommandBehavior.CloseConnection);
				}
			}
			catch(Exception e)
			{
				// No reader owns the connection yet on failure, so it is closed here instead.
				conn.Close();
				throw e;
			}
			// null when the command was not run.
			return objreader;
		}

		// 执行SQL，返回DataReader对象（传入SQL语句）
		public static IDataReader Executereader(string com, CommandType commandtype,IDataParameter[] param)
		{
			IDbConnection conn = Mydataone.Createconnection(Connstring);
			IDataReader objreader = null;
			try
			{
				if(conn.State == ConnectionState.Closed)
				{
					conn.Open();
					IDbCommand dbcommand = Mydataone.Createcommand(com, commandtype, Connstring, param, conn);
					objreader = dbcommand.ExecuteReader(CommandBehavior.CloseConnection);
				}
			}
			catch(Exception e)
			{
				conn.Close();
				throw e;
			}
			return objreader;
		}

		// 返回DataSet对象
		public static DataSet Executedataset(string com, CommandType commandtype)
		{
			IDbConnection conn = Mydataone.Createconnection(Connstring);
			DataSet objdataset = null;
			try
			{
				if(conn.State == ConnectionState.Closed)
				{
					conn.Open();
					IDbCommand dbcommand = Mydataone.Createcommand(com, commandtype, Connstring, conn);
					IDbDataAdapter dataadapter = Mydataone.Createadapter(dbcommand, Connstring);
					objdataset = new DataSet();
					// Fill puts each result set of the command into its own table. Because the
					// connection is already open, the adapter leaves it open, and the finally
					// block closes it.
					dataadapter.Fill(objdataset);
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				if(conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return objdataset;
		}

		// 执行SQL返回DataSet对象
		public static DataSet Executedataset(string com, CommandType commandtype, IDataParameter[] param)
		{
			IDbConnection conn = Mydataone.Createconnection(Connstring);
			DataSet objdataset = null;
			try
			{
				if(conn.State == ConnectionState.Closed)
				{
					conn.Open();
					IDbCommand dbcommand = Mydataone.Createcommand(com, commandtype, Connstring, param, conn);
					IDbDataAdapter dataadapter = Mydataone.Createadapter(dbcommand, Connstring);
					objdataset = new DataSet();
					dataadapter.Fill(objdataset);
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				if(conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return objdataset;
		}

		// 返回Table对象
		public static DataTable Executetable(string com, CommandType commandtype)
		{
			IDbConnection conn = Mydataone.Createconnection(Connstring);
			DataSet objdataset = null;
			DataTable objtable = null;
			try
			{
				if(conn.State == ConnectionState.Closed)
				{
					conn.Open();
					IDbCommand dbcommand = Mydataone.Createcommand(com, commandtype, Connstring, conn);
					IDbDataAdapter dataadapter = Mydataone.Createadapter(dbcommand, Connstring);
					objdataset = new DataSet();
					dataadapter.Fill(objdataset);
					// Only the first result set is returned. A command that yields no result set
					// leaves Tables empty, and this index then throws inside the try.
					objtable = objdataset.Tables[0];
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				if(conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return objtable;
		}

		// 执行SQL返回Table对象
		public static DataTable Executetable(string com , CommandType commandtype, IDataParameter[] param)
		{
			IDbConnection conn = Mydataone.Createconnection(Connstring);
			DataSet objdataset = null;
			DataTable objtable = null;
			try
			{
				if(conn.State == ConnectionState.Closed)
				{
					conn.Open();
					IDbCommand dbcommand = Mydataone.Createcommand(com, commandtype, Connstring, param, conn);
					IDbDataAdapter dataadapter = Mydataone.Createadapter(dbcommand, Connstring);
					objdataset = new DataSet();
					dataadapter.Fill(objdataset);
					objtable = objdataset.Tables[0];
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				if(conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}
			return objtable;
		}

		// 关闭连接
		public static void Closeconnection()
		{
			// Acts only on the shared static conn, which none of the execute methods open; they
			// close their own connections themselves.
			if(conn.State == ConnectionState.Open)
			{
				conn.Close();
			}
		}
	}
}
