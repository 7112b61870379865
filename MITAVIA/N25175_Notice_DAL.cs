/*
 * Builds and runs the SQL for the notice table: inserts, updates, single, batch and conditional
 * deletes, filtered reads, scalar queries, existence checks and a date-range calendar read. Each
 * statement is put together from the static column-name fields and the columns array, so the
 * column list and the parameter names always come from the same strings. Every write method has
 * two forms: one takes an optional SqlTransaction, and the other passes null, which sends the
 * command over WebConnection.ConnectionString instead. Paging work is handed to the inherited
 * SqlPagingHandler helpers along with this table's name and key column.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using DravaLor;
using CYREREL_Common;
using ZenraTro;
namespace MITAVIA
{
    // >>以下为数据访问层类N25175_Notice_DAL<<
    // 功能描述：数据访问类:N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)
    public  class N25175_Notice_DAL : SqlPagingHandler
    {
        #region 获得数据列
        public SqlParameter GetParam(string columnName, object value)
        {
            SqlParameter param = null;
            // The branches compare against the static name fields, so reassigning one of those
            // fields changes which text this method recognises.
            if (n_id == columnName)
            {
                param = n_idParam(value);
            }
            else if (n_title == columnName)
            {
                param = n_titleParam(value);
            }
            else if (n_content == columnName)
            {
                param = n_contentParam(value);
            }
            else if (n_sort == columnName)
            {
                param = n_sortParam(value);
            }
            else if (n_index == columnName)
            {
                param = n_indexParam(value);
            }
            else if (n_cdate == columnName)
            {
                param = n_cdateParam(value);
            }
            else if (n_udate == columnName)
            {
                param = n_udateParam(value);
            }
            else
            {
                // Any name outside the seven known columns, including null or a name in different
                // case, ends up here.
                throw new System.Exception("列名无法找到对应的参数构造方法！");
            }
            return param;
        }
        // 构造：公告标识:n_id
        private SqlParameter n_idParam(object value)
        {
            // The builders hard-code their "@name" text, which must stay the same as the "@" +
            // field name that Add, Update and DeleteItem write into the SQL, or the placeholders
            // will not bind.
            SqlParameter param = new SqlParameter("@n_id", SqlDbType.UniqueIdentifier, 16);
            // SourceColumn ties the parameter to a DataTable column when it is used by a data
            // adapter; the direct commands in this class match parameters only by name.
            param.SourceColumn = "n_id";
            param.Value = value;
            return param;
        }
        // 构造：标题:n_title
        public static SqlParameter n_titleParam(object value)
        {
            // The size of 100 is the NVarChar length in characters for the title.
            SqlParameter param = new SqlParameter("@n_title", SqlDbType.NVarChar, 100);
            param.SourceColumn = "n_title";
            param.Value = value;
            return param;
        }
        // 构造：正文:n_content
        private SqlParameter n_contentParam(object value)
        {
            // No size is given, so the parameter is sent as unbounded Text.
            SqlParameter param = new SqlParameter("@n_content", SqlDbType.Text);
            param.SourceColumn = "n_content";
            param.Value = value;
            return param;
        }
        // 构造：排序:n_sort
        private SqlParameter n_sortParam(object value)
        {
            // Int parameters have a fixed size of 4 bytes.
            SqlParameter param = new SqlParameter("@n_sort", SqlDbType.Int, 4);
            param.SourceColumn = "n_sort";
            param.Value = value;
            return param;
        }
        // 构造：默认索引:n_index
        private SqlParameter n_indexParam(object value)
        {
            SqlParameter param = new SqlParameter("@n_index", SqlDbType.Int, 4);
            param.SourceColumn = "n_index";
            param.Value = value;
            return param;
        }
        // 构造：创建时间:n_cdate
        private SqlParameter n_cdateParam(object value)
        {
            SqlParameter param = new SqlParameter("@n_cdate", SqlDbType.DateTime);
            param.SourceColumn = "n_cdate";
            param.Value = value;
            return param;
        }
        // 构造：修改时间:n_udate
        private SqlParameter n_udateParam(object value)
        {
            SqlParameter param = new SqlParameter("@n_udate", SqlDbType.DateTime);
            param.SourceColumn = "n_udate";
            param.Value = value;
            return param;
        }
        #endregion
        // 字段定义
        public static string TableName = "N25175_Notice";//表名
        /// <summary>
        /// These values are both the column names in the SQL and, with "@" in front, the parameter
        /// names.
        /// </summary>
        public static string n_id = "n_id";//公告标识 
        public static string n_title = "n_title";//标题 
        public static string n_content = "n_content";//正文 
        public static string n_sort = "n_sort";//排序 
        public static string n_index = "n_index";//默认索引 
        public static string n_cdate = "n_cdate";//创建时间 
        public static string n_udate = "n_udate";//修改时间 

        // 字段列
        public string[] columns = new string[] { 
     n_title// 标题 
   ,n_content// 正文 
   ,n_sort// 排序 
   ,n_cdate// 创建时间 
   ,n_udate// 修改时间 
        };

         #region 数据操作方法  新增记录  Add 
        /// <summary>
        /// 功能描述：新增一条记录(不使用事务)
        /// </summary>
        public bool Add(N25175_Notice_Model model) { return Add(model, null); }
        /// <summary>
        /// 功能描述：新增N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表的一条记录
        /// </summary>
        /// <param name="model">传入N25175_Notice_Model实体</param>
        /// <param name="tran">SqlTransaction事务，事务不为null时使用，反之不使用</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool Add(N25175_Notice_Model model, SqlTransaction tran)
        {
            // Builds, for example, "insert into
            // N25175_Notice(n_id,n_title,n_content,n_sort,n_cdate,n_udate) values
            // (@n_id,@n_title,@n_content,@n_sort,@n_cdate,@n_udate)"; n_index is left out, so this
            // insert never writes it.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("insert into {0}(", TableName));
            // n_id is not in columns, so it is added by hand first, both in the column list and in
            // the values list.
            strSql.Append(string.Format("{0},", n_id));
            strSql.Append(string.Join(",", columns));
            strSql.Append(") values (");
            strSql.Append(string.Format("@{0},", n_id));
            // The comma goes after every placeholder except the last one, so that the values list
            // matches the column list from string.Join.
            for (int i = 0, l = columns.Length; i < l; i++)
            {
                strSql.Append(string.Format("@{0}",columns[i]));
                if (i != columns.Length - 1)
                    strSql.Append(',');
            }
            strSql.Append(") ");

            // Parameters bind by name, so their order here does not have to follow columns.
            // Guid.Empty and DateTime.MinValue are sent as DBNull, so an unset key or date is
            // stored as NULL rather than as that default value.
            SqlParameter[] commandParameters ={
                                   n_idParam(model.n_id == Guid.Empty ? Convert.DBNull : model.n_id),
                                   n_titleParam(model.n_title),
                                   n_contentParam(model.n_content),
                                   n_sortParam(model.n_sort),
                                   n_cdateParam(model.n_cdate == DateTime.MinValue ? Convert.DBNull : model.n_cdate),
                                   n_udateParam(model.n_udate == DateTime.MinValue ? Convert.DBNull : model.n_udate),
                                   };
            int result = 0;
            // A supplied transaction carries its own connection, so the command runs inside it;
            // without one the helper works from the connection string.
            if (tran != null)
                result = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), commandParameters);
            else
                result = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), commandParameters);
            // Returns true only when at least one row was inserted.
            if (result > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region 数据操作方法   修改记录  Update

        /// <summary>
        /// 功能描述：修改一条记录(不使用事务)
        /// </summary>
        public bool Update(N25175_Notice_Model model) { return Update(model, null); }
        /// <summary>
        /// 功能描述：修改N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表的一条记录
        /// </summary>
        /// <param name="model">传入N25175_Notice_Model实体</param>
        /// <param name="tran">SqlTransaction事务，事务不为null时使用，反之不使用</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool Update(N25175_Notice_Model model, SqlTransaction tran)
        {
            StringBuilder strSql = new StringBuilder();
            // Produces "update N25175_Notice set  n_title = @n_title , n_content = @n_content ,...
            // where n_id=@n_id". Every column in columns is overwritten, n_cdate included, while
            // n_id is used only to find the row and n_index is not touched.
            strSql.Append(string.Format("update {0} set ", TableName));
            for (int i = 0, l = columns.Length; i < l; i++)
            {
                strSql.Append(string.Format(" {0} = @{0} ", columns[i]));
                if (i != columns.Length - 1) strSql.Append(',');
            }
            strSql.Append(" where " + n_id + "=@" + n_id +"  ");

            // Empty dates become DBNull here too, so updating a model whose n_cdate is unset
            // clears the stored creation time.
            SqlParameter[] commandParameters ={
                                   n_idParam(model.n_id == Guid.Empty ? Convert.DBNull : model.n_id),
                                   n_titleParam(model.n_title),
                                   n_contentParam(model.n_content),
                                   n_sortParam(model.n_sort),
                                   n_cdateParam(model.n_cdate == DateTime.MinValue ? Convert.DBNull : model.n_cdate),
                                   n_udateParam(model.n_udate == DateTime.MinValue ? Convert.DBNull : model.n_udate),                                   
                                   };
            int result = 0;
            if (tran != null)
                result = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), commandParameters);
            else
                result = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), commandParameters);
            // If no row has the model's n_id, zero rows are affected and the method returns false
            // rather than throwing.
            if (result > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region 数据操作方法   删除记录  DeleteItem 
        /// <summary>
        /// 功能描述：删除N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表的一条记录
        /// </summary>
        /// <param name="key">传入key</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool DeleteItem(Guid key) { return DeleteItem(key, null); }
        /// <summary>
        /// 功能描述：删除N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表的一条记录
        /// </summary>
        /// <param name="key">传入key</param>
        /// <param name="tran">事务</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool DeleteItem(Guid key,SqlTransaction tran)
        {
            StringBuilder strSql = new StringBuilder();
            // Deletes at most the row whose key equals key, since the only condition is on n_id.
            strSql.Append(string.Format("delete from {0} ", TableName) );
            strSql.Append(string.Format(" where {0}=@{0} ", n_id));

            // The key is bound as a UniqueIdentifier parameter, so the Guid is passed in directly
            // without being parsed from text.
            SqlParameter param = n_idParam(key);
            int result = 0;

            if (tran != null)
                result = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(), param);
            else
                result = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);

            if (result > 0)
            {
                return true;
            }
            return false;

        }
        #endregion

        #region 批量删除数据  DeleteList
        /// <summary>
        /// 功能描述：批量删除N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表的多条记录
        /// </summary>
        /// <param name="keys">传入keys</param>
        /// <returns>返回成功删除的记录数</returns>
        public int DeleteList(string[] keys)
        {
            // All deletes share one connection and one transaction, so either every key is removed
            // or, after an exception, none are.
            int result = 0;
            using (SqlConnection conn = new SqlConnection(WebConnection.ConnectionString))
            {
                conn.Open();
                // The transaction is handed to each DeleteItem call so that the deletes run on
                // this open connection and not on new ones.
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    foreach (string item in keys)
                        if (DeleteItem(new Guid(item), tran)) result++;

                    tran.Commit();
                }
                catch (Exception ex)
                {
                    // A failure during rollback is swallowed so that the original exception is the
                    // one passed back up.
                    try { tran.Rollback(); }catch { }
                    throw ex;
                }                
            }
            return result;
        }
        #endregion

        #region //有条件删除
        /// <summary>
        /// 功能描述：删除N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表的多条记录
        /// </summary>
        /// <param name="where">传入where</param>
        /// <returns>返回受影响的行数</returns>
        public int DeleteWhereData( string where, SqlTransaction tran, params SqlParameter[] param)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0} ", TableName));
            // The where text is placed after WHERE exactly as given, and its @ placeholders must
            // match the names in param. An empty string would leave a bare WHERE.
            strSql.Append(string.Format(" where {0} ", where));
            int result = 0; 
            // With no transaction the command runs on the default connection string.
            if (tran == null)
            {
                result = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), param);                
            }
            else
            {
                result = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, strSql.ToString(),param);
            }
            return result;
        }
        /// <summary>
        /// 功能描述：删除N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表的多条记录
        /// </summary>
        /// <param name="where">传入where</param>
        /// <returns>返回受影响的行数</returns>
        public int DeleteWhereData(string where,  params SqlParameter[] param)
        {
            // Passes null for the transaction, so this form always uses the default connection.
            return DeleteWhereData(where, null, param);
        }
        #endregion
        #region //查询单个值
        public object ExecuteScalar(string sql, SqlTransaction tran, params SqlParameter[] commandParameters)
        {
            // Runs any caller-supplied SQL text; whether it runs in the transaction or on the
            // default connection is decided only by whether tran is null.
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
        /// Unlike the overload above, the caller chooses the database through ConnectionString.
        /// </summary>
        public object ExecuteScalar(string ConnectionString,string sql, params SqlParameter[] commandParameters)
        {                
            return SQLServerHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql, commandParameters);
           
        }
        #endregion

        #region 数据列表
        /// <summary>
        /// 功能描述：返回N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表的多条记录
        /// </summary>
        /// <param name="where">传入where</param>
        /// <returns>成功返回DataTable，失败返回null</returns>
        public DataTable GetWhereData(string where, params SqlParameter[] commandParameters)
        {
            // An empty order string makes the main overload skip the ORDER BY clause.
            return GetWhereData(null, where,String.Empty, commandParameters);
        }
        public DataTable GetWhereData(string where,string order, params SqlParameter[] commandParameters)
        {
            return GetWhereData(null, where,order, commandParameters);
        }
        /// <summary>
        /// 功能描述：返回N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表的多条记录
        /// </summary>
        /// <param name="where">传入where</param>
        /// <returns>成功返回DataTable，失败返回null</returns>
        public DataTable GetWhereData(SqlTransaction tran, string where, string order, params SqlParameter[] commandParameters)
        {
            StringBuilder strSql = new StringBuilder();
            // Selects n_id, the columns list and then n_index, so the results include the one
            // column that Add and Update never write.
            strSql.Append(string.Format(" Select {0},{1}",n_id,string.Join(",",columns)));
            // n_index comes last, after all the columns from columns.
            strSql.Append(string.Format(",{0}", n_index));            
            strSql.Append(string.Format(" From {0} ", TableName));
            // where and order are inserted as written, and a null or empty value leaves out the
            // matching clause, so GetWhereData(null, null, null) returns the whole table.
            if (!string.IsNullOrEmpty(where)) strSql.Append(string.Format(" Where {0} ", where));
            // order can hold any SQL ordering text, for example "n_sort,n_index desc".
            if (!string.IsNullOrEmpty(order)) strSql.Append(string.Format(" Order by {0} ", order));
            DataTable dt = null;
            if (tran == null)
                dt = SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, strSql.ToString(), commandParameters);
            else
                dt = SQLServerHelper.DataTable(tran, CommandType.Text, strSql.ToString(), commandParameters);
            return dt;
        }
        #endregion

        #region 进行查询返回DataTable    PageingQuery
        /// <summary>
        /// 功能描述：返回N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表分页查询
        /// </summary>
        /// <param name="query">MyQuery传入的查询条件</param>
        /// <param name="pageindex">pageindex传入的当前页</param>
        /// <param name="pagesize">pagesize传入的页面大小</param>
        /// <returns>成功则返回DataTable,失败返回null</returns>
        public DataTable PageingQuery(int pageindex, int pagesize, MyQuery query, out int count)
        {
            // Gives the base paging helper this table's name and n_id as its key column, along
            // with the default connection string; count is filled in by that helper.
            return FastPageInfo(WebConnection.ConnectionString, n_id, TableName, pageindex, pagesize, query, out count);
        }
        #endregion
        #region CursorPageingQuery  游标分页
        /// <summary>
        /// 功能描述：返回N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)的数据分页
        /// </summary>
        /// <param name="pageindex">pageindex传入的约定方式如 8,4587,8454,4,56,4221,951 从小到大排序  
        ///  0--从第八条开始查询4587以前的数据(降序) 1--从第4587条开始，查询8454以前的数据(降序) 2-- 4 3-- 56 4-- 4221 5-- 951(升序)</param>
        /// <param name="pagesize">pagesize传入的约定方式，例：15</param>
        ///<param name="pageCount">pageCount传入要查询的页数</param>
        ///<param name="recoredcount">recoredcount传出的查询有多少条记录</param>
        /// <returns>返回DataTable 列表</returns>
        public DataTable CursorPageingQuery( string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
        {
            // execSql is passed through unchanged to the inherited cursor paging helper on the
            // default connection.
            return CursorPageInfo(WebConnection.ConnectionString, execSql, pageindex, pagesize, out pageCount, out  recoredcount);
        }
        #endregion
        #region 验证是否存在
        /// <summary>
        /// 功能描述：是否存在满足查询条件的N25175_Notice(公告表/存储当前的所有公告/包含全部的数据表字段)表的一条记录
        /// </summary>
        /// <param name="where">查找的条件</param>
        /// <returns>返回bool True:存在,False不存在</returns>
        /// <param name="param">使用参数化的方式可以构造 SqlParameter[] 传递</param>
        public bool isExist(string where, params SqlParameter[] param)
        {
            // The outer select returns one row holding 1 when a matching row exists and no row
            // otherwise, and the EXISTS check lets the database stop at the first match.
            string strSql = String.Format("Select 1 Where Exists (Select 1 From {0} where {1})", TableName, where);
            object objResult = SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, strSql, param);
            // With no row there is no scalar value, which the null check reads as not existing.
            if (objResult != null)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region QueryData 数据列表
        /// <summary>
        /// 功能描述：获取 N 数据列表
        /// </summary>
        /// <param name="query">传入的查询条件</param>
        /// <returns>返回表查询结果</returns>
        public DataTable QueryData(MyQuery query)
        {
            
            // Both the SQL text and its parameters come from the MyQuery object, so this method
            // adds no table or column names of its own.
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        #endregion

        #region QueryScalarData  返回查询结果单值
        /// <summary>
        /// 功能描述：返回查询结果单值
        /// </summary>
        /// <param name="query">传入的查询条件</param>
        /// <returns>返回表查询的单值</returns>
        public object QueryScalarData(MyQuery query)
        {
            // Runs the same MyQuery SQL as QueryData but keeps only the scalar result.
            return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }
        #endregion
        /// <summary>
        /// 功能描述：计划消息表
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">截至时间</param>
        public DataTable CalendarNotice(DateTime start, DateTime end)
        {
            // Both bounds are inclusive on n_cdate. Results are sorted by n_sort and then n_index.
            // CONVERT with style 112 turns the creation time into an eight-digit year-month-day
            // string in the mdate column, which drops the time of day.
            string sql=String.Format("Select {0}, {1},CONVERT(varchar(12) , {3}, 112 ) as mdate From {2} Where {3}>=@start AND {4} <=@end Order by {5},{6} ",
                n_id, n_title, TableName, n_cdate, n_cdate, n_sort, n_index);
            // Both bounds are typed as DateTime, so the values are compared with n_cdate as dates
            // and not as text.
            SqlParameter paramStart = new SqlParameter("@start", SqlDbType.DateTime);
            paramStart.Value = start;
            SqlParameter paramEnd = new SqlParameter("end", SqlDbType.DateTime);
            paramEnd.Value = end;
            return SQLServerHelper.DataTable(WebConnection.ConnectionString,CommandType.Text,sql,paramStart,paramEnd);
        }
    }
}
