/*
 * Wraps the voltage table's data-access object, forwarding inserts, updates, deletes, paging and
 * lookups to one DAL instance held in service. Key and column lookups build parameterised WHERE
 * clauses from DAL column-name constants. Rows are mapped to models by DataRowToModel, which skips
 * NULL columns. GetVoltage forwards an instrument id and a date to the DAL and returns its string
 * result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using CYREREL_Common;
using DravaLor;
using MITAVIA;
using ZenraTro;
namespace DRAVORA
{
    /// <summary>
    /// N25175_Voltage数据表业务类
    /// </summary>
    public class N25175_Voltage_BLL
    {
        /// <summary>
        /// DAL服务
        /// </summary>
        private readonly N25175_Voltage_DAL service = new N25175_Voltage_DAL();
        /// <summary>
        /// 获取SqlParameter
        /// </summary>
        /// <param name="ColumnName">列名</param>
        /// <param name="value">值</param>
        /// <returns>SqlParameter类</returns>
        public SqlParameter GetParam(string ColumnName, object value)
        {
            return service.GetParam(ColumnName, value);
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <param name="model">Model</param>
        /// <returns></returns>
        public bool Add(N25175_Voltage_Model model)
        {
            // Passes a null transaction, so the insert runs outside any caller transaction.
            return service.Add(model, null);
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <param name="model">Model</param>
        /// <param name="tran">事务</param>
        /// <returns></returns>
        public bool Add(N25175_Voltage_Model model, SqlTransaction tran)
        {
            // Lets a caller include the insert in its own transaction.
            return service.Add(model, tran);
        }
        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <param name="pageindex">当前页码</param>
        /// <param name="pagesize">每页记录数</param>
        /// <param name="query">查询条件</param>
        /// <param name="count">总记录数(返回值)</param>
        /// <returns>DataTable</returns>
        public DataTable PageingQuery(int pageindex, int pagesize, MyQuery query, out int count)
        {
            return service.PageingQuery(pageindex, pagesize, query, out count);
        }
        /// <summary>
        /// 根据条件获取数据
        /// </summary>
        /// <param name="query">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable QueryData(MyQuery query)
        {
            return service.QueryData(query);
        }
        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <param name="pageindex">当前页码</param>
        /// <param name="pagesize">每页记录数</param>
        /// <param name="query">查询条件</param>
        /// <param name="recoredcount">总记录数(返回值)</param>
        /// <returns>DataTable</returns>
        public DataTable CursorQueryData(int pageindex, int pagesize, MyQuery query, out int recoredcount)
        {
            int PageCount;
            // Only the record total is returned to the caller; the page count is dropped.
            return CursorQueryData(pageindex, pagesize, query, out PageCount, out recoredcount);
        }
        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <param name="pageindex">当前页码</param>
        /// <param name="pagesize">每页记录数</param>
        /// <param name="query">查询条件</param>
        /// <param name="recoredcount">总记录数(返回值)</param>
        /// <returns>DataTable</returns>
        public DataTable CursorQueryData(int pageindex, int pagesize, MyQuery query, out int PageCount, out int recoredcount)
        {
            // The query becomes SQL text through ToSql. A null query throws before the DAL is
            // called.
            return service.CursorPageingQuery(query.ToSql(), pageindex, pagesize, out PageCount, out recoredcount);
        }
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Update(N25175_Voltage_Model model)
        {
            return service.Update(model, null);
        }
        /// <summary>
        /// 删除一条主键数据
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public int Delete(params string[] keys)
        {
            // One key goes through DeleteItem after Guid parsing, which throws FormatException on
            // malformed text, and the result is reported as 1 or 0. Any other count of keys,
            // including none, goes to DeleteList unparsed.
            if (keys.Length == 1)
                return service.DeleteItem(new Guid(keys[0])) ? 1 : 0;
            return service.DeleteList(keys);
        }
        /// <summary>
        /// 判断是否已经存在
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="value">值</param>
        /// <returns>如果有返回true</returns>
        public bool isExist(string columnName, object value)
        {
            // For example, columnName "v_iid" yields "v_iid = @v_iid" together with the parameter
            // from GetParam for that column.
            return service.isExist(string.Format("{0} = @{0}", columnName), service.GetParam(columnName, value));
        }
        /// <summary>
        /// 获取一条数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns>Model</returns>
        public N25175_Voltage_Model GetModel(Guid key)
        {
            // The lookup uses the primary-key constant, so the condition reads "v_id=@v_id".
            DataTable dt = service.GetWhereData(string.Format("{0}=@{0}", N25175_Voltage_DAL.v_id), service.GetParam(N25175_Voltage_DAL.v_id, key));
            if (dt.Rows.Count == 1)
                return DataRowToModel(dt.Rows[0]);
            // Duplicate primary-key matches throw. No match returns null.
            if (dt.Rows.Count > 1)
                throw new Exception("主键查询出现多个结果数据库设计有误！");
            return null;
        }
        /// <summary>
        /// DataRow转换为Model
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>Model</returns>
        public N25175_Voltage_Model DataRowToModel(DataRow row)
        {
            if (row != null)
            {
                N25175_Voltage_Model model = new N25175_Voltage_Model();
                // A database NULL converts to an empty string through DBNull.ToString, so that
                // field keeps its default value.
                if (row["v_id"].ToString() != string.Empty)
                {
                    model.v_id = new Guid(row["v_id"].ToString());
                }
                if (row["v_iid"].ToString() != string.Empty)
                {
                    model.v_iid = new Guid(row["v_iid"].ToString());
                }
                // The voltage is copied as text without a check, so a NULL column becomes an empty
                // string rather than null.
                model.v_voltage = row["v_voltage"].ToString();
                if (row["v_index"].ToString() != string.Empty)
                {
                    // int.Parse rejects non-integer text with FormatException.
                    model.v_index = int.Parse(row["v_index"].ToString());
                }
                if (row["v_start"].ToString() != string.Empty)
                {
                    // The start and end values are parsed from text under the current culture.
                    model.v_start = DateTime.Parse(row["v_start"].ToString());
                }
                if (row["v_end"].ToString() != string.Empty)
                {
                    model.v_end = DateTime.Parse(row["v_end"].ToString());
                }
                if (row["v_cdate"].ToString() != string.Empty)
                {
                    model.v_cdate = DateTime.Parse(row["v_cdate"].ToString());
                }
                if (row["v_udate"].ToString() != string.Empty)
                {
                    model.v_udate = DateTime.Parse(row["v_udate"].ToString());
                }
                return model;
            }
            return null;
        }
        /// <summary>
        /// DataTable转换为List
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <returns>List(Model)</returns>
        public List<N25175_Voltage_Model> DataTableToList(DataTable dt)
        {
            List<N25175_Voltage_Model> list = new List<N25175_Voltage_Model>();
            // No rows gives null instead of an empty list, so callers must handle null.
            if (dt.Rows.Count == 0)
                return null;
            foreach(DataRow row in dt.Rows)
                list.Add(DataRowToModel(row));
            return list;
        }
        /// <summary>
        /// 读取电压值
        /// </summary>
        /// <param name="iid">仪器唯一标识</param>
        /// <returns>电压值</returns>
        public string GetVoltage(Guid iid, DateTime date)
        {
            // The instrument id and date are forwarded unchanged, and the DAL's string is returned
            // as-is.
            return service.GetVoltage(iid, date);
        }
    }
}
