/*
 * Wraps the user data-access object in service, maps its rows into N25175_User_Model objects, and
 * adds static helpers for the login session. CRUD, paging and GetModel follow the same pattern as
 * the other BLL classes, all converting rows through DataRowToModel. Login sends the service's
 * returned row through that same mapper. NotLoginBack, Exit and GetLoginKey each create a
 * LoginValidate and pass it the shared User key, plus backUrl where a redirect is involved, so
 * every helper refers to one session entry and one login page.
 */
using MITAVIA;
using ZenraTro;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using DravaLor;
using CYREREL_Common;


namespace DRAVORA
{
	public class N25175_User_BLL
	{
		/// <summary>
		/// Each BLL object creates its own data-access instance, and every instance method routes
		/// through it; the static helpers do not use it.
		/// </summary>
		private readonly N25175_User_DAL service = new N25175_User_DAL();

		public SqlParameter GetParam(string ColumnName, object value)
		{
			return service.GetParam(ColumnName, value);
		}
		public bool Add(N25175_User_Model model)
		{
			return service.Add(model);
		}
		public bool Add(N25175_User_Model model, SqlTransaction tran)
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
            // The page count from the five-argument overload is discarded.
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
            // query.ToSql() is evaluated first, so a null query throws NullReferenceException.
            return service.CursorPageingQuery( query.ToSql(), pageindex, pagesize, out PageCount, out recoredcount);
        }
		

		public bool Update(N25175_User_Model model )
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
            // One key must be GUID text, or new Guid throws FormatException; its result becomes 1
            // or 0. Zero keys or several keys go to DeleteList unparsed.
            if (keys.Length == 1) return service.DeleteItem(new Guid(keys[0])) ? 1 : 0;
            return service.DeleteList( keys);
		}
		public bool isExist(string columnName, object value)
		{
			// columnName is formatted into the condition text, so only word-character names pass.
			// "u_user" is accepted, while "u_user or 1" returns false without a query.
			if (columnName == null || !System.Text.RegularExpressions.Regex.IsMatch(columnName, @"^\w+\z")) return false;
			return service.isExist(string.Format("{0} = @{0}", columnName),
				new SqlParameter[] { service.GetParam(columnName, value) });
		}
		public N25175_User_Model GetModel(Guid key)
		{
			// The Guid is matched as a parameter against the column named by N25175_User_DAL.u_id.
			DataTable datatable = service.GetWhereData(string.Format("{0}=@{0}", N25175_User_DAL.u_id),
				new SqlParameter[] { service.GetParam(N25175_User_DAL.u_id, key) });
			// One row is mapped, more than one throws, and none returns null.
			if (datatable.Rows.Count == 1) return DataRowToModel(datatable.Rows[0]);
			else if (datatable.Rows.Count > 1) throw new Exception("主键查询出现多个结果数据库设计有误！");
			else return null;
		}
		/// <summary>
		/// Every column is read through ToString(), so a DBNull value becomes "". Non-string fields
		/// are set only from non-empty text, and a null row returns null, which Login relies on.
		/// </summary>
		public N25175_User_Model DataRowToModel(DataRow row)
		{
			var model=new N25175_User_Model ();
			if(row!=null)
			{
				if(row["u_id"].ToString()!=string.Empty)
				{
					model.u_id=new Guid(row["u_id"].ToString());
				}
				model.u_name=row["u_name"].ToString();
				model.u_user=row["u_user"].ToString();
				// The stored password column is copied into the model as text, in the same form
				// the query returned it.
				model.u_pass=row["u_pass"].ToString();
				if(row["u_index"].ToString()!=string.Empty)
				{
					model.u_index=int.Parse(row["u_index"].ToString());
				}
				if(row["u_islogin"].ToString()!=string.Empty)
				{
					// "1" or "true" in any case sets true; any other non-empty value, such as "0",
					// sets false.
					if ((row["u_islogin"].ToString()=="1")||(row["u_islogin"].ToString().ToLower()=="true"))
					{
						model.u_islogin=true;
					}
					else
					{
						model.u_islogin=false;
					}
				}
				model.u_note=row["u_note"].ToString();
				if(row["u_cdate"].ToString()!=string.Empty)
				{
					model.u_cdate=DateTime.Parse(row["u_cdate"].ToString());
				}
				if(row["u_udate"].ToString()!=string.Empty)
				{
					model.u_udate=DateTime.Parse(row["u_udate"].ToString());
				}
				// u_email is read last but comes from its own column, so the order of assignments
				// does not matter.
				model.u_email=row["u_email"].ToString();
				return model;
			}
			return null;
		}

		public List<N25175_User_Model> DataTableToList(DataTable dt)
		{
			var modelList=new List<N25175_User_Model>();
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




        public DataTable FillOption()
        {
            return service.FillOption();
        }

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns>返回数据</returns>
        public N25175_User_Model Login(string username, string password)
        {
            // Whatever row service.Login returns goes through DataRowToModel, so a null row comes
            // back as a null user instead of throwing.
            return DataRowToModel(service.Login(username, password));
        }
        /// <summary>
        /// NotLoginBack, Exit and GetLoginKey all pass this same value to LoginValidate, so they
        /// refer to one login entry.
        /// </summary>
        public static readonly string User = "Google_MyUserName";//session名
        private static readonly string backUrl = "~/MAA/client2/Login.aspx";     //验证失败要跳转的地址，之所以写成“~”符号开始的，是为了让这个工具在各个子程序中调用的时候能够在指定的子程序中完成正确的跳转。

        /// <summary>
        /// 未登陆的页面跳转，跳转到登陆页面
        /// </summary>
        public static void NotLoginBack()
        {
            // Hands the session key and the login page to LoginValidate.NotLoginBack.
            LoginValidate Login = new LoginValidate();
            Login.NotLoginBack(User, backUrl);
        }

        /// <summary>
        /// 退出
        /// </summary>
        public static void Exit()
        {
            // Uses the same key and page as NotLoginBack, so logout and the not-logged-in check
            // act on the same entry and send the user to the same page.
            LoginValidate Login = new LoginValidate();
            Login.LoginExist(User, backUrl);
        }

        /// <summary>
        /// 获取登陆时传递的secrte
        /// </summary>
        /// <returns></returns>
        public static string GetLoginKey()
        {
            // Only the session key is passed here, because this call involves no redirect.
            LoginValidate Login = new LoginValidate();
            return Login.GetLoginKey(User);
        }

        /// <summary>
        /// 获取所有预约仪器工作人员和管理员邮件地址
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllUserEmial()
        {
            // Returns the service's table unchanged, without mapping it into user models.
            return service.GetAllUserEmial();
        }
	}
}
