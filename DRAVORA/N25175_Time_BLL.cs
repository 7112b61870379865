/*
 * Wraps the Time data-access object in service and maps its rows into N25175_Time_Model objects.
 * CRUD, paging and key lookups follow the same pass-through pattern as the other BLL classes, with
 * DataRowToModel shared by GetModel and DataTableToList. isRepeat, GetInstrumentAllowTime and
 * isAllowBespeakTime pass time ranges and a Guid through to the service. Only isAllowBespeakTime
 * takes a SqlTransaction, which lets a caller run that check inside its own transaction.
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
	public class N25175_Time_BLL
	{
		/// <summary>
		/// Each BLL object creates its own data-access instance, and every method routes through
		/// it.
		/// </summary>
		private readonly N25175_Time_DAL service = new N25175_Time_DAL();

		public SqlParameter GetParam(string ColumnName, object value)
		{
			return service.GetParam(ColumnName, value);
		}
		public bool Add(N25175_Time_Model model)
		{
			return service.Add(model);
		}
		public bool Add(N25175_Time_Model model, SqlTransaction tran)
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
            // The page count from the five-argument overload is discarded; use that overload if it
            // is needed.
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
            // query.ToSql() runs before the service call, so a null query throws
            // NullReferenceException.
            return service.CursorPageingQuery( query.ToSql(), pageindex, pagesize, out PageCount, out recoredcount);
        }
		

		public bool Update(N25175_Time_Model model )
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
            // One key is turned into a Guid, so non-GUID text throws FormatException, and its
            // boolean result becomes 1 or 0. Any other number of keys goes to DeleteList unparsed.
            if (keys.Length == 1) return service.DeleteItem(new Guid(keys[0])) ? 1 : 0;
            return service.DeleteList( keys);
		}
		public bool isExist(string columnName, object value)
		{
			// columnName is spliced into the condition text, so it must consist only of word
			// characters; otherwise the method returns false without querying.
			if (columnName == null || !System.Text.RegularExpressions.Regex.IsMatch(columnName, @"^\w+\z")) return false;
			return service.isExist(string.Format("{0} = @{0}", columnName),
				new SqlParameter[] { service.GetParam(columnName, value) });
		}
		public N25175_Time_Model GetModel(Guid key)
		{
			// Matches on the column named by N25175_Time_DAL.te_id, with the Guid passed as a
			// parameter.
			DataTable datatable = service.GetWhereData(string.Format("{0}=@{0}", N25175_Time_DAL.te_id),
				new SqlParameter[] { service.GetParam(N25175_Time_DAL.te_id, key) });
			// One row is mapped, several rows throw, and no row returns null.
			if (datatable.Rows.Count == 1) return DataRowToModel(datatable.Rows[0]);
			else if (datatable.Rows.Count > 1) throw new Exception("主键查询出现多个结果数据库设计有误！");
			else return null;
		}
		/// <summary>
		/// Columns are read through ToString(), so DBNull becomes "" and the matching field keeps
		/// its default. There is no string column, so every field here is guarded by the non-empty
		/// check, and a null row returns null.
		/// </summary>
		public N25175_Time_Model DataRowToModel(DataRow row)
		{
			var model=new N25175_Time_Model ();
			if(row!=null)
			{
				if(row["te_id"].ToString()!=string.Empty)
				{
					model.te_id=new Guid(row["te_id"].ToString());
				}
				if(row["te_iid"].ToString()!=string.Empty)
				{
					// te_iid is parsed as a Guid the same way as the key, so malformed text throws
					// FormatException.
					model.te_iid=new Guid(row["te_iid"].ToString());
				}
				if(row["te_index"].ToString()!=string.Empty)
				{
					model.te_index=int.Parse(row["te_index"].ToString());
				}
				if(row["te_start"].ToString()!=string.Empty)
				{
					// te_start and te_end come back from their default ToString() text, so any
					// fractional seconds are lost; a slot ending at 09:59:59.900 reads back as
					// 09:59:59.
					model.te_start=DateTime.Parse(row["te_start"].ToString());
				}
				if(row["te_end"].ToString()!=string.Empty)
				{
					model.te_end=DateTime.Parse(row["te_end"].ToString());
				}
				if(row["te_cdate"].ToString()!=string.Empty)
				{
					model.te_cdate=DateTime.Parse(row["te_cdate"].ToString());
				}
				if(row["te_udate"].ToString()!=string.Empty)
				{
					model.te_udate=DateTime.Parse(row["te_udate"].ToString());
				}
				return model;
			}
			return null;
		}

		public List<N25175_Time_Model> DataTableToList(DataTable dt)
		{
			var modelList=new List<N25175_Time_Model>();
			if(dt.Rows.Count==0)
			{
				// An empty table returns null, not an empty list, so callers must check for null.
				return null;
			}
			foreach(DataRow row in dt.Rows)
			{
				modelList.Add(DataRowToModel(row));
			}
			return modelList;
		}








		public bool isRepeat(DateTime start, DateTime end, Guid iid)
		{
			// Passes start, end and iid through in that order and returns the service's answer
			// unchanged.
			return service.isRepeat( start,  end,  iid);
		}
		public DataTable GetInstrumentAllowTime(DateTime dateTime, Guid iid)
		{
			// Passes the date and Guid through and returns an unmapped DataTable.
			return service.GetInstrumentAllowTime(dateTime, iid);
		}
		/// <summary>
		/// 检查是否溢出了允许的预约时间（按照设置的仪器开放预约时间)
		/// </summary>
		/// <param name="iid">仪器ID</param>
		/// <param name="timeStart">开始时间</param>
		/// <param name="timeEnd">结束时间</param>
		/// <returns></returns>
		public bool isAllowBespeakTime(Guid iid, DateTime timeStart, DateTime timeEnd , SqlTransaction tran)
		{
			// The check runs on the caller's transaction, so it sees that transaction's
			// uncommitted rows, and the caller keeps ownership of commit and rollback.
			return service.isAllowBespeakTime( iid, timeStart, timeEnd, tran);
		}


	}
}
