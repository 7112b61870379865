using System;
using System.Text;
using System.Data.SqlClient;
using DravaLor;
using ZenraTro;
using System.Data;

namespace MITAVIA
{
    /// <summary>
    /// Data access for the N25175_User_Instrument table. Every query is built as SQL text from the
    /// static column-name fields and sent through SQLServerHelper. Most methods take an optional
    /// SqlTransaction: when it is non-null the command runs on that transaction, otherwise it runs
    /// against WebConnection.ConnectionString. The paging methods hand their work to helpers
    /// inherited from SqlPagingHandler.
    /// </summary>
    public class N25175_User_Instrument_DAL : SqlPagingHandler
    {
        //数据表名
        public static string TableName = "N25175_User_Instrument";
        //数据表单列
        #region Fields

        public static string ui_id = "ui_id";
        /// <summary>
        /// Each field's value serves twice: as the column name in generated SQL and, with "@"
        /// prefixed, as the parameter name. Add and Update build "@{0}" placeholders from these
        /// fields, but the *Param methods hard-code their parameter names. Renaming one side
        /// without the other breaks the binding.
        /// </summary>
        public static string ui_uid = "ui_uid";
        public static string ui_iid = "ui_iid";
        public static string ui_sort = "ui_sort";
        public static string ui_cdate = "ui_cdate";
        public static string ui_number = "ui_number";

        #endregion
        //数据表除过主键和排序列之外的列，用于增改查时使用。
        public string[] columns = new string[] { ui_uid, ui_iid,ui_cdate, ui_number };




        #region 获得指定列的参数构造方式
        /// <summary>
        /// 获得指定列名的参数
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="value">需要赋的值</param>
        /// <returns></returns>
        public SqlParameter GetParam(string columnName, object value)
        {
            // Maps a column name to its typed parameter builder. The == comparison is an ordinal,
            // case-sensitive string comparison, so "UI_ID" or a name with spaces matches nothing
            // and falls through to the exception.
            SqlParameter p = null;
            if (ui_id == columnName)
                p = ui_idParam(value);
            else if (ui_uid == columnName)
                p = ui_uidParam(value);
            else if (ui_iid == columnName)
                p = ui_iidParam(value);
            else if (ui_sort == columnName)
                p = ui_sortParam(value);
            else if (ui_cdate == columnName)
                p = ui_cdateParam(value);
            else if (ui_number == columnName)
                p = ui_numberParam(value);            
            else
                throw new Exception("列名无法找到对应的参数构造方法！");
            return p;
        }

        private SqlParameter ui_idParam(object value)
        {

            // Size 16 matches the byte length of a GUID. The value is stored as given, so callers
            // may pass either a Guid or Convert.DBNull.
            SqlParameter p = new SqlParameter("@ui_id", System.Data.SqlDbType.UniqueIdentifier, 16);
            p.SourceColumn = "ui_id";
            p.Value = value;
            return p;

        }



        private SqlParameter ui_uidParam(object value)
        {

            SqlParameter p = new SqlParameter("@ui_uid", System.Data.SqlDbType.UniqueIdentifier, 16);
            p.SourceColumn = "ui_uid";
            p.Value = value;
            return p;

        }



        private SqlParameter ui_iidParam(object value)
        {

            SqlParameter p = new SqlParameter("@ui_iid", System.Data.SqlDbType.UniqueIdentifier, 16);
            p.SourceColumn = "ui_iid";
            p.Value = value;
            return p;

        }



        private SqlParameter ui_sortParam(object value)
        {

            // An Int parameter with size 4, the byte width of a SQL int.
            SqlParameter p = new SqlParameter("@ui_sort", System.Data.SqlDbType.Int, 4);
            p.SourceColumn = "ui_sort";
            p.Value = value;
            return p;

        }



        private SqlParameter ui_cdateParam(object value)
        {

            // DateTime needs no size. Add and Update pass Convert.DBNull in place of
            // DateTime.MinValue, so an unset date reaches the database as NULL.
            SqlParameter p = new SqlParameter("@ui_cdate", System.Data.SqlDbType.DateTime);
            p.SourceColumn = "ui_cdate";
            p.Value = value;
            return p;

        }


