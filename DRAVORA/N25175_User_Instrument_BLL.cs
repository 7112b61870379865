/*
 * Wraps the user-to-instrument table's data-access object with row-to-model mapping and an atomic
 * replace of a user's instrument list. Most methods forward directly to the single DAL instance
 * held in service. Lookups build a parameterised WHERE clause from the DAL's column-name constants
 * and map the result with DataRowToModel. SetUserInstrument opens its own connection and
 * transaction, deletes all of the user's rows, then re-adds each model through the transactional
 * Add overload. Any failure along that path rolls everything back.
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
    /// N25175_User_Instrument数据表业务类
    /// </summary>
    public class N25175_User_Instrument_BLL
    {
        /// <summary>
        /// DAL服务
        /// </summary>
        private readonly N25175_User_Instrument_DAL service = new N25175_User_Instrument_DAL();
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
        public bool Add(N25175_User_Instrument_Model model)
        {
            // A null transaction is passed, so the insert is not enlisted in any caller
            // transaction.
            return service.Add(model, null);
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <param name="model">Model</param>
        /// <param name="tran">事务</param>
        /// <returns></returns>
        public bool Add(N25175_User_Instrument_Model model, SqlTransaction tran)
        {
            // SetUserInstrument uses this overload so that each insert joins the same transaction
            // as the preceding delete.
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
            // The page count from the five-argument overload is discarded; only the total record
            // count reaches the caller.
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
            // The query is reduced to SQL text by ToSql before paging. A null query throws
            // NullReferenceException before the DAL is reached.
            return service.CursorPageingQuery(query.ToSql(), pageindex, pagesize, out PageCount, out recoredcount);
        }
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Update(N25175_User_Instrument_Model model)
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
            // A single key is parsed as a Guid, and a malformed string throws FormatException. The
            // DAL's bool result is mapped to 1 or 0. Zero keys or several keys go to DeleteList as
            // unparsed strings.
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
            // The column name is written into both sides of the condition. For example, "ui_uid"
            // gives "ui_uid = @ui_uid", which is paired with the parameter GetParam builds for
            // that column.
            return service.isExist(string.Format("{0} = @{0}", columnName), service.GetParam(columnName, value));
        }
        /// <summary>
        /// 获取一条数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns>Model</returns>
        public N25175_User_Instrument_Model GetModel(Guid key)
        {
            // Matches on the primary-key column named by the DAL constant, giving a condition of
            // the form "ui_id=@ui_id".
            DataTable dt = service.GetWhereData(string.Format("{0}=@{0}", N25175_User_Instrument_DAL.ui_id), service.GetParam(N25175_User_Instrument_DAL.ui_id, key));
            if (dt.Rows.Count == 1)
                return DataRowToModel(dt.Rows[0]);
            // More than one row for a primary key throws. Zero rows fall through and return null.
            if (dt.Rows.Count > 1)
                throw new Exception("主键查询出现多个结果数据库设计有误！");
            return null;
        }
        /// <summary>
        /// DataRow转换为Model
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>Model</returns>
        public N25175_User_Instrument_Model DataRowToModel(DataRow row)
        {
            if (row != null)
            {
                N25175_User_Instrument_Model model = new N25175_User_Instrument_Model();
                // A database NULL arrives as DBNull, whose ToString is empty, so that column keeps
                // the model's default value instead of failing to parse.
                if (row["ui_id"].ToString() != string.Empty)
                {
                    model.ui_id = new Guid(row["ui_id"].ToString());
                }
                if (row["ui_uid"].ToString() != string.Empty)
                {
                    model.ui_uid = new Guid(row["ui_uid"].ToString());
                }
                if (row["ui_iid"].ToString() != string.Empty)
                {
                    model.ui_iid = new Guid(row["ui_iid"].ToString());
                }
                if (row["ui_sort"].ToString() != string.Empty)
                {
                    // int.Parse works on the value's text, so a non-integer string in the column
                    // throws FormatException.
                    model.ui_sort = int.Parse(row["ui_sort"].ToString());
                }
                if (row["ui_cdate"].ToString() != string.Empty)
                {
                    // DateTime.Parse reads the text form under the current culture, so
                    // round-tripping depends on the thread's culture settings.
                    model.ui_cdate = DateTime.Parse(row["ui_cdate"].ToString());
                }
                if (row["ui_number"].ToString() != string.Empty)
                {
                    model.ui_number = int.Parse(row["ui_number"].ToString());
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
        public List<N25175_User_Instrument_Model> DataTableToList(DataTable dt)
        {
            List<N25175_User_Instrument_Model> list = new List<N25175_User_Instrument_Model>();
            // An empty table yields null rather than an empty list, so callers must check for
            // null. A null table throws NullReferenceException.
            if (dt.Rows.Count == 0)
                return null;
            foreach(DataRow row in dt.Rows)
                list.Add(DataRowToModel(row));
            return list;
        }
        /// <summary>
        /// 设置用户的仪器列表
        /// </summary>
        /// <param name="list">用户的仪器列表</param>
        public bool SetUserInstrument(List<N25175_User_Instrument_Model> list, Guid uid)
        {
            // Each call owns its own connection, and the using block closes it on every exit path,
            // including the early return after a rollback.
            using (SqlConnection conn = new SqlConnection(WebConnection.ConnectionString))
            {
                conn.Open();
                // One transaction spans the delete and every insert, so the replace is
                // all-or-nothing: either the new list is fully stored or the old one remains.
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    //先删除掉全部的该用户的预约权限
                    DeleteAllUserInstrument(uid, tran);
                    //把重新添加的数据毛插入数据库
                    foreach (N25175_User_Instrument_Model model in list)
                    {
                        // The models are inserted exactly as supplied. The first failed insert
                        // rolls back the earlier delete as well, restoring the user's previous
                        // rows.
                        bool res = Add(model, tran);
                        if (!res)
                        {
                            tran.Rollback();
                            return false;
                        }
                    }
                    //执行到此为成功提交
                    tran.Commit();
                    return true;
                }
                catch (Exception)
                {
                    try
                    {
                        // Rollback can itself throw, for example when the connection has already
                        // failed. That exception is swallowed, so every failure reaches the caller
                        // only as false.
                        tran.Rollback();
                    }
                    catch { }
                    return false;
                }
            }
        }
        /// <summary>
        /// (调用DAl服务)
        /// </summary>
        /// <returns></returns>
        private int DeleteAllUserInstrument(Guid uid, SqlTransaction tran)
        {
            // Runs inside the caller's transaction. The returned row count is not inspected by
            // SetUserInstrument.
            return service.DeleteAllUserInstrument(uid, tran);
        }
        /// <summary>
        /// (调用DAl服务)获取用户的仪器列表
        /// </summary>
        /// <param name="uid">用户标识（userid）</param>
        public DataTable GetUserInstrument(Guid uid)
        {
            // A direct pass-through to the DAL's per-user query, returning its raw table without
            // mapping to models.
            return service.GetUserInstrument(uid);
        }
        /// <summary>
        /// (调用DAl服务)查看用户是否有可以预约仪器的权限
        /// </summary>
        /// <param name="uid">用户标识（userid）</param>
        /// <param name="iid">仪器标识</param>
        /// <returns></returns>
        public bool isAllowBespeakInstrument(Guid uid, Guid iid, SqlTransaction tran)
        {
            // The transaction is forwarded so the check can run inside a caller's transaction.
            return service.isAllowBespeakInstrument(uid, iid, tran);
        }
        /// <summary>
        /// 获取一条数据
        /// </summary>
        /// <returns></returns>
        public N25175_User_Instrument_Model GetModel(Guid uid, Guid iid, SqlTransaction tran)
        {
            // The user and instrument pair is treated as unique, so more than one match throws.
            DataTable dt = service.GetWhereData(tran, string.Format("{0}=@{0} AND {1}=@{1}", N25175_User_Instrument_DAL.ui_uid, N25175_User_Instrument_DAL.ui_iid), string.Empty,
                                    service.GetParam(N25175_User_Instrument_DAL.ui_uid, uid), service.GetParam(N25175_User_Instrument_DAL.ui_iid, iid));
            // Zero matching rows return null, so callers can use a null result to mean "no such
            // pairing".
            if (dt.Rows.Count == 1)
                return DataRowToModel(dt.Rows[0]);
            if (dt.Rows.Count > 1)
                throw new Exception("主键查询出现多个结果数据库设计有误！");
            return null;
        }
    }
}
