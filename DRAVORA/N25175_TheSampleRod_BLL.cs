/*
 * Wraps the TheSampleRod data-access object in service and maps its rows into
 * N25175_TheSampleRod_Model objects. Paging, queries, writes and deletes pass straight through.
 * Row-to-model conversion goes through DataRowToModel, which GetModel and DataTableToList share.
 * GetAllowOfTheSampleRod and isAllowBespeakTime pass a date range through to the service, and the
 * latter runs on a caller's SqlTransaction so the check can share that transaction with the
 * caller's other work.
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
	public class N25175_TheSampleRod_BLL
	{
		/// <summary>
		/// Each BLL object creates its own data-access instance, and every method routes through
		/// it.
		/// </summary>
		private readonly N25175_TheSampleRod_DAL service = new N25175_TheSampleRod_DAL();

		public SqlParameter GetParam(string ColumnName, object value)
		{
			return service.GetParam(ColumnName, value);
		}
		public bool Add(N25175_TheSampleRod_Model model)
		{
			return service.Add(model);
		}
		public bool Add(N25175_TheSampleRod_Model model, SqlTransaction tran)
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
            // The page count filled by the five-argument overload is thrown away here.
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
            // query.ToSql() is evaluated before the service call, so a null query throws
            // NullReferenceException.
            return service.CursorPageingQuery( query.ToSql(), pageindex, pagesize, out PageCount, out recoredcount);
        }
		

		public bool Update(N25175_TheSampleRod_Model model )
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
            // A single key must be GUID text, or new Guid throws FormatException; its boolean
            // result becomes 1 or 0. Zero keys or two or more keys go to DeleteList unparsed.
            if (keys.Length == 1) return service.DeleteItem(new Guid(keys[0])) ? 1 : 0;
            return service.DeleteList( keys);
		}
		public bool isExist(string columnName, object value)
		{
			// columnName becomes part of the condition text, so it must match ^\w+\z. For example,
			// "t_name" passes, while null or "t_name--" returns false without a query.
			if (columnName == null || !System.Text.RegularExpressions.Regex.IsMatch(columnName, @"^\w+\z")) return false;
			return service.isExist(string.Format("{0} = @{0}", columnName),
				new SqlParameter[] { service.GetParam(columnName, value) });
		}
		public N25175_TheSampleRod_Model GetModel(Guid key)
		{
			// The Guid travels as a parameter against the column named by
			// N25175_TheSampleRod_DAL.t_id.
			DataTable datatable = service.GetWhereData(string.Format("{0}=@{0}", N25175_TheSampleRod_DAL.t_id),
				new SqlParameter[] { service.GetParam(N25175_TheSampleRod_DAL.t_id, key) });
			// One row is mapped, more than one throws, and none returns null.
			if (datatable.Rows.Count == 1) return DataRowToModel(datatable.Rows[0]);
			else if (datatable.Rows.Count > 1) throw new Exception("主键查询出现多个结果数据库设计有误！");
			else return null;
		}
		/// <summary>
		/// Each column is read as text, so DBNull becomes "". Non-string fields are set only from
		/// non-empty text, so nulls keep model defaults, and a null row returns null.
		/// </summary>
		public N25175_TheSampleRod_Model DataRowToModel(DataRow row)
		{
			var model=new N25175_TheSampleRod_Model ();
			if(row!=null)
			{
				if(row["t_id"].ToString()!=string.Empty)
				{
					model.t_id=new Guid(row["t_id"].ToString());
				}
				model.t_name=row["t_name"].ToString();
				if(row["t_use"].ToString()!=string.Empty)
				{
					// "1" and "true" in any case set true; any other non-empty value, such as "0",
					// sets false.
					if ((row["t_use"].ToString()=="1")||(row["t_use"].ToString().ToLower()=="true"))
					{
						model.t_use=true;
					}
					else
					{
						model.t_use=false;
					}
				}
				if(row["t_sort"].ToString()!=string.Empty)
				{
					// int.Parse throws FormatException if the column text is not an integer, which
					// aborts the whole row.
					model.t_sort=int.Parse(row["t_sort"].ToString());
				}
				if(row["t_index"].ToString()!=string.Empty)
				{
					model.t_index=int.Parse(row["t_index"].ToString());
				}
				if(row["t_cdate"].ToString()!=string.Empty)
				{
					// Parsing the default ToString() text drops fractional seconds, so
					// 08:00:00.500 comes back as 08:00:00.
					model.t_cdate=DateTime.Parse(row["t_cdate"].ToString());
				}
				if(row["t_udate"].ToString()!=string.Empty)
				{
					model.t_udate=DateTime.Parse(row["t_udate"].ToString());
				}
				return model;
			}
			return null;
		}

		public List<N25175_TheSampleRod_Model> DataTableToList(DataTable dt)
		{
			var modelList=new List<N25175_TheSampleRod_Model>();
			// Returns null for an empty table instead of an empty list; a null dt throws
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
		/// Passes the start and end dates through in that order and returns an unmapped DataTable.
		/// </summary>
		public DataTable GetAllowOfTheSampleRod(DateTime startDate, DateTime endDate)
		{
			return service.GetAllowOfTheSampleRod( startDate, endDate);
		}
		/// <summary>
		/// 判断是否超过可用的时间
		/// </summary>
		/// <param name="tid">样品架id</param>
		/// <param name="timeStart">开始时间</param>
		/// <param name="timeEnd">结束时间</param>
		/// <returns></returns>
		public bool isAllowBespeakTime(Guid tid , DateTime timeStart,DateTime timeEnd, SqlTransaction tran)
		{
			// Runs the check on the caller's SqlTransaction, so it sees rows the caller has
			// written in that transaction but not yet committed.
			return service.isAllowBespeakTime( tid ,  timeStart, timeEnd, tran);
		}
        /// <summary>
        /// Returns the service's table unchanged, for callers that bind it to a list of choices.
        /// </summary>
        public DataTable FillOption()
        {
            return service.FillOption();
        }

	}
}
