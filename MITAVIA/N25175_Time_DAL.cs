/*
 * Provides data access for the N25175_Time table on top of the inherited SqlPagingHandler paging
 * helpers. Insert, update, delete and select statements are assembled as SQL text from the
 * column-name fields, and each column gets a typed SqlParameter from one of the private builder
 * methods. Add and Update map unset model values (Guid.Empty, DateTime.MinValue) to DBNull before
 * sending them. Methods that take a SqlTransaction run on it when it is non-null, and otherwise on
 * WebConnection.ConnectionString. It also holds overlap checks for an instrument's time spans
 * against this table and against the N25175_Bespeak table.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using DravaLor;
using ZenraTro;

namespace MITAVIA
{
	/// <summary>
	///N25175_Time_DAL
	/// </summary>
	public class N25175_Time_DAL: SqlPagingHandler
	{
		#region 关联表字段常量
		/// <summary>
		/// These names are spliced directly into the SQL text built below, so each must match a
		/// real column. The parameter names and SourceColumn values in the builder methods are
		/// written out separately and would not follow a change here.
		/// </summary>
		public static  string TableName="N25175_Time";
		public static  string te_id="te_id";
		public static  string te_iid="te_iid";
		public static  string te_index="te_index";
		public static  string te_start="te_start";
		public static  string te_end="te_end";
		public static  string te_cdate="te_cdate";
		public static  string te_udate="te_udate";
		#endregion

		#region 自动生成数据层
		/// <summary>
		/// Lists the columns written by Add and Update. It leaves out te_id, which is handled as
		/// the key, and te_index, so te_index is never written by this class. GetWhereData appends
		/// te_index itself when reading.
		/// </summary>
		public string[] columns ={te_iid,te_start,te_end,te_cdate,te_udate};
		/// <summary>
		/// 根据列名自动构造参数
		/// </summary>
		/// <param name="columnName">列名</param>
		/// <param name="value">参数值</param>
		/// <returns></returns>
		public SqlParameter GetParam(string columnName, object value)
		{
			// Matches the column name by exact, case-sensitive string equality and throws for any
			// name not listed. For example, "te_start" yields a DateTime parameter named
			// @te_start.
			SqlParameter param = null;
			if (te_id == columnName) param = te_idParam(value);
			else if (te_iid == columnName) param = te_iidParam(value);
			else if (te_index == columnName) param = te_indexParam(value);
			else if (te_start == columnName) param = te_startParam(value);
			else if (te_end == columnName) param = te_endParam(value);
			else if (te_cdate == columnName) param = te_cdateParam(value);
			else if (te_udate == columnName) param = te_udateParam(value);
			else throw new Exception("列名无法找到对应的参数构造方法！");				
				
			return param;
		}

		/// <summary>
		/// 自动构造key参数
		/// </summary>
		/// <param name="value">参数的值</param>
		/// <returns></returns>
		private SqlParameter te_idParam(object value)
		{
            // The value is passed through unconverted, so callers supply a Guid or DBNull.
            // SourceColumn lets a data adapter map the parameter back to the te_id column.
            SqlParameter param = new SqlParameter("@te_id", SqlDbType.UniqueIdentifier, 16);
			param.SourceColumn = "te_id";
			param.Value = value;
			return param;
		}

		/// <summary>
		/// 自动构造te_iid参数
		/// </summary>
		/// <param name="value">参数的值</param>
		/// <returns></returns>
		private SqlParameter te_iidParam(object value)
		{
            SqlParameter param = new SqlParameter("@te_iid", SqlDbType.UniqueIdentifier, 16);
			param.SourceColumn = "te_iid";
			param.Value = value;
			return param;
		}

		/// <summary>
		/// 自动构造te_index参数
		/// </summary>
		/// <param name="value">参数的值</param>
		/// <returns></returns>
		private SqlParameter te_indexParam(object value)
		{
            // te_index is an Int of size 4. Of the write and read paths shown, only GetParam and
            // GetWhereData refer to it.
            SqlParameter param = new SqlParameter("@te_index", SqlDbType.Int, 4);
			param.SourceColumn = "te_index";
			param.Value = value;
			return param;
		}

		/// <summary>
		/// 自动构造te_start参数
		/// </summary>
		/// <param name="value">参数的值</param>
		/// <returns></returns>
		private SqlParameter te_startParam(object value)
		{
            // DateTime parameters take no size argument. The same pattern repeats for the end,
            // creation and update timestamps.
            SqlParameter param = new SqlParameter("@te_start", SqlDbType.DateTime);
			param.SourceColumn = "te_start";
			param.Value = value;
			return param;
		}

		/// <summary>
		/// 自动构造te_end参数
		/// </summary>
		/// <param name="value">参数的值</param>
		/// <returns></returns>
		private SqlParameter te_endParam(object value)
		{
            SqlParameter param = new SqlParameter("@te_end", SqlDbType.DateTime);
			param.SourceColumn = "te_end";
			param.Value = value;
			return param;
		}

		/// <summary>
		/// 自动构造te_cdate参数
		/// </summary>
		/// <param name="value">参数的值</param>
		/// <returns></returns>
		private SqlParameter te_cdateParam(object value)
		{
            SqlParameter param = new SqlParameter("@te_cdate", SqlDbType.DateTime);
			param.SourceColumn = "te_cdate";
			param.Value = value;
			return param;
		}

		/// <summary>
		/// 自动构造te_udate参数
		/// </summary>
		/// <param name="value">参数的值</param>
		/// <returns></returns>
		private SqlParameter te_udateParam(object value)
		{
            SqlParameter param = new SqlParameter("@te_udate", SqlDbType.DateTime);
			param.SourceColumn = "te_udate";
			param.Value = value;
			return param;
		}

		/// <summary>
		/// 功能描述：新增一条记录(不使用事务)
		/// </summary>
		public bool Add(N25175_Time_Model model) { return Add(model, null); }
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(N25175_Time_Model model, SqlTransaction tran)
		{
			// Builds "insert into N25175_Time(te_id,te_iid,te_start,te_end,te_cdate,te_udate)
			// values (@te_id,@te_iid,@te_start,@te_end,@te_cdate,@te_udate) ". The parameters are
			// matched by name, so their order in the array below does not matter.
			StringBuilder strSql=new StringBuilder();
			strSql.Append(string.Format("insert into {0}(",TableName));
            strSql.Append(string.Format("{0},",te_id));
            strSql.Append(string.Join(",", columns));
			strSql.Append(") values (");
            strSql.Append(string.Format("@{0},", te_id));
            for (int i = 0; i < columns.Length; i++)
            {
                strSql.Append(string.Format("@{0}", columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
			strSql.Append(") ");

			// A default Guid or DateTime.MinValue is treated as "not set" and sent as NULL. A
			// model whose te_id was never assigned therefore inserts a NULL key.
			SqlParameter[] parameters = {
					te_idParam(model.te_id==Guid.Empty?DBNull.Value:(object)model.te_id),
					te_iidParam(model.te_iid==Guid.Empty?DBNull.Value:(object)model.te_iid),
					te_startParam(model.te_start==DateTime.MinValue?DBNull.Value:(object)model.te_start),
					te_endParam(model.te_end==DateTime.MinValue?DBNull.Value:(object)model.te_end),
					te_cdateParam(model.te_cdate==DateTime.MinValue?DBNull.Value:(object)model.te_cdate),
					te_udateParam(model.te_udate==DateTime.MinValue?DBNull.Value:(object)model.te_udate)                      
					};
			
			int rows=0;
			// With a transaction, the command runs on that transaction's connection, and
			// committing or rolling back is left to the caller.
			if(tran!=null)
				rows=SQLServerHelper.ExecuteNonQuery(tran,CommandType.Text,strSql.ToString(),parameters);
		    else			
				rows=SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString,CommandType.Text,strSql.ToString(),parameters);

			// Success means at least one row was affected.
			if (rows > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 功能描述：修改一条记录(不使用事务)
		/// </summary>
		public bool Update(N25175_Time_Model model) { return Update(model, null); }
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(N25175_Time_Model model, SqlTransaction tran)
        {
            // Every field in columns is assigned, so a model field left at its default overwrites
            // the stored value with NULL. An example statement is "update N25175_Time set te_iid =
            // @te_iid , te_start = @te_start , ... where te_id=@te_id".
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("update {0} set ", TableName));
            for (int i = 0; i < columns.Length; i++)
            {
                sb.Append(string.Format(" {0} = @{0} ", columns[i]));
                if (i != columns.Length - 1)
                    sb.Append(',');
            }
            // If model.te_id is Guid.Empty, @te_id becomes NULL, and under standard NULL
            // comparison te_id=NULL matches no row, so Update returns false.
            sb.Append(" where te_id=@te_id  ");

            SqlParameter[] param = {   
					te_idParam(model.te_id==Guid.Empty?DBNull.Value:(object)model.te_id),
					te_iidParam(model.te_iid==Guid.Empty?DBNull.Value:(object)model.te_iid),
					te_startParam(model.te_start==DateTime.MinValue?DBNull.Value:(object)model.te_start),
					te_endParam(model.te_end==DateTime.MinValue?DBNull.Value:(object)model.te_end),
					te_cdateParam(model.te_cdate==DateTime.MinValue?DBNull.Value:(object)model.te_cdate),
					te_udateParam(model.te_udate==DateTime.MinValue?DBNull.Value:(object)model.te_udate)                      
					};

            int rows = 0;
            if (tran != null)
                rows = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, sb.ToString(), param);
            else
                rows = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, sb.ToString(), param);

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
			return DeleteItem(key,null);
		}
		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool DeleteItem(Guid key, SqlTransaction tran)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append(string.Format("delete from {0} ",TableName));
			strSql.Append(string.Format(" where {0}=@{0} ",te_id));
			// Unlike Add and Update, the key is not mapped from Guid.Empty to DBNull here.
			SqlParameter param =te_idParam(key);//定义参数
			int rows=0;
			if(tran!=null)
				rows=SQLServerHelper.ExecuteNonQuery(tran,CommandType.Text, strSql.ToString(),param);
			else			
				rows=SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString,CommandType.Text, strSql.ToString(),param);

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
		/// Deletes all keys in one transaction on a fresh connection and returns how many keys
		/// matched a row. A repeated key counts only once, because its second delete finds nothing.
		/// </summary>
		public int DeleteList(string[] keys)
        {
            int count = 0;
            using (SqlConnection conn = new SqlConnection(WebConnection.ConnectionString))
            {
                conn.Open();

                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    foreach (string key in keys)
                    {
                        // new Guid(key) throws FormatException for a malformed string, which sends
                        // control to the catch and undoes every deletion already made in the
                        // batch.
                        if (DeleteItem(new Guid(key), tran)) count++;
                    }

                    tran.Commit();
                }
                catch (Exception ex)
                {
                    try
                    {
                        // A failure during rollback is swallowed so that the original exception is
                        // the one rethrown.
                        tran.Rollback();
                    }
                    catch { }
                    throw ex;
                }
            }
            return count;
        }

        /// <summary>
        /// 按照条件删除数据
        /// </summary>
        public int DeleteWhereData(string where, SqlTransaction tran, params SqlParameter[] param)
        {
            // The where text is inserted verbatim after "where", so it must be a complete SQL
            // condition; it may refer to the supplied parameters by name. An empty string produces
            // a statement with no condition after "where". Returns the number of rows deleted.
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
		/// Runs without a transaction on WebConnection.ConnectionString.
		/// </summary>
		public int DeleteWhereData(string where, params SqlParameter[] param)
        {
            return DeleteWhereData(where, null, param);
        }
		#endregion

        #region 扩展
        /// <summary>
        /// Runs arbitrary SQL text and returns the first column of the first row, either on the
        /// given transaction or on WebConnection.ConnectionString.
        /// </summary>
        public object ExecuteScalar(string sql, SqlTransaction tran, params SqlParameter[] commandParameters)
        {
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
        /// Runs on an explicit connection string instead of WebConnection.ConnectionString.
        /// </summary>
        public object ExecuteScalar(string ConnectionString, string sql, params SqlParameter[] commandParameters)
        {
            return SQLServerHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql, commandParameters);
        }



        /// <summary>
		/// 获得数据列表
		/// </summary>
		public System.Data.DataTable GetWhereData(string where,params SqlParameter[] commandParameters)
		{
			// Passes string.Empty for order, so no Order by clause is added.
			return GetWhereData(null, where, string.Empty, commandParameters);
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public System.Data.DataTable GetWhereData(string where, string order, params SqlParameter[] commandParameters)
		{
            return GetWhereData(null, where, order, commandParameters);
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public System.Data.DataTable GetWhereData(SqlTransaction tran, string where, string order, params SqlParameter[] commandParameters)
		{
			StringBuilder sb=new StringBuilder();
            // Produces " Select te_id,te_iid,te_start,te_end,te_cdate,te_udate,te_index From
            // N25175_Time ". Only an exact empty string for where or order skips the matching
            // clause.
            sb.Append(string.Format(" Select {0},{1}", te_id, string.Join(",", columns)));
            sb.Append(string.Format(",{0}", te_index));
            sb.Append(string.Format(" From {0} ", TableName));
            if (where != string.Empty) sb.Append(string.Format(" Where {0} ", where));
            if (order != string.Empty) sb.Append(string.Format(" Order by {0} ", order));
            DataTable dt=null;
            if (tran == null)
                dt = SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sb.ToString(), commandParameters);
            else
                dt = SQLServerHelper.DataTable(tran, CommandType.Text, sb.ToString(), commandParameters);
			return dt;
        }

		/// <summary>
        /// 使用分页存储过程的组合查询
		/// </summary>
		public DataTable PageingQuery(int pageindex,int pagesize, MyQuery query, out int count)
		{
            // Passes te_id as the key column, along with TableName, to the inherited FastPageInfo.
            // The total record count comes back through count.
            return FastPageInfo(WebConnection.ConnectionString, te_id, TableName, pageindex, pagesize, query, out count);
        }

		/// <summary>
		/// 用sql进行快速分页
		/// </summary>
		public DataTable CursorPageingQuery( string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
		{
            // Pages over the caller's own SQL through the inherited CursorPageInfo, which returns
            // the page count and record count as out values.
            return CursorPageInfo(WebConnection.ConnectionString, execSql, pageindex, pagesize, out pageCount, out recoredcount);
        }


        

        public bool isExist(string where, params SqlParameter[] param)
        {
            // The outer select yields one row containing 1 when a matching row exists and no row
            // otherwise. The null check below treats the no-row case as not existing.
            string sql = string.Format("Select 1 Where Exists (Select 1 From {0} where {1})", TableName, where);
            object n = SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, sql, param);
            if (n != null)
            {
                return true;
            }
            return false;
        }

        public DataTable QueryData(MyQuery query)
        {
            // Runs the SQL and parameters produced by the query object on the default connection,
            // without a transaction.
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }


        /// <summary>
        /// 返回查询结果的第一行第一列
        /// </summary>
        public object QueryScalarData(MyQuery query)
        {
            return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }


        public bool isRepeat(DateTime start, DateTime end, Guid iid)
        {
            // Two spans overlap when the stored start is before the new end and the stored end is
            // after the new start. With a stored span of 09:00–10:00, a new span of 10:00–11:00
            // fails the second test and does not count, while 09:30–10:30 passes both and does.
            // The row being edited is not excluded, so checking an unchanged span against its own
            // stored row reports a repeat.
            string sql = string.Format(@"Select Count(*) From {0} where te_iid=@te_iid AND te_start < @te_end  AND te_end > @te_start ", TableName);
            int count = Convert.ToInt32(SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, sql,
                te_iidParam(iid),
                te_startParam(start),
                te_endParam(end)));
            if (count > 0)
            {
                return true;
            }
            return false;
        }

        public System.Data.DataTable GetInstrumentAllowTime(DateTime date, Guid iid)
        {
            // For each stored slot of the instrument, joins the given day with the slot's time of
            // day (style 108 gives hh:mi:ss) to form concrete datetimes, then looks for an
            // overlapping booking. The allow column is 1 when a booking overlaps and 0 when none
            // does; for example, a 09:00–10:00 slot with a 09:30–11:00 booking gives 1.
            string sql = @"Select te_iid,te_id,te_start,te_end,
            ISNULL(
                (Select Top 1 1 From N25175_Bespeak
                    Where b_iid = te_iid AND
                    b_start < Convert(Datetime,(@date + ' ' + Convert(varchar(8),te_end,108)))
                    AND
                    b_end > Convert(Datetime,(@date + ' ' + Convert(varchar(8),te_start,108))) 
                ),0
            ) as allow
            From N25175_Time where te_iid=@te_iid ";
            SqlParameter param_date = new SqlParameter("@date", SqlDbType.VarChar, 10);
            // The yyyy-MM-dd form is exactly 10 characters, which matches the VarChar size. Joined
            // with a space and the time text, it gives a string that Convert(Datetime, ...)
            // parses.
            param_date.Value = date.ToString("yyyy-MM-dd");
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sql, param_date, te_iidParam(iid));
        }

        /// <summary>
        /// Returns true (the span may be booked) when no existing booking of the instrument overlaps
        /// the span from timeStart to timeEnd. It uses the same strict comparison as isRepeat, so
        /// back-to-back bookings do not clash. The query runs on the caller's transaction, so it
        /// also sees rows inserted earlier in that transaction.
        /// </summary>
        public bool isAllowBespeakTime(Guid iid, DateTime timeStart, DateTime timeEnd, SqlTransaction tran)
        {
            string sql = @"Select Top 1 1 From N25175_Bespeak
                    Where b_iid = @b_iid AND
                    b_start < @end
                    AND
                    b_end > @start
                    ";
            SqlParameter param_iid = new SqlParameter("@b_iid", SqlDbType.UniqueIdentifier);
            param_iid.Value = iid;
            SqlParameter param_end = new SqlParameter("@end", SqlDbType.DateTime);
            param_end.Value = timeEnd;
            SqlParameter param_start = new SqlParameter("@start", SqlDbType.DateTime);
            param_start.Value = timeStart;
            // The transaction is passed straight to the helper, with no fallback to
            // WebConnection.ConnectionString as the other methods have.
            object o = SQLServerHelper.ExecuteScalar(tran, CommandType.Text, sql, param_iid, param_end, param_start);
            // Both an empty result and a NULL value count as no overlapping booking.
            if (o != null && o != DBNull.Value)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
