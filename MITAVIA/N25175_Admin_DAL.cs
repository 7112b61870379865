/*
 * Reads and writes the N25175_Admin table of administrator accounts through SQLServerHelper,
 * building SQL text from the static column-name fields. GetParam and the private column methods
 * create typed parameters named @column with SourceColumn set, which MyQuery.AddParam reads. Add
 * and Update send every model field through ModelParams, and each write accepts an optional
 * transaction that the private ExecuteNonQuery routes on. Paging comes from the inherited
 * SqlPagingHandler. Login finds a row by account and by the EncryptString ciphertext of the given
 * password.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using DravaLor;
using CYREREL_Common;
using ZenraTro;
namespace MITAVIA
{
    // >>以下为数据访问层类N25175_Admin_DAL<<
    // 功能描述：数据访问类:N25175_Admin(管理员表/存储系统的管理员账号/包含全部的数据表字段)
    public class N25175_Admin_DAL : SqlPagingHandler
    {
        #region 获得数据列
        public SqlParameter GetParam(string columnName, object value)
        {
            SqlParameter param = null;
            if (a_id == columnName)
                param = a_idParam(value);
            else if (a_user == columnName)
                param = a_userParam(value);
            else if (a_pass == columnName)
                param = a_passParam(value);
            else if (a_name == columnName)
                param = a_nameParam(value);
            else if (a_index == columnName)
                param = a_indexParam(value);
            else if (a_cdate == columnName)
                param = a_cdateParam(value);
            else if (a_udate == columnName)
                param = a_udateParam(value);
            else if (a_islogin == columnName)
                param = a_isloginParam(value);
            else if (a_note == columnName)
                param = a_noteParam(value);
            else if (a_isAdmin == columnName)
                param = a_isAdminParam(value);
            else
                throw new System.Exception("列名无法找到对应的参数构造方法！");
            return param;
        }
        // 构造：ID识别符:a_id
        private SqlParameter a_idParam(object value)
        {
            return Param("a_id", SqlDbType.UniqueIdentifier, 16, value);
        }
        // 构造：账号:a_user
        private SqlParameter a_userParam(object value)
        {
            return Param("a_user", SqlDbType.NVarChar, 50, value);
        }
        // 构造：密码(加密后):a_pass
        private SqlParameter a_passParam(object value)
        {
            return Param("a_pass", SqlDbType.NVarChar, 100, value);
        }
        // 构造：管理员姓名:a_name
        private SqlParameter a_nameParam(object value)
        {
            return Param("a_name", SqlDbType.NVarChar, 50, value);
        }
        // 构造：索引:a_index
        private SqlParameter a_indexParam(object value)
        {
            return Param("a_index", SqlDbType.Int, 4, value);
        }
        // 构造：创建日期:a_cdate
        private SqlParameter a_cdateParam(object value)
        {
            return Param("a_cdate", SqlDbType.DateTime, 8, value);
        }
        // 构造：更新日期:a_udate
        private SqlParameter a_udateParam(object value)
        {
            return Param("a_udate", SqlDbType.DateTime, 8, value);
        }
        // 构造：是否已登录:a_islogin
        private SqlParameter a_isloginParam(object value)
        {
            return Param("a_islogin", SqlDbType.Bit, 1, value);
        }
        // 构造：备注:a_note
        private SqlParameter a_noteParam(object value)
        {
            return Param("a_note", SqlDbType.NVarChar, 100, value);
        }
        // 构造：是否超级管理员:a_isAdmin
        private SqlParameter a_isAdminParam(object value)
        {
            return Param("a_isAdmin", SqlDbType.Bit, 1, value);
        }
        private static SqlParameter Param(string column, SqlDbType type, int size, object value)
        {
            // The parameter name and SourceColumn both come from column. MyQuery.AddParam later
            // renames the parameter but still reads SourceColumn as the column to compare. For the
            // NVarChar types, size counts characters.
            SqlParameter param = new SqlParameter("@" + column, type, size);
            param.SourceColumn = column;
            param.Value = value;
            return param;
        }
        #endregion
        // 字段定义
        public static string TableName = "N25175_Admin";//表名
        public static string a_id = "a_id";//ID识别符
        public static string a_user = "a_user";//账号
        public static string a_pass = "a_pass";//密码
        public static string a_name = "a_name";//管理员姓名
        public static string a_index = "a_index";//索引
        public static string a_cdate = "a_cdate";//创建日期
        public static string a_udate = "a_udate";//更新日期
        public static string a_islogin = "a_islogin";//是否已登录
        public static string a_note = "a_note";//备注
        public static string a_isAdmin = "a_isAdmin";//是否超级管理员

        // 字段列
        public string[] columns = new string[] { a_user, a_pass, a_name, a_cdate, a_udate, a_islogin, a_note, a_isAdmin };

        #region 数据操作方法  新增记录  Add
        /// <summary>
        /// 功能描述：新增N25175_Admin(管理员表)表的一条记录
        /// </summary>
        public bool Add(N25175_Admin_Model model) { return Add(model, null); }
        /// <summary>
        /// 功能描述：新增N25175_Admin(管理员表)表的一条记录
        /// </summary>
        /// <param name="model">传入N25175_Admin_Model实体</param>
        /// <param name="tran">SqlTransaction事务，事务不为null时使用，反之不使用</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool Add(N25175_Admin_Model model, SqlTransaction tran)
        {
            // Produces "insert into N25175_Admin(a_id,a_user,...,a_isAdmin) values
            // (@a_id,@a_user,...,@a_isAdmin)". The second join puts ",@" between names, and the
            // format string supplies the first @. The result is true when at least one row was
            // inserted.
            string sql = string.Format("insert into {0}({1},{2}) values (@{1},@{3})", TableName, a_id, string.Join(",", columns), string.Join(",@", columns));
            return ExecuteNonQuery(tran, sql, ModelParams(model)) > 0;
        }
        #endregion
        #region 数据操作方法   修改记录  Update
        /// <summary>
        /// 功能描述：修改N25175_Admin(管理员表)表的一条记录
        /// </summary>
        public bool Update(N25175_Admin_Model model) { return Update(model, null); }
        /// <summary>
        /// 功能描述：修改N25175_Admin(管理员表)表的一条记录
        /// </summary>
        /// <param name="model">传入N25175_Admin_Model实体</param>
        /// <param name="tran">SqlTransaction事务，事务不为null时使用，反之不使用</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool Update(N25175_Admin_Model model, SqlTransaction tran)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("update {0} set ", TableName));
            // The comma is skipped before the first column, giving "a_user = @a_user,a_pass =
            // @a_pass,...". Every listed column is overwritten, so the model must carry all
            // current values. In particular, a_pass must hold the encrypted form, or Login will no
            // longer match.
            for (int i = 0; i < columns.Length; i++)
                strSql.Append(string.Format("{0}{1} = @{1}", i == 0 ? "" : ",", columns[i]));
            // Rows are matched by a_id. When no row has that id, the update affects 0 rows and
            // returns false.
            strSql.Append(string.Format(" where {0}=@{0}", a_id));
            return ExecuteNonQuery(tran, strSql.ToString(), ModelParams(model)) > 0;
        }
        private SqlParameter[] ModelParams(N25175_Admin_Model model)
        {
            // Guid.Empty and DateTime.MinValue mark unset values and are sent as DBNull. Strings
            // go as they are, and PrepareCommand turns null strings into DBNull. a_index has no
            // parameter here.
            return new SqlParameter[] {
                a_idParam(model.a_id == Guid.Empty ? Convert.DBNull : model.a_id),
                a_userParam(model.a_user),
                a_passParam(model.a_pass),
                a_nameParam(model.a_name),
                a_cdateParam(model.a_cdate == DateTime.MinValue ? Convert.DBNull : model.a_cdate),
                a_udateParam(model.a_udate == DateTime.MinValue ? Convert.DBNull : model.a_udate),
                a_isloginParam(model.a_islogin),
                a_noteParam(model.a_note),
                a_isAdminParam(model.a_isAdmin) };
        }
        private int ExecuteNonQuery(SqlTransaction tran, string sql, params SqlParameter[] param)
        {
            // With a transaction, the statement joins it on the caller's connection. Without one,
            // it runs on its own connection from WebConnection and commits on its own.
            if (tran != null)
                return SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, sql, param);
            return SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, sql, param);
        }
        #endregion
        #region 数据操作方法   删除记录  DeleteItem
        /// <summary>
        /// 功能描述：删除N25175_Admin(管理员表)表的一条记录
        /// </summary>
        public bool DeleteItem(Guid key) { return DeleteItem(key, null); }
        /// <summary>
        /// 功能描述：删除N25175_Admin(管理员表)表的一条记录
        /// </summary>
        /// <param name="key">传入key</param>
        /// <param name="tran">事务</param>
        public bool DeleteItem(Guid key, SqlTransaction tran)
        {
            // True when at least one row with that id was deleted. A missing id returns false
            // rather than throwing.
            return DeleteWhereData(string.Format("{0}=@{0}", a_id), tran, a_idParam(key)) > 0;
        }
        #endregion
        #region 批量删除数据  DeleteList
        /// <summary>
        /// 功能描述：在一个事务中批量删除N25175_Admin(管理员表)表的多条记录
        /// </summary>
        /// <returns>返回成功删除的记录数</returns>
        public int DeleteList(string[] keys)
        {
            int result = 0;
            using (SqlConnection conn = new SqlConnection(WebConnection.ConnectionString))
            {
                conn.Open();
                // All deletes share one transaction on this connection. Keys that match no row are
                // simply not counted. Any exception, including a key that is not a valid Guid,
                // rolls back every delete and is rethrown, so a count is returned only after a
                // commit.
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    foreach (string item in keys)
                        if (DeleteItem(new Guid(item), tran)) result++;
                    tran.Commit();
                }
                catch
                {
                    // Rollback errors are swallowed so that the rethrown exception is the original
                    // one.
                    try { tran.Rollback(); } catch { }
                    throw;
                }
            }
            return result;
        }
        #endregion
        #region //有条件删除
        public int DeleteWhereData(string where, SqlTransaction tran, params SqlParameter[] param)
        {
            return ExecuteNonQuery(tran, string.Format("delete from {0} where {1}", TableName, where), param);
        }
        #endregion
        #region 数据列表
        public DataTable GetWhereData(string where, params SqlParameter[] commandParameters)
        {
            return GetWhereData(null, where, String.Empty, commandParameters);
        }
        /// <summary>
        /// 功能描述：返回N25175_Admin(管理员表)表的多条记录
        /// </summary>
        public DataTable GetWhereData(SqlTransaction tran, string where, string order, params SqlParameter[] commandParameters)
        {
            StringBuilder strSql = new StringBuilder();
            // The result columns come in a fixed order: a_id, then the columns array, then
            // a_index. Where and order are appended only when they are non-empty.
            strSql.Append(string.Format("Select {0},{1},{2} From {3}", a_id, string.Join(",", columns), a_index, TableName));
            if (!string.IsNullOrEmpty(where)) strSql.Append(string.Format(" Where {0}", where));
            if (!string.IsNullOrEmpty(order)) strSql.Append(string.Format(" Order by {0}", order));
            if (tran == null)
                return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), commandParameters);
            return SQLServerHelper.DataTable(tran, CommandType.Text, strSql.ToString(), commandParameters);
        }
        #endregion
        #region 进行查询返回DataTable    PageingQuery
        public DataTable PageingQuery(int pageindex, int pagesize, MyQuery query, out int count)
        {
            // When the query has no sort keys, pages are ordered by a_id. count returns the number
            // of rows matching the query's conditions, not just the page.
            return FastPageInfo(WebConnection.ConnectionString, a_id, TableName, pageindex, pagesize, query, out count);
        }
        #endregion
        #region CursorPageingQuery  游标分页
        public DataTable CursorPageingQuery(string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
        {
            // execSql runs as given, with no parameters and no transaction. All its rows are read
            // to count them, even though only one page is returned.
            return CursorPageInfo(WebConnection.ConnectionString, execSql, pageindex, pagesize, out pageCount, out recoredcount);
        }
        #endregion
        #region 验证是否存在
        public bool isExist(string where, params SqlParameter[] param)
        {
            // Returns one row when a match exists and no rows otherwise. ExecuteScalar gives null
            // for an empty result, so the null test maps directly to false and true.
            string strSql = String.Format("Select 1 Where Exists (Select 1 From {0} where {1})", TableName, where);
            return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, strSql, param) != null;
        }
        #endregion
        #region QueryData 数据列表
        public DataTable QueryData(MyQuery query)
        {
            // The table comes from the query's MyFrom, so this can read any table on this class's
            // connection.
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        #endregion
        /// <summary>
        /// 功能描述：管理员登录，账号相同且密码为加密后的密码时返回该行，否则返回null
        /// </summary>
        public DataRow Login(string username, string password)
        {
            // The given password is encrypted with passKey before the comparison, so it matches
            // only a stored a_pass produced by EncryptString with the same key. Because that
            // encryption is deterministic, plain equality works. When several rows match, DataRow
            // returns the first, and no match returns null.
            string sql = string.Format("Select {0},{1},{2} From {3} where {4}=@{4} AND {5}=@{5}", a_id, string.Join(",", columns), a_index, TableName, a_user, a_pass);
            return SQLServerHelper.DataRow(WebConnection.ConnectionString, CommandType.Text, sql,
                a_userParam(username), a_passParam(EncryptString.Encrypt(password, EncryptString.passKey)));
        }
    }
}
