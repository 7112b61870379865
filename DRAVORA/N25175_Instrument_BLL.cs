/*
 * Gives callers an instrument-record layer over the data-access object held in service. Most
 * methods pass straight through to it; this class adds key parsing, a column-name check and the
 * mapping of result rows into N25175_Instrument_Model objects. Reads come back from the service as
 * DataTable results, and GetModel and DataTableToList turn rows into models through
 * DataRowToModel. Add and GetModel have SqlTransaction overloads, so a caller can run both on one
 * open transaction.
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
	public class N25175_Instrument_BLL
	{
		/// <summary>
		/// Each BLL object creates its own data-access instance, and every method below routes
		/// through it.
		/// </summary>
		private readonly N25175_Instrument_DAL service = new N25175_Instrument_DAL();

		public SqlParameter GetParam(string ColumnName, object value)
		{
			return service.GetParam(ColumnName, value);
		}
		public bool Add(N25175_Instrument_Model model)
		{
			return service.Add(model);
		}
		public bool Add(N25175_Instrument_Model model, SqlTransaction tran)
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
            // The five-argument overload fills PageCount, but this overload throws it away;
            // callers who need the number of pages must call that overload.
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
            // The query is turned into SQL text by query.ToSql() before the call, so a null query
            // throws NullReferenceException here.
            return service.CursorPageingQuery( query.ToSql(), pageindex, pagesize, out PageCount, out recoredcount);
        }
		

		public bool Update(N25175_Instrument_Model model )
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
            // A single key is parsed as a Guid, so a non-GUID string throws FormatException, and
            // the true/false result becomes a count of 1 or 0. Two or more keys, and an empty
            // array, go to DeleteList as unparsed strings.
            if (keys.Length == 1) return service.DeleteItem(new Guid(keys[0])) ? 1 : 0;
            return service.DeleteList( keys);
		}
		public bool isExist(string columnName, object value)
		{
			// The column name is spliced into the condition text rather than passed as a
			// parameter, so only names made wholly of word characters get through. Null, "i name"
			// or "a;b" return false without a query. \z also rejects a trailing newline that $
			// would let through.
			if (columnName == null || !System.Text.RegularExpressions.Regex.IsMatch(columnName, @"^\w+\z")) return false;
			// For columnName "i_name" this builds "i_name = @i_name", and GetParam supplies the
			// matching parameter that carries value.
			return service.isExist(string.Format("{0} = @{0}", columnName),
				new SqlParameter[] { service.GetParam(columnName, value) });
		}
		public N25175_Instrument_Model GetModel(Guid key)
		{
			// Filters on the column named by N25175_Instrument_DAL.i_id through a parameter, so
			// the Guid is never written into the SQL text.
			DataTable datatable = service.GetWhereData(string.Format("{0}=@{0}", N25175_Instrument_DAL.i_id),
				new SqlParameter[] { service.GetParam(N25175_Instrument_DAL.i_id, key) });
			// A key lookup must give at most one row. One row is mapped, more than one throws, and
			// none returns null, so callers must check for null.
			if (datatable.Rows.Count == 1) return DataRowToModel(datatable.Rows[0]);
			else if (datatable.Rows.Count > 1) throw new Exception("主键查询出现多个结果数据库设计有误！");
			else return null;
		}
		public N25175_Instrument_Model GetModel(Guid key, SqlTransaction tran)
		{
			// Same lookup as the overload above, but run on the caller's transaction, with
			// string.Empty passed as the extra third argument.
			DataTable datatable = service.GetWhereData(tran, string.Format("{0}=@{0}", N25175_Instrument_DAL.i_id), string.Empty, 
				new SqlParameter[] { service.GetParam(N25175_Instrument_DAL.i_id, key) });
			if (datatable.Rows.Count == 1) return DataRowToModel(datatable.Rows[0]);
			else if (datatable.Rows.Count > 1) throw new Exception("主键查询出现多个结果数据库设计有误！");
			else return null;
		}
		/// <summary>
		/// Every column is read through ToString(), so DBNull becomes the empty string. Non-string
		/// fields are set only when that text is non-empty, so nulls leave the model's defaults in
		/// place. A null row returns null, and a missing column throws from the DataRow indexer.
		/// </summary>
		public N25175_Instrument_Model DataRowToModel(DataRow row)
		{
			var model=new N25175_Instrument_Model ();
			if(row!=null)
			{
				if(row["i_id"].ToString()!=string.Empty)
				{
					model.i_id=new Guid(row["i_id"].ToString());
				}
				model.i_name=row["i_name"].ToString();
				if(row["i_use"].ToString()!=string.Empty)
				{
					// "1" and "true" in any case map to true; any other non-empty text, such as
					// "0" or "False", maps to false.
					if ((row["i_use"].ToString()=="1")||(row["i_use"].ToString().ToLower()=="true"))
					{
						model.i_use=true;
					}
					else
					{
						model.i_use=false;
					}
				}
				if(row["i_sort"].ToString()!=string.Empty)
				{
					// int.Parse throws FormatException on text that is not an integer, and that
					// aborts the whole mapping.
					model.i_sort=int.Parse(row["i_sort"].ToString());
				}
				if(row["i_index"].ToString()!=string.Empty)
				{
					model.i_index=int.Parse(row["i_index"].ToString());
				}
				if(row["i_cdate"].ToString()!=string.Empty)
				{
					// The date is rebuilt from its default ToString() text, so fractional seconds
					// are lost; for example, 10:15:30.750 comes back as 10:15:30.
					model.i_cdate=DateTime.Parse(row["i_cdate"].ToString());
				}
				if(row["i_udate"].ToString()!=string.Empty)
				{
					model.i_udate=DateTime.Parse(row["i_udate"].ToString());
				}
				if(row["i_staedate"].ToString()!=string.Empty)
				{
					model.i_staedate=int.Parse(row["i_staedate"].ToString());
				}
				return model;
			}
			return null;
		}

		public List<N25175_Instrument_Model> DataTableToList(DataTable dt)
		{
			var modelList=new List<N25175_Instrument_Model>();
			// An empty table returns null rather than an empty list, so callers must check for
			// null before iterating; a null dt throws NullReferenceException.
			if(dt.Rows.Count==0)
			{
				return null;
			}
			foreach(DataRow row in dt.Rows)
			{
				// Rows are mapped in table order, one model per row.
				modelList.Add(DataRowToModel(row));
			}
			return modelList;
		}








		/// <summary>
		/// This and the methods below return the service's DataTable as it is, without mapping it
		/// into models, so callers read columns by name.
		/// </summary>
		public DataTable GetOptionFill( )
		{
			return service.GetOptionFill();
		}

        public DataTable GetUserAllowInstrument(Guid userid)
		{
			return service.GetUserAllowInstrument(userid);
		}
        public DataTable FillOption()
        {
            return service.FillOption();
        }
        /// <summary>
        ///  查询可用的预约仪器
        /// </summary>
        /// <returns></returns>
        public DataTable GetUseInstrument()
        {
            return service.GetUseInstrument();
        }

	}
}
