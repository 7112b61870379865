/*
 * Wraps the notice data-access object in service and maps its rows into N25175_Notice_Model
 * objects. Queries, paging, writes and deletes pass through to the service. GetModel and
 * DataTableToList route every row through DataRowToModel, and CalendarNotice returns its
 * date-range result as a raw DataTable. Only Add has a SqlTransaction overload here, so a key
 * lookup cannot join a caller's transaction.
 */
using MITAVIA;
using ZenraTro;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using DravaLor;


namespace DRAVORA
{
	public class N25175_Notice_BLL
	{
		/// <summary>
		/// Each BLL object creates its own data-access instance, and every method routes through
		/// it.
		/// </summary>
		private readonly N25175_Notice_DAL service = new N25175_Notice_DAL();

		public SqlParameter GetParam(string ColumnName, object value)
		{
			return service.GetParam(ColumnName, value);
		}
		public bool Add(N25175_Notice_Model model)
		{
			return service.Add(model);
		}
		public bool Add(N25175_Notice_Model model, SqlTransaction tran)
		{
			return service.Add(model, tran);
		}

		/// <summary>
		/// 分页数据查询
		/// </summary>
		/// <param name="pageindex">当前页数</param>
		/// <param name="pagesize">当前每页条数</param>
		/// <param name="query">查询条件和依据</param>
		/// <param name="count">查询出来的里的总记录数</param>
		/// <returns>返回查询出来的结果集</returns>
		public DataTable PageingQuery(int pageindex, int pagesize, MyQuery query, out int count)
		{
			return service.PageingQuery(pageindex, pagesize, query, out count );
		}
		/// <summary>
		/// 查询所有符合条件的数据
		/// </summary>
		/// <param name="query">查询条件和依据</param>
		/// <returns>查询出来的结果集</returns>
		public DataTable QueryData(MyQuery query)
		{
			return service.QueryData(query);
		}
        /// <summary>
        /// 分页数据查询
        /// </summary>
        /// <param name="pageindex">当前页数</param>
        /// <param name="pagesize">当前每页条数</param>
        /// <param name="query">查询条件和依据</param>
        /// <param name="recoredcount">查询出来的里的总记录数</param>
        /// <returns>返回查询出来的结果集</returns>
        public DataTable CursorQueryData(int pageindex, int pagesize, MyQuery query, out int recoredcount)
        {
            int PageCount;
            // The page count from the five-argument overload is discarded; call that overload to
            // get it.
            return CursorQueryData(pageindex, pagesize, query, out PageCount,out recoredcount);
        }
        /// <summary>
        /// 分页数据查询
        /// </summary>
        /// <param name="pageindex">当前页数</param>
        /// <param name="pagesize">当前每页条数</param>
        /// <param name="query">查询条件和依据</param>
        /// <param name="recoredcount">查询出来的里的总记录数</param>
        /// <returns>返回查询出来的结果集</returns>
        public DataTable CursorQueryData(int pageindex, int pagesize, MyQuery query, out int PageCount, out int recoredcount)
        {
            // query.ToSql() runs first, so a null query throws NullReferenceException before the
            // service is reached.
            return service.CursorPageingQuery( query.ToSql(), pageindex, pagesize, out PageCount, out recoredcount);
        }
		

		public bool Update(N25175_Notice_Model model )
		{
			return service.Update(model);
		}
		/// <summary>
		/// 根据主键删除一个数据
		/// </summary>
		/// <param name="key">返回值是删除条数</param>
		/// <returns></returns>
		public int Delete(params string[] keys)
		{
            // One key is parsed as a Guid, so bad text throws FormatException, and its boolean
            // result becomes 1 or 0. Any other number of keys, including zero, goes to DeleteList
            // as unparsed strings.
            if (keys.Length == 1) return service.DeleteItem(new Guid(keys[0])) ? 1 : 0;
            return service.DeleteList( keys);
		}
		public bool isExist(string columnName, object value)
		{
			// Because columnName is formatted into the condition text, only names made entirely of
			// word characters are accepted; anything else returns false without a query.
			if (columnName == null || !System.Text.RegularExpressions.Regex.IsMatch(columnName, @"^\w+\z")) return false;
			return service.isExist(string.Format("{0} = @{0}", columnName),
				new SqlParameter[] { service.GetParam(columnName, value) });
		}
		public N25175_Notice_Model GetModel(Guid key)
		{
			// The key is matched through a parameter named after the n_id column, for example
			// "n_id=@n_id".
			DataTable datatable = service.GetWhereData(string.Format("{0}=@{0}", N25175_Notice_DAL.n_id),
				new SqlParameter[] { service.GetParam(N25175_Notice_DAL.n_id, key) });
			// More than one row for a key throws, and no row returns null, so callers must check
			// for null.
			if (datatable.Rows.Count == 1) return DataRowToModel(datatable.Rows[0]);
			else if (datatable.Rows.Count > 1) throw new Exception("主键查询出现多个结果数据库设计有误！");
			else return null;
		}
		/// <summary>
		/// Values go through ToString(), so DBNull becomes "". Typed fields are parsed only from
		/// non-empty text, so nulls keep the model defaults, and a null row returns null.
		/// </summary>
		public N25175_Notice_Model DataRowToModel(DataRow row)
		{
			var model=new N25175_Notice_Model ();
			if(row!=null)
			{
				if(row["n_id"].ToString()!=string.Empty)
				{
					model.n_id=new Guid(row["n_id"].ToString());
				}
				// The title and content are copied as text, so a database null arrives as ""
				// rather than null.
				model.n_title=row["n_title"].ToString();
				model.n_content=row["n_content"].ToString();
				if(row["n_sort"].ToString()!=string.Empty)
				{
					model.n_sort=int.Parse(row["n_sort"].ToString());
				}
				if(row["n_index"].ToString()!=string.Empty)
				{
					model.n_index=int.Parse(row["n_index"].ToString());
				}
				if(row["n_cdate"].ToString()!=string.Empty)
				{
					// DateTime.Parse reads the default ToString() text, which drops fractional
					// seconds.
					model.n_cdate=DateTime.Parse(row["n_cdate"].ToString());
				}
				if(row["n_udate"].ToString()!=string.Empty)
				{
					model.n_udate=DateTime.Parse(row["n_udate"].ToString());
				}
				return model;
			}
			return null;
		}

		public List<N25175_Notice_Model> DataTableToList(DataTable dt)
		{
			var modelList=new List<N25175_Notice_Model>();
			// An empty table gives null, not an empty list; a null dt throws
			// NullReferenceException.
			if(dt.Rows.Count==0)
			{
				return null;
			}
			foreach(DataRow row in dt.Rows)
			{
				modelList.Add(DataRowToModel(row));
			}
			return modelList;
		}








		/// <summary>
		/// Passes the start and end through unchanged and returns the result without mapping it
		/// into models.
		/// </summary>
		public DataTable CalendarNotice(DateTime start, DateTime end)
		{
			return service.CalendarNotice(start, end);
		}

	}
}
