/*
 * Static factory helpers for derived classes that build a connection, a command and a data adapter
 * for either an OLE DB source or SQL Server, chosen by the key "Access" or "SqlServer". The
 * intended order is Createconnection first, then Createcommand with that connection, then
 * Createadapter with that command, passing the same key each time so that the casts inside match.
 * Any other key makes each helper return null.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using COM.CYVEVEX.GeneralEventLog;

namespace CN.RALLANIX.DB
{
	/// <summary>
	/// Mydataone 的摘要说明。
	/// </summary>
    public class Mydataone
	{
        public Mydataone()
        {}
        protected static IDbConnection Createconnection(string Connstring)
        {
            IDbConnection conn = null;
            // The argument is a provider key, not a connection string: "Access" reads the oleconn
            // entry and "SqlServer" the sqlconn entry, and the connection is returned unopened.
            switch (Connstring)
            {
                case "Access":
                    conn = new System.Data.OleDb.OleDbConnection(WebConfigurationManager.ConnectionStrings["oleconn"].ConnectionString);
                    break;
                case "SqlServer":
                    conn = new System.Data.SqlClient.SqlConnection(WebConfigurationManager.ConnectionStrings["sqlconn"].ConnectionString);
                    break;
            }
            return conn;
        }
        protected static IDbCommand Createcommand(string com, CommandType commandtype, string Connstring, IDbConnection conn)
        {
            IDbCommand comm = null;
            switch (Connstring)
            {
                case "Access":
                    comm = new System.Data.OleDb.OleDbCommand();
                    // The cast requires conn to come from Createconnection with the same key; a
                    // connection of the other provider throws InvalidCastException.
                    comm.Connection = (System.Data.OleDb.OleDbConnection)conn;
                    comm.CommandText = com;
                    comm.CommandType = commandtype;
                    break;
                case "SqlServer":
                    comm = new System.Data.SqlClient.SqlCommand();
                    comm.Connection = (System.Data.SqlClient.SqlConnection)conn;
                    comm.CommandText = com;
                    comm.CommandType = commandtype;
                    break;
            }
            return comm;
        }
        protected static IDbCommand Createcommand(string com, CommandType commandtype, string Connstring, IDataParameter[] param, IDbConnection conn)
        {
            IDbCommand comm = null;
            switch (Connstring)
            {
                case "Access":
                    comm = new System.Data.OleDb.OleDbCommand();
                    comm.Connection = (System.Data.OleDb.OleDbConnection)conn;
                    comm.CommandText = com;
                    comm.CommandType = commandtype;
                    for (int i = 0; i < param.Length; i++)
                    {
                        // Every element of param must be an OleDbParameter here, and a
                        // SqlParameter in the SqlServer branch, or the cast throws; a null param
                        // array throws before any parameter is added.
                        System.Data.OleDb.OleDbParameter a_para = (System.Data.OleDb.OleDbParameter)param[i];
                        comm.Parameters.Add(a_para);
                    }
                    break;
                case "SqlServer":
                    comm = new System.Data.SqlClient.SqlCommand();
                    comm.Connection = (System.Data.SqlClient.SqlConnection)conn;
                    comm.CommandText = com;
                    comm.CommandType = commandtype;
                    for (int i = 0; i < param.Length; i++)
                    {
                        System.Data.SqlClient.SqlParameter a_para = (System.Data.SqlClient.SqlParameter)param[i];
                        comm.Parameters.Add(a_para);
                    }
                    break;
            }
            return comm;
        }
        protected static IDbDataAdapter Createadapter(IDbCommand comm, string Connstring)
        {
            IDbDataAdapter adap = null;
            switch (Connstring)
            {
                case "Access":
                    // The adapter takes comm as its SelectCommand; no insert, update or delete
                    // commands are set on it.
                    adap = new System.Data.OleDb.OleDbDataAdapter((System.Data.OleDb.OleDbCommand)comm);
                    break;
                case "SqlServer":
                    adap = new System.Data.SqlClient.SqlDataAdapter((System.Data.SqlClient.SqlCommand)comm);
                    break;
            }
            return adap;
        }
	}
}
