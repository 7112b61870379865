using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MITAVIA;
using DravaLor;
using CYREREL_Common;
using ZenraTro;

namespace DRAVORA
{
	/// <summary>
	/// 业务类
	/// </summary>
	public class N25175_Config_BLL
	{
		/// <summary>
		/// 用户每周允许完成的预约总次数
		/// </summary>
		public readonly static int meizhouyuyuecishu = 1;
		/// <summary>
		/// Config rows use an int key, unlike the Guid keys of the other tables.
		/// </summary>
		private readonly N25175_Config_DAL service = new N25175_Config_DAL();
		/// <summary>
		/// 取得SqlParameter
		/// </summary>
		/// <param name="ColumnName"></param>
		/// <returns></returns>
		public SqlParameter GetParam(string ColumnName, object value)
		{
			return service.GetParam(ColumnName, value);
		}
		/// <summary>
		/// 增加数据行
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public bool Add(N25175_Config_Model model)
		{
			return service.Add(model);
		}
		/// <summary>
		/// 增加数据行
		/// </summary>
		/// <param name="model"></param>
		/// <param name="tran"></param>
		/// <returns></returns>
		public bool Add(N25175_Config_Model model, SqlTransaction tran)
		{
			return service.Add(model, tran);
		}
		/// <summary>
		/// 分页查询返回 我的分页Table
		/// </summary>
		/// <param name="pageindex"></param>
		/// <param name="pagesize"></param>
		/// <param name="query"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public DataTable PageingQuery(int pageindex, int pagesize, MyQuery query, out int count)
		{
			return service.PageingQuery(pageindex, pagesize, query, out count);
		}
		/// <summary>
		/// 全部数据查询语句
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public DataTable QueryData(MyQuery query)
		{
			return service.QueryData(query);
		}
		/// <summary>
		/// 分页查询,游标分页 带排序 根据主键 pagingResult.RecordCount返回记录总数
		/// </summary>
		/// <param name="pageindex">页码</param>
		/// <param name="pagesize">页大小</param>
		/// <param name="query">查询策略</param>
		/// <returns></returns>
		public DataTable CursorQueryData(int pageindex, int pagesize, MyQuery query, out int recoredcount)
		{
			int PageCount;
			return CursorQueryData(pageindex, pagesize, query, out PageCount, out recoredcount);
		}
		/// <summary>
		/// 分页查询,游标分页 带排序 根据主键
		/// </summary>
		/// <param name="pageindex">页码</param>
		/// <param name="pagesize">页大小</param>
		/// <param name="query">查询策略</param>
		/// <param name="PageCount">总页数</param>
		/// <param name="recoredcount">总记录数</param>
		/// <returns></returns>
		public DataTable CursorQueryData(int pageindex, int pagesize, MyQuery query, out int PageCount, out int recoredcount)
		{
			return service.CursorPageingQuery(query.ToSql(), pageindex, pagesize, out PageCount, out recoredcount);
		}
		/// <summary>
		/// 更新数据行
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public bool Update(N25175_Config_Model model)
		{
			return service.Update(model);
		}
		public bool UpdateConfig(int key,string value)
		{
			// GetModel returns null for an unknown key, so this throws NullReferenceException
			// instead of returning false.
			N25175_Config_Model model = this.GetModel(key);
			model.cg_value = value;
			return this.Update(model);
		}
		/// <summary>
		/// 删除数据行
		/// </summary>
		/// <param name="keys"></param>
		/// <returns></returns>
		public int Delete(params string[] keys)
		{
			// Keys are the int cg_id, as GetModel uses; a non-numeric key string throws
			// FormatException here.
			if (keys.Length == 1)
				return service.DeleteItem(int.Parse(keys[0])) ? 1 : 0;
			else
				return service.DeleteList(keys);
		}
		/// <summary>
		/// 判断是否存在
		/// </summary>
		/// <param name="columnName"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool isExist(string columnName, object value)
		{
			return service.isExist(string.Format("{0} = @{0}", columnName), service.GetParam(columnName, value));
		}
		/// <summary>
		/// 返回实体类
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public N25175_Config_Model GetModel(int key)
		{
			DataTable dt = service.GetWhereData(string.Format("{0}=@{0}", N25175_Config_DAL.cg_id), service.GetParam(N25175_Config_DAL.cg_id, key));
			if (dt.Rows.Count == 1)
				return DataRowToModel(dt.Rows[0]);
			if (dt.Rows.Count > 1) throw new Exception("主键查询出现多个结果数据库设计有误！");
			return null;
		}

		/// <summary>
		/// 返回实体类
		/// </summary>
		/// <param name="key"></param>
		/// <param name="tran"></param>
		/// <returns></returns>
		public N25175_Config_Model GetModel(int key, SqlTransaction tran)
		{
			// This overload reads inside the caller's transaction; the empty string is passed as
			// the third argument to GetWhereData.
			DataTable dt = service.GetWhereData(tran, string.Format("{0}=@{0}", N25175_Config_DAL.cg_id), string.Empty, service.GetParam(N25175_Config_DAL.cg_id, key));
			if (dt.Rows.Count == 1)
				return DataRowToModel(dt.Rows[0]);
			if (dt.Rows.Count > 1) throw new Exception("主键查询出现多个结果数据库设计有误！");
			return null;
		}

		/// <summary>
		/// DataRow转换为实体类
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public N25175_Config_Model DataRowToModel(DataRow row)
		{
			N25175_Config_Model model = new N25175_Config_Model();
			if (row != null)
			{
				// A null cg_id leaves the model's int default in place.
				if (row["cg_id"].ToString() != string.Empty)
				{
					model.cg_id = int.Parse(row["cg_id"].ToString());
				}
				model.cg_value = row["cg_value"].ToString();
				model.cg_note = row["cg_note"].ToString();
				if (row["cg_cdate"].ToString() != string.Empty)
				{
					model.cg_cdate = DateTime.Parse(row["cg_cdate"].ToString());
				}
				return model;
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// 由DataTable得到实体类
		/// </summary>
		/// <param name="dt"></param>
		/// <returns></returns>
		public List<N25175_Config_Model> DataTableToList(DataTable dt)
		{
			List<N25175_Config_Model> modelList = new List<N25175_Config_Model>();
			if (dt.Rows.Count == 0)
			{
				return null;
			}
			foreach (DataRow row in dt.Rows)
				modelList.Add(DataRowToModel(row));
			return modelList;
		}
	}
}
