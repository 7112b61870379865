/*
 * Maps rows of the N25175_TheSampleRod table to SQL Server commands. Static fields hold the table
 * and column names, typed SqlParameter builders turn values into parameters, and the write and
 * query methods build SQL text from those names and send it through SQLServerHelper. Most writes
 * and several reads take an optional SqlTransaction. When it is null, the command runs on its own
 * connection from WebConnection.ConnectionString; otherwise it runs inside the caller's
 * transaction, so several calls commit or roll back together. The booking checks read the
 * N25175_Bespeak table and test whether a stored booking overlaps a requested time range.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Text;
using CYREREL_Common;
using DravaLor;
namespace MITAVIA
{
    public class N25175_TheSampleRod_DAL:SqlPagingHandler
    {
        #region string字段名的静态变量
        /// <summary>
        /// These public static names are spliced directly into the SQL text built below, so
        /// changing one changes the generated statements; they are also the names GetParam accepts.
        /// </summary>
        public static  string TableName = "N25175_TheSampleRod";
		public static  string t_id = "t_id";
		public static  string t_name = "t_name";
		public static  string t_use = "t_use";
		public static  string t_sort = "t_sort";
		public static  string t_index = "t_index";
		public static  string t_cdate = "t_cdate";
		public static  string t_udate = "t_udate";
        #endregion


        #region 得到对应的SQL语句参数
        /// <summary>
        /// Lists the columns written by Add and Update, in the order of their placeholders. t_id is
        /// prepended separately as the key and t_index is absent, so Add and Update never write
        /// t_index even though GetWhereData reads it.
        /// </summary>
        public string[] columns = new string[] { t_name,t_use,t_sort,t_cdate,t_udate };
        /// <summary>
        /// Picks the builder whose column name equals columnName under ordinal string comparison.
        /// All seven names are covered, including t_id and t_index; any other name, even one
        /// differing only in case, throws.
        /// </summary>
        public SqlParameter GetParam(string columnName, object value)
        {
            SqlParameter param = null;

 			if (t_id == columnName)
            { 
                param = t_idParam(value);
            }
			else if (t_name == columnName)
            { 
                param = t_nameParam(value);
            }
			else if (t_use == columnName)
            { 
                param = t_useParam(value);
            }
			else if (t_sort == columnName)
            { 
                param = t_sortParam(value);
            }
			else if (t_index == columnName)
            { 
                param = t_indexParam(value);
            }
			else if (t_cdate == columnName)
            { 
                param = t_cdateParam(value);
            }
			else if (t_udate == columnName)
            { 
                param = t_udateParam(value);
            }
			else
				throw new Exception("列名无法找到对应的参数构造方法！");

            return param;
        }

        #region 各个列对应的参数构造实现  


        //主键
        private SqlParameter t_idParam(object value)
        {
            // Each builder fixes the SQL type and size for one column and sets SourceColumn to the
            // same name. value is assigned unchanged, so callers must supply Convert.DBNull
            // themselves to send NULL.
            SqlParameter param = new SqlParameter("@t_id", SqlDbType.UniqueIdentifier, 16);
            param.SourceColumn = "t_id";
            param.Value = value;
            return param;
        }

        //名称
        private SqlParameter t_nameParam(object value)
        {
            SqlParameter param = new SqlParameter("@t_name", SqlDbType.NVarChar, 50);
            param.SourceColumn = "t_name";
            param.Value = value;
            return param;
        }

        //是否可用
        private SqlParameter t_useParam(object value)
        {
            SqlParameter param = new SqlParameter("@t_use", SqlDbType.Bit, 1);
            param.SourceColumn = "t_use";
            param.Value = value;
            return param;
        }

        //排序
        private SqlParameter t_sortParam(object value)
        {
            SqlParameter param = new SqlParameter("@t_sort", SqlDbType.Int, 4);
            param.SourceColumn = "t_sort";
            param.Value = value;
            return param;
        }

        //索引
        private SqlParameter t_indexParam(object value)
        {
            SqlParameter param = new SqlParameter("@t_index", SqlDbType.Int, 4);
            param.SourceColumn = "t_index";
            param.Value = value;
            return param;
        }

        //创建日期
        private SqlParameter t_cdateParam(object value)
        {
            // The SQL Server datetime type cannot hold dates before 1753. Add and Update replace
            // DateTime.MinValue with DBNull before calling this builder and t_udateParam.
            SqlParameter param = new SqlParameter("@t_cdate", SqlDbType.DateTime);
            param.SourceColumn = "t_cdate";
            param.Value = value;
            return param;
        }

        //更新日期
        private SqlParameter t_udateParam(object value)
        {
            SqlParameter param = new SqlParameter("@t_udate", SqlDbType.DateTime);
            param.SourceColumn = "t_udate";
            param.Value = value;
            return param;
        }
		
        #endregion 

        #endregion

        #region 增改删
        /// <summary>
        /// 功能描述：新增一条记录(不使用事务)
        /// </summary>
        public bool Add(ZenraTro.N25175_TheSampleRod_Model model) { return Add(model, null); }
        /// <summary>
        /// 增加一条新内容
        /// </summary>
        public bool Add(ZenraTro.N25175_TheSampleRod_Model model, SqlTransaction tran)
        {
            StringBuilder strSql=new StringBuilder();
			// With the current columns the text becomes insert into
			// N25175_TheSampleRod(t_id,t_name,t_use,t_sort,t_cdate,t_udate) values
			// (@t_id,@t_name,@t_use,@t_sort,@t_cdate,@t_udate). The loop puts a comma between
			// placeholders but not after the last one.
			strSql.Append(string.Format("insert into {0}(", TableName));
            strSql.Append(string.Format("{0},",t_id));
            strSql.Append(string.Join(",", columns));
			strSql.Append(") values (");
            strSql.Append(string.Format("@{0},",t_id));
            for (var i = 0; i < columns.Length; i++)
			{
                strSql.Append(string.Format("@{0}",columns[i]));
				if (i != columns.Length - 1)
					strSql.Append(',');
			}
			strSql.Append(") ");
            // The array needs one parameter for every placeholder named above. Guid.Empty and
            // DateTime.MinValue act as unset markers and become DBNull, so a model with an empty
            // key inserts NULL into t_id.
            SqlParameter[] parameters ={
				t_idParam(model.t_id==Guid.Empty?Convert.DBNull:(Guid?)model.t_id),						
t_nameParam(model.t_name),						
t_useParam(model.t_use),						
t_sortParam(model.t_sort),						
t_cdateParam(model.t_cdate==DateTime.MinValue?Convert.DBNull:(DateTime?)model.t_cdate),						
t_udateParam(model.t_udate==DateTime.MinValue?Convert.DBNull:(DateTime?)model.t_udate)};

            int rows = 0;
			// With a transaction, the insert runs on the caller's connection and is kept only if
			// that transaction commits; without one it runs and commits on its own connection.
			if(tran != null)
				 rows = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), parameters);
			else
				rows = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), parameters);

            // Success means the helper reported at least one affected row.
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
        /// 功能描述：修改一条记录(不使用事务)
        /// </summary>
        public bool Update(ZenraTro.N25175_TheSampleRod_Model model) { return Update(model, null); }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ZenraTro.N25175_TheSampleRod_Model model, SqlTransaction tran)
        {
            StringBuilder strSql=new StringBuilder();
            strSql.Append(string.Format("update {0} set ", TableName));
            for (var i = 0; i < columns.Length; i++)
            {
                // Builds " t_name = @t_name , t_use = @t_use ..." with a comma between pairs, so
                // five columns give four commas; t_id and t_index are never set.
                strSql.Append(string.Format(" {0} = @{0} ", columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
			// Only the row whose key equals model.t_id changes. If no row has that key, rows stays
			// 0 and the method returns false instead of throwing.
			strSql.Append(" where t_id=@t_id  ");
						
			// Same parameter list as Add; the @t_id parameter here serves the where clause.
			SqlParameter[] parameters = {
				t_idParam(model.t_id==Guid.Empty?Convert.DBNull:(Guid?)model.t_id),						
t_nameParam(model.t_name),						
t_useParam(model.t_use),						
t_sortParam(model.t_sort),						
t_cdateParam(model.t_cdate==DateTime.MinValue?Convert.DBNull:(DateTime?)model.t_cdate),						
t_udateParam(model.t_udate==DateTime.MinValue?Convert.DBNull:(DateTime?)model.t_udate)};

			int rows = 0;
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
          return  DeleteItem(key, null);
        }
		/// <summary>
        /// 删除一条数据
        /// </summary>
		public bool DeleteItem(Guid key, SqlTransaction tran)
		{
            StringBuilder strSql=new StringBuilder();
			strSql.Append(string.Format("delete from {0} ", TableName));
			// Produces delete from N25175_TheSampleRod  where t_id=@t_id, so at most the one row
			// with that key is removed.
			strSql.Append(string.Format(" where {0}=@{0} ",t_id));
			SqlParameter param =t_idParam(key);
			int rows=0;
		    if (tran != null)
		         rows = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), param);
		    else
		         rows = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);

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
		/// Deletes each key inside one transaction on a new connection, passing that transaction to
		/// DeleteItem so all deletes commit together. count includes only keys that actually
		/// removed a row, so a missing or repeated key is skipped silently. For keys {a, a, b},
		/// with a and b both present, the result is 2.
		/// </summary>
		public int DeleteList(string[] keys)
		{
			int count = 0;
			using (SqlConnection conn = new SqlConnection(WebConnection.ConnectionString))
			{
				conn.Open();
				using (SqlTransaction tran = conn.BeginTransaction())
				{
					try
					{
						foreach (string key in keys)
						{
							// new Guid throws FormatException for a string that is not a GUID; the
							// catch below then rolls back the deletes already made.
							if (DeleteItem(new Guid(key), tran))
								count++;
						}
						tran.Commit();
					}
					catch (Exception ex)
					{
						// A failed rollback is ignored, so the exception rethrown is the one from
						// the delete loop.
						try { tran.Rollback(); }
						catch { }
						throw ex;
					}
				}
			}
			return count;
		}
		
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public int DeleteWhereData(string where, SqlTransaction tran, params SqlParameter[] param)
		{
			// where is copied into the SQL text as written and must be a complete condition, with
			// its values passed in param. The result is the number of rows deleted, which may be
			// 0.
			StringBuilder strSql=new StringBuilder();
			strSql.Append(string.Format("delete from {0} ", TableName));
			strSql.Append(string.Format(" where {0} ",where));
			int rows=0;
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

        public int DeleteWhereData(string where, params SqlParameter[] param)
        {
            return DeleteWhereData(where, null, param);
        }

		/// <summary>
		/// Runs the given SQL text and returns the helper's scalar result, using the transaction's
		/// connection when tran is given.
		/// </summary>
		public Object ExecuteScalar(string sql,SqlTransaction tran, params SqlParameter[] commandParameters)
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
		/// Unlike the other members, this overload takes its connection string from the caller
		/// instead of WebConnection.
		/// </summary>
		public Object ExecuteScalar(string ConnectionString,string sql, params SqlParameter[] commandParameters)
		{
            return SQLServerHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql, commandParameters);
		}
		#endregion

        #region  数据查询


        /// <summary>
        /// 查询数据（仅适用于单个数据表）
        /// </summary>
        public DataTable GetWhereData(string where, params SqlParameter[] commandParameters)
        {
            // Passes string.Empty for order so no Order by clause is added.
            return GetWhereData(null,where, string.Empty, commandParameters);
        }

        /// <summary>
        /// 查询数据（仅适用于单个数据表）
        /// </summary>
        public DataTable GetWhereData(string where, string order, params SqlParameter[] commandParameters)
        {
            return GetWhereData(null,where, order, commandParameters);
        }

        /// <summary>
        /// 查询数据（仅适用于单个数据表）
        /// </summary>
        public DataTable GetWhereData(SqlTransaction tran, string where, string order, params SqlParameter[] commandParameters)
        {
            StringBuilder strSql = new StringBuilder();
            // Selects t_id, then the five written columns, then t_index, so the DataTable columns
            // come in the order t_id, t_name, t_use, t_sort, t_cdate, t_udate, t_index.
            strSql.Append(string.Format(" Select {0},{1}", t_id, string.Join(",", columns)));
			strSql.Append(string.Format(",{0}", t_index));
            strSql.Append(string.Format(" From {0} ", TableName));
            // Where and Order by are added only when their strings differ from string.Empty. Their
            // text is inserted verbatim, so values should travel in commandParameters.
            if (where != string.Empty)
                strSql.Append(string.Format(" Where {0} ", where));
            if (order != string.Empty)
                strSql.Append(string.Format(" Order by {0} ", order));
            DataTable dt=null;
            if (tran == null)
            {
                 dt = SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), commandParameters);
            }
            else
            {
                 dt = SQLServerHelper.DataTable(tran, CommandType.Text, strSql.ToString(), commandParameters);
            }
			return dt;
        }

        /// <summary>
        /// 分页获取数据
        /// </summary>
        public DataTable PageingQuery(int pageindex,int pagesize,MyQuery query,out int count)
        {
            // Hands the connection string, key column t_id and table name to the base class paging
            // routine; the total row count comes back through count.
            return base.FastPageInfo(WebConnection.ConnectionString, t_id,TableName,pageindex,pagesize,query, out count);
        }

        public DataTable CursorPageingQuery(string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
        {
            // Pages over the caller's own SQL text rather than this table, and returns the page
            // and record counts through the out parameters.
            return base.CursorPageInfo(WebConnection.ConnectionString, execSql, pageindex, pagesize, out pageCount,out recoredcount);
        }
        /// <summary>
        /// 是否存在该记录
        /// </summary>
		public bool isExist(string where ,params SqlParameter[] param)
		{
            // The outer Select yields a row only when the inner query matches, so a null scalar
            // means no matching record.
            string strSql = string.Format("Select 1 Where Exists (Select 1 From {0} where {1})", TableName, where);
            object obj = SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, strSql, param);
			if(obj !=null)
            {
                    return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 查询数据
        /// </summary>
        public DataTable QueryData(MyQuery query)
        {
            // The query object supplies both the SQL text and its parameters, so this class's
            // table name plays no part here.
            return  SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        /// <summary>
        /// 查询单值数据
        /// </summary>
        public Object QueryScalarData(MyQuery query)
        {
            return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        /// <summary>
        /// 根据给定的时间获得样杆的可预约时间段
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public DataTable GetAllowOfTheSampleRod(DateTime startDate, DateTime endDate)
        {
            // Returns every item with t_use = 1, sorted by t_sort then t_index. Its allow column
            // is 1 when some booking for the item overlaps the range and 0 when none does, because
            // isnull turns an empty subquery into 0. Overlap means b_start < end and b_end >
            // start. For a range from 10:00 to 12:00, a booking from 11:00 to 13:00 gives 1, and
            // one from 12:00 to 14:00 gives 0.
            const string strsql = @"
            Select t_id,t_name,isnull((Select Top 1 1 From N25175_Bespeak Where b_tid=t_id AND b_start < @end AND b_end > @start  ),0) as allow

            From  N25175_TheSampleRod where t_use =1 Order BY t_sort,t_index";
            // SqlClient matches text parameters by name, so passing endpara before startpara does
            // not matter.
            SqlParameter endpara = new SqlParameter("@end", SqlDbType.DateTime);
            endpara.Value = endDate;
            SqlParameter startpara = new SqlParameter("@start", SqlDbType.DateTime);
            startpara.Value = startDate;
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, strsql, endpara, startpara);

        }
        /// <summary>
        /// 指定的时间内是否能进行预约
        /// </summary>
        /// <param name="tid"></param>
        /// <param name="timeStart"></param>
        /// <param name="timeEnd"></param>
        /// <returns></returns>
        public bool isAllowBespeakTime(Guid tid, DateTime timeStart,DateTime timeEnd,SqlTransaction tran)
        {
            // The result is false when a booking for this item overlaps the range timeStart to
            // timeEnd, and true when the item may be booked, using the same half-open test as
            // GetAllowOfTheSampleRod. Ranges that only touch at an end point do not count. The
            // check runs on the caller's transaction, so it sees rows that transaction has not yet
            // committed.
            const string strsql = @"Select Top 1 1 From N25175_Bespeak Where b_tid=@b_tid AND b_start < @end AND b_end > @start ";
            SqlParameter tidpara = new SqlParameter("@b_tid", SqlDbType.UniqueIdentifier);
            tidpara.Value = tid;
            SqlParameter endpara = new SqlParameter("@end", SqlDbType.DateTime);
            endpara.Value = timeEnd;
            SqlParameter startpara = new SqlParameter("@start", SqlDbType.DateTime);
            startpara.Value = timeStart;
            object isexists = SQLServerHelper.ExecuteScalar(tran, CommandType.Text, strsql, tidpara, endpara, startpara);
            // No overlapping booking gives an empty result, and the method treats null or DBNull
            // as free and returns true; any returned value means a clash.
            if (isexists != null && isexists != Convert.DBNull)
            {
                 return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 获得下拉列表
        /// </summary>
        /// <returns></returns>
        public DataTable FillOption()
        {
            // Lists every item, including those with t_use = 0, with only the key and name
            // columns, in the same t_sort, t_index order as GetAllowOfTheSampleRod.
            string strsql = string.Format("Select t_id,t_name From {0} Order by t_sort,t_index", TableName);
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, strsql);
        }
        #endregion
    }
}
