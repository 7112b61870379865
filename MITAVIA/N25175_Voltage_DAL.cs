/*
 * Reads and writes rows of the N25175_Voltage table through parameterised SQL: inserts, updates,
 * deletes by key or by caller-supplied condition, filtered and paged reads, existence checks, and
 * a lookup of the voltage value in force for a given v_iid at a given moment. The column-name
 * fields are the single source for both the SQL text and the parameter names, so a column string
 * and its "@" parameter always match. The private per-column builders fix each parameter's
 * SqlDbType and size, and every SQL-building method draws its parameters from them. Each write
 * method runs inside the caller's SqlTransaction when one is passed, and otherwise opens its own
 * connection from WebConnection.ConnectionString.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using ZenraTro;
using DravaLor;
namespace MITAVIA
{
    /// <summary>
	/// N25175_Voltage_DAL 数据库基础操作
	/// </summary>
	public class N25175_Voltage_DAL: SqlPagingHandler
    {
        #region   构造参数

        /// <summary>
        /// Lists the columns that Add and Update write. It excludes v_id, which Add inserts
        /// separately and Update uses only as the key, and v_index, which neither method writes.
        /// Its order drives the column list, the "@" placeholders and the SET clauses, so adding a
        /// column here also needs a matching builder and a matching entry in both parameter arrays.
        /// </summary>
        public string[] columns = { v_iid, v_voltage, v_start, v_end, v_cdate, v_udate };

        /// <summary>
        /// Pasted straight into every SQL statement through string.Format, so it must stay a valid
        /// table name.
        /// </summary>
        public static string TableName = "N25175_Voltage";

        //基础列                   
        public static string v_id = "v_id";
        /// <summary>
        /// GetVoltage filters on this column, so a voltage value is looked up per v_iid.
        /// </summary>
        public static string v_iid = "v_iid";
        public static string v_voltage = "v_voltage";

        //附加列  

        public static string v_index = "v_index";

        //审计列
        public static string v_start = "v_start";
        /// <summary>
        /// With v_start this forms a half-open validity range: GetVoltage matches v_start &lt;=
        /// date and v_end &gt; date, so a moment equal to v_end falls outside the row.
        /// </summary>
        public static string v_end = "v_end";
        /// <summary>
        /// Add and Update send a DateTime.MinValue in this column and in v_udate as NULL, just as
        /// they do for v_start and v_end.
        /// </summary>
        public static string v_cdate = "v_cdate";
        public static string v_udate = "v_udate";


        /// <summary>
        /// 根据列名与值构造对应的参数集合
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public SqlParameter GetParam(string columnName, object value)
        {
            SqlParameter param = null;
            // The comparisons are ordinal and case-sensitive string equality against the
            // column-name fields. For example, GetParam("v_start", x) returns a DateTime parameter
            // named "@v_start" whose SourceColumn is "v_start" and whose Value is x. "V_START" or
            // any name not listed falls through to the exception.
            if (v_id == columnName)
                param = v_idParam(value);

            else if (v_iid == columnName)
                param = v_iidParam(value);

            else if (v_voltage == columnName)
                param = v_voltageParam(value);

            else if (v_index == columnName)
                param = v_indexParam(value);

            else if (v_start == columnName)
                param = v_startParam(value);

            else if (v_end == columnName)
                param = v_endParam(value);

            else if (v_cdate == columnName)
                param = v_cdateParam(value);

            else if (v_udate == columnName)
                param = v_udateParam(value);

            else
                throw new Exception("列名无法找到对应的参数构造方法！");

            return param;
        }

        #region   基础参数                   
        /// <summary>
        /// 实体变为参数(基础参数)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private SqlParameter v_idParam(object value)
        {
            // A UniqueIdentifier is 16 bytes, so size 16 matches its fixed storage. The value is
            // passed through unchanged, and callers turn Guid.Empty into DBNull themselves.
            var type = System.Data.SqlDbType.UniqueIdentifier;
            var length = 16;

            SqlParameter param = new SqlParameter("@" + v_id, type, length);
            param.SourceColumn = v_id;
            param.Value = value;
            return param;
        }
        private SqlParameter v_iidParam(object value)
        {
            var type = System.Data.SqlDbType.UniqueIdentifier;
            var length = 16;

            SqlParameter param = new SqlParameter("@" + v_iid, type, length);
            param.SourceColumn = v_iid;
            param.Value = value;
            return param;
        }
        private SqlParameter v_voltageParam(object value)
        {
            var type = System.Data.SqlDbType.NVarChar;
            // For NVarChar the size counts characters, so 50 limits how much of the voltage text
            // the parameter carries.
            var length = 50;

            SqlParameter param = new SqlParameter("@" + v_voltage, type, length);
            param.SourceColumn = v_voltage;
            param.Value = value;
            return param;
        }

        #endregion

        #region   附加参数                   
        /// <summary>
        /// 实体变为参数(附加参数)
        /// </summary>    
        private SqlParameter v_indexParam(object value)
        {
            // An Int is four bytes. Only GetParam reaches this builder, because Add and Update
            // never send v_index.
            var type = System.Data.SqlDbType.Int;
            var length = 4;

            SqlParameter param = new SqlParameter("@" + v_index, type, length);
            param.SourceColumn = v_index;
            param.Value = value;
            return param;
        }

        #endregion

        #region   审计参数                   

        /// <summary>
        /// 实体变为参数(审计参数)
        /// </summary>    
        private SqlParameter v_startParam(object value)
        {
            // No size is given because DateTime has a fixed width. The same holds for the three
            // other date builders below.
            var type = System.Data.SqlDbType.DateTime;

            SqlParameter param = new SqlParameter("@" + v_start, type);
            param.SourceColumn = v_start;
            param.Value = value;
            return param;
        }

        private SqlParameter v_endParam(object value)
        {
            var type = System.Data.SqlDbType.DateTime;

            SqlParameter param = new SqlParameter("@" + v_end, type);
            param.SourceColumn = v_end;
            param.Value = value;
            return param;
        }

        /// <summary>
        /// 实体变为参数(审计参数)
        /// </summary>    
        private SqlParameter v_cdateParam(object value)
        {
            var type = System.Data.SqlDbType.DateTime;

            SqlParameter param = new SqlParameter("@" + v_cdate, type);
            param.SourceColumn = v_cdate;
            param.Value = value;
            return param;
        }


        /// <summary>
        /// 实体变为参数(审计参数)
        /// </summary>    
        private SqlParameter v_udateParam(object value)
        {
            var type = System.Data.SqlDbType.DateTime;

            SqlParameter param = new SqlParameter("@" + v_udate, type);
            param.SourceColumn = v_udate;
            param.Value = value;
            return param;
        }


        #endregion

        #endregion


        #region   增删改
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(N25175_Voltage_Model model, SqlTransaction tran)
        {
            StringBuilder strSql = new StringBuilder();
            // Builds "insert into
            // N25175_Voltage(v_id,v_iid,v_voltage,v_start,v_end,v_cdate,v_udate".
            strSql.Append(string.Format("insert into {0}(", TableName)); strSql.Append(string.Format("{0},", v_id));
            strSql.Append(string.Join(",", columns));

            strSql.Append(") values (");
            strSql.Append(string.Format("@{0},", v_id));
            // Emits one "@name" per entry of columns, with commas only between them. For the six
            // current columns this yields "@v_iid,@v_voltage,@v_start,@v_end,@v_cdate,@v_udate"
            // after "@v_id,".
            for (int i = 0; i < columns.Length; i++)
            {
                strSql.Append(string.Format("@{0}", columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            strSql.Append(") ");

            //添加参数
            SqlParameter[] parameters = new SqlParameter[] 
                {
                    v_idParam(model.v_id == Guid.Empty ? Convert.DBNull : model.v_id),v_iidParam(model.v_iid == Guid.Empty ? Convert.DBNull : model.v_iid),v_voltageParam(model.v_voltage),
 v_startParam(model.v_start == DateTime.MinValue ? Convert.DBNull : model.v_start),v_endParam(model.v_end == DateTime.MinValue ? Convert.DBNull : model.v_end),v_cdateParam(model.v_cdate == DateTime.MinValue ? Convert.DBNull : model.v_cdate),v_udateParam(model.v_udate == DateTime.MinValue ? Convert.DBNull : model.v_udate)
                };


            // The parameter array has seven entries, one per placeholder, in the same order. A
            // Guid.Empty key or a DateTime.MinValue date is sent as DBNull, so an unset model
            // field becomes a NULL column rather than a sentinel value.
            int rows = 0;
            if (tran != null)
                rows = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), parameters);
            else
                rows = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), parameters);

            // Success means at least one row was affected. A plain insert affects exactly one.
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(N25175_Voltage_Model model, SqlTransaction tran)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("update {0} set ", TableName));
            // Produces " v_iid = @v_iid , v_voltage = @v_voltage ,..." for each column. v_id is
            // never set, so the key cannot be changed through this method.
            for (int i = 0; i < columns.Length; i++)
            {
                strSql.Append(string.Format(" {0} = @{0} ", columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            // The row is found by model.v_id. If no row has that key, zero rows change and the
            // method returns false. The seven-entry parameter array includes @v_id for this
            // clause.
            strSql.Append(" where " + v_id + "=@" + v_id + "  ");

            //添加参数
            SqlParameter[] parameters = new SqlParameter[] 
                {
                    v_idParam(model.v_id == Guid.Empty ? Convert.DBNull : model.v_id),v_iidParam(model.v_iid == Guid.Empty ? Convert.DBNull : model.v_iid),v_voltageParam(model.v_voltage),
 v_startParam(model.v_start == DateTime.MinValue ? Convert.DBNull : model.v_start),v_endParam(model.v_end == DateTime.MinValue ? Convert.DBNull : model.v_end),v_cdateParam(model.v_cdate == DateTime.MinValue ? Convert.DBNull : model.v_cdate),v_udateParam(model.v_udate == DateTime.MinValue ? Convert.DBNull : model.v_udate)
                };

            //执行	
            int rows = 0;
            // The transaction path lets an update join a larger unit of work that the caller
            // commits or rolls back. Without it, the statement runs on its own connection.
            if (tran != null)
                rows = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), parameters);
            else
                rows = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), parameters);
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool DeleteItem(Guid key)
        {
            return DeleteItem(key, null);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool DeleteItem(Guid key, SqlTransaction tran)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0} ", TableName));
            strSql.Append(string.Format(" where {0}=@{0} ", v_id));
            // The key is passed as is, so Guid.Empty is matched literally here, unlike in Add and
            // Update.
            SqlParameter param = v_idParam(key);
            int rows = 0;
            if (tran != null)
            {
                rows = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), param);
            }
            else
            {
                rows = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);
            }
            if (rows > 0)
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
        public int DeleteList(string[] keys)
        {
            int result = 0;
            // Runs every delete on one connection and one transaction, so the whole batch is
            // either committed together or rolled back together.
            using (SqlConnection conn = new SqlConnection(WebConnection.ConnectionString))
            {
                conn.Open();
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    foreach (string key in keys)
                    {
                        // A malformed key makes new Guid throw a FormatException, which rolls back
                        // deletes already done in this batch. A well-formed key that matches no
                        // row only leaves the count unchanged. Three keys with one missing row
                        // return 2.
                        if (DeleteItem(new Guid(key), tran))
                            result++;
                    }
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    // A failed rollback is swallowed, so the exception that caused it is the one
                    // rethrown to the caller.
                    try { tran.Rollback(); }
                    catch { }
                    throw ex;
                }
            }
            return result;
        }

        /// <summary>
        /// 根据条件删除数据
        /// </summary>
        /// <param name="where">where 条件，不带Where</param>
        /// <param name="param"></param>
        public int DeleteWhereData(string where, SqlTransaction tran, params SqlParameter[] param)
        {
            // The where text is inserted verbatim after " where ", so it must be a complete
            // condition whose placeholders match param. The return value is the number of rows
            // deleted, which may be zero.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0} ", TableName));
            strSql.Append(string.Format(" where {0} ", where));
            int rows = 0;
            if (tran == null)
            {
                rows = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);
            }
            else
            {
                rows = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), param);
            }
            return rows;
        }

        /// <summary>
        /// 根据条件删除数据
        /// </summary>
        /// <param name="where">where 条件，不带Where</param>
        /// <param name="param"></param>
        public int DeleteWhereData(string where, params SqlParameter[] param)
        {
            return DeleteWhereData(where, null, param);
        }

        #endregion

        #region   执行语句



        /// <summary>
        /// 执行查询
        /// </summary>
        public object ExecuteScalar(string sql, SqlTransaction tran,
            params SqlParameter[] commandParameters)
        {
            // Runs arbitrary SQL text as a scalar query, inside the caller's transaction when one
            // is given.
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
        /// 执行查询
        /// </summary>
        public object ExecuteScalar(string ConnectionString, string sql, params SqlParameter[] commandParameters)
        {
            // Targets the connection string the caller passes in, not
            // WebConnection.ConnectionString.
            return SQLServerHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql, commandParameters);
        }

        #endregion


        #region   查询语句


        /// <summary>
        /// 获取表数据
        /// </summary>
        public DataTable GetWhereData(string where, params SqlParameter[] commandParameters)
        {
            // Passes string.Empty as the order, so no Order by clause is added and row order is
            // left to the database.
            return GetWhereData(null, where, string.Empty, commandParameters);
        }


        /// <summary>
        /// 根据条件获取表数据
        /// </summary>
        /// <param name="where">where 条件，不带where</param>
        /// <param name="commandParameters"></param>
        public DataTable GetWhereData(string where, string order, params SqlParameter[] commandParameters)
        {
            return GetWhereData(null, where, order, commandParameters);
        }

        /// <summary>
        /// 根据条件获取表数据
        /// </summary>
        /// <param name="where">where 条件，不带where</param>
        /// <param name="commandParameters"></param>
        public DataTable GetWhereData(SqlTransaction tran, string where, string order, params SqlParameter[] commandParameters)
        {
            StringBuilder strSql = new StringBuilder();
            // The select lists v_id, the six writable columns and then v_index, so the returned
            // DataTable has eight columns in that order.
            strSql.Append(string.Format(" Select {0},{1}", v_id, string.Join(",", columns)));
            strSql.Append(string.Format(",{0}", v_index));

            strSql.Append(string.Format(" From {0} ", TableName));

            // Only an empty string skips a clause. Any other text becomes the body of Where or
            // Order by exactly as given.
            if (where != string.Empty)
                strSql.Append(string.Format(" Where {0} ", where));
            if (order != string.Empty)
                strSql.Append(string.Format(" Order by {0} ", order));
            //获取数据
            DataTable dt = null;
            if (tran == null)
                dt = SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), commandParameters);
            else
                dt = SQLServerHelper.DataTable(tran, CommandType.Text, strSql.ToString(), commandParameters);
            return dt;
        }

        #endregion

        #region   分页
        /// <summary>
        ///分页查询
        /// </summary>
        public DataTable PageingQuery(int pageindex, int pagesize, MyQuery query, out int count)
        {
            // Paging is delegated to the base class, with v_id passed as the key column and the
            // filter carried by query. The total row count comes back through count.
            return base.FastPageInfo(WebConnection.ConnectionString,
                   v_id, TableName, pageindex, pagesize, query, out count);
        }


        /// <summary>
        ///分页查询
        /// </summary>
        public DataTable CursorPageingQuery(string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
        {
            // Pages over caller-supplied SQL instead of this table. The page count and record
            // count are returned through the out parameters.
            return base.CursorPageInfo(WebConnection.ConnectionString,
                   execSql, pageindex, pagesize, out pageCount, out recoredcount);
        }
        #endregion


        #region   结果判断

        /// <summary>
        /// 根据条件判断记录是否存在
        /// </summary>
        /// <param name="where">where 条件，不带where</param>
        /// <param name="param"></param>
        public bool isExist(string where, params SqlParameter[] param)
        {
            // Exists stops at the first matching row. When none match, the outer select returns no
            // row, ExecuteScalar yields null, and the method returns false. A match yields 1 and
            // returns true.
            string sql = string.Format("Select 1 Where Exists (Select 1 From {0} where {1})", TableName, where);
            object obj = SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, sql, param);
            if (obj != null)
            {
                return true;
            }
            return false;
        }

        #endregion


        #region  自定义查询

        /// <summary>
        /// 语句查询
        /// </summary>
        public DataTable QueryData(MyQuery query)
        {
            // Both the SQL text and the parameter list come from the query object, so this method
            // adds nothing table-specific.
            return SQLServerHelper.DataTable(WebConnection.ConnectionString,
                CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }

        /// <summary>
        /// 值查询
        /// </summary>
        public object QueryScalarData(MyQuery query)
        {
            return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString,
                CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }

        #endregion


        /// <summary>
        /// 获取某时间的电压等级
        /// </summary>
        /// <param name="iid"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public string GetVoltage(Guid iid, DateTime date)
        {
            // Among rows for this v_iid whose range covers date, the one with the largest v_index
            // wins. If two rows overlap the moment with v_index 1 and 3, the voltage from the row
            // with 3 is returned.
            string sql = string.Format(@"Select top 1 v_voltage From {0} where " +
                //企业
                " v_iid = @iid AND v_start <= @date AND v_end > @date Order by v_index desc  ",
                TableName);

            // The parameter names @iid and @date are local to this query and are not taken from
            // the column-name fields.
            SqlParameter param = new SqlParameter("@iid", SqlDbType.UniqueIdentifier);
            param.Value = iid;

            //时间
            SqlParameter dateParam = new SqlParameter("@date", SqlDbType.DateTime);
            dateParam.Value = date;

            object result = SQLServerHelper.ExecuteScalar(
                WebConnection.ConnectionString,
                CommandType.Text, sql, param, dateParam);

            // Returns string.Empty both when no row matches, where the result is null, and when
            // the matched v_voltage is NULL, where the result is DBNull.
            if (result != null && result != Convert.DBNull)
                return result.ToString();
            return string.Empty;
        }
    }
}
