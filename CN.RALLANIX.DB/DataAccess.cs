/*
 * Base class for the table classes in this namespace: it holds one SqlConnection and one
 * SqlCommand per instance and offers helpers that run text SQL or stored procedures and hand back
 * a scalar, a reader, a DataSet, a DataTable or a DataView. Each helper opens the connection if it
 * is closed, configures the shared command, runs it and then closes and disposes the connection
 * and command in a finally block; a successfully returned reader is the exception. Parameterized
 * overloads clear the command's parameters before and after use. Writers and scalar readers log a
 * failure to the event log and rethrow it, while the DataSet, DataTable and DataView helpers log
 * it and return an empty or partly filled result instead.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using COM.CYVEVEX.GeneralEventLog;
using CN.RALLANIX.DB;
using COM.CYVEVEX.COMP;

namespace CN.RALLANIX.DB
{
    /// <summary>
    /// 数据层处理对象类
    /// </summary>
    public class DataAccess
    {

        /// <summary>
        /// The connection and the command below are shared by all helpers of the instance;
        /// openConnection binds the command to this connection, and every helper resets the
        /// command's text and type before it runs, so two calls on one instance must not overlap.
        /// </summary>
        protected SqlConnection conn = new SqlConnection();
        protected SqlCommand comm = new SqlCommand();


        public DataAccess()
        {
        }
        #region 数据库连接相关属性、方法
        /// <summary>
        /// 打开数据库连接
        /// </summary>
        private void openConnection()
        {
            if (conn.State == ConnectionState.Closed)
            {
                // The connection string is read from the sqlconn entry each time a closed
                // connection is opened, and the command is bound to the connection here, before
                // any helper sets its text.
                conn.ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["sqlconn"].ConnectionString;
                comm.Connection = conn;
                try
                {
                    // A failure is written to the event log under openConnection and rethrown, so
                    // the calling helper's own catch block sees it as well and usually logs it a
                    // second time.
                    conn.Open();
                }
                catch (Exception ex)
                {
                    // 写日志
                    EventLogFactory.WriteEntry("openConnection", ex.Message, EventLogType.Error);
                    throw;
                }
            }
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        private void closeConnection()
        {
            // Close runs only for an open connection, but both objects are disposed on every call,
            // and each helper makes this call in its finally block.
            if (conn.State == ConnectionState.Open)
            {
                conn.Close();
            }
            conn.Dispose();
            comm.Dispose();
        }
        #endregion


        /// <summary>
        /// 通过Sql语句执行数据库操作
        /// </summary>
        /// <param name="sqlstr">sql语句</param>
        public void ExecuteSql(string sqlstr)
        {
            try
            {
                openConnection();
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlstr;
                // The affected-row count returned by ExecuteNonQuery is discarded.
                comm.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("ExecuteSql", sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
                // A bare throw keeps the original stack trace, and the finally block still closes
                // the connection before the exception leaves the method.
                throw;
            }
            finally
            {
                closeConnection();
            }

        }

        /// <summary>
        /// 通过存储过程执行数据库操作，没有返回值
        /// </summary>
        /// <param name="procName">存储过程名称</param>
        /// <param name="coll">参数数组</param>
        public void ExecutePorcedure(string procName, SqlParameter[] coll)
        {
            try
            {
                openConnection();
                // Each parameter object from coll is attached to this command; a null coll throws
                // inside the try and is logged and rethrown like any other failure.
                for (int i = 0; i < coll.Length; i++)
                {
                    comm.Parameters.Add(coll[i]);
                }
                comm.CommandType = CommandType.StoredProcedure;
                comm.CommandText = procName;

                comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("ExecutePorcedure", "错误存储过程:" + procName + "错误信息：" + ex.Message, EventLogType.Error);
                throw;
            }
            finally
            {
                // Clearing detaches the caller's SqlParameter objects, since ADO.NET refuses to
                // add a parameter that still belongs to another command's collection; output
                // parameter values stay readable on those objects after the call.
                comm.Parameters.Clear();
                closeConnection();
            }


        }

        /// <summary>
        /// 通过存储过程执行，结果返回一个数据集
        /// </summary>
        /// <param name="procName">存储过程名</param>
        /// <param name="coll">存储过程参数数组</param>
        /// <param name="ds">结果数据集</param>
        public void ExecutePorcedure(string procName, SqlParameter[] coll, ref DataSet ds)
        {
            try
            {
                // Same flow as the other ExecutePorcedure, but the rows are read through a
                // SqlDataAdapter into the caller's DataSet.
                SqlDataAdapter da = new SqlDataAdapter();
                openConnection();
                for (int i = 0; i < coll.Length; i++)
                {
                    comm.Parameters.Add(coll[i]);
                }
                comm.CommandType = CommandType.StoredProcedure;
                comm.CommandText = procName;
                da.SelectCommand = comm;
                // Fill adds the procedure's result sets as tables of ds; a null ds makes the call
                // fail, which is logged and rethrown.
                da.Fill(ds);
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("ExecutePorcedure", "错误存储过程:" + procName + "错误信息：" + ex.Message, EventLogType.Error);
                throw;
            }
            finally
            {
                comm.Parameters.Clear();
                closeConnection();
            }

        }

        /// <summary>
        /// 返回结果集中第一行的第一列，忽略其它列和行
        /// </summary>
        /// <param name="sqlstr">sql语句</param>
        /// <returns>结果第一行第一列</returns>
        public object ExecuteScalar(string sqlstr)
        {
            // The placeholder object is replaced by the result of ExecuteScalar, which is null
            // when the query returns no rows and DBNull.Value when the first column of the first
            // row is NULL.
            object obj = new object();
            try
            {
                openConnection();
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlstr;
                obj = comm.ExecuteScalar();
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("ExecuteScalar", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
                throw;
            }
            finally
            {
                closeConnection();
            }
            return obj;
        }

        /// <summary>
        /// 通过带参数的sql语句返回结果集中第一行的第一列
        /// </summary>
        /// <param name="sqlstr">sql语句</param>
        /// <param name="coll">参数数组</param>
        /// <returns>结果第一行第一列</returns>
        protected object ExecuteScalar(string sqlstr, params SqlParameter[] coll)
        {
            object obj = new object();
            try
            {
                openConnection();
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlstr;
                // Parameters left on the shared command are cleared before this call's parameters
                // are added, and cleared again in the finally block.
                comm.Parameters.Clear();
                comm.Parameters.AddRange(coll);
                obj = comm.ExecuteScalar();
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("ExecuteScalar", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
                throw;
            }
            finally
            {
                comm.Parameters.Clear();
                closeConnection();
            }
            return obj;
        }

        /// <summary>
        /// 通过sql语句执行相关操作，并用事务处理
        /// </summary>
        /// <param name="sqlstr"></param>
        public void ExecuteSqlWithTransaction(string sqlstr)
        {
            // Stays null if opening the connection or BeginTransaction fails, which is how the
            // catch block knows whether there is anything to roll back.
            SqlTransaction sqlTransaction = null;
            try
            {
                openConnection();
                
                sqlTransaction = conn.BeginTransaction();
                // SqlCommand requires its Transaction property to match the connection's pending
                // local transaction, otherwise ExecuteNonQuery throws.
                comm.Transaction = sqlTransaction;
                comm.CommandType = CommandType.Text;
                comm.CommandText=sqlstr;
                comm.ExecuteNonQuery();

                // Commit is reached only after the statement has succeeded; any exception before
                // it leads to Rollback in the catch block and then a rethrow.
                sqlTransaction.Commit();
            }
            catch (Exception ex)
            {
                if (sqlTransaction != null)
                {
                    sqlTransaction.Rollback();
                }
                // 写日志
                EventLogFactory.WriteEntry("ExecuteSqlWithTransaction", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
                throw;
            }
            finally
            {
                closeConnection();
            }
        }

        /// <summary>
        /// 通过带参数的sql语句执行相关操作，并用事务处理
        /// </summary>
        /// <param name="sqlstr">sql语句</param>
        /// <param name="coll">参数数组</param>
        protected void ExecuteSqlWithTransaction(string sqlstr, params SqlParameter[] coll)
        {
            // Same transaction flow as the overload above, with the parameters in coll attached
            // after any old ones are cleared.
            SqlTransaction sqlTransaction = null;
            try
            {
                openConnection();

                sqlTransaction = conn.BeginTransaction();
                comm.Transaction = sqlTransaction;
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlstr;
                comm.Parameters.Clear();
                comm.Parameters.AddRange(coll);
                comm.ExecuteNonQuery();

                sqlTransaction.Commit();
            }
            catch (Exception ex)
            {
                if (sqlTransaction != null)
                {
                    sqlTransaction.Rollback();
                }
                // 写日志
                EventLogFactory.WriteEntry("ExecuteSqlWithTransaction", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
                throw;
            }
            finally
            {
                comm.Parameters.Clear();
                closeConnection();
            }
        }

        /// <summary>
        /// 单向读取数据集
        /// </summary>
        /// <param name="sqlstr"></param>
        /// <returns></returns>
        public SqlDataReader dataReader(string sqlstr)
        {
            // Stays null if ExecuteReader throws, and that null is what the method then returns.
            SqlDataReader returnObj = null;
            try
            {
                openConnection();
                comm.CommandText = sqlstr;
                comm.CommandType = CommandType.Text;
                // CommandBehavior.CloseConnection ties the connection to the reader: closing the
                // returned reader also closes the connection, so the caller must close it, since
                // on success closeConnection is not called here.
                returnObj = comm.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // On failure the reader, if any, is closed and the connection is closed and
                // disposed; the exception is not rethrown, so the caller gets null. Only an error
                // raised during this cleanup is logged here, while a failure to open the
                // connection was already logged by openConnection.
                try
                {
                    if (returnObj != null)
                    {
                        returnObj.Close();
                    }
                    closeConnection();
                }
                catch(Exception ex)
                {
                    // 写日志
                    EventLogFactory.WriteEntry("dataReader", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
                }

            }

            return returnObj;
        }
        /// <summary>
        /// Variant that hands the reader back through dr; on success the caller owns it, and
        /// closing it closes the connection.
        /// </summary>
        public void dataReader(string sqlstr, ref SqlDataReader dr)
        {
            try
            {
                openConnection();
                comm.CommandText = sqlstr;
                comm.CommandType = CommandType.Text;
                dr = comm.ExecuteReader(CommandBehavior.CloseConnection);   

            }
            catch
            {
                try
                {
                    // If ExecuteReader threw, dr still holds the value the caller passed in, and
                    // that reader is closed here when it is open.
                    if (dr != null && !dr.IsClosed)
                    {
                        dr.Close();
                    }
                }
                catch (Exception ex)
                {
                    // 写日志
                    EventLogFactory.WriteEntry("dataReader", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
                }
                finally
                {
                    // The exception is not rethrown, so after a failure the caller finds dr
                    // unchanged or closed.
                    closeConnection();                
                }

            }

        }

        /// <summary>
        /// 返回数据集
        /// </summary>
        /// <param name="sqlstr"></param>
        /// <returns></returns>
        public DataSet dataSet(string sqlstr)
        {
            // Failures are logged but not rethrown, so a failed query returns this empty DataSet.
            DataSet ds = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();
            try
            {
                openConnection();
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlstr;
                da.SelectCommand = comm;
                // Fill adds one table to ds for each result set the query returns.
                da.Fill(ds);
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("dataSet", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
            }
            finally
            {
                closeConnection();
            }

            return ds;

        }

        /// <summary>
        /// 返回数据集
        /// </summary>
        /// <param name="sqlstr"></param>
        /// <returns></returns>
        public void dataSet(string sqlstr, ref DataSet ds)
        {
            // The caller's DataSet is filled in place; on failure the error is only logged, and ds
            // keeps whatever it held plus whatever Fill had already added.
            SqlDataAdapter da = new SqlDataAdapter();
            try
            {
                openConnection();
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlstr;
                da.SelectCommand = comm;
                da.Fill(ds);
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("dataSet", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
            }
            finally
            {
                closeConnection();
            }
        }

        /// <summary>
        /// 根据sql语句返回表
        /// </summary>
        /// <param name="sqlstr"></param>
        /// <returns></returns>
        public DataTable dataTable(string sqlstr)
        {
            SqlDataAdapter da = new SqlDataAdapter();
            // Returned empty when the query fails, since the catch block only logs.
            DataTable dt = new DataTable();
            
            try
            {
                openConnection();
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlstr;
                da.SelectCommand = comm;
                // Filling a DataTable loads only the first result set of the query.
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("dataTable", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
            }
            finally
            {
                closeConnection();
            }
            return dt;
                     
        }

        /// <summary>
        /// 返回指定的表
        /// </summary>
        /// <param name="sqlstr"></param>
        /// <returns></returns>
        public void dataTable(string sqlstr, ref DataTable dt)
        {
            SqlDataAdapter da = new SqlDataAdapter();
            try
            {
                openConnection();
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlstr;
                da.SelectCommand = comm;
                // The caller's table receives the rows in place; an error is logged, not rethrown.
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("dataTable", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
            }
            finally
            {
                closeConnection();
            }

        }
        /// <summary>
        /// 调用存储过程返回值表
        /// </summary>
        /// <param name="procName">存储过程名</param>
        /// <param name="parameters">参数名称</param>
        /// <returns></returns>
        public DataTable dataTable(string procName, SqlParameter[] parameters)
        {
            SqlDataAdapter da = new SqlDataAdapter();
            DataTable dt = new DataTable();
            try
            {
                openConnection();
                // Clearing first drops parameters left by an earlier helper, then the loop
                // attaches each parameter from the array; a null array throws inside the try and
                // is only logged, giving an empty table.
                comm.Parameters.Clear();
                comm.CommandType = CommandType.StoredProcedure;
                comm.CommandText = procName;
                foreach (SqlParameter parameter in parameters)
                {
                    comm.Parameters.Add(parameter);
                }
                
                da.SelectCommand = comm;
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("dataTable", "错误proc:" + procName + "错误信息：" + ex.Message, EventLogType.Error);
            }
            finally
            {
                comm.Parameters.Clear();
                closeConnection();
            }
            return dt;
          
        }

        /// <summary>
        /// 返回数据支视图
        /// </summary>
        /// <param name="sqlstr"></param>
        /// <returns></returns>
        public DataView dataView(string sqlstr)
        {
            SqlDataAdapter da = new SqlDataAdapter();
            // This empty DataView, with no table behind it, is what callers get back whenever the
            // query fails.
            DataView dv = new DataView();
            DataSet ds = new DataSet();
            try
            {
                openConnection();
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlstr;
                
                da.SelectCommand = comm;
                da.Fill(ds);
                // Only the first table is exposed; a statement that returns no result set makes
                // Tables[0] throw, which the catch logs, so the empty view is returned.
                dv = ds.Tables[0].DefaultView;
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("dataView", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
            }
            finally
            {
                closeConnection();
            }

            return dv;

        }

        /// <summary>
        /// 通过带参数的sql语句返回数据视图
        /// </summary>
        /// <param name="sqlstr">sql语句</param>
        /// <param name="coll">参数数组</param>
        /// <returns></returns>
        protected DataView dataView(string sqlstr, params SqlParameter[] coll)
        {
            SqlDataAdapter da = new SqlDataAdapter();
            // Same as the overload above with coll attached to the command; the table classes in
            // this namespace pass sqlParam values here for their parameterized selects.
            DataView dv = new DataView();
            DataSet ds = new DataSet();
            try
            {
                openConnection();
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlstr;
                comm.Parameters.Clear();
                comm.Parameters.AddRange(coll);

                da.SelectCommand = comm;
                da.Fill(ds);
                dv = ds.Tables[0].DefaultView;
            }
            catch (Exception ex)
            {
                // 写日志
                EventLogFactory.WriteEntry("dataView", "错误sql:" + sqlstr + "错误信息：" + ex.Message, EventLogType.Error);
            }
            finally
            {
                comm.Parameters.Clear();
                closeConnection();
            }

            return dv;

        }

        /// <summary>
        /// 生成字符串参数，空值按空字符串处理
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="value">参数值</param>
        /// <returns></returns>
        protected static SqlParameter sqlParam(string name, string value)
        {
            // The parameter's type is inferred from the string value, so every value goes to the
            // server as text, and a null argument is sent as an empty string rather than SQL NULL:
            // sqlParam("@id", null) yields @id with the value "".
            return new SqlParameter(name, value ?? "");
        }

    }
}
