/*
 * Builds and runs parameterized SQL against the N25175_Bespeak table: insert, update, delete by
 * key or by condition, filtered and paged reads, and booking queries such as per-user counts,
 * daily minute totals and a calendar join with the user, instrument and sample-rod tables. Each
 * column name is a public static string, and the instance columns array holds every column except
 * b_id and b_index; it drives the column lists in Add, Update and GetWhereData. GetParam maps a
 * column name to a typed SqlParameter built by one private factory per column. Most methods that
 * take a SqlTransaction use it when it is non-null and otherwise run on
 * WebConnection.ConnectionString. The count and minute methods pass their transaction straight to
 * the helper, and paging is handed to the SqlPagingHandler base class.
 */
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DravaLor;
using ZenraTro;
using System;

namespace MITAVIA
{

    /// <summary>
    /// 对数据表N25175_Bespeak的操作
    /// </summary>
    public class N25175_Bespeak_DAL : SqlPagingHandler
    {
        /// <summary>
        /// 表名
        /// </summary>
        public static string TableName = "N25175_Bespeak";
        /// <summary>
        /// “b_id”列的名称常量。
        /// </summary>
        public static string b_id = "b_id";
        /// <summary>
        /// “b_uid”列的名称常量。
        /// </summary>
        public static string b_uid = "b_uid";
        /// <summary>
        /// “b_iid”列的名称常量。
        /// </summary>
        public static string b_iid = "b_iid";
        /// <summary>
        /// “b_tid”列的名称常量。
        /// </summary>
        public static string b_tid = "b_tid";
        /// <summary>
        /// “b_start”列的名称常量。
        /// </summary>
        public static string b_start = "b_start";
        /// <summary>
        /// “b_end”列的名称常量。
        /// </summary>
        public static string b_end = "b_end";

        /// <summary>
        /// “b_index”列的名称常量。
        /// </summary>
        public static string b_index = "b_index";

        /// <summary>
        /// “b_testContent”列的名称常量。
        /// </summary>
        public static string b_testContent = "b_testContent";
        /// <summary>
        /// “b_testNumber”列的名称常量。
        /// </summary>
        public static string b_testNumber = "b_testNumber";
        /// <summary>
        /// “b_cdate”列的名称常量。
        /// </summary>
        public static string b_cdate = "b_cdate";
        /// <summary>
        /// “b_udate”列的名称常量。
        /// </summary>
        public static string b_udate = "b_udate";
        /// <summary>
        /// “b_note”列的名称常量。
        /// </summary>
        public static string b_note = "b_note";
        /// <summary>
        /// 返回字段名称。
        /// </summary>
        public string[] columns = { b_uid, b_iid, b_tid, b_start, b_end, b_testContent, b_testNumber, b_cdate, b_udate, b_note };


