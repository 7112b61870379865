/*
 * Provides data access for the N25175_Instrument table, keyed by a Guid i_id, using the same
 * pattern as the configuration access class. The columns array drives the insert, update and
 * select text, and the *Param methods supply the typed parameters. Each call either joins a given
 * SqlTransaction or runs against WebConnection.ConnectionString. i_index is not in columns, so Add
 * and Update never write it, while GetWhereData and the list queries read it and use it as the
 * second sort key after i_sort. The methods at the end return id/name lists of instruments,
 * optionally only those with i_use = 1, plus a per-user flag taken from N25175_User_Instrument.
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
    /// N25175_Instrument
    /// 设备维护表，用于表达有哪些设备，设备的可用状态，和排序方式
    /// 需要包含设备序号，设备名称，是否可用，设备的排序方式，和设备的使用次数
    /// 需要设备的入库时间
    /// </summary>
    public class N25175_Instrument_DAL : SqlPagingHandler
    {
        /// <summary>
        /// 依照列名，构造对应的参数
        /// </summary>
        public SqlParameter GetParam(string columnName, object value)
        {
            // Maps each of the eight column-name fields to its builder with case-sensitive
            // equality; any other name throws.
            SqlParameter param = null;
            if (i_id == columnName){ param = i_idParam(value); }
            else if (i_name == columnName){ param = i_nameParam(value); }
            else if (i_use == columnName){ param = i_useParam(value); }
            else if (i_sort == columnName){ param = i_sortParam(value); }
            else if (i_index == columnName){ param = i_indexParam(value); }
            else if (i_cdate == columnName){ param = i_cdateParam(value); }
            else if (i_udate == columnName){ param = i_udateParam(value); }
            else if (i_staedate == columnName){ param = i_staedateParam(value); }
            else { throw new Exception("列名无法找到对应的参数构造方法！"); }
            return param;
        }
        private SqlParameter i_idParam(object value)
        {
            // A Guid occupies 16 bytes, which is the size declared for UniqueIdentifier.
            SqlParameter param = new SqlParameter("@i_id", SqlDbType.UniqueIdentifier,16);
            param.SourceColumn = i_id;
            param.Value = value;
            return param;
        }
        public static SqlParameter i_nameParam(object value)
        {
            SqlParameter param = new SqlParameter("@i_name", SqlDbType.NVarChar,50);
            param.SourceColumn = i_name;
            param.Value = value;
            return param;
        }
        private SqlParameter i_useParam(object value)
        {
            // Bit carries the in-use flag as true or false.
            SqlParameter param = new SqlParameter("@i_use", SqlDbType.Bit,1);
            param.SourceColumn = i_use;
            param.Value = value;
            return param;
        }
        private SqlParameter i_sortParam(object value)
        {
            SqlParameter param = new SqlParameter("@i_sort", SqlDbType.Int,4);
            param.SourceColumn = i_sort;
            param.Value = value;
            return param;
        }
        private SqlParameter i_indexParam(object value)
        {
            // In this class only GetParam calls this builder, because i_index is missing from
            // columns and from the Add and Update parameter lists.
            SqlParameter param = new SqlParameter("@i_index", SqlDbType.Int,4);
            param.SourceColumn = i_index;
            param.Value = value;
            return param;
        }
        private SqlParameter i_cdateParam(object value)
        {
            SqlParameter param = new SqlParameter("@i_cdate", SqlDbType.DateTime);
            param.SourceColumn = i_cdate;
            param.Value = value;
            return param;
        }
        private SqlParameter i_udateParam(object value)
        {
            SqlParameter param = new SqlParameter("@i_udate", SqlDbType.DateTime);
            param.SourceColumn = i_udate;
            param.Value = value;
            return param;
        }
        private SqlParameter i_staedateParam(object value)
        {
            // i_staedate is sent as a 4-byte Int, and Add and Update pass the model value
            // unchanged, with no mapping of a default value to NULL.
            SqlParameter param = new SqlParameter("@i_staedate", SqlDbType.Int,4);
            param.SourceColumn = i_staedate;
            param.Value = value;
            return param;
        }
        /// <summary>
        /// 功能描述：新增一条记录(不使用事务)
        /// </summary>
        public bool Add(N25175_Instrument_Model model) { return Add(model, null); }
        /// <summary>
        /// 增加
        /// </summary>
        public bool Add(N25175_Instrument_Model model, SqlTransaction tran)
        {
            // Produces "insert into
            // N25175_Instrument(i_id,i_name,i_use,i_sort,i_cdate,i_udate,i_staedate) values
            // (@i_id,@i_name,@i_use,@i_sort,@i_cdate,@i_udate,@i_staedate) ".
            StringBuilder strSql=new StringBuilder();
            strSql.Append(string.Format("insert into {0}(",TableName));
            strSql.Append(string.Format("{0},", i_id));
            strSql.Append(string.Join(",", columns));
            strSql.Append(") values (");
            strSql.Append(string.Format("@{0},", i_id));
            for (int i = 0; i < columns.Length; i++)
            {
                strSql.Append(String.Format("@{0}", columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            strSql.Append(") ");
            int r = 0;
            // Guid.Empty is sent as DBNull, so whether an insert with an unset id succeeds depends
            // on the column definition. DateTime.MinValue dates are also sent as NULL. The model's
            // i_index is never sent.
            SqlParameter[] __param = new SqlParameter[]{i_idParam(model.i_id==Guid.Empty?Convert.DBNull:model.i_id)
                , i_nameParam(model.i_name)
                , i_useParam(model.i_use)
                , i_sortParam(model.i_sort)
                , i_cdateParam(model.i_cdate==DateTime.MinValue?Convert.DBNull:model.i_cdate)
                , i_udateParam(model.i_udate==DateTime.MinValue?Convert.DBNull:model.i_udate)
                , i_staedateParam(model.i_staedate) 
                };
            if (tran != null)
                r = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), __param);
            else
                r = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), __param);
            // Returns true when at least one row was inserted.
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
        public bool Update(N25175_Instrument_Model model) { return Update(model, null); }
        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(N25175_Instrument_Model model, SqlTransaction tran)
        {
            // Produces "update N25175_Instrument set  i_name = @i_name , ... , i_staedate =
            // @i_staedate  where i_id=@i_id  ", overwriting all six non-key columns from the
            // model.
            StringBuilder strSql=new StringBuilder();
            strSql.Append(string.Format("update {0} set ",TableName));
            for (int i = 0; i < columns.Length; i++)
            {
                strSql.Append(string.Format(" {0} = @{0} ", columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            strSql.Append(" where i_id=@i_id  ");
            int r = 0;
            // @i_id is used only by the where clause. If the model id is Guid.Empty it becomes
            // DBNull, and under default ANSI_NULLS "i_id=NULL" matches nothing, so Update returns
            // false.
            SqlParameter[] __param = new SqlParameter[]{i_idParam(model.i_id==Guid.Empty?Convert.DBNull:model.i_id)
                , i_nameParam(model.i_name)
                , i_useParam(model.i_use)
                , i_sortParam(model.i_sort)
                , i_cdateParam(model.i_cdate==DateTime.MinValue?Convert.DBNull:model.i_cdate)
                , i_udateParam(model.i_udate==DateTime.MinValue?Convert.DBNull:model.i_udate)
                , i_staedateParam(model.i_staedate) 
                  };
            // A given transaction makes the update part of that unit of work.
            if (tran != null)
                r = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), __param);
            else
                r = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), __param);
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
        public bool DeleteItem(Guid key)
        {
            // Deletes outside any transaction.
            return DeleteItem(key, null);
        }
        /// <summary>
        /// 依照编号，删除单行数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tran"></param>
        /// <returns></returns>
        public bool DeleteItem(Guid key, SqlTransaction tran)
        {
            // Produces "delete from N25175_Instrument  where i_id=@i_id "; unlike Add, the key is
            // not mapped to DBNull when it is Guid.Empty.
            StringBuilder strSql=new StringBuilder();
            strSql.Append(string.Format("delete from {0} ",TableName));
            strSql.Append(string.Format(" where {0}=@{0} ",i_id));
            // The Guid key goes directly into the parameter value.
            SqlParameter param = i_idParam(key);
            int flag = 0;
            if (tran != null)
                flag = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), new SqlParameter[] { param });
            else
                flag = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);
            // false when no row has the given id.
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
            // Deletes every key inside one transaction and counts only keys that matched a row.
            // Each key is parsed with new Guid(k), so a malformed string throws FormatException
            // and a null throws ArgumentNullException. The catch below then undoes deletions
            // already made.
            int count = 0;
            using (SqlConnection myconnection = new SqlConnection(WebConnection.ConnectionString))
            {
                myconnection.Open();
                // Every DeleteItem call shares this transaction and this connection.
                SqlTransaction tran = myconnection.BeginTransaction();
                try
                {
                    foreach (string k in keys)
                    {
                        if (DeleteItem(new Guid(k), tran))
                            count++;
                    }
                    tran.Commit();
                }
                catch (Exception e)
                {
                    try
                    {
                        // A rollback failure is ignored so that it does not hide the exception
                        // being rethrown.
                        tran.Rollback();
                    }
                    catch
                    { }
                    // The caller sees the original failure, and nothing from this batch remains
                    // deleted.
                    throw e;
                }
            }
            // Reached only after a successful commit.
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
            // The where text is inserted as raw SQL after "where", and its values belong in the
            // parameters. The result is the deleted-row count.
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
            // Forwards without a transaction.
            return DeleteWhereData(where, null, param);
        }
        /// <summary>
        /// 直接执行语句，SqlParameter可选
        /// </summary>
        public object ExecuteScalar(string sql, SqlTransaction tran, params SqlParameter[] commandParameters)
        {
            // Executes arbitrary SQL text and returns its scalar result, inside the transaction
            // when one is given.
            if (tran != null)
            {
                return SQLServerHelper.ExecuteScalar(tran, CommandType.Text, sql, commandParameters);
            }
            else
            {
                return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, sql, commandParameters);
            }
        }
        public object ExecuteScalar(string ConnectionString, string sql, params SqlParameter[] commandParameters)
        {
            // Uses the connection string passed by the caller instead of the default one.
            return SQLServerHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql, commandParameters);
        }
        //=============表格数据访问===================
        /// <summary>
        /// 按照用户提供的条件构造数据集
        /// </summary>
        public DataTable GetWhereData(string where, params  SqlParameter[] commandParameters)
        {
            // Passes string.Empty as the order, so the query has no Order by clause.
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
            // Produces " Select i_id,i_name,i_use,i_sort,i_cdate,i_udate,i_staedate,i_index From
            // N25175_Instrument ". i_index is appended because columns lacks it, so the table
            // carries all eight columns.
            StringBuilder strSql=new StringBuilder();
            strSql.Append(string.Format(" Select {0},{1}",i_id,string.Join(",", columns)));
            strSql.Append(string.Format(",{0}", i_index));
            strSql.Append(string.Format(" From {0} ",TableName));
            // Only an exact empty string suppresses the Where or Order by clause.
            if (where != string.Empty) { strSql.Append(string.Format(" Where {0} ", where)); }
            if (order != string.Empty) { strSql.Append(string.Format(" Order by {0} ", order)); }
            DataTable dt = null;
            // A null transaction uses the default connection string.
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
            // Uses i_id as the key column for the inherited FastPageInfo, which sets count.
            return FastPageInfo(WebConnection.ConnectionString, i_id, TableName, pageindex, pagesize, query, out count);
        }
        /// <summary>
        /// 执行游标分页，
        /// </summary>
         public DataTable  CursorPageingQuery(string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
        {
            // Delegates paging of the caller's execSql to the inherited CursorPageInfo.
            return CursorPageInfo(WebConnection.ConnectionString, execSql, pageindex, pagesize, out pageCount, out recoredcount);
        }
        /// <summary>
        /// 查询是否满足条件的行
        /// </summary>
        public bool isExist(string where, params SqlParameter[] param)
        {
            // A matching row makes the query return 1 and no match returns no row, so a null
            // scalar maps to false.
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
            // Runs the SQL and the parameter list generated by the MyQuery object.
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        /// <summary>
        /// 执行自定义查询的标量数据
        /// </summary>
        public object QueryScalarData(MyQuery query)
        {
            // Returns the first column of the first row of the MyQuery SQL.
            return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        public DataTable  GetOptionFill()
        {
            // Lists only instruments with i_use = 1, ordered by i_sort with i_index breaking ties:
            // two rows with i_sort 1 come out in ascending i_index order.
            string sql = string.Format("Select i_id,i_name From {0} where i_use = 1 order by i_sort ,i_index",TableName );
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sql);
        }
        public DataTable GetUserAllowInstrument(Guid userid)
        {
            // For each in-use instrument, the correlated subquery returns 1 when an
            // N25175_User_Instrument row links it to the user, and isNull turns "no row" into 0,
            // so isExist is 1 or 0. This expects at most one link row per user and instrument,
            // because a scalar subquery that returns several rows raises an error. The table names
            // are written out here, so changing TableName does not affect this query.
            string sql = string.Format(@"Select i_id,i_name,

            isNull((select 1 From N25175_User_Instrument  where ui_iid =i_id AND ui_uid=@ui_uid ),0) as isExist

            From N25175_Instrument where i_use=1 Order BY i_sort,i_index",userid.ToString());

            // The user id is bound here as a UniqueIdentifier and reaches the query only through
            // @ui_uid.
            SqlParameter param = new SqlParameter("@ui_uid", SqlDbType.UniqueIdentifier);
            param.Value = userid;

            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sql, param);
        }
        public DataTable FillOption()
        {
            // Unlike GetOptionFill, includes instruments whose i_use is 0.
            string sql = string.Format("Select i_id,i_name From N25175_Instrument Order by i_sort,i_index");
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sql);
        }
        public DataTable GetUseInstrument()
        {
            // Returns the same rows and order as GetOptionFill, but with the table name written
            // out instead of taken from TableName.
            string sql = string.Format("Select i_id,i_name From N25175_Instrument where i_use=1 Order by i_sort,i_index");
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sql );
        }
        #region 变量
        /// <summary>
        /// Static and writable, so reassigning it changes the table for the generic statements, but
        /// not for the queries above that name the table directly.
        /// </summary>
        public static string TableName = "N25175_Instrument";
        public static string i_id = "i_id";//主键
        public static string i_name = "i_name";//设备名称
        public static string i_use = "i_use";//设备是否使用
        public static string i_sort = "i_sort";//设备排序方式
        public static string i_index = "i_index";//设备入库顺序
        public static string i_cdate = "i_cdate";//设备创建时间
        public static string i_udate = "i_udate";//设备上次更新时间
        public static string i_staedate = "i_staedate";//设备状态修改时间
        /// <summary>
        /// Sets the column order for the insert, update and select text. It excludes the key i_id
        /// and also i_index, which is therefore never written by Add or Update.
        /// </summary>
        public string[] columns = new string[] { i_name, i_use, i_sort,i_cdate,i_udate,i_staedate  };
        #endregion
    }
}
