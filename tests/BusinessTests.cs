/*
 * Calls the DRAVORA business classes directly, without pages, to check booking rules, calendars,
 * mail, time slots, sample rods, voltage periods, per-user instrument rights and configuration
 * entries. Rows are created through the Data helpers and the local Slot, Rod and Right builders
 * under Web.Unique names, so each test reads back only its own instruments and users. Bookings are
 * mostly placed tomorrow via Data.Tomorrow, so they never lie in the past. Some checks read the
 * database inside an explicit SqlClient transaction and roll it back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using DRAVORA;
using DravaLor;
using MITAVIA;
using ZenraTro;
using Xunit;

/// <summary>Public calls of DRAVORA that no page here makes, against the stand-in.</summary>
public class BusinessTests
{
    /// <summary>
    /// Stores a time slot for the instrument. Only the hour of te_start and te_end matters: a
    /// booking by slot copies those hours onto the booking date, as the first test shows.
    /// </summary>
    private static N25175_Time_Model Slot(Guid iid, int startHour, int endHour)
    {
        var model = new N25175_Time_Model { te_id = Guid.NewGuid(), te_iid = iid, te_start = new DateTime(2000, 1, 1, startHour, 0, 0), te_end = new DateTime(2000, 1, 1, endHour, 0, 0), te_cdate = DateTime.Now, te_udate = DateTime.Now };
        Assert.True(new N25175_Time_BLL().Add(model));
        return model;
    }

    /// <summary>
    /// Stores an in-use sample rod with the given name and returns it.
    /// </summary>
    private static N25175_TheSampleRod_Model Rod(string name)
    {
        var model = new N25175_TheSampleRod_Model { t_id = Guid.NewGuid(), t_name = name, t_use = true, t_cdate = DateTime.Now, t_udate = DateTime.Now };
        Assert.True(new N25175_TheSampleRod_BLL().Add(model));
        return model;
    }

    /// <summary>
    /// Only builds the right; callers store it through SetUserInstrument or Add. In the quota test,
    /// a ui_number of 1 allows one slot booking in the week.
    /// </summary>
    private static N25175_User_Instrument_Model Right(Guid uid, Guid iid, int number)
    {
        return new N25175_User_Instrument_Model { ui_id = Guid.NewGuid(), ui_uid = uid, ui_iid = iid, ui_number = number, ui_cdate = DateTime.Now };
    }

    [Fact]
    public void Booking_by_time_slot_stores_the_slot_on_the_date_with_its_rod()
    {
        var instrument = Data.Instrument(Web.Unique("核磁"));
        var user = Data.User(Web.Unique("b1"));
        // Booking needs a right for the user on the instrument; without one, Add fails with the
        // generic error checked in the next test.
        Assert.True(new N25175_User_Instrument_BLL().SetUserInstrument(new List<N25175_User_Instrument_Model> { Right(user.u_id, instrument.i_id, 2) }, user.u_id));
        var slot = Slot(instrument.i_id, 9, 11);
        var rod = Rod(Web.Unique("样品杆"));
        var bll = new N25175_Bespeak_BLL();
        // Add returns an empty string on success and an error message otherwise. The 9–11 slot on
        // today's date becomes a booking from today 9:00 to 11:00.
        Assert.Equal(string.Empty, bll.Add(user.u_id, instrument.i_id, DateTime.Today, slot.te_id, rod.t_id, "按时段"));
        // The instrument is new, so the only not-overdue booking is the one just made, and row 0
        // is that booking.
        DataTable rows = bll.GetNotOverdueBespeak(instrument.i_id);
        Assert.Equal(DateTime.Today.AddHours(9), rows.Rows[0]["b_start"]);
        Assert.Equal(DateTime.Today.AddHours(11), rows.Rows[0]["b_end"]);
        // Booking the same slot again is refused for the time clash, even with no rod given.
        Assert.Equal("错误：该时间段已存在预约不允许预约了！", bll.Add(user.u_id, instrument.i_id, DateTime.Today, slot.te_id, Guid.Empty, ""));
    }

    [Fact]
    public void Slot_booking_rules_weekly_quota_right_and_rod_clash()
    {
        var instrument = Data.Instrument(Web.Unique("X光"));
        var user = Data.User(Web.Unique("b1r"));
        var rights = new N25175_User_Instrument_BLL();
        rights.SetUserInstrument(new List<N25175_User_Instrument_Model> { Right(user.u_id, instrument.i_id, 1) }, user.u_id);
        var morning = Slot(instrument.i_id, 8, 9);
        var noon = Slot(instrument.i_id, 12, 13);
        var bll = new N25175_Bespeak_BLL();
        Assert.Equal(string.Empty, bll.Add(user.u_id, instrument.i_id, DateTime.Today, morning.te_id, Guid.Empty, ""));
        // With a right of 1, the morning booking uses the week's only booking, so the noon slot is
        // refused with the quota message naming the instrument.
        Assert.Equal("错误：本周 " + instrument.i_name + " 没有剩余的预约次数了", bll.Add(user.u_id, instrument.i_id, DateTime.Today, noon.te_id, Guid.Empty, ""));

        var stranger = Data.User(Web.Unique("b1r"));
        // A user with no right on the instrument gets the generic failure text, not a specific
        // rule message.
        Assert.Equal("出错啦！！！预约失败啦！！！回家吃饭啦！！！", bll.Add(stranger.u_id, instrument.i_id, DateTime.Today, noon.te_id, Guid.Empty, ""));
        var unused = Data.Instrument(Web.Unique("停用"), use: false);
        rights.SetUserInstrument(new List<N25175_User_Instrument_Model> { Right(stranger.u_id, unused.i_id, 5) }, stranger.u_id);
        // A right of 5 does not help on an instrument created with use false; the refusal says the
        // user cannot book it.
        Assert.Equal("错误：用户不能预约该仪器！", bll.Add(stranger.u_id, unused.i_id, DateTime.Today, Slot(unused.i_id, 8, 9).te_id, Guid.Empty, ""));

        var rod = Rod(Web.Unique("杆"));
        var other = Data.Instrument(Web.Unique("另一台"));
        // Another user holds the rod from 12:30 to 14:00 on a different instrument. The noon slot,
        // 12–13, overlaps that by 30 minutes, so the rod clash is found across instruments.
        Data.Bespeak(Data.User(Web.Unique("b1r")).u_id, other.i_id, DateTime.Today.AddHours(12).AddMinutes(30), DateTime.Today.AddHours(14), rod.t_id);
        var rodUser = Data.User(Web.Unique("b1r"));
        rights.SetUserInstrument(new List<N25175_User_Instrument_Model> { Right(rodUser.u_id, instrument.i_id, 5) }, rodUser.u_id);
        Assert.Equal("错误：该时间段该特殊样品杆已被预约！已不允许预约该特殊样品杆了！", bll.Add(rodUser.u_id, instrument.i_id, DateTime.Today, noon.te_id, rod.t_id, ""));
        // Only the first valid booking was stored; the refused calls wrote nothing.
        Assert.Equal(1, Data.BespeakCount(user.u_id));
        Assert.Equal(0, Data.BespeakCount(rodUser.u_id));
    }

    [Fact]
    public void Calendars_list_bookings_with_names_and_notices_of_the_span()
    {
        var instrument = Data.Instrument(Web.Unique("日历仪器"));
        var user = Data.User(Web.Unique("b2"));
        var rod = Rod(Web.Unique("日历杆"));
        var withRod = Data.Bespeak(user.u_id, instrument.i_id, Data.Tomorrow(9), Data.Tomorrow(10), rod.t_id);
        var without = Data.Bespeak(user.u_id, instrument.i_id, Data.Tomorrow(11), Data.Tomorrow(12));
        var outside = Data.Bespeak(user.u_id, instrument.i_id, Data.Tomorrow(20), Data.Tomorrow(21));
        // The window is tomorrow 8:00–13:00. The 9–10 and 11–12 bookings fall inside it; 20–21
        // does not. ToDictionary keyed on b_id would throw if a booking appeared twice.
        var rows = new N25175_Bespeak_BLL().CalendarBespeak(Data.Tomorrow(8), Data.Tomorrow(13)).Rows.Cast<DataRow>().ToDictionary(r => (Guid)r["b_id"]);
        Assert.Equal(rod.t_name, rows[withRod.b_id]["t_name"]);
        // A booking without a rod still appears, with t_name as DBNull, alongside the joined user
        // and instrument names.
        Assert.Equal(DBNull.Value, rows[without.b_id]["t_name"]);
        Assert.Equal(user.u_name, rows[without.b_id]["u_name"]);
        Assert.Equal(instrument.i_name, rows[without.b_id]["i_name"]);
        Assert.False(rows.ContainsKey(outside.b_id));

        DateTime before = DateTime.Now.AddSeconds(-1);
        var notice = Data.Notice(Web.Unique("日历公告"));
        // The window of one second either side of creation catches the new notice. The same-length
        // window a year earlier is expected to hold none.
        var notices = new N25175_Notice_BLL().CalendarNotice(before, DateTime.Now.AddSeconds(1)).Rows.Cast<DataRow>().Select(r => (Guid)r["n_id"]);
        Assert.Contains(notice.n_id, notices);
        Assert.Empty(new N25175_Notice_BLL().CalendarNotice(before.AddYears(-1), before.AddYears(-1).AddDays(1)).Rows);
        var old = new N25175_Notice_Model { n_id = Guid.NewGuid(), n_title = Web.Unique("旧公告"), n_content = "内容", n_cdate = new DateTime(2020, 3, 4, 10, 0, 0), n_udate = DateTime.Now };
        Assert.True(new N25175_Notice_BLL().Add(old));
        // For a notice with a fixed creation time, mdate is that day as eight digits: year, month,
        // day.
        Assert.Equal("20200304", new N25175_Notice_BLL().CalendarNotice(old.n_cdate.AddHours(-1), old.n_cdate.AddHours(1)).Rows[0]["mdate"]);
    }

    [Fact]
    public void Mail_goes_to_each_user_allowed_to_sign_in_with_an_address()
    {
        string to = Web.Unique("mail") + "@example.cn";
        string blocked = Web.Unique("mail") + "@example.cn";
        // Three users: one may sign in with an address, one is blocked from sign-in, and one has
        // only spaces as an address. Only the first must receive mail and the blocked one must
        // not.
        Data.User(Web.Unique("b3"), email: to);
        Data.User(Web.Unique("b3"), islogin: false, email: blocked);
        Data.User(Web.Unique("b3"), email: "  ");
        new N25175_Bespeak_BLL().UserEmailMsg("仪器维护通知");
        string log = string.Empty;
        // Reads the file named by MAIL_LOG every 100 ms, at most 50 times (about five seconds),
        // and stops as soon as the recipient line appears.
        for (int i = 0; i < 50 && !log.Contains("To: " + to); i++) { Thread.Sleep(100); log = File.ReadAllText(Environment.GetEnvironmentVariable("MAIL_LOG")); }
        Assert.Contains("To: " + to, log);
        Assert.DoesNotContain(blocked, log);
    }

    [Fact]
    public void Time_slots_add_edit_page_delete_repeat_and_allow()
    {
        var instrument = Data.Instrument(Web.Unique("时段"));
        var bll = new N25175_Time_BLL();
        var slot = Slot(instrument.i_id, 9, 10);
        var afternoon = Slot(instrument.i_id, 13, 15);
        // A request from 9:30 to 10:30 overlaps the 9–10 slot. A request from 10:00 to 11:00 only
        // touches its end and is not a repeat.
        Assert.True(bll.isRepeat(new DateTime(2000, 1, 1, 9, 30, 0), new DateTime(2000, 1, 1, 10, 30, 0), instrument.i_id));
        Assert.False(bll.isRepeat(new DateTime(2000, 1, 1, 10, 0, 0), new DateTime(2000, 1, 1, 11, 0, 0), instrument.i_id));

        // Stretching the first slot to 9–11 makes it overlap the 10:30–13:00 booking added next.
        slot.te_end = new DateTime(2000, 1, 1, 11, 0, 0);
        Assert.True(bll.Update(slot));
        Data.Bespeak(Data.User(Web.Unique("b4")).u_id, instrument.i_id, Data.Tomorrow(10, 30), Data.Tomorrow(13));
        // allow is 1 for the 9–11 slot, which the booking overlaps, and 0 for 13–15, which starts
        // exactly when the booking ends.
        var allow = bll.GetInstrumentAllowTime(Data.Tomorrow(0), instrument.i_id).Rows.Cast<DataRow>().ToDictionary(r => (Guid)r["te_id"], r => Convert.ToInt32(r["allow"]));
        Assert.Equal(1, allow[slot.te_id]);
        Assert.Equal(0, allow[afternoon.te_id]);

        var query = new MyQuery(new MyFrom(N25175_Time_DAL.TableName));
        query.AddColumn(N25175_Time_DAL.te_id);
        query.AddParam(bll.GetParam(N25175_Time_DAL.te_iid, instrument.i_id), OperType.Equals);
        int count;
        // PageingQuery reports the total number of matching rows through count. Both slots of this
        // instrument are counted.
        bll.PageingQuery(1, 10, query, out count);
        Assert.Equal(2, count);
        // Delete takes the id as a string and returns the number of rows removed.
        Assert.Equal(1, bll.Delete(afternoon.te_id.ToString()));
        Assert.Null(bll.GetModel(afternoon.te_id));
    }

    [Fact]
    public void Sample_rods_add_edit_page_delete_fill_and_allow()
    {
        var bll = new N25175_TheSampleRod_BLL();
        var busy = Rod(Web.Unique("忙杆"));
        var free = Rod(Web.Unique("闲杆"));
        var instrument = Data.Instrument(Web.Unique("杆仪器"));
        Data.Bespeak(Data.User(Web.Unique("b5")).u_id, instrument.i_id, Data.Tomorrow(9), Data.Tomorrow(10), busy.t_id);
        Data.Bespeak(Data.User(Web.Unique("b5")).u_id, instrument.i_id, Data.Tomorrow(8), Data.Tomorrow(9), free.t_id);
        // Over tomorrow 9:30–11:00, the rod booked 9–10 overlaps and gets allow 1. The rod booked
        // 8–9 ends before the window and gets 0.
        var allow = bll.GetAllowOfTheSampleRod(Data.Tomorrow(9, 30), Data.Tomorrow(11)).Rows.Cast<DataRow>().ToDictionary(r => (Guid)r["t_id"], r => Convert.ToInt32(r["allow"]));
        Assert.Equal(1, allow[busy.t_id]);
        Assert.Equal(0, allow[free.t_id]);

        free.t_name = free.t_name + "改";
        Assert.True(bll.Update(free));
        // FillOption returns the updated name, so it reads current rows.
        Assert.Contains(bll.FillOption().Rows.Cast<DataRow>(), r => (string)r["t_name"] == free.t_name);
        var query = new MyQuery(new MyFrom(N25175_TheSampleRod_DAL.TableName));
        query.AddColumn(N25175_TheSampleRod_DAL.t_name);
        query.AddParam(bll.GetParam(N25175_TheSampleRod_DAL.t_name, free.t_name), OperType.Equals);
        int count;
        bll.PageingQuery(1, 10, query, out count);
        // The renamed rod's name is unique, so an exact-name query counts one row.
        Assert.Equal(1, count);
        Assert.Equal(1, bll.Delete(free.t_id.ToString()));
        Assert.Null(bll.GetModel(free.t_id));
    }

    [Fact]
    public void Voltage_levels_add_edit_page_delete_and_the_period_holding_a_date()
    {
        var instrument = Data.Instrument(Web.Unique("电压"));
        var bll = new N25175_Voltage_BLL();
        var model = new N25175_Voltage_Model { v_id = Guid.NewGuid(), v_iid = instrument.i_id, v_voltage = "220V", v_start = new DateTime(2026, 1, 1), v_end = new DateTime(2026, 7, 1), v_cdate = DateTime.Now, v_udate = DateTime.Now };
        // The period covers v_start up to, but not including, v_end. Its first day returns the
        // voltage, while the instant v_end itself returns an empty string.
        Assert.True(bll.Add(model));
        Assert.Equal("220V", bll.GetVoltage(instrument.i_id, new DateTime(2026, 1, 1)));
        Assert.Equal(string.Empty, bll.GetVoltage(instrument.i_id, new DateTime(2026, 7, 1)));
        model.v_voltage = "380V";
        Assert.True(bll.Update(model));
        // After the update, an hour before the period ends still falls inside it and returns the
        // new value.
        Assert.Equal("380V", bll.GetVoltage(instrument.i_id, new DateTime(2026, 6, 30, 23, 0, 0)));
        var query = new MyQuery(new MyFrom(N25175_Voltage_DAL.TableName));
        query.AddColumn(N25175_Voltage_DAL.v_voltage);
        query.AddParam(bll.GetParam(N25175_Voltage_DAL.v_iid, instrument.i_id), OperType.Equals);
        int count;
        Assert.Equal("380V", bll.PageingQuery(1, 10, query, out count).Rows[0]["v_voltage"]);
        Assert.Equal(1, bll.Delete(model.v_id.ToString()));
        // With the period deleted, a date inside its old span returns an empty string.
        Assert.Equal(string.Empty, bll.GetVoltage(instrument.i_id, new DateTime(2026, 3, 1)));
    }

    [Fact]
    public void User_instrument_rights_are_replaced_whole_or_not_at_all()
    {
        var a = Data.Instrument(Web.Unique("权限A"));
        var b = Data.Instrument(Web.Unique("权限B"));
        var user = Data.User(Web.Unique("b7"));
        var bll = new N25175_User_Instrument_BLL();
        Assert.True(bll.SetUserInstrument(new List<N25175_User_Instrument_Model> { Right(user.u_id, a.i_id, 3) }, user.u_id));
        var duplicate = Right(user.u_id, b.i_id, 1);
        // Setting a list that holds the same right twice fails. The earlier single right on a
        // stays untouched, so a failed set replaces nothing.
        Assert.False(bll.SetUserInstrument(new List<N25175_User_Instrument_Model> { duplicate, duplicate }, user.u_id));
        DataTable rights = bll.GetUserInstrument(user.u_id);
        Assert.Equal(a.i_id, rights.Rows.Cast<DataRow>().Single()["ui_iid"]);
        using (var conn = new System.Data.SqlClient.SqlConnection(WebConnection.ConnectionString))
        {
            conn.Open();
            // The transaction overloads see the right added inside the transaction. Rolling back
            // then removes it, so b stays disallowed outside.
            var tran = conn.BeginTransaction();
            Assert.True(bll.isAllowBespeakInstrument(user.u_id, a.i_id, tran));
            Assert.False(bll.isAllowBespeakInstrument(user.u_id, b.i_id, tran));
            Assert.True(bll.Add(Right(user.u_id, b.i_id, 4), tran));
            Assert.Equal(4, bll.GetModel(user.u_id, b.i_id, tran).ui_number);
            tran.Rollback();
        }
        // isExist marks each instrument as 1 when the user holds a right on it, and 0 otherwise.
        // It is read after the rollback.
        var allowed = new N25175_Instrument_BLL().GetUserAllowInstrument(user.u_id).Rows.Cast<DataRow>().ToDictionary(r => (Guid)r["i_id"], r => Convert.ToInt32(r["isExist"]));
        Assert.Equal(1, allowed[a.i_id]);
        Assert.Equal(0, allowed[b.i_id]);
    }

    [Fact]
    public void Config_entries_add_edit_update_and_delete_by_int_key()
    {
        var bll = new N25175_Config_BLL();
        // The random key starts at 1000 and stays below int.MaxValue, so repeated runs rarely
        // reuse an id.
        int key = new Random().Next(1000, int.MaxValue);
        Assert.True(bll.Add(new N25175_Config_Model { cg_id = key, cg_value = "2", cg_note = "每周预约次数", cg_cdate = DateTime.Now }));
        // UpdateConfig changes only the value for the key; the note is then changed separately
        // through a full model Update.
        Assert.True(bll.UpdateConfig(key, "5"));
        Assert.Equal("5", bll.GetModel(key).cg_value);
        var model = bll.GetModel(key);
        model.cg_note = "改";
        Assert.True(bll.Update(model));
        Assert.Equal("改", bll.GetModel(key).cg_note);
        // Since key is at least 1000, key + 1 stays positive, so the second entry always gets id
        // key - 1.
        Assert.True(bll.Add(new N25175_Config_Model { cg_id = key + 1 > 0 ? key - 1 : 1, cg_value = "x", cg_cdate = DateTime.Now }));
        Assert.Equal(1, bll.Delete(key.ToString()));
        Assert.Null(bll.GetModel(key));
        // Delete accepts several ids. The count of 1 expects only the key - 1 entry to be removed;
        // no entry is expected at int.MaxValue.
        Assert.Equal(1, bll.Delete((key - 1).ToString(), "2147483647"));
    }
}