        private SqlParameter ui_numberParam(object value)
        {

            // Unlike the other builders, ui_number has no null mapping in Add or Update, so a
            // model value of 0 is written as 0.
            SqlParameter p = new SqlParameter("@ui_number", System.Data.SqlDbType.Int);
            p.SourceColumn = "ui_number";
            p.Value = value;
            return p;

        }



        #endregion
        #region 更多扩展方法

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="model">实体类型</param>
        /// <param name="tran">事务对象</param>
        /// <returns></returns>
        public bool Add(N25175_User_Instrument_Model model, SqlTransaction tran)
        {
            // Produces "insert into N25175_User_Instrument(ui_id,ui_uid,ui_iid,ui_cdate,ui_number)
            // values (@ui_id,@ui_uid,@ui_iid,@ui_cdate,@ui_number)". ui_sort is not listed, so
            // this statement does not set it.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("insert into {0}(", TableName));

            strSql.Append(string.Format("{0},", ui_id));
            strSql.Append(string.Join(",", columns));
            strSql.Append(") values (");
            strSql.Append(string.Format("@{0},", ui_id));
            // A comma follows every placeholder except the last. With the four entries in columns,
            // this yields "@ui_uid,@ui_iid,@ui_cdate,@ui_number".
            for (int i = 0; i < columns.Length; i++)
            {
                strSql.Append(string.Format("@{0}", columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            strSql.Append(") ");
            // Guid.Empty and DateTime.MinValue are treated as "not set" and sent as NULL. SQL
            // Server binds parameters by name, so the array order need not match the placeholder
            // order.
            SqlParameter[] para = {
                                      ui_idParam(model.ui_id==System.Guid.Empty?Convert.DBNull:model.ui_id),
                                      ui_uidParam(model.ui_uid==System.Guid.Empty?Convert.DBNull:model.ui_uid),
                                      ui_iidParam(model.ui_iid==System.Guid.Empty?Convert.DBNull:model.ui_iid),
                                      ui_cdateParam(model.ui_cdate==DateTime.MinValue?Convert.DBNull:model.ui_cdate),
                                      ui_numberParam(model.ui_number)
                                     
                                  };
            int count = 0;
            // A supplied transaction keeps the insert inside the caller's unit of work. With null,
            // the helper is given the shared connection string instead.
            if (tran != null)
                count = SQLServerHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, strSql.ToString(), para);
            else
                count = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, System.Data.CommandType.Text, strSql.ToString(), para);
            // Success means the helper reported at least one affected row.
            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="model">实体类型</param>
        /// <param name="tran">事务对象</param>
        /// <returns></returns>
        public bool Update(N25175_User_Instrument_Model model, SqlTransaction tran)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("update {0} set ", TableName));
            // Builds " ui_uid = @ui_uid , ui_iid = @ui_iid , ui_cdate = @ui_cdate , ui_number =
            // @ui_number ". ui_id appears only in the where clause, and ui_sort is never updated
            // here.
            for (int i = 0; i < columns.Length; i++)
            {
                strSql.Append(string.Format(" {0} = @{0} ", columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            strSql.Append(" where ui_id=@ui_id  ");
            // If model.ui_id is Guid.Empty it is sent as NULL. Under the default ANSI_NULLS
            // setting, "ui_id=NULL" matches no row, so the count is 0 and Update returns false.
            SqlParameter[] para = {
                                      ui_idParam(model.ui_id==System.Guid.Empty?Convert.DBNull:model.ui_id),
                                      ui_uidParam(model.ui_uid==System.Guid.Empty?Convert.DBNull:model.ui_uid),
                                      ui_iidParam(model.ui_iid==System.Guid.Empty?Convert.DBNull:model.ui_iid),
                                      ui_cdateParam(model.ui_cdate==DateTime.MinValue?Convert.DBNull:model.ui_cdate),
                                      ui_numberParam(model.ui_number)
                                     
                                  };
            int count = 0;
            if (tran != null)
                count = SQLServerHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, strSql.ToString(), para);
            else
                count = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, System.Data.CommandType.Text, strSql.ToString(), para);

            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        #endregion
        #region 基本操作方法
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="key">主键</param>
        /// <returns></returns>
        public bool DeleteItem(Guid key)
        {
            // Passing a null transaction makes the two-argument overload use the connection
            // string.
            return DeleteItem(key, null);
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="key">主键</param>
        /// <param name="tran">事务对象</param>
        /// <returns></returns>
        public bool DeleteItem(Guid key, SqlTransaction tran)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0} ", TableName));
            strSql.Append(string.Format(" where {0}=@{0} ", ui_id));
            // The key is passed unchanged, so Guid.Empty is sent as a real GUID value, not as
            // NULL.
            SqlParameter param = ui_idParam(key);
            int count = 0;
            if (tran != null)
                count = SQLServerHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, strSql.ToString(), param);

            else
                count = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, System.Data.CommandType.Text, strSql.ToString(), param);

