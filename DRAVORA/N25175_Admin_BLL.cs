using System;
using System.Collections.Generic;
using System.Data;
using DravaLor;
using CYREREL_Common;
using ZenraTro;
using MITAVIA;
using System.Data.SqlClient;

namespace DRAVORA
{
	/// <summary>
	/// 业务类
	/// </summary>
	public class N25175_Admin_BLL
	{
		/// <summary>
		/// Persistence calls are forwarded to this data-access instance; this class adds key
		/// parsing and row mapping on top.
		/// </summary>
		private readonly N25175_Admin_DAL service = new N25175_Admin_DAL();
        /// <summary>
        /// Name under which the login state is stored and read by LoginValidate; the check, exit
        /// and key helpers below all pass this same name, so changing it logs everyone out.
        /// </summary>
        public static readonly string Admin = "Google_cookie";
        /// <summary>
        /// Page the login checks send the browser to when no admin is signed in.
        /// </summary>
        private static readonly string backUrl = "~/CYREREL/Admin/AdminLogin.aspx";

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
		public bool Add(N25175_Admin_Model model)
		{
			return service.Add(model);
		}
		/// <summary>
		/// 增加数据行
		/// </summary>
		/// <param name="model"></param>
		/// <param name="tran"></param>
		/// <returns></returns>
		public bool Add(N25175_Admin_Model model, SqlTransaction tran)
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
			// PageCount is discarded; callers of this overload only get the total record count.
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
		public bool Update(N25175_Admin_Model model)
		{
			return service.Update(model);
		}
		/// <summary>
		/// 删除数据行
		/// </summary>
		/// <param name="keys"></param>
		/// <returns></returns>
		public int Delete(params string[] keys)
		{
			// A single key is parsed as a Guid here, so a malformed key throws FormatException,
			// while two or more keys are passed to DeleteList as raw strings.
			if (keys.Length == 1)
				return service.DeleteItem(new Guid(keys[0])) ? 1 : 0;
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
			// The column name is put into the SQL text unescaped, and only the value travels as a
			// parameter, so columnName must come from code and not from user input.
			return service.isExist(string.Format("{0} = @{0}", columnName), service.GetParam(columnName, value));
		}
		/// <summary>
		/// 返回实体类
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public N25175_Admin_Model GetModel(Guid key)
		{
			DataTable dt = service.GetWhereData(string.Format("{0}=@{0}", N25175_Admin_DAL.a_id), service.GetParam(N25175_Admin_DAL.a_id, key));
			// Exactly one row is expected for a primary key; zero rows return null, and more than
			// one is treated as a schema error and throws.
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
		public N25175_Admin_Model DataRowToModel(DataRow row)
		{
			// Every column is read through ToString, so DBNull becomes an empty string; the empty
			// checks below leave the model's defaults in place for null columns.
			N25175_Admin_Model model = new N25175_Admin_Model();
			if (row != null)
			{
				if (row["a_id"].ToString() != string.Empty)
				{
					model.a_id = new Guid(row["a_id"].ToString());
				}
				model.a_user = row["a_user"].ToString();

				model.a_pass = row["a_pass"].ToString();

				model.a_name = row["a_name"].ToString();

				if (row["a_index"].ToString() != string.Empty)
				{
					model.a_index = int.Parse(row["a_index"].ToString());
				}
				if (row["a_cdate"].ToString() != string.Empty)
				{
					model.a_cdate = DateTime.Parse(row["a_cdate"].ToString());
				}
				if (row["a_udate"].ToString() != string.Empty)
				{
					model.a_udate = DateTime.Parse(row["a_udate"].ToString());
				}
				if (row["a_islogin"].ToString() != string.Empty)
				{
					// Accepts both "1" and "true" in any case, because a bit column may arrive as
					// a number or a Boolean string; any other non-empty value means false.
					if ((row["a_islogin"].ToString() == "1") || (row["a_islogin"].ToString().ToLower() == "true"))
					{
						model.a_islogin = true;
					}
					else
					{
						model.a_islogin = false;
					}
				}
				model.a_note = row["a_note"].ToString();

				if (row["a_isAdmin"].ToString() != string.Empty)
				{
					if ((row["a_isAdmin"].ToString() == "1") || (row["a_isAdmin"].ToString().ToLower() == "true"))
					{
						model.a_isAdmin = true;
					}
					else
					{
						model.a_isAdmin = false;
					}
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
		public List<N25175_Admin_Model> DataTableToList(DataTable dt)
		{
			List<N25175_Admin_Model> modelList = new List<N25175_Admin_Model>();
			// An empty table gives null instead of an empty list, so callers must check for null
			// before iterating.
			if (dt.Rows.Count == 0)
			{
				return null;
			}
			foreach (DataRow row in dt.Rows)
				modelList.Add(DataRowToModel(row));
			return modelList;
		}

		/// <summary>
		/// 用户登陆
		/// </summary>
		/// <param name="username">用户名</param>
		/// <param name="password">用户密码</param>
		/// <returns>返回用户实体</returns>
		public N25175_Admin_Model Login(string username, string password)
		{
			// The DAL's row is mapped directly; when no row is returned the result is null, which
			// callers take as a failed login.
			return DataRowToModel(this.service.Login(username, password));
		}

		/// <summary>
		/// 账号是否已存在
		/// </summary>
		/// <param name="user">账号</param>
		/// <returns></returns>
		public bool isExistUser(string user)
		{
			return isExist(N25175_Admin_DAL.a_user, user);
		}
		/// <summary>
		/// 修改管理员密码(保存加密后的密码，与注册时相同)
		/// </summary>
		/// <param name="user">账号</param>
		/// <param name="pass">新密码</param>
		/// <returns>没有该账号或保存失败返回false</returns>
		public bool UpdateUserOfPass(string user, string pass)
		{
			DataTable dt = service.GetWhereData(string.Format("{0}=@{0}", N25175_Admin_DAL.a_user), service.GetParam(N25175_Admin_DAL.a_user, user));
			if (dt.Rows.Count != 1) return false;
			N25175_Admin_Model model = DataRowToModel(dt.Rows[0]);
			model.a_pass = EncryptString.Encrypt(pass, EncryptString.passKey);
			model.a_udate = DateTime.Now;
			return Update(model);
		}

        #region 检查是否登陆过
        /// <summary>
        /// 没有登录就返回到后台登录页面
        /// </summary>
        public static void NotLoginBack()
        {
            LoginValidate loginValidate = new LoginValidate();
            // Sends the request to backUrl when no state is stored under Admin.
            loginValidate.NotLoginBack(Admin, backUrl);//没有登陆从新登录
        }
        /// <summary>
        /// 检查权限
        /// </summary>
        public static void Exit()
        {
            LoginValidate loginValidate = new LoginValidate();
            loginValidate.LoginExist(Admin, backUrl);//没有登陆从新登录
        }
        /// <summary>
        /// 获取登陆用户的id
        /// </summary>
        /// <returns></returns>
        public static string GetLoginKey()
        {
            LoginValidate loginValidate = new LoginValidate();
            // The id is read from the same Admin-named state that NotLoginBack checks.
            return loginValidate.GetLoginKey(Admin);
        }
        #endregion
	}
}
