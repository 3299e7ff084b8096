/*
 * Runs one-shot database commands through static helpers that read the connection string from the
 * "Myconn" app setting and use Mydataone's factory methods to build connections, commands and
 * adapters. Each Execute method creates its own connection, opens it, runs a single command and
 * closes it in a finally block, so calls share no open connection. Every method comes in a pair:
 * one plain, and one that hands an IDataParameter array to Createcommand. Executereader differs
 * from the rest because it passes ownership of its connection to the returned reader.
 */
using System;
using System.Data; 
using System.Configuration;
using CN.RALLANIX.DB;

namespace COM.CYVEVEX.DB
{
	/// <summary>
	/// Summary description for Mydatatwo.
	/// </summary>
	public class Mydatatwo:Mydataone
	{
		/// <summary>
		/// Read once, when the type is first used; every helper builds its connections from this
		/// value.
		/// </summary>
		public static string Connstring=ConfigurationSettings.AppSettings["Myconn"];
		/// <summary>
		/// Created at type initialization from Connstring. The Execute methods each declare a local
		/// of the same name, so only Closeconnection uses this shared instance.
		/// </summary>
		public static IDbConnection conn = Mydataone.Createconnection(Connstring);
		public Mydatatwo()
		{
		}
		/// <summary>
		/// Returns the first column of the first row as text, or "" when there is no result.
		/// Example: a COUNT query over 3 rows yields "3", while a query matching no rows makes
		/// ExecuteScalar return null and the method returns "".
		/// </summary>
		public static string Executescalar(String com,CommandType commandtype)
		{
			IDbConnection conn=Mydataone.Createconnection(Connstring);
			string myresult="";
			try
			{    
				// The command runs only when the new connection starts Closed; otherwise the
				// method skips it and returns its default result.
				if(conn.State==ConnectionState.Closed)
				{
					conn.Open();  //打开数据库的链接
					IDbCommand scom=Mydataone.Createcommand(com,commandtype,Connstring,conn);
					object value=scom.ExecuteScalar();
					if(value!=null)
					{
						myresult=value.ToString();
					}
				}
				return(myresult);
			}
			catch (Exception err)
			{
				throw(err);
			}
			finally 
			{ 
				// Runs on success and also after the catch rethrows, so the connection is closed
				// on every path that opened it.
				if (conn.State==ConnectionState.Open)//关闭数据库
					conn.Close();
			}
		}
		/// <summary>
		/// Same as the two-argument version, with param attached to the command.
		/// </summary>
		public static string Executescalar(String com,CommandType commandtype,IDataParameter[] param)
		{
			IDbConnection conn=Mydataone.Createconnection(Connstring);
			string myresult="";
			try
			{    
				if(conn.State==ConnectionState.Closed)
				{
					conn.Open();  //打开数据库的链接
					IDbCommand scom=Mydataone.Createcommand(com,commandtype,Connstring,param,conn);
					object value=scom.ExecuteScalar();
					if(value!=null)
					{
						myresult=value.ToString();
					}
				}
				return(myresult);
			}
			catch (Exception err)
			{
				throw(err);
			}
			finally 
			{ 
				if (conn.State==ConnectionState.Open)//关闭数据库
					conn.Close();
			}
		}
		/// <summary>
		/// Returns the affected-row count reported by ExecuteNonQuery, or 0 if the command was
		/// skipped.
		/// </summary>
		public static int Executenonquery(String com,CommandType commandtype)
		{
			IDbConnection conn=Mydataone.Createconnection(Connstring);
			int myresult=0;
			try
			{
				if(conn.State==ConnectionState.Closed)
				{
					conn.Open();  //打开数据库的链接
					IDbCommand cmd=Mydataone.Createcommand(com,commandtype,Connstring,conn);
					myresult=cmd.ExecuteNonQuery();
				}
				return(myresult);
			}
			catch (Exception err)
			{
				throw(err);
			}
			finally 
			{ 
				if (conn.State==ConnectionState.Open)//关闭数据库
					conn.Close();
			}
		}
		public static int Executenonquery(String com,CommandType commandtype,IDataParameter[] param)
		{
			IDbConnection conn=Mydataone.Createconnection(Connstring);
			int myresult=0;
			try
			{
				if(conn.State==ConnectionState.Closed)
				{
					conn.Open();  //打开数据库的链接
					IDbCommand cmd=Mydataone.Createcommand(com,commandtype,Connstring,param,conn);
					myresult=cmd.ExecuteNonQuery();
				}
				return(myresult);
			}
			catch (Exception err)
			{
				throw(err);
			}
			finally 
			{ 
				if (conn.State==ConnectionState.Open)//关闭数据库
					conn.Close();
			}
		}
		/// <summary>
		/// Returns an open reader over the results, or null if the command was skipped. There is no
		/// finally here: the caller owns the reader and must close it, and
		/// CommandBehavior.CloseConnection makes that close the connection too.
		/// </summary>
		public static IDataReader Executereader(String com,CommandType commandtype)
		{
			IDbConnection conn=Mydataone.Createconnection(Connstring);
			IDataReader myreader = null;
			try
			{
				if(conn.State==ConnectionState.Closed)
				{
					conn.Open();  //打开数据库的链接
					IDbCommand cmd=Mydataone.Createcommand(com,commandtype,Connstring,conn);
					myreader=cmd.ExecuteReader(CommandBehavior.CloseConnection);
				}
				return myreader;
			}
			catch (Exception err)
			{
				// On failure there is no reader to close the connection, so it is closed here
				// before rethrowing.
				conn.Close();
				throw(err);
			}
			
		}
		public static IDataReader Executereader(String com,CommandType commandtype,IDataParameter[] param)
		{
			IDbConnection conn=Mydataone.Createconnection(Connstring);
			IDataReader myreader = null;
			try
			{
				if(conn.State==ConnectionState.Closed)
				{
					conn.Open();  //打开数据库的链接
					IDbCommand cmd=Mydataone.Createcommand(com,commandtype,Connstring,param,conn);
					myreader=cmd.ExecuteReader(CommandBehavior.CloseConnection);
				}
				return myreader;
			}
			catch (Exception err)
			{
				conn.Close();
				throw(err);
			}
		}
		/// <summary>
		/// Fills a new DataSet with every result set the command returns; returns null if the
		/// command was skipped.
		/// </summary>
		public static DataSet Executedataset(String com,CommandType commandtype)
		{
			IDbConnection conn=Mydataone.Createconnection(Connstring);
			DataSet myresult=null;
			try
			{    
				if(conn.State==ConnectionState.Closed)
				{
					conn.Open();  //打开数据库的链接
					IDbCommand mycom=Mydataone.Createcommand(com,commandtype,Connstring,conn);
					IDbDataAdapter myada=Mydataone.Createadapter(mycom,Connstring);
					myresult=new DataSet();
					// The connection is already open, so Fill leaves it open and the finally block
					// closes it.
					myada.Fill(myresult);
				}
				return(myresult);
			}
			catch (Exception err)
			{
				throw(err);
			}
			finally 
			{ 
				if (conn.State==ConnectionState.Open)//关闭数据库
					conn.Close();
			}
		}
		public static DataSet Executedataset(String com,CommandType commandtype,IDataParameter[] param)
		{
			IDbConnection conn=Mydataone.Createconnection(Connstring);
			DataSet myresult=null;
			try
			{    
				if(conn.State==ConnectionState.Closed)
				{
					conn.Open();  //打开数据库的链接
					IDbCommand mycom=Mydataone.Createcommand(com,commandtype,Connstring,param,conn);
					IDbDataAdapter myada=Mydataone.Createadapter(mycom,Connstring);
					myresult=new DataSet();
					myada.Fill(myresult);
				}
				return(myresult);
			}
			catch (Exception err)
			{
				throw(err);
			}
			finally 
			{ 
				if (conn.State==ConnectionState.Open)//关闭数据库
					conn.Close();
			}
		}
		/// <summary>
		/// Works like Executedataset but returns only the first table.
		/// </summary>
		public static DataTable Executetable(String com,CommandType commandtype)
		{
			IDbConnection conn=Mydataone.Createconnection(Connstring);
			DataSet myresult=null;
			DataTable dt=null;
			try
			{    
				if(conn.State==ConnectionState.Closed)
				{
					conn.Open();  //打开数据库的链接
					IDbCommand mycom=Mydataone.Createcommand(com,commandtype,Connstring,conn);
					IDbDataAdapter myada=Mydataone.Createadapter(mycom,Connstring);
					myresult=new DataSet();
					myada.Fill(myresult);
					// If the command produces no result set, Tables is empty and this indexer
					// throws.
					dt=myresult.Tables[0];
				}
				return(dt);
			}
			catch (Exception err)
			{
				throw(err);
			}
			finally 
			{ 
				if (conn.State==ConnectionState.Open)//关闭数据库
					conn.Close();
			}
		}
		public static DataTable Executetable(String com,CommandType commandtype,IDataParameter[] param)
		{
			IDbConnection conn=Mydataone.Createconnection(Connstring);
			DataSet myresult=null;
			DataTable dt=null;
			try
			{    
				if(conn.State==ConnectionState.Closed)
				{
					conn.Open();  //打开数据库的链接
					IDbCommand mycom=Mydataone.Createcommand(com,commandtype,Connstring,param,conn);
					IDbDataAdapter myada=Mydataone.Createadapter(mycom,Connstring);
					myresult=new DataSet();
					myada.Fill(myresult);
					dt=myresult.Tables[0];
				}
				return(dt);
			}
			catch (Exception err)
			{
				throw(err);
			}
			finally 
			{ 
				if (conn.State==ConnectionState.Open)//关闭数据库
					conn.Close();
			}
		}
		/// <summary>
		/// Closes only the shared static conn; each Execute method closes its own per-call
		/// connection.
		/// </summary>
		public static void Closeconnection()
		{
			if(conn.State==ConnectionState.Open)
			{
				conn.Close();
			}
		}		
	}
}