            // Returns false when no row had that key, for example one that was already deleted.
            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// 批量删除数据
        /// </summary>
        /// <param name="keys">主键集合</param>
        /// <returns></returns>
        public int DeleteList(string[] keys)
        {
            // All deletes share one connection and one transaction, so the batch commits or rolls
            // back as a whole. count tallies only keys that removed a row. An empty array commits
            // nothing and returns 0. A duplicated key deletes on its first occurrence and is not
            // counted again.
            int count = 0;
            using (SqlConnection conn = new SqlConnection(DravaLor.WebConnection.ConnectionString))
            {
                conn.Open();
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    foreach (string key in keys)
                    {
                        // new Guid(key) throws for a malformed or null string. That exception
                        // lands in the catch block and undoes deletes already made in this batch.
                        if (DeleteItem(new Guid(key), tran))
                            count++;
                    }
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    // A failure during rollback is swallowed, so the exception that is rethrown is
                    // the one that stopped the loop.
                    try
                    {
                        tran.Rollback();
                    }
                    catch
                    {

                    }
                    throw ex;
                }
            }
            return count;
        }




        /// <summary>
        /// 删除指定条件的数据
        /// </summary>
        /// <param name="where">删除 sql SQL where语句 不须要 where 关键字</param>
        /// <param name="tran">事务对象</param>
        /// <param name="param">参数集合</param>
        /// <returns></returns>
        public int DeleteWhereData(string where, SqlTransaction tran, params SqlParameter[] param)
        {
            // The where text is inserted verbatim after " where ". Any values it references must
            // arrive through param. An empty string leaves a bare "where" and the statement fails.
            // Unlike DeleteItem, this returns the affected row count rather than a bool.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0} ", TableName));
            strSql.Append(string.Format(" where {0} ", where));
            int count = 0;
            if (tran == null)
            {

                count = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, System.Data.CommandType.Text, strSql.ToString(), param);
            }
            else
            {
                count = SQLServerHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, strSql.ToString(), param);
            }
            return count;
        }

        /// <summary>
        /// 删除指定条件的数据
        /// </summary>
        /// <param name="where">删除 sql SQL where语句 不须要 where 关键字</param>
        /// <param name="param">参数集合</param>
        /// <returns></returns>
        public int DeleteWhereData(string where, params SqlParameter[] param)
        {
            // Delegates with a null transaction, so it runs on its own connection.
            return DeleteWhereData(where, null, param);
        }
        /// <summary>
        /// 检索首行
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="tran"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sql, SqlTransaction tran, params SqlParameter[] commandParameters)
        {
            // Runs arbitrary SQL text and returns the first column of the first row, on the
            // transaction when one is given.
            if (tran != null)
                return SQLServerHelper.ExecuteScalar(tran, System.Data.CommandType.Text, sql, commandParameters);
            else
                return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, System.Data.CommandType.Text, sql, commandParameters);
        }

        /// <summary>
        /// 检索首行
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="sql"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public object ExecuteScalar(string ConnectionString, string sql, params SqlParameter[] commandParameters)
        {
            // The caller supplies the connection string, so this overload can target a database
            // other than WebConnection's.
            return SQLServerHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, sql, commandParameters);
        }

        /// <summary>
        /// 获取指定条件的数据
        /// </summary>
        /// <param name="where">查询 sql SQL where语句 不须要 where 关键字</param>
        /// <param name="commandParameters">参数集合</param>
        /// <returns></returns>
        public DataTable GetWhereData(string where, params SqlParameter[] commandParameters)
        {
            // string.Empty for order makes the core overload omit the Order by clause.
            return GetWhereData(null, where, string.Empty, commandParameters);
        }



        /// <summary>
        /// 获取指定条件的数据
        /// </summary>
        /// <param name="where">查询 sql SQL where语句 不须要 where 关键字</param>
        /// <param name="order">排序 sql SQL order语句 不须要 order by 关键字</param>
        /// <param name="commandParameters">参数集合</param>
        /// <returns></returns>
        public DataTable GetWhereData(string where, string order, params SqlParameter[] commandParameters)
        {
            return GetWhereData(null, where, order, commandParameters);
        }



        /// <summary>
        /// 获取指定条件的数据
        /// </summary>
        /// <param name="tran">事务对象</param>
        /// <param name="where">查询 sql SQL where语句 不须要 where 关键字</param>
        /// <param name="order">排序 sql SQL order语句 不须要 order by 关键字</param>
        /// <param name="commandParameters">参数集合</param>
        /// <returns></returns>
        public DataTable GetWhereData(SqlTransaction tran, string where, string order, params SqlParameter[] commandParameters)
        {
            // The select list is ui_id, then columns, then ui_sort. Example: "Select
            // ui_id,ui_uid,ui_iid,ui_cdate,ui_number,ui_sort From N25175_User_Instrument".
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format(" Select {0},{1}", ui_id, string.Join(",", columns)));
            strSql.Append(string.Format(",{0}", ui_sort));
            strSql.Append(string.Format(" From {0} ", TableName));
            // Only an exact empty string skips a clause. A null where or order is not equal to
            // string.Empty, so it appends an empty "Where" or "Order by" and the SQL becomes
            // invalid.
            if (where != string.Empty)
                strSql.Append(string.Format(" Where {0} ", where));
            if (order != string.Empty)
                strSql.Append(string.Format(" Order by {0} ", order));
            DataTable dt = null;
            // With no transaction the read uses the shared connection string. Otherwise it runs on
            // the transaction's connection and can see that transaction's uncommitted changes.
            if (tran == null)
                dt = SQLServerHelper.DataTable(WebConnection.ConnectionString, System.Data.CommandType.Text, strSql.ToString(), commandParameters);
            else
                dt = SQLServerHelper.DataTable(tran, System.Data.CommandType.Text, strSql.ToString(), commandParameters);
            return dt;

        }


        #endregion
        #region 分页查询方法

        /// <summary>
        /// 执行快速分页查询
        /// </summary>
        /// <param name="pageindex">页索引</param>
        /// <param name="pagesize">页大小</param>
        /// <param name="count">记录总和</param>
        /// <param name="query">对象查询结构</param>
        /// <returns></returns>
        public DataTable PageingQuery(int pageindex, int pagesize, MyQuery query, out int count)
        {
            // Hands the shared connection string, ui_id and the table name to the inherited
            // FastPageInfo. The total in count is filled by that call.
            return FastPageInfo(WebConnection.ConnectionString, ui_id, TableName, pageindex, pagesize, query, out count);
        }



        /// <summary>
        /// 执行游标分页查询
        /// </summary>
        /// <param name="execSql">查询数据集的SQL</param>
        /// <param name="pageindex">页索引</param>
        /// <param name="pagesize">页大小</param>
        /// <param name="pageCount">总页数</param>
        /// <param name="recoredcount">记录总和</param>
        /// <returns>数据集</returns>
        public DataTable CursorPageingQuery(string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
        {
            // Pages any caller-supplied SQL through the inherited CursorPageInfo, which fills both
            // the page count and the record count.
            return CursorPageInfo(WebConnection.ConnectionString, execSql, pageindex, pagesize, out pageCount, out recoredcount);
        }

        #endregion
        #region 一些额外的方法
        /// <summary>
        /// 使用指定条件检查是否存在指定的数据
        /// </summary>
        /// <param name="where">条件</param>
        /// <param name="param">参数集合</param>
        /// <returns>是否存在</returns>
        public bool isExist(string where, params SqlParameter[] param)
        {

            // "Select 1 Where Exists(...)" yields one row holding 1 when any row matches, and no
            // row otherwise. The check below treats a null scalar as no match.
            string ExistSql = string.Format("Select 1 Where Exists (Select 1 From {0} where {1})", TableName, where);
            object e = SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, ExistSql, param);
            if (e != null)
                return true;
            return false;
        }
        /// <summary>
        /// 通过查询对象获取表
        /// </summary>
        /// <param name="query">对象查询</param>
        /// <returns>查询到的表</returns>
        public DataTable QueryData(MyQuery query)
        {
            // Runs whatever SQL the query object produces, with its parameters. The query is not
            // restricted to this table.
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        /// <summary>
        /// 通过查询对象获取标量值
        /// </summary>
        /// <param name="query">对象查询</param>
        /// <returns>查询到的标量值</returns>
        public object QueryScalarData(MyQuery query)
        {
            // Returns the first column of the first row of the query object's SQL.
            return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
		
		//删除指定用户下的所有仪器
        public int DeleteAllUserInstrument(Guid uid, SqlTransaction tran)
        {
            // Deletes every row for the user and returns the number removed. There is no branch to
            // the connection string here, so the caller must supply the transaction.
            string sql = string.Format("Delete From {0} where ui_uid=@ui_uid", TableName);
            return DravaLor.SQLServerHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, sql, ui_uidParam(uid));
        }

        public DataTable GetUserInstrument(Guid uid)
        {
            // Returns only ui_iid and ui_number for the user's rows, with no ordering clause.
            string sql = string.Format("Select ui_iid,ui_number From {0} where ui_uid=@ui_uid", TableName);
            return DravaLor.SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sql, ui_uidParam(uid));
        }

       public  bool isAllowBespeakInstrument(Guid uid,Guid iid,SqlTransaction tran)
        {
            // Succeeds only when the user is linked to the instrument and the joined
            // N25175_Instrument row (matched on i_id) has i_use equal to 1. A link to an
            // instrument whose i_use is anything else returns false.
            string sql = @"select 1 From N25175_User_Instrument  inner join N25175_Instrument  on  N25175_User_Instrument.ui_iid = N25175_Instrument.i_id 
                            Where 
                            ui_uid = @ui_uid AND 
                            ui_iid= @ui_iid AND
                            i_use =1 
                            ";
            // These parameters are built directly rather than through ui_uidParam and ui_iidParam,
            // so they carry no size or SourceColumn.
            SqlParameter p1 = new SqlParameter("@ui_uid", System.Data.SqlDbType.UniqueIdentifier);
            p1.Value = uid;
            SqlParameter p2 = new SqlParameter("@ui_iid", System.Data.SqlDbType.UniqueIdentifier);
            p2.Value = iid;
            // Like DeleteAllUserInstrument, this always runs on the given transaction, with no
            // fallback to the connection string.
            object e = DravaLor.SQLServerHelper.ExecuteScalar(tran, CommandType.Text, sql, p1,p2);
            // Both null and DBNull count as "not allowed", so neither an empty result nor a NULL
            // first column can produce true.
            if (e != null && e != Convert.DBNull)
                return true;
            return false;
        }


        
       
        #endregion
    }
}
