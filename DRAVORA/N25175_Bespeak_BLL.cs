/*
 * Business layer for instrument bookings: most members forward to N25175_Bespeak_DAL, and
 * DataRowToModel and DataTableToList turn rows into models. The booking overloads of Add that
 * return strings run their checks inside one SqlTransaction and insert only when all checks pass.
 * They return an empty string on success and a message otherwise, rolling back before each failure
 * return. The calendar overload turns a time-slot record into start and end times and hands off to
 * the user overload with isStaedate true, while the admin overload skips the quota, permission and
 * sample holder checks. UserEmailMsg mails one message to each user whose address is not blank.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using MITAVIA;
using DravaLor;
using CYREREL_Common;
using ZenraTro;

namespace DRAVORA
{
	/// <summary>
	/// 业务类
	/// </summary>
	public class N25175_Bespeak_BLL
	{
		/// <summary>
		/// Daily cap of 360 minutes (6 * 60) for one user's bookings, used only by the admin insert
		/// path when isStaedate is true.
		/// </summary>
		private static int CurrentDayBespeakMaxMinute = 6 * 60;
		/// <summary>
		/// One DAL instance per BLL instance; every data call below goes through it.
		/// </summary>
		private readonly N25175_Bespeak_DAL service = new N25175_Bespeak_DAL();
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
		public bool Add(N25175_Bespeak_Model model)
		{
			return service.Add(model);
		}
		/// <summary>
		/// 增加数据行
		/// </summary>
		/// <param name="model"></param>
		/// <param name="tran"></param>
		/// <returns></returns>
		public bool Add(N25175_Bespeak_Model model, SqlTransaction tran)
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
			// The page count is discarded; only the record count reaches the caller.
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
			// The query is rendered to SQL text with ToSql before the DAL pages it, and both
			// totals come back through the out parameters.
			return service.CursorPageingQuery(query.ToSql(), pageindex, pagesize, out PageCount, out recoredcount);
		}
		/// <summary>
		/// 更新数据行
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public bool Update(N25175_Bespeak_Model model)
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
			// A single key is parsed as a Guid, so a malformed string throws FormatException. Any
			// other count, including an empty array, goes unparsed to DeleteList. The return value
			// is the number of rows reported deleted.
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
			// The column name is written into the filter text as both column and parameter name,
			// so it must be a real column; only the value travels as a SqlParameter.
			return service.isExist(string.Format("{0} = @{0}", columnName), service.GetParam(columnName, value));
		}
		/// <summary>
		/// 返回实体类
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public N25175_Bespeak_Model GetModel(Guid key)
		{
			// The lookup filters on b_id through a parameter, so at most one row is expected.
			DataTable dt = service.GetWhereData(string.Format("{0}=@{0}", N25175_Bespeak_DAL.b_id), service.GetParam(N25175_Bespeak_DAL.b_id, key));
			if (dt.Rows.Count == 1)
				return DataRowToModel(dt.Rows[0]);
			// More than one row for a key throws; no row returns null.
			if (dt.Rows.Count > 1) throw new Exception("主键查询出现多个结果数据库设计有误！");
			return null;
		}
		/// <summary>
		/// DataRow转换为实体类
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
		public N25175_Bespeak_Model DataRowToModel(DataRow row)
		{
			// The model is created before the null check, but a null row still returns null rather
			// than an empty model.
			N25175_Bespeak_Model model = new N25175_Bespeak_Model();
			if (row != null)
			{
				// A DBNull field turns into an empty string through ToString, so missing columns
				// leave the model's default value in place.
				if (row["b_id"].ToString() != string.Empty)
				{
					model.b_id = new Guid(row["b_id"].ToString());
				}
				if (row["b_uid"].ToString() != string.Empty)
				{
					model.b_uid = new Guid(row["b_uid"].ToString());
				}
				if (row["b_iid"].ToString() != string.Empty)
				{
					model.b_iid = new Guid(row["b_iid"].ToString());
				}
				if (row["b_tid"].ToString() != string.Empty)
				{
					model.b_tid = new Guid(row["b_tid"].ToString());
				}
				if (row["b_start"].ToString() != string.Empty)
				{
					model.b_start = DateTime.Parse(row["b_start"].ToString());
				}
				if (row["b_end"].ToString() != string.Empty)
				{
					model.b_end = DateTime.Parse(row["b_end"].ToString());
				}
				if (row["b_index"].ToString() != string.Empty)
				{
					model.b_index = int.Parse(row["b_index"].ToString());
				}
				if (row["b_cdate"].ToString() != string.Empty)
				{
					model.b_cdate = DateTime.Parse(row["b_cdate"].ToString());
				}
				if (row["b_udate"].ToString() != string.Empty)
				{
					model.b_udate = DateTime.Parse(row["b_udate"].ToString());
				}
				// b_testContent and b_testNumber are set only when non-empty, while b_note below
				// is always assigned, even as an empty string.
				if (row["b_testContent"].ToString() != string.Empty)
				{
					model.b_testContent = row["b_testContent"].ToString();
				}
				if (row["b_testNumber"].ToString() != string.Empty)
				{
					model.b_testNumber = row["b_testNumber"].ToString();
				}
				model.b_note = row["b_note"].ToString();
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
		public List<N25175_Bespeak_Model> DataTableToList(DataTable dt)
		{
			List<N25175_Bespeak_Model> modelList = new List<N25175_Bespeak_Model>();
			// An empty table returns null, not an empty list, so callers must test for null.
			if (dt.Rows.Count == 0)
			{
				return null;
			}
			foreach (DataRow row in dt.Rows)
				modelList.Add(DataRowToModel(row));
			return modelList;
		}

		#region 添加预约(日历)
		/// <summary>
		/// 添加预约(日历)
		/// </summary>
		/// <param name="uid">用户id</param>
		/// <param name="iid">仪器id</param>
		/// <param name="date">日期</param>
		/// <param name="teid">时间段id</param>
		/// <param name="tid">样品杆id</param>
		/// <returns></returns>
		public string Add(Guid uid, Guid iid, DateTime date, Guid teid, Guid tid, string note)
		{
			N25175_Time_BLL timeBLL = new N25175_Time_BLL();
			// The slot is not checked for null, so an unknown teid throws on the next line,
			// outside any try block, straight to the caller.
			N25175_Time_Model timeModel = timeBLL.GetModel(teid);
			// The chosen day is joined with the slot's clock time, e.g. a slot of 09:00:00 to
			// 11:00:00 gives those times on the given date, whatever date part the slot record
			// holds.
			DateTime timeStart = Convert.ToDateTime(string.Format("{0} {1}", date.ToString("yyyy-MM-dd"), timeModel.te_start.ToString("HH:mm:ss")));
			DateTime timeEnd = Convert.ToDateTime(string.Format("{0} {1}", date.ToString("yyyy-MM-dd"), timeModel.te_end.ToString("HH:mm:ss")));
			// Calendar bookings always pass isStaedate as true, so the instrument's
			// advance-booking window is enforced for them.
			return this.Add(uid, iid, timeStart, timeEnd, tid, note, true);
		}
		#endregion

		#region 添加预约(管理员插入不判用户是否可预约)
		/// <summary>
		/// Admin entry point: the per-instrument permission, the weekly quota and the sample holder
		/// check are not run here, and the date window and daily cap apply only when isStaedate is
		/// true.
		/// </summary>
		public string Add(Guid iid, Guid uid, DateTime timeStart, DateTime timeEnd, string note, string testContent, string testNumber, bool isStaedate)
		{
			// Each booking opens its own connection, and one transaction covers every read and the
			// insert, so the counts and conflict checks use the same connection as the row they
			// guard.
			using (SqlConnection conn = new SqlConnection(WebConnection.ConnectionString))
			{
				try
				{
					conn.Open();
					SqlTransaction tran = conn.BeginTransaction();
					try
					{
						#region 加载必要的参数信息
						//载入仪器信息
						N25175_Instrument_BLL instrumentBLL = new N25175_Instrument_BLL();
						// The instrument is loaded on every call, but its i_staedate is read only
						// when isStaedate is true.
						N25175_Instrument_Model instrumentModel = instrumentBLL.GetModel(iid, tran);
						#endregion

						// The booking day is the midnight of timeEnd, not timeStart, so a booking
						// that crosses midnight is judged by the day it ends.
						DateTime timeCurrent = Convert.ToDateTime(timeEnd.ToString("yyyy-MM-dd 00:00:00"));
						#region 检查预约日期是否可预约
						//载入预最小近日期
						DateTime bespeakDayMin = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00"));
						// The lower bound is checked whatever isStaedate is, so even an admin
						// cannot book a day before today.
						if (timeCurrent.CompareTo(bespeakDayMin) < 0)
						{
							tran.Rollback();
							return string.Format("错误：当前预约日期{0}，小于最小日期{1}！", timeCurrent.ToString("yyyy年MM月dd日"), bespeakDayMin.ToString("yyyy年MM月dd日"));
						}
						if (isStaedate)
						{
							//载入仪器可预约最大日期
							DateTime bespeakDayMax = DateTime.Now.AddDays(instrumentModel.i_staedate);
							// The limit is now plus i_staedate days, keeping the current time of
							// day. With i_staedate 3, a day three days ahead at midnight falls
							// before that limit and passes, while four days ahead is refused.
							if (timeCurrent.CompareTo(bespeakDayMax) > 0)
							{
								tran.Rollback();
								return string.Format("错误：当前预约日期{0}，只能提前预约到{1}！", timeCurrent.ToString("yyyy年MM月dd日"), bespeakDayMax.ToString("yyyy年MM月dd日"));
							}
						}
						#endregion

						#region 如果是提前预约检查当天预约合法性
						if (isStaedate)
						{
							//目标天用户预约的时长
							int currentDayBespeakMinute = GetUserCurrentDayBespeakMinuteCount(uid, timeCurrent, tran);
							//当前预约时长
							int usebesTime = 0;
							TimeSpan curBespeakTimeSpan = timeEnd - timeStart;
							// TotalMinutes is rounded to an int, e.g. a booking from 09:00 to
							// 10:30 counts as 90 minutes.
							usebesTime = Convert.ToInt32(curBespeakTimeSpan.TotalMinutes);

							//检查用户每天的预约，预约时间不能超过CurrentDayBespeakMaxMinute=6小时
							// Booking exactly up to 360 minutes is allowed; only a total above it
							// is refused, and the message gives the excess, e.g. 300 already plus
							// 90 new gives 30.
							if (currentDayBespeakMinute + usebesTime > CurrentDayBespeakMaxMinute)
							{
								tran.Rollback();
								return string.Format("用户每天预约时限不能起过六小时。您已超出{0}分钟。 ", currentDayBespeakMinute + usebesTime - CurrentDayBespeakMaxMinute);
							}
						} 
						#endregion

						#region 预约时间段冲突检测
						//检查预约忌
						N25175_Time_BLL timeBLL = new N25175_Time_BLL();
						// Overlap with existing bookings on this instrument is checked inside the
						// same transaction.
						if (!timeBLL.isAllowBespeakTime(iid, timeStart, timeEnd, tran))
						{
							tran.Rollback();
							return "错误：该时间段已存在预约不允许预约了！";
						} 
						#endregion

						#region 插入预约
						// Test content and test number are stored here, which the user path does
						// not set.
						ZenraTro.N25175_Bespeak_Model model = new N25175_Bespeak_Model();
						model.b_id = Guid.NewGuid();
						model.b_uid = uid;
						model.b_iid = iid;
						model.b_start = timeStart;
						model.b_end = timeEnd;
						model.b_testContent = testContent;
						model.b_testNumber = testNumber;
						model.b_cdate = DateTime.Now;
						model.b_udate = DateTime.Now;
						model.b_note = note;
						// The transaction is committed only when the insert reports success; a
						// false return rolls back with a save error.
						if (this.Add(model, tran))
						{
							tran.Commit();
							return string.Empty;
						}
						tran.Rollback();
						return "保存失败！"; 
						#endregion
					}
					catch (Exception)
					{
						// Rollback is wrapped because the transaction may already be rolled back
						// or unusable, and any exception ends in the same generic message.
						try
						{
							tran.Rollback();
						}
						catch { }
						return "出错啦！！！预约失败啦！！！回家吃饭啦！！！";
					}
				}
				finally
				{
					if (conn != null)
						conn.Dispose();
				}
			}
		}
		#endregion
		
		#region 添加预约(检查用户是否可预约)
		/// <summary>
		/// 添加预约
		/// </summary>
		/// <param name="uid">用户id</param>
		/// <param name="iid">仪器id</param>
		/// <param name="timeStart">预约时间段起</param>
		/// <param name="timeEnd">预约时间段止</param>
		/// <param name="tid">样品杆id</param>
		/// <returns></returns>
		public string Add(Guid uid, Guid iid, DateTime timeStart, DateTime timeEnd, Guid tid, string note, bool isStaedate)
		{
			using (SqlConnection conn = new SqlConnection(WebConnection.ConnectionString))
			{
				try
				{
					conn.Open();
					SqlTransaction tran = conn.BeginTransaction();
					try
					{
						//获取星期
						int weekNum = Convert.ToInt32(DateTime.Now.DayOfWeek);
						weekNum = weekNum == 0 ? 7 : weekNum;
						// For Wednesday, weekNum 3 gives weekBegin -2 (Monday) and weekEnd 4
						// (Sunday).
						int weekBegin = -1 * (weekNum - 1);
						int weekEnd = 7 - weekNum;

						// The week runs from Monday 00:00:00 to Sunday 23:59:59 of the current
						// week, taken from today and not from the booking date.
						DateTime monday = Convert.ToDateTime(DateTime.Now.AddDays(weekBegin).ToString("yyyy-MM-dd 00:00:00"));
						DateTime sunday = Convert.ToDateTime(DateTime.Now.AddDays(weekEnd).ToString("yyyy-MM-dd 23:59:59"));
						int bespeakCount = this.GetUserInstrumentBespeakCount(uid, iid, monday, sunday, tran);
						//判断用户是否预约过头了
						N25175_User_Instrument_BLL userBLL = new N25175_User_Instrument_BLL();
						N25175_User_Instrument_Model userInstrModel = userBLL.GetModel(uid, iid, tran);
						// The quota is ui_number bookings per week, so with a quota of 2 and two
						// bookings already made, a third is refused. A missing user-instrument
						// record throws here and ends in the generic error.
						if (bespeakCount >= userInstrModel.ui_number)
						{
							tran.Rollback();
							N25175_Instrument_BLL instruBLL = new N25175_Instrument_BLL();
							// The instrument name is read without the transaction, because the
							// transaction was rolled back on the line above.
							N25175_Instrument_Model instrModel = instruBLL.GetModel(iid);
							return string.Format("错误：本周 {0} 没有剩余的预约次数了", instrModel.i_name);
						}
						//检查用户是否能预约该仪器
						if (!userBLL.isAllowBespeakInstrument(uid, iid, tran))
						{
							tran.Rollback();
							return "错误：用户不能预约该仪器！";
						}

						if (isStaedate)
						{
							//载入仪器配置信息
							N25175_Instrument_BLL instrumentBLL = new N25175_Instrument_BLL();
							N25175_Instrument_Model instrumentModel = instrumentBLL.GetModel(iid, tran);

							//预约天
							DateTime lastDay = DateTime.Now.AddDays(instrumentModel.i_staedate);
							DateTime day = Convert.ToDateTime(timeEnd.ToString("yyyy-MM-dd 00:00:00"));

							//检查预约天是否合法
							if (day.CompareTo(lastDay) > 0)
							{
								tran.Rollback();
								return string.Format("错误：当前预约日期{0}，只能提前预约到{1}！", day.ToString("yyyy年MM月dd日"), lastDay.ToString("yyyy年MM月dd日"));
							}

							//预约天小忌今天
							DateTime today = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd 00:00:00"));
							if (day.CompareTo(today) < 0)
							{
								tran.Rollback();
								return string.Format("错误：当前预约日期{0}，小于最小日期{1}！", day.ToString("yyyy年MM月dd日"), today.ToString("yyyy年MM月dd日"));
							}
						}


						//预约冲突检查
						N25175_Time_BLL timeBLL = new N25175_Time_BLL();
						if (!timeBLL.isAllowBespeakTime(iid, timeStart, timeEnd, tran))
						{
							tran.Rollback();
							return "错误：该时间段已存在预约不允许预约了！";
						}

						//特殊样品杆忌冲突检查
						//检查预约忌
						if (tid != Guid.Empty)
						{
							N25175_TheSampleRod_BLL ssrBLL = new N25175_TheSampleRod_BLL();
							if (!ssrBLL.isAllowBespeakTime(tid, timeStart, timeEnd, tran))
							{
								tran.Rollback();
								return "错误：该时间段该特殊样品杆已被预约！已不允许预约该特殊样品杆了！";
							}
						}
						// b_tid is stored even when it is Guid.Empty.
						ZenraTro.N25175_Bespeak_Model model = new N25175_Bespeak_Model();
						model.b_id = Guid.NewGuid();
						model.b_uid = uid;
						model.b_iid = iid;
						model.b_tid = tid;
						model.b_start = timeStart;
						model.b_end = timeEnd;
						model.b_cdate = DateTime.Now;
						model.b_udate = DateTime.Now;
						model.b_note = note;
						if (this.Add(model, tran))
						{
							tran.Commit();
							return string.Empty;
						}
						tran.Rollback();
						return "保存失败！";
					}
					catch (Exception)
					{
						try
						{
							tran.Rollback();
						}
						catch { }
						return "出错啦！！！预约失败啦！！！回家吃饭啦！！！";
					}
				}
				finally
				{
					if (conn != null)
						conn.Dispose();
				}
			}
		}
		#endregion

		/// <summary>
		/// 获取用户在某段时间预约的分钟数
		/// </summary>
		/// <param name="uid">用户ID</param>
		/// <param name="currentDay">某段时间</param>
		/// <param name="tran">事物</param>
		/// <returns></returns>
		private int GetUserCurrentDayBespeakMinuteCount(Guid uid, DateTime currentDay, SqlTransaction tran)
		{
			// The DAL sums the user's booked minutes on the given day within the caller's
			// transaction.
			return this.service.GetUserCurrentDayBespeakMinuteCount(uid, currentDay, tran);
		}

		/// <summary>
		/// 统计用户在某段时间预约某台仪器总数
		/// </summary>
		/// <param name="uid">用户ID</param>
		/// <param name="iid">仪器ID</param>
		/// <param name="datebegin">统计起始时间</param>
		/// <param name="dateend">统计结束时间</param>
		/// <param name="tran">事物</param>
		/// <returns></returns>
		private int GetUserInstrumentBespeakCount(Guid uid, Guid iid, DateTime datebegin, DateTime dateend, SqlTransaction tran)
		{
			// The DAL counts bookings between both bounds inside the transaction, so any rows
			// already written in it are included.
			return this.service.GetUserInstrumentBespeakCount(uid, iid, datebegin, dateend, tran);
		}

		/// <summary>
		/// 统计用户预约某段时间总数机时数
		/// </summary>
		/// <param name="uid"></param>
		/// <param name="datebegin"></param>
		/// <param name="dateend"></param>
		/// <param name="tran"></param>
		/// <returns></returns>
		private int GetBespeakCount(Guid uid, DateTime datebegin, DateTime dateend, SqlTransaction tran)
		{
			return this.service.GetBespeakCount(uid, datebegin, dateend, tran);
		}

		/// <summary>
		/// 日历显示预约的人员
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		public DataTable CalendarBespeak(DateTime start, DateTime end)
		{
			// The DAL returns the bookings between start and end for calendar display.
			return this.service.CalendarBespeak(start, end);
		}

		public void UserEmailMsg(string msg)
		{
			// SMTP settings are loaded once and reused for every message.
			SmtpSetting setting = SmtpConfig.Create().SmtpSetting;
			N25175_User_BLL userbll = new N25175_User_BLL();
			DataTable dtUserEmail = userbll.GetAllUserEmial();
			foreach (DataRow item in dtUserEmail.Rows)
			{
				// Addresses are trimmed, and blank or null ones are skipped.
				string userEmail = item["u_email"].ToString().Trim();
				if (userEmail != string.Empty)
				{
					// Each recipient gets a separate send, with a subject holding the current time
					// in the culture's default format.
					MailSender.Send(setting.Server,
									  setting.Sender,
									  userEmail,
									  string.Format("仪器预约系统 {0}", DateTime.Now)
									  , msg, true, Encoding.Default, true);
				}
			}
		}

		/// <summary>
		/// 获取用户未过预期的预约
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public DataTable GetNotOverdueBespeak(Guid key)
		{
			// The DAL filters this key's bookings to those not yet overdue.
			return this.service.GetNotOverdueBespeak(key);
		}
	}
}