        /// <summary>
        /// 通过列名获取对应的参数名
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="value">赋值内容</param>
        public SqlParameter GetParam(string columnName, object value)
        {
            // Dispatches on the exact column-name text, using ordinal string equality, so the name
            // must match a field value exactly, e.g. "b_start", including case. The result carries
            // the same parameter name, type and size that Add and Update use.
            SqlParameter var = null;
            // The chain covers all twelve column constants, including b_id and b_index, which are
            // not in the columns array. This lets callers build key or index filters through the
            // same method.
            if (b_id == columnName) { var = b_idParam(value); }
            else
            if (b_uid == columnName) { var = b_uidParam(value); }
            else
            if (b_iid == columnName) { var = b_iidParam(value); }
            else
            if (b_tid == columnName) { var = b_tidParam(value); }
            else
            if (b_start == columnName) { var = b_startParam(value); }
            else
            if (b_end == columnName) { var = b_endParam(value); }
            else
            if (b_index == columnName) { var = b_indexParam(value); }
            else
            if (b_testContent == columnName) { var = b_testContentParam(value); }
            else
            if (b_testNumber == columnName) { var = b_testNumberParam(value); }
            else
            if (b_cdate == columnName) { var = b_cdateParam(value); }
            else
            if (b_udate == columnName) { var = b_udateParam(value); }
            else
            if (b_note == columnName) { var = b_noteParam(value); }
            else throw new Exception("列名无法找到对应的参数构造方法！");
            // It is never null when returned, because any unmatched name has already thrown.
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_id”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_idParam(object value)
        {
            // Every key column (b_id, b_uid, b_iid, b_tid) is declared as a 16-byte
            // UniqueIdentifier, so the value should be a Guid or DBNull.
            SqlParameter var = new SqlParameter("@b_id", SqlDbType.UniqueIdentifier, 16);
            // SourceColumn only matters if the parameter is used with a DataAdapter; for direct
            // commands, binding is by the "@b_id" name.
            var.SourceColumn = "b_id";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_uid”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_uidParam(object value)
        {
            // This is the user key. GetBespeakCount, GetUserInstrumentBespeakCount and
            // GetUserCurrentDayBespeakMinuteCount filter on it, and CalendarBespeak joins it to
            // N25175_User.u_id.
            SqlParameter var = new SqlParameter("@b_uid", SqlDbType.UniqueIdentifier, 16);
            var.SourceColumn = "b_uid";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_iid”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_iidParam(object value)
        {
            // This is the instrument key. CalendarBespeak joins it to N25175_Instrument.i_id, and
            // GetUserInstrumentBespeakCount filters on it.
            SqlParameter var = new SqlParameter("@b_iid", SqlDbType.UniqueIdentifier, 16);
            var.SourceColumn = "b_iid";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_tid”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_tidParam(object value)
        {
            // The sample-rod key. CalendarBespeak left-joins on it, so a booking with a NULL b_tid
            // still appears there, with a null t_name.
            SqlParameter var = new SqlParameter("@b_tid", SqlDbType.UniqueIdentifier, 16);
            var.SourceColumn = "b_tid";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_start”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_startParam(object value)
        {
            // DateTime parameters get no size. The count and calendar queries compare b_start
            // against this parameter with >=, so a time part in the value is significant.
            SqlParameter var = new SqlParameter("@b_start", SqlDbType.DateTime);
            var.SourceColumn = "b_start";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_end”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_endParam(object value)
        {
            // Queries use b_end as an upper bound (b_end <= @b_end), so a booking only matches if
            // it ends at or before this value.
            SqlParameter var = new SqlParameter("@b_end", SqlDbType.DateTime);
            var.SourceColumn = "b_end";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_index”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_indexParam(object value)
        {
            // b_index is never written by Add or Update, because it is not in columns. It is only
            // read back by GetWhereData or used in caller-built filters through GetParam.
            SqlParameter var = new SqlParameter("@b_index", SqlDbType.Int, 4);
            var.SourceColumn = "b_index";
            var.Value = value;
            return var;
        }


        /// <summary>
        /// 根据参数名为列“b_testContent”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_testContentParam(object value)
        {
            // With a declared NVarChar size of 100, SqlClient sends at most 100 characters of the
            // value for this parameter.
            SqlParameter var = new SqlParameter("@b_testContent", SqlDbType.NVarChar, 100);
            var.SourceColumn = "b_testContent";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_testNumber”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_testNumberParam(object value)
        {
            // The size here is 50 characters, half that of b_testContent and b_note.
            SqlParameter var = new SqlParameter("@b_testNumber", SqlDbType.NVarChar, 50);
            var.SourceColumn = "b_testNumber";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_cdate”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_cdateParam(object value)
        {
            // In Add and Update, a DateTime.MinValue here becomes DBNull. An Update with an unset
            // b_cdate therefore writes NULL over the stored creation date.
            SqlParameter var = new SqlParameter("@b_cdate", SqlDbType.DateTime);
            var.SourceColumn = "b_cdate";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_udate”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_udateParam(object value)
        {
            SqlParameter var = new SqlParameter("@b_udate", SqlDbType.DateTime);
            var.SourceColumn = "b_udate";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 根据参数名为列“b_note”创建SqlParameter对象。
        /// </summary>
        /// <param name="value">'给SqlParameter赋值</param>
        private SqlParameter b_noteParam(object value)
        {
            // The size is 100 characters, the same as b_testContent.
            SqlParameter var = new SqlParameter("@b_note", SqlDbType.NVarChar, 100);
            var.SourceColumn = "b_note";
            var.Value = value;
            return var;
        }

        /// <summary>
        /// 功能描述：新增一条记录(不使用事务)
        /// </summary>
        public bool Add(N25175_Bespeak_Model model) { return Add(model, null); }
        /// <summary>
        /// 将实体类中的属性值添加到数据表中。
        /// </summary>
        /// <param name="model">业务实体类</param>
        /// <param name="tran">事务对象，可以为null</param>
        public bool Add(N25175_Bespeak_Model model, SqlTransaction tran)
        {

            // The statement is built in two halves that must stay in step: the column list (b_id,
            // then columns) and the value list (@b_id, then "@" plus each entry of columns).
            StringBuilder var = new StringBuilder();
            var.Append(string.Format("insert into {0}(", TableName));
            var.Append(string.Format("{0},", b_id));
            // b_index is absent from columns, so Add never supplies it. The stored value comes
            // from whatever the table does for an omitted column.
            var.Append(string.Join(",", columns));
            var.Append(") values (");
            var.Append(string.Format("@{0},", b_id));
            //形式： @列1,@列2,@列3...(注意最后一个没有, 、且以"(列名,列名)values(@列名,@列名)结束")   
            for (int i = 0; i < columns.Length; i++)
            {
                // For the ten entries of columns, the loop yields
                // "@b_uid,@b_iid,...,@b_udate,@b_note", with a comma after all but the last entry.
                var.Append(string.Format("@{0}", columns[i]));
                //最后一个字段不加","         
                if (i != columns.Length - 1)
                    var.Append(',');
            }
            // The finished text reads "insert into N25175_Bespeak(b_id,b_uid,...,b_note) values
            // (@b_id,@b_uid,...,@b_note) ". The parameters below bind by name, so their array
            // order does not have to match.
            var.Append(") ");


            //构造一个存储全部参数对象的数组   
            SqlParameter[] parameters =
            {
                 b_idParam(model.b_id == Guid.Empty ? Convert.DBNull : model.b_id),
                 b_uidParam(model.b_uid == Guid.Empty ? Convert.DBNull : model.b_uid),
                 b_iidParam(model.b_iid == Guid.Empty ? Convert.DBNull : model.b_iid),
                 b_tidParam(model.b_tid == Guid.Empty ? Convert.DBNull : model.b_tid),
                 b_startParam(model.b_start == DateTime.MinValue ? Convert.DBNull : model.b_start as object),
                 b_endParam(model.b_end == DateTime.MinValue ? Convert.DBNull : model.b_end as object),
                 b_testContentParam(model.b_testContent ?? Convert.DBNull),
                 b_testNumberParam(model.b_testNumber ?? Convert.DBNull),
                 b_cdateParam(model.b_cdate == DateTime.MinValue ? Convert.DBNull : model.b_cdate as object),
                 b_udateParam(model.b_udate == DateTime.MinValue ? Convert.DBNull : model.b_udate as object),
                 b_noteParam(model.b_note ?? Convert.DBNull),
            };

            // Sentinel values map to SQL NULL: Guid.Empty for keys, DateTime.MinValue for dates,
            // and null for strings. A model whose b_id was never set therefore inserts a NULL key
            // unless the table rejects it.
            int result = 0;
            // A non-null transaction runs the insert inside the caller's transaction and
            // connection. With null, the helper uses its own connection from
            // WebConnection.ConnectionString.
            if (tran != null)
                result = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, var.ToString(), parameters);
            else
                result = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, var.ToString(), parameters);
            //判断添加的记录是否成功   
            if (result > 0)
            {
                // Success means at least one affected row. A failure reported by the database
                // surfaces as an exception from the helper rather than as false.
                return true;
            }
            //添加失败返回false   
            return false;
        }

        /// <summary>
        /// 功能描述：修改一条记录(不使用事务)
        /// </summary>
        public bool Update(N25175_Bespeak_Model model) { return Update(model, null); }
        /// <summary>
        /// 将实体类中的属性值用于修改数据表中对应行的数据。
        /// </summary>
        /// <param name="model">业务实体类</param>
        /// <param name="tran">事务对象，可以为null</param>
        public bool Update(N25175_Bespeak_Model model, SqlTransaction tran)
        {
            // Builds "update N25175_Bespeak set  b_uid = @b_uid , b_iid = @b_iid ,...,  b_note =
            // @b_note  where b_id=@b_id". Every column in columns is overwritten, and b_index is
            // left untouched.
            StringBuilder var = new StringBuilder();
            var.Append(string.Format("update {0} set ", TableName));

            // The same columns array as Add keeps the SET list and the insert list in agreement.
            // Adding a column there needs a matching parameter in both arrays.
            for (int i = 0; i < columns.Length; i++)
            {
                var.Append(string.Format(" {0} = @{0} ", columns[i]));
                //最后一个字段不加","         
                if (i != columns.Length - 1)
                    var.Append(',');
            }
            // The row is chosen by @b_id only, so model.b_id must hold the stored key. A
            // Guid.Empty key becomes NULL, and "b_id = NULL" matches no row, so the result is
            // false.
            var.Append(" where b_id=@b_id  ");

            // The same sentinel-to-NULL mapping as Add applies. Any model field left at its
            // default clears the stored value rather than keeping it.
            SqlParameter[] parameters =
            {
                 b_idParam(model.b_id == Guid.Empty ? Convert.DBNull : model.b_id),
                 b_uidParam(model.b_uid == Guid.Empty ? Convert.DBNull : model.b_uid),
                 b_iidParam(model.b_iid == Guid.Empty ? Convert.DBNull : model.b_iid),
                 b_tidParam(model.b_tid == Guid.Empty ? Convert.DBNull : model.b_tid),
                 b_startParam(model.b_start == DateTime.MinValue ? Convert.DBNull : model.b_start as object),
                 b_endParam(model.b_end == DateTime.MinValue ? Convert.DBNull : model.b_end as object),

                 b_testContentParam(model.b_testContent ?? Convert.DBNull),
                 b_testNumberParam(model.b_testNumber ?? Convert.DBNull),
              b_cdateParam(model.b_cdate == DateTime.MinValue ? Convert.DBNull : model.b_cdate as object),
                 b_udateParam(model.b_udate == DateTime.MinValue ? Convert.DBNull : model.b_udate as object),
                 b_noteParam(model.b_note ?? Convert.DBNull),
            };

            // Zero affected rows, meaning no row with that b_id, returns false. Database errors
            // propagate from the helper.
            int result = 0;
            if (tran != null)
                result = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, var.ToString(), parameters);
            else
                result = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, var.ToString(), parameters);

            //判断修改状态      
            if (result > 0)
            {
                //修改成功后返回true      
                return true;
            }
            //修改失败后返回false   
            return false;
        }

        /// <summary>
        /// 根据约束键类型，从实体类对象中找到指定约束键类型对应的值，
        /// 然后根据这个值从数据表中删除整行。
        /// </summary>
        public bool DeleteItem(Guid key)
        {
            // Passing a null transaction makes the delete run on its own connection.
            return DeleteItem(key, null);
        }

        /// <summary>
        /// 根据约束键类型，从实体类对象中找到指定约束键类型对应的值，
        /// 然后根据这个值从数据表中删除整行。
        /// </summary>
        public bool DeleteItem(Guid key, SqlTransaction tran)
        {
            // The statement is "delete from N25175_Bespeak  where b_id=@b_id", with the key bound
            // through the same UniqueIdentifier factory used elsewhere.
            StringBuilder var = new StringBuilder();
            var.Append(string.Format("delete from {0} ", TableName));
            var.Append(string.Format(" where {0}=@{0} ", b_id));
            SqlParameter parameter = b_idParam(key);
            // status is the affected-row count, so a key that matches nothing yields false rather
            // than an error.
            int status = 0;
            if (tran != null)
                status = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, var.ToString(), parameter);
            else
                status = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, var.ToString(), parameter);
            // Because b_id is the match column, at most the rows sharing that key are removed.
            if (status > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据keys数组中的值批量删除对应的数据行，如果操作失败则数据会回滚。
        /// </summary>
        public int DeleteList(string[] keys)
        {
            // count only counts keys that actually deleted a row. For keys {A, B, A}, where A
            // exists, the result is 1, because the second A finds nothing.
            int count = 0;
            //创建事务的连接对象 
            using (SqlConnection conn = new SqlConnection(WebConnection.ConnectionString))
            {
                //打开数据库连接  
                conn.Open();
                //创建事务操作  
                SqlTransaction tran = conn.BeginTransaction();
                // All deletes share tran on the connection opened above. They commit together or
                // none of them persist.
                try
                {
                    // A null keys array throws here, inside the try, so the catch still rolls back
                    // before rethrowing.
                    foreach (string item in keys)
                    {
                        // new Guid throws FormatException for text that is not a GUID. One bad key
                        // therefore rolls back the deletes already done for earlier keys.
                        if (DeleteItem(new Guid(item), tran))
                            count++;
                    }
                    // Commit runs only after every key has been processed. Leaving the using block
                    // then closes the connection.
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    // A Rollback failure is swallowed so the first exception is the one rethrown;
                    // "throw ex" resets that exception's stack trace to this line.
                    try
                    {
                        // Rollback runs only after a failure in the loop or in Commit.
                        tran.Rollback();
                    }
                    catch
                    {
                    }
                    // Callers get the exception from the failed delete or parse, never a partial
                    // count.
                    throw ex;
                }
            }
            // This count is reached only after a successful commit.
            return count;
        }

        /// <summary>
        /// 根据指定的条件where参数，从数据表中删除数据。
        /// 如果没有params参数可以使用：DeleteWhereData(@"LoginName=@LoginName","@LoginName",DBNull.Value)这种写法;
        /// </summary>
        /// <param name="where">不带where关键字</param>
        /// <param name="tran">约束删除语句的事务对象</param>
        /// <param name="param">约束删除语句的SQL参数</param>
        public int DeleteWhereData(string where, SqlTransaction tran, params SqlParameter[] param)
        {
            // The where text is inserted verbatim after "where". Callers must supply the condition
            // without the keyword and bind values through param, as in "b_uid=@b_uid" with
            // GetParam(b_uid, id).
            StringBuilder var = new StringBuilder();
            var.Append(string.Format("delete from {0} ", TableName));
            var.Append(string.Format(" where {0} ", where));
            // Unlike DeleteItem, this returns the raw affected-row count, which can be zero or
            // many.
            int count = 0;
            // With a null transaction, the delete runs on its own connection from
            // WebConnection.ConnectionString.
            if (tran == null)
            {
                count = SQLServerHelper.ExecuteNonQuery(WebConnection.ConnectionString, CommandType.Text, var.ToString(), param);
            }
            else
            {
                // With a transaction, it joins the caller's unit of work and is undone if the
                // caller rolls back.
                count = SQLServerHelper.ExecuteNonQuery(tran, CommandType.Text, var.ToString(), param);
            }
            return count;
        }

        /// <summary>
        /// 根据指定的条件where参数，从数据表中删除数据。。
        /// 如果没有params参数可以使用：DeleteWhereData(@"LoginName=@LoginName","@LoginName",DBNull.Value)这种写法;
        /// </summary>
        /// <param name="where">不带where关键字</param>
        /// <param name="param">约束删除语句的SQL参数</param>
        public int DeleteWhereData(string where, params SqlParameter[] param)
        {
            // This overload runs outside any transaction.
            return DeleteWhereData(where, null, param);
        }

        /// <summary>
        ///  执行SQL 语句，业务逻辑处理为1条数据
        /// </summary>
        /// <param name="sql">Sql语句</param>
        /// <param name="tran">事务的连接对象</param>
        /// <param name="commandParameters">Sql参数</param>
        public object ExecuteScalar(string sql, SqlTransaction tran, params SqlParameter[] commandParameters)
        {
            // Runs caller-written SQL as text. The first column of the first row is whatever the
            // helper returns for the statement.
            if (tran != null)
            {
                // The transaction path uses the transaction's own connection.
                return SQLServerHelper.ExecuteScalar(tran, CommandType.Text, sql, commandParameters);
            }
            else
            {
                // Without a transaction, the default web connection string is used.
                return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, sql, commandParameters);
            }
        }

        /// <summary>
        ///  执行SQL 语句，业务逻辑处理为1条数据
        /// </summary>
        /// <param name="ConnectionString">连接字符串</param>
        /// <param name="sql">Sql语句</param>
        /// <param name="commandParameters">Sql参数</param>
        public object ExecuteScalar(string ConnectionString, string sql, params SqlParameter[] commandParameters)
        {
            // Lets a caller target a different database by connection string. There is no
            // transaction support in this overload.
            return SQLServerHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql, commandParameters);
        }

        /// <summary>
        /// 根据指定的条件where，从数据表中获取数据， 
        /// </summary>
        /// <param name="where">查询条件，不要带where关键字</param>
        /// <param name="commandParameters">参数</param>
        public DataTable GetWhereData(string where, params SqlParameter[] commandParameters)
        {
            // Passes string.Empty for order so no Order by clause is added. where must not be
            // string.Empty if a filter is wanted.
            return GetWhereData(null, where, string.Empty, commandParameters);
        }

        /// <summary>
        /// 根据指定的条件where以及排序order，空间，将这些数据写到数据表的DataTable对象中 
        /// </summary>
        /// <param name="where">查询条件，不要带where关键字</param>
        /// <param name="order">排序条件，不要带order by关键字</param>
        /// <param name="commandParameters">sql语句的SqlParameter参数,可以为空数组或null。</param>
        public DataTable GetWhereData(string where, string order, params SqlParameter[] commandParameters)
        {
            // Same as the full overload with no transaction.
            return GetWhereData(null, where, order, commandParameters);
        }

        /// <summary>
        /// 根据指定的条件where以及排序order，空间，将这些数据写到数据表的DataTable对象中 
        /// </summary>
        /// <param name="tran">带事务的连接对象</param>
        /// <param name="where">条件</param>
        /// <param name="order">排序</param>
        /// <param name="commandParameters">SQL参数</param>
        public DataTable GetWhereData(SqlTransaction tran, string where, string order, params SqlParameter[] commandParameters)
        {
            // The column order is b_id, the ten entries of columns, then b_index, so the returned
            // DataTable carries all twelve columns.
            StringBuilder var = new StringBuilder();
            var.Append(string.Format(" Select {0},{1}", b_id, string.Join(",", columns)));
            var.Append(string.Format(",{0}", b_index));
            var.Append(string.Format(" From {0} ", TableName));
            // Only an exact string.Empty skips the clause. Any other text, even whitespace, is
            // appended after " Where ".
            if (where != string.Empty)
                var.Append(string.Format(" Where {0} ", where));
            // The order text is inserted as given, e.g. "b_start desc".
            if (order != string.Empty)
                var.Append(string.Format(" Order by {0} ", order));
            // dt receives whatever DataTable the helper returns for the built query.
            DataTable dt = null;
            if (tran == null)
                dt = SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, var.ToString(), commandParameters);
            else
                dt = SQLServerHelper.DataTable(tran, CommandType.Text, var.ToString(), commandParameters);
            // Rows are returned as-is. No mapping back to the model happens here.
            return dt;
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageindex">当前页数</param>
        /// <param name="pagesize">分页大小</param>
        /// <param name="query">查询模板</param>
        /// <param name="count">数据总量</param>
        public DataTable PageingQuery(int pageindex, int pagesize, MyQuery query, out int count)
        {
            // Paging is keyed on b_id over the whole table. The total row count comes back through
            // count, and the query object carries the filter.
            return base.FastPageInfo(WebConnection.ConnectionString, b_id, TableName, pageindex, pagesize, query, out count);
        }

        /// <summary>
        /// 根据SQL查询语句实现分页操作
        /// </summary>
        /// <param name="execSql">查询语句</param>
        /// <param name="pageindex">当前页数</param>
        /// <param name="pagesize">分页大小</param>
        /// <param name="pageCount">当前分页大小</param>
        /// <param name="recoredcount">数据总量</param>
        public DataTable CursorPageingQuery(string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
        {
            // execSql is run as given, and both the page count and the total record count are set
            // through out parameters.
            return base.CursorPageInfo(WebConnection.ConnectionString, execSql, pageindex, pagesize, out pageCount, out recoredcount);
        }


        /// <summary>
        /// 查询是否存在
        /// </summary>
        /// <param name="where">Where查询语句，不带Where关键字</param>
        /// <param name="param">sql参数</param>
        /// <returns>true存在，false不存在</returns>
        public bool isExist(string where, params SqlParameter[] param)
        {
            // The statement is "Select 1 Where Exists (Select 1 From N25175_Bespeak where ...)".
            // It yields one row when any row matches and no row otherwise.
            string var = string.Format(@"Select 1 Where Exists (Select 1 From {0} where {1})", TableName, where);
            object status = SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, var, param);
            // Any non-null scalar, which here is the value 1, means at least one match.
            if (status != null)
            {
                return true;
            }
            // No matching row means the scalar is null, which falls through to false.
            return false;
        }

        /// <summary>
        /// 查询指定表对应的的数据(采用查询模板查询)。
        /// </summary>
        /// <param name="query">查询模板</param>
        public DataTable QueryData(MyQuery query)
        {
            // Both the SQL text and its parameter list come from the same query object, so they
            // stay consistent.
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }

        /// <summary>
        /// 查询指定表对应的的数据(采用查询模板查询)。
        /// </summary>
        /// <param name="query">查询模板</param>
        public object QueryScalarData(MyQuery query)
        {
            // Returns the first cell of the query's result, for example a count.
            return SQLServerHelper.ExecuteScalar(WebConnection.ConnectionString, CommandType.Text, query.ToSql(), query.ToParameter().ToArray());
        }



        /// <summary>
        /// 判断当前时间段预约条数
        /// </summary>
        /// <param name="uid">用户ID</param>
        /// <param name="datebegin">开始时间</param>
        /// <param name="dateend">结束时间</param>
        /// <param name="tran">事务对象</param>
        public int GetBespeakCount(Guid uid, DateTime datebegin, DateTime dateend, SqlTransaction tran)
        {
            // Counts a user's bookings that lie wholly inside the window. For a 09:00–10:00
            // window, a booking from 09:15–09:45 counts, but one from 08:30–09:30 does not,
            // because it starts before @b_start.
            string sql = @"Select count(*) From N25175_Bespeak where b_uid=@b_uid AND b_start>=@b_start AND b_end <=@b_end";
            // tran goes straight to the transaction overload of the helper, unlike Add, which
            // falls back to the connection string. COUNT(*) always returns a row, so the
            // conversion receives a number.
            return Convert.ToInt32(SQLServerHelper.ExecuteScalar(tran, CommandType.Text, sql, GetParam(b_uid, uid), GetParam(b_start, datebegin), GetParam(b_end, dateend)));
        }

        /// <summary>
        /// 获取预约日历数据
        /// </summary>
        /// <param name="start">开始时间</param>
        /// <param name="end">结束时间</param>
        public DataTable CalendarBespeak(DateTime start, DateTime end)
        {
            // The inner joins drop bookings whose user or instrument row is missing. The outer
            // join keeps bookings without a sample rod, with t_name null. The CONVERT(..., 23)
            // calls reduce dates to yyyy-mm-dd, so the first condition compares b_start's day with
            // today plus i_staedate days. With i_staedate 3 and today the 10th, bookings starting
            // up to the 13th pass.
            string sql = @"Select b_id,u_name,i_name,t_name,b_start,b_end,b_note  From 

                ((N25175_Bespeak inner join N25175_User on N25175_Bespeak.b_uid = N25175_User.u_id)
                inner join N25175_Instrument on N25175_Instrument.i_id =  N25175_Bespeak.b_iid)
                left outer join N25175_TheSampleRod on N25175_TheSampleRod.t_id = N25175_Bespeak.b_tid

                Where  CONVERT(varchar(100), b_start, 23) <= DATEADD(day,i_staedate,CONVERT(varchar(100), GETDATE(), 23)) AND b_start>=@b_start AND b_end <=@b_end
            ";
            // The start and end parameters further limit rows to bookings wholly inside [start,
            // end], using the same >= and <= bounds as the count methods.
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sql, GetParam(b_start, start), GetParam(b_end, end));
        }


        /// <summary>
        /// 获取用户当前仪器使用时间条数
        /// </summary>
        /// <param name="uid">用户ID</param>
        /// <param name="iid">仪器ID</param>
        /// <param name="datebegin">开始时间</param>
        /// <param name="dateend">结束时间</param>
        /// <param name="tran">事务对象</param>
        public int GetUserInstrumentBespeakCount(Guid uid, Guid iid, DateTime datebegin, DateTime dateend, SqlTransaction tran)
        {
            // Same containment rule as GetBespeakCount, but narrowed to one instrument through
            // b_iid as well as the user.
            string sql = @"Select count(*) From N25175_Bespeak where b_uid=@b_uid AND b_iid=@b_iid AND b_start>=@b_start AND b_end <=@b_end";
            // All four parameters come from GetParam, so their types match the column factories.
            return Convert.ToInt32(SQLServerHelper.ExecuteScalar(tran, CommandType.Text, sql, GetParam(b_uid, uid), GetParam(b_iid, iid), GetParam(b_start, datebegin), GetParam(b_end, dateend)));
        }

        /// <summary>
        /// 获取预约列表
        /// </summary>
        /// <param name="key">仪器ID</param>
        public DataTable GetNotOverdueBespeak(Guid key)
        {
            // Lists booking times for one instrument starting at or after today, newest start
            // first.
            string sql = @"Select b_start,b_end From N25175_Bespeak  Where b_iid=@b_iid AND b_start >= @b_start order by  b_start  desc";
            // This parameter is built directly rather than through GetParam and carries no size,
            // but it has the same name and type as b_iidParam.
            SqlParameter p1 = new SqlParameter("@b_iid", SqlDbType.UniqueIdentifier);
            p1.Value = key;
            // DateTime.Today is midnight at the start of the local date, so bookings starting
            // earlier today are still included.
            SqlParameter p2 = GetParam(b_start, DateTime.Today);
            return SQLServerHelper.DataTable(WebConnection.ConnectionString, CommandType.Text, sql, p1, p2);
        }



        /// <summary>
        /// 用户当天仪器预约分钟数
        /// </summary>
        /// <param name="uid">用户ID</param>
        /// <param name="currentDay">当天日期</param>
        /// <param name="tran">事务对象</param>
        public int GetUserCurrentDayBespeakMinuteCount(Guid uid, DateTime currentDay, SqlTransaction tran)
        {
            // DATEDIFF(mi, ...) counts minute boundaries crossed between start and end.
            // DateDiff(dd, b_start, @b_start) = 0 keeps bookings starting on the same calendar day
            // as currentDay. Bookings from 09:00–10:30 and 14:00–14:45 sum to 90 + 45 = 135.
            string sql = @"Select Sum(fz)  from (select DATEDIFF(mi,b_start,b_end) as fz From N25175_Bespeak where b_uid=@b_uid AND DateDiff(dd,b_start,@b_start) = 0) as t";
            var count = SQLServerHelper.ExecuteScalar(tran, CommandType.Text, sql, GetParam(b_uid, uid), GetParam(b_start, currentDay));
            // SUM over no rows yields SQL NULL, which arrives as DBNull. A null result or DBNull
            // both fall through to a return of 0.
            if (count != null && count != Convert.DBNull)
            {
                return Convert.ToInt32(count);
            }
            return 0;
        }
    }
}
