/*
 * Runs SQL Server commands and returns the affected-row count, the first value, a DataTable, or
 * the first row. Every public method goes through Run. Run either borrows a caller's transaction
 * and its connection, or opens and disposes its own connection from the given string. It builds
 * the command with PrepareCommand and clears the command's parameters afterwards. WebConnection
 * supplies the configured connection string named ConnectionString.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace DravaLor
{
    /// <summary>
    /// 数据库连接字符串(取自web.config或测试程序配置的connectionStrings节点ConnectionString)
    /// </summary>
    public static class WebConnection
    {
        public static string ConnectionString
        {
            // When no entry has that name, the indexer returns null and reading ConnectionString
            // throws NullReferenceException.
            get { return ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString; }
        }
    }

    /// <summary>
    /// SQL Server 数据访问帮助类
    /// </summary>
    public static class SQLServerHelper
    {
        #region 命令准备
        /// <summary>
        /// 准备命令：每次执行后清空参数，参数可以再次使用
        /// </summary>
        private static SqlCommand PrepareCommand(SqlConnection conn, SqlTransaction tran, CommandType cmdType, string cmdText, SqlParameter[] commandParameters)
        {
            SqlCommand cmd = new SqlCommand(cmdText, conn, tran);
            cmd.CommandType = cmdType;
            if (commandParameters != null)
            {
                foreach (SqlParameter p in commandParameters)
                {
                    // Null entries are skipped. Null values become DBNull.Value, because ADO.NET
                    // treats a parameter whose Value is null as not supplied. The change is made
                    // on the caller's parameter object, which keeps it after the call.
                    if (p == null) continue;
                    if (p.Value == null) p.Value = DBNull.Value;
                    cmd.Parameters.Add(p);
                }
            }
            return cmd;
        }

        /// <summary>
        /// With a transaction, its connection is used and left open for the caller. Otherwise a
        /// connection is opened here and disposed when action returns, so action must finish
        /// reading before then. Clearing the parameters in finally detaches them even if action
        /// throws. A SqlParameter can belong to only one collection, so this clearing is what lets
        /// FastPageInfo pass the same array to two commands.
        /// </summary>
        private static T Run<T>(string connectionString, SqlTransaction tran, CommandType cmdType, string cmdText, SqlParameter[] commandParameters, Func<SqlCommand, T> action)
        {
            if (tran != null)
            {
                SqlCommand cmd = PrepareCommand(tran.Connection, tran, cmdType, cmdText, commandParameters);
                try { return action(cmd); }
                finally { cmd.Parameters.Clear(); }
            }
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                SqlCommand cmd = PrepareCommand(conn, null, cmdType, cmdText, commandParameters);
                try { return action(cmd); }
                finally { cmd.Parameters.Clear(); }
            }
        }
        #endregion

        #region ExecuteNonQuery 返回受影响的行数
        public static int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            return Run(connectionString, null, cmdType, cmdText, commandParameters, cmd => cmd.ExecuteNonQuery());
        }
        public static int ExecuteNonQuery(SqlTransaction tran, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            return Run(null, tran, cmdType, cmdText, commandParameters, cmd => cmd.ExecuteNonQuery());
        }
        #endregion

        #region ExecuteScalar 返回第一行第一列
        public static object ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            return Run(connectionString, null, cmdType, cmdText, commandParameters, cmd => cmd.ExecuteScalar());
        }
        public static object ExecuteScalar(SqlTransaction tran, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            return Run(null, tran, cmdType, cmdText, commandParameters, cmd => cmd.ExecuteScalar());
        }
        #endregion

        #region DataTable 返回查询结果表
        public static DataTable DataTable(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            return Run(connectionString, null, cmdType, cmdText, commandParameters, Fill);
        }
        public static DataTable DataTable(SqlTransaction tran, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            return Run(null, tran, cmdType, cmdText, commandParameters, Fill);
        }
        /// <summary>
        /// Load reads the whole result set before the reader is disposed, so the returned table
        /// stays usable after the connection closes.
        /// </summary>
        private static DataTable Fill(SqlCommand cmd)
        {
            DataTable dt = new DataTable();
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                dt.Load(reader);
            }
            return dt;
        }
        #endregion

        #region DataRow 返回第一行,没有数据返回null
        public static DataRow DataRow(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            DataTable dt = DataTable(connectionString, cmdType, cmdText, commandParameters);
            // The whole result is loaded, and any rows after the first are discarded. An empty
            // result returns null.
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }
        #endregion
    }
}
