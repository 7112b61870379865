/*
 * Provides data access for the N25175_Config table: it builds parameterized insert, update, delete
 * and select statements from the static column-name strings at the bottom of the class and runs
 * them through SQLServerHelper. The columns array holds the non-key columns in a fixed order, and
 * Add, Update and GetWhereData all join it into SQL text. The per-column *Param methods supply the
 * matching "@name" parameters, so a column added to the array needs a parameter builder and a
 * model value in each statement. Most methods take an optional SqlTransaction: null runs against
 * WebConnection.ConnectionString, otherwise the statement joins that transaction. Paging goes to
 * the inherited SqlPagingHandler methods.
 */
namespace MITAVIA
{
    using ZenraTro;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;
    using DravaLor;
    using System.Linq;
    using CYREREL_Common;
    /// <summary>
    ///
    /// N25175_Config
    /// </summary>
    public class N25175_Config_DAL : SqlPagingHandler
    {
        /// <summary>
        /// 依照列名，构造对应的参数
        /// </summary>
        public SqlParameter GetParam(string columnName, object value)
        {
            // Chooses the typed parameter builder by comparing columnName with the static name
            // fields, using ordinary case-sensitive string equality; for example
            // GetParam("cg_note", "x") yields an NVarChar(50) parameter named @cg_note. Any other
            // name, including a different casing, throws.
            SqlParameter param = null;
            if (cg_id == columnName){ param = cg_idParam(value); }
            else if (cg_value == columnName){ param = cg_valueParam(value); }
            else if (cg_note == columnName){ param = cg_noteParam(value); }
            else if (cg_cdate == columnName){ param = cg_cdateParam(value); }
            else { throw new Exception("列名无法找到对应的参数构造方法！"); }
            return param;
        }
        private SqlParameter cg_idParam(object value)
        {
            // The key is sent as a 4-byte Int; SourceColumn names the column this parameter maps
            // to when it is used with a DataAdapter.
            SqlParameter param = new SqlParameter("@cg_id", SqlDbType.Int,4);
            param.SourceColumn = cg_id;
            param.Value = value;
            return param;
        }
        private SqlParameter cg_valueParam(object value)
        {
            // cg_value is declared with a size of 100 characters, twice the 50 used for cg_note
            // below.
            SqlParameter param = new SqlParameter("@cg_value", SqlDbType.NVarChar,100);
            param.SourceColumn = cg_value;
            param.Value = value;
            return param;
        }
        private SqlParameter cg_noteParam(object value)
        {
            SqlParameter param = new SqlParameter("@cg_note", SqlDbType.NVarChar,50);
            param.SourceColumn = cg_note;
            param.Value = value;
            return param;
        }
        private SqlParameter cg_cdateParam(object value)
        {
            // No size is given for DateTime; Add and Update pass DBNull here when the model date
            // is unset.
            SqlParameter param = new SqlParameter("@cg_cdate", SqlDbType.DateTime);
            param.SourceColumn = cg_cdate;
            param.Value = value;
            return param;
        }
        /// <summary>
        /// 功能描述：新增一条记录(不使用事务)
        /// </summary>
        public bool Add(N25175_Config_Model model) { return Add(model, null); }
        /// <summary>
        /// 增加
        /// </summary>
        public bool Add(N25175_Config_Model model, SqlTransaction tran)
        {
            // Produces "insert into N25175_Config(cg_id,cg_value,cg_note,cg_cdate) values
            // (@cg_id,@cg_value,@cg_note,@cg_cdate) "; the key value is written explicitly from
            // model.cg_id.
            StringBuilder strSql=new StringBuilder();
            strSql.Append(string.Format("insert into {0}(",TableName));
            strSql.Append(string.Format("{0},", cg_id));
            strSql.Append(string.Join(",", columns));
            strSql.Append(") values (");
            strSql.Append(string.Format("@{0},", cg_id));
            // Adds a comma after every placeholder except the last, so the three columns give
            // "@cg_value,@cg_note,@cg_cdate".
            for (int i = 0; i < columns.Length; i++)
            {
                strSql.Append(String.Format("@{0}", columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            strSql.Append(") ");
            int r = 0;
            // The array order differs from the SQL order, but parameters bind by name, so order
            // does not matter. A cg_cdate of DateTime.MinValue (the default of an unset DateTime,
            // and below SQL Server datetime's range) is sent as DBNull, so the column stores NULL.
            SqlParameter[] __param = new SqlParameter[]{cg_valueParam(model.cg_value)
                , cg_idParam(model.cg_id)
                , cg_noteParam(model.cg_note)
                , cg_cdateParam(model.cg_cdate==DateTime.MinValue?Convert.DBNull:model.cg_cdate) 
                };
            // With a transaction, the insert runs on that transaction's connection and commits or
            // rolls back with it.
            if (tran != null)
                r = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), __param);
            else
                r = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), __param);
            // r is the affected-row count, so true means at least one row was inserted.
            if (r > 0)
            {
                
                    return true;
                
            }
            else
                return false;
        }
        /// <summary>
        /// 功能描述：修改一条记录(不使用事务)
        /// </summary>
        public bool Update(N25175_Config_Model model) { return Update(model, null); }
        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(N25175_Config_Model model, SqlTransaction tran)
        {
            // Produces "update N25175_Config set  cg_value = @cg_value , cg_note = @cg_note ,
            // cg_cdate = @cg_cdate  where cg_id=@cg_id  ". Every non-key column is overwritten
            // from the model, so a partly filled model replaces the stored values.
            StringBuilder strSql=new StringBuilder();
            strSql.Append(string.Format("update {0} set ",TableName));
            for (int i = 0; i < columns.Length; i++)
            {
                strSql.Append(string.Format(" {0} = @{0} ", columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            // The key appears only in the where clause, so an update never changes a row's cg_id.
            strSql.Append(" where cg_id=@cg_id  ");
            int r = 0;
            SqlParameter[] __param = new SqlParameter[]{cg_valueParam(model.cg_value)
                , cg_noteParam(model.cg_note)
                , cg_cdateParam(model.cg_cdate==DateTime.MinValue?Convert.DBNull:model.cg_cdate) 
                ,cg_idParam(model.cg_id)};
            if (tran != null)
                r = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), __param);
            else
                r = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), __param);
            // Zero affected rows, meaning no row has that cg_id, returns false rather than
            // throwing.
            if (r > 0)
            {
                
                    return true;
            }
                else
            {
                return false;
            }
        }
        /// <summary>
        /// 依照编号，删除单行数据
        /// </summary>
        public bool DeleteItem(int key)
        {
            // A null transaction makes the delete run on its own against the default connection
            // string.
            return DeleteItem(key, null);
        }
        /// <summary>
        /// 依照编号，删除单行数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tran"></param>
        /// <returns></returns>
        public bool DeleteItem(int key, SqlTransaction tran)
        {
            // Produces "delete from N25175_Config  where cg_id=@cg_id ".
            StringBuilder strSql=new StringBuilder();
            strSql.Append(string.Format("delete from {0} ",TableName));
            strSql.Append(string.Format(" where {0}=@{0} ",cg_id));
            SqlParameter param = cg_idParam(key);
            int flag = 0;
            // The transactional call wraps the single parameter in an array, and the other call
            // passes it through the params argument.
            if (tran != null)
                flag = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), new SqlParameter[] { param });
            else
                flag = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);
            // A key that matches no row returns false.
            if (flag > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 指定key列表，批量删除
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public int DeleteList(string[] keys)
        {
            // Runs all deletions on one connection inside one transaction, so they either all
            // commit or all roll back. count includes only keys that matched a row: keys
            // {"3","99"} with only row 3 present commit and return 1, because a missing key does
            // not abort.
            int count = 0;
            using (SqlConnection myconnection = new SqlConnection(WebConnection.ConnectionString))
            {
                myconnection.Open();
                // This transaction is passed to every DeleteItem call, so all deletes share this
                // connection.
                SqlTransaction tran = myconnection.BeginTransaction();
                try
                {
                    foreach (string k in keys)
                    {
                        // int.Parse throws FormatException on a malformed key, which triggers the
                        // rollback.
                        if (DeleteItem(int.Parse(k), tran))
                            count++;
                    }
                    tran.Commit();
                }
                catch (Exception e)
                {
                    // Any failure during rollback is swallowed so that the exception from the
                    // delete loop is the one rethrown.
                    try
                    {
                        tran.Rollback();
                    }
                    catch
                    { }
                    // The exception propagates after rollback, and the using block still disposes
                    // the connection.
                    throw e;
                }
            }
            // count is only returned after a successful commit.
            return count;
        }
        /// <summary>
        /// 通过条件删除
        /// </summary>
        /// <param name="where"></param>
        /// <param name="tran"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public int DeleteWhereData(string where, SqlTransaction tran, params SqlParameter[] param)
        {
            // where is inserted into the SQL text as given, after "where", so values should be
            // passed as parameters named in that text. An empty string leaves "where  " with no
            // condition and the statement fails. The return value is the number of deleted rows, 0
            // when none match.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0} ",TableName));
            strSql.Append(string.Format(" where {0} ",where));
            int count = 0;
            if (tran == null)
            {
                count = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);
            }
            else
            {
                count = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), param);
            }
            return count;
        }
        /// <summary>
        /// 通过条件删除
        /// </summary>
        /// <param name="where"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public int DeleteWhereData(string where, params SqlParameter[] param)
        {
            // Forwards with no transaction.
            return DeleteWhereData(where, null, param);
        }
        /// <summary>
        /// 直接执行语句，SqlParameter可选
        /// </summary>
        public object ExecuteScalar(string sql, SqlTransaction tran, params SqlParameter[] commandParameters)
        {
            // Runs any SQL text, not only statements on this table, and returns the first column
            // of the first row.
            if (tran != null)
            {
                return SQLServerHelper.ExecuteScalar(tran, CommandType.Text, sql, commandParameters);
            }
            else
            {
                return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, sql, commandParameters);
            }
        }
        /// <summary>
        /// Lets the caller target another database through its own connection string; this overload
        /// takes no transaction.
        /// </summary>
        public object ExecuteScalar(string ConnectionString, string sql, params SqlParameter[] commandParameters)
        {
            return SQLServerHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql, commandParameters);
        }
        //=============表格数据访问===================
        /// <summary>
        /// 按照用户提供的条件构造数据集
        /// </summary>
        public DataTable GetWhereData(string where, params  SqlParameter[] commandParameters)
        {
            // string.Empty as the order means the query gets no Order by clause.
            return GetWhereData(null,where, string.Empty, commandParameters);
        }
        /// <summary>
        /// 按照用户提供的条件构造数据集
        /// </summary>
        public DataTable GetWhereData(string where, string order, params  SqlParameter[] commandParameters)
        {
            return GetWhereData(null,where, order, commandParameters);
        }
        /// <summary>
        /// 按照用户提供的条件构造数据集
        /// </summary>
        public DataTable GetWhereData(SqlTransaction tran,string where, string order, params  SqlParameter[] commandParameters)
        {
            // Produces " Select cg_id,cg_value,cg_note,cg_cdate,cg_id From N25175_Config " and
            // then the optional Where and Order by clauses.
            StringBuilder strSql=new StringBuilder();
            strSql.Append(string.Format(" Select {0},{1}",cg_id,string.Join(",", columns)));
            strSql.Append(string.Format(",{0}", cg_id));
            strSql.Append(string.Format(" From {0} ",TableName));
            // Only an exact empty string omits a clause, and where and order are both inserted as
            // raw SQL.
            if (where != string.Empty) { strSql.Append(string.Format(" Where {0} ", where)); }
            if (order != string.Empty) { strSql.Append(string.Format(" Order by {0} ", order)); }
            DataTable dt = null;
            // A null transaction reads through the default connection string.
            if (tran == null) dt = SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), commandParameters);
            else dt = SQLServerHelper.DataTable(tran, CommandType.Text, strSql.ToString(), commandParameters);
            return dt;
        }
        //============================================
        /// <summary>
        /// 获取分页信息
        /// </summary>
        public DataTable PageingQuery(int pageindex, int pagesize, MyQuery query, out int count)
        {
            // Passes cg_id as the key column to the inherited FastPageInfo, which fills count.
            return FastPageInfo(WebConnection.ConnectionString, cg_id, TableName, pageindex, pagesize, query, out count);
        }
        /// <summary>
        /// 执行游标分页，
        /// </summary>
         public DataTable  CursorPageingQuery(string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
        {
            // Pages the caller-supplied execSql through the inherited CursorPageInfo, which fills
            // both out values.
            return CursorPageInfo(WebConnection.ConnectionString, execSql, pageindex, pagesize, out pageCount, out recoredcount);
        }
        /// <summary>
        /// 查询是否满足条件的行
        /// </summary>
        public bool isExist(string where, params SqlParameter[] param)
        {
            // Produces "Select 1 Where Exists (Select 1 From N25175_Config where ...)", which
            // returns one row holding 1 when a match exists and no row otherwise. A null scalar is
            // therefore read as no match.
            string strSql = string.Format("Select 1 Where Exists (Select 1 From {0} where {1})",TableName, where);
            var result = SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, strSql, param);
            if (result != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 执行自定义查询
        /// </summary>
        public DataTable QueryData(MyQuery query)
        {
            // Both the SQL text and its parameters come from the MyQuery object, run against the
            // default connection.
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        /// <summary>
        /// 执行自定义查询的标量数据
        /// </summary>
        public object QueryScalarData(MyQuery query)
        {
            return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        #region 变量
        /// <summary>
        /// Static and writable, so assigning a new value changes the table used by every instance
        /// of this class.
        /// </summary>
        public static string TableName = "N25175_Config";
        public static string cg_id = "cg_id";//主鍵
        public static string cg_value = "cg_value";//配置值,预留字段
        public static string cg_note = "cg_note";//配置标识
        public static string cg_cdate = "cg_cdate";//配置创建时间
        /// <summary>
        /// Fixes the order of non-key columns in the insert, update and select text. The key cg_id
        /// is handled separately in each statement.
        /// </summary>
        public string[] columns = new string[] { cg_value,cg_note,cg_cdate	 };
        #endregion
    }
}
