/*
 * Creates rows for the tests through the business-layer Add methods, each with a fresh Guid key
 * and the current time as both timestamps. Each helper asserts that Add returned true and hands
 * back the model, so a test can use its keys and names later. Tomorrow builds times from midnight
 * of the next day. BespeakCount reads back how many bookings a user holds from the total that the
 * paging query reports.
 */
using System;
using System.Data;
using DRAVORA;
using DravaLor;
using MITAVIA;
using ZenraTro;

/// <summary>Rows made through the business layer for the tests.</summary>
public static class Data
{
    /// <summary>
    /// days is stored in i_staedate. The booking-page test expects the page to show this number as
    /// the days of advance booking allowed, and the rule tests rely on it as the advance window.
    /// </summary>
    public static N25175_Instrument_Model Instrument(string name, bool use = true, int sort = 0, int days = 3)
    {
        var model = new N25175_Instrument_Model { i_id = Guid.NewGuid(), i_name = name, i_use = use, i_sort = sort, i_staedate = days, i_cdate = DateTime.Now, i_udate = DateTime.Now };
        Xunit.Assert.True(new N25175_Instrument_BLL().Add(model));
        return model;
    }

    public static N25175_User_Model User(string user, string pass = "pass123", bool islogin = true, string email = null)
    {
        var model = new N25175_User_Model { u_id = Guid.NewGuid(), u_name = "用户" + user, u_user = user, u_pass = pass, u_islogin = islogin, u_email = email, u_note = string.Empty, u_cdate = DateTime.Now, u_udate = DateTime.Now };
        Xunit.Assert.True(new N25175_User_BLL().Add(model));
        return model;
    }

    public static N25175_Notice_Model Notice(string title, string content = "内容")
    {
        var model = new N25175_Notice_Model { n_id = Guid.NewGuid(), n_title = title, n_content = content, n_cdate = DateTime.Now, n_udate = DateTime.Now };
        Xunit.Assert.True(new N25175_Notice_BLL().Add(model));
        return model;
    }

    /// <summary>
    /// tid defaults to Guid.Empty and the note is fixed. This is the model overload of Add, which
    /// stores the row directly; the rule tests call a different overload that takes times and text.
    /// </summary>
    public static N25175_Bespeak_Model Bespeak(Guid uid, Guid iid, DateTime start, DateTime end, Guid tid = default(Guid))
    {
        var model = new N25175_Bespeak_Model { b_id = Guid.NewGuid(), b_uid = uid, b_iid = iid, b_tid = tid, b_start = start, b_end = end, b_cdate = DateTime.Now, b_udate = DateTime.Now, b_note = "测试" };
        Xunit.Assert.True(new N25175_Bespeak_BLL().Add(model));
        return model;
    }

    /// <summary>
    /// Example: if today is the 10th, Tomorrow(9, 30) is 09:30 on the 11th.
    /// </summary>
    public static DateTime Tomorrow(int hour, int minute = 0)
    {
        return DateTime.Today.AddDays(1).AddHours(hour).AddMinutes(minute);
    }

    /// <summary>Bookings of one user as the data layer pages them.</summary>
    public static int BespeakCount(Guid uid)
    {
        var bll = new N25175_Bespeak_BLL();
        var query = new MyQuery(new MyFrom(N25175_Bespeak_DAL.TableName));
        query.AddColumn(N25175_Bespeak_DAL.b_id);
        query.AddParam(bll.GetParam(N25175_Bespeak_DAL.b_uid, uid), OperType.Equals);
        int count;
        // The call asks for page 1 with one row per page, and only the out total is used. The
        // count therefore covers every matching row, not just the page.
        bll.PageingQuery(1, 1, query, out count);
        return count;
    }
}
