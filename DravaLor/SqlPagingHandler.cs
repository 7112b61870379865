/*
 * Returns one page of a SQL Server result in one of two ways. FastPageInfo sends a count query and
 * then a ROW_NUMBER query, both built from the parts of a MyQuery and sharing its parameters.
 * CursorPageInfo runs any SQL text, reads every row, keeps only those inside the page, and counts
 * all of them. Data-access classes such as N25175_Admin_DAL inherit these methods and supply their
 * connection string, key and table.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DravaLor
{
    /// <summary>
    /// 分页处理：数据访问类的基类
    /// </summary>
    public class SqlPagingHandler
    {
        /// <summary>
        /// 快速分页：由数据库按ROW_NUMBER取出第pageindex页，count传出符合条件的总记录数
        /// </summary>
        public DataTable FastPageInfo(string connectionString, string key, string tableName, int pageindex, int pagesize, MyQuery query, out int count)
        {
            if (pageindex < 1) pageindex = 1;
            // ROW_NUMBER needs an order, so a query with no sort keys is ordered by the
            // table-qualified key.
            string order = query.Order == string.Empty ? tableName + "." + key : query.Order;
            // The same array goes to both statements. This works only because SQLServerHelper
            // clears each command's parameters after running it.
            SqlParameter[] param = query.ToParameter().ToArray();
            count = Convert.ToInt32(SQLServerHelper.ExecuteScalar(connectionString, CommandType.Text,
                string.Format("select count(*) from {0}{1}", query.From, query.Where), param));
            // Page 3 at size 10 selects RowNumber 21 to 30. The extra RowNumber column is removed
            // before the table is returned.
            string sql = string.Format("select * from (select row_number() over (order by {0}) as RowNumber,{1} from {2}{3}) as PageTable where RowNumber between {4} and {5} order by RowNumber",
                order, query.Columns, query.From, query.Where, (pageindex - 1) * pagesize + 1, pageindex * pagesize);
            DataTable dt = SQLServerHelper.DataTable(connectionString, CommandType.Text, sql, param);
            dt.Columns.Remove("RowNumber");
            return dt;
        }

        /// <summary>
        /// 游标分页：逐行读取execSql的结果，跳过前面的页，取出第pageindex页，并统计总记录数和总页数
        /// </summary>
        public DataTable CursorPageInfo(string connectionString, string execSql, int pageindex, int pagesize, out int pageCount, out int recoredcount)
        {
            if (pageindex < 1) pageindex = 1;
            DataTable dt = new DataTable();
            int first = (pageindex - 1) * pagesize;
            recoredcount = 0;
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(execSql, conn))
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                        dt.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                    object[] values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        // Page 3 at size 10 gives first = 20, so rows 20 to 29, counted from zero,
                        // are kept. Every row is still read, so recoredcount ends as the full
                        // total. A page past the end returns an empty table with the columns set.
                        if (recoredcount >= first && recoredcount < first + pagesize)
                        {
                            reader.GetValues(values);
                            dt.Rows.Add(values);
                        }
                        recoredcount++;
                    }
                }
            }
            pageCount = pagesize > 0 ? (recoredcount + pagesize - 1) / pagesize : 0;
            return dt;
        }
    }
}
