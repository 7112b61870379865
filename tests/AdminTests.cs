/*
 * Drives the admin web pages through a Web client that posts forms and follows redirects, then
 * checks each result in two places: the returned HTML or alert text, and the database, read
 * through the business classes. Most tests start from AdminWeb, which registers a uniquely named
 * administrator through Register.aspx, reads its row back with AdminByName and sets its id as the
 * admin cookie. Tests create their own rows under unique names, so they do not depend on data left
 * by other tests. Dictionary keys are the page control names posted with each form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using CYREREL_Common;
using DRAVORA;
using DravaLor;
using MITAVIA;
using ZenraTro;
using Xunit;

/// <summary>Admin pages, licence registration and the header over HTTP, admin pages reached
/// with the admin cookie of an administrator created through Register.aspx.</summary>
public class AdminTests
{
    /// <summary>
    /// Base path that every admin page path is appended to, as in Admin +
    /// "Notice/Notice_List.aspx".
    /// </summary>
    private const string Admin = "/CYREREL/Admin/";

    /// <summary>
    /// Posts the registration form with fixed customer details and the given administrator
    /// credentials, then returns the response HTML. The Register test below shows this creates an
    /// administrator row with a_isAdmin set and the password stored encrypted. The licence itself
    /// is still refused.
    /// </summary>
    private static string Register(Web web, string user, string pass)
    {
        return web.PostBack("/CYREREL/register/Register.aspx", new Dictionary<string, string> {
            { "TxtCustName", "化学实验室" }, { "TxtContacts", "王五" }, { "TxtQQ", "10000" }, { "TxtTelePhone", "010-1234" },
            { "TxtEmail", "lab@example.cn" }, { "txtt_user", user }, { "txtt_pass", pass }, { "btnSubmit", "申请授权" } });
    }

    /// <summary>
    /// Reads an administrator row by exact a_user match, selecting the ten columns listed. A model
    /// comes back only when exactly one row matches; no match or several matches give null.
    /// </summary>
    private static N25175_Admin_Model AdminByName(string user)
    {
        var bll = new N25175_Admin_BLL();
        var query = new MyQuery(new MyFrom(N25175_Admin_DAL.TableName));
        foreach (string c in new[] { "a_id", "a_user", "a_pass", "a_name", "a_index", "a_cdate", "a_udate", "a_islogin", "a_note", "a_isAdmin" }) query.AddColumn(c);
        query.AddParam(bll.GetParam(N25175_Admin_DAL.a_user, user), OperType.Equals);
        DataTable dt = bll.QueryData(query);
        return dt.Rows.Count == 1 ? bll.DataRowToModel(dt.Rows[0]) : null;
    }

    /// <summary>A browser holding the admin cookie of a new administrator.</summary>
    private static Web AdminWeb(out N25175_Admin_Model admin)
    {
        // The Register result is ignored here. If registration failed, AdminByName returns null
        // and the a_id access on the sign-in line throws, so the test fails at setup.
        var web = new Web();
        // A unique name is needed because registering an existing name is refused with an alert,
        // as the Register test checks.
        string user = Web.Unique("adm");
        Register(web, user, "admin-pass");
        admin = AdminByName(user);
        // Signs in by setting the cookie named by N25175_Admin_BLL.Admin to the new
        // administrator's id, so the admin pages see this browser as that administrator.
        web.SignIn(N25175_Admin_BLL.Admin, admin.a_id.ToString());
        return web;
    }

    [Fact]
    public void Admin_sign_in_ends_at_the_licence_refusal()
    {
        var web = new Web();
        // The code image is requested first from the same Web instance, so the login post that
        // follows comes from the same client that fetched a code.
        web.GetBytes(Admin + "ValidCode.aspx");
        string html = web.PostBack(Admin + "AdminLogin.aspx", new Dictionary<string, string> { { "txtUser", "admin" }, { "txtPass", "x" }, { "txtCode", "2345" }, { "BtnLogin", "登录" } });
        // Even with a login attempt, the page ends in the licence refusal alert and a script
        // redirect to the registration page rather than an admin page.
        Assert.StartsWith("软件未授权", Web.Alert(html));
        Assert.Contains("window.location.href='../register/Register.aspx'", html);
    }

    [Fact]
    public void Exit_clears_the_admin_cookie()
    {
        N25175_Admin_Model admin;
        var web = AdminWeb(out admin);
        // Exit redirects to the login page and sends a Set-Cookie that empties Google_cookie. The
        // pattern only requires an empty value followed later by an expires attribute.
        web.Get(Admin + "web/Exit.aspx");
        Assert.EndsWith("/CYREREL/Admin/AdminLogin.aspx", web.Location);
        Assert.Matches("Google_cookie=;.*expires=", web.SetCookie);
    }

    [Fact]
    public void Password_change_needs_the_old_password()
    {
        var anonymous = new Web();
        // Without the admin cookie the page redirects to the login page instead of showing the
        // form.
        anonymous.Get(Admin + "web/passEdit.aspx");
        Assert.EndsWith("/CYREREL/Admin/AdminLogin.aspx", anonymous.Location);

        N25175_Admin_Model admin;
        var web = AdminWeb(out admin);
        var form = new Dictionary<string, string> { { "txt_oldpass", "wrong" }, { "txt_pass", "new-pass" }, { "BtnSubmit", "保存" } };
        // A wrong old password gives the mismatch alert. The same form is then reused with only
        // the old password changed, so the second post differs in that one field.
        Assert.Equal("原密码不一致", Web.Alert(web.PostBack(Admin + "web/passEdit.aspx", form)));
        form["txt_oldpass"] = "admin-pass";
        Assert.Equal("保存成功", Web.Alert(web.PostBack(Admin + "web/passEdit.aspx", form)));
        // Login returning a model proves the new password was stored in the form that sign-in
        // checks, not just reported as saved.
        Assert.NotNull(new N25175_Admin_BLL().Login(admin.a_user, "new-pass"));
    }

    [Fact]
    public void Notices_add_list_search_page_edit_and_delete()
    {
        N25175_Admin_Model admin;
        var web = AdminWeb(out admin);
        string title = Web.Unique("停电通知");
        // A successful insert both alerts and sends the browser back to the notice list, so the
        // HTML carries the list path.
        string html = web.PostBack(Admin + "Notice/Notice_Insert.aspx", new Dictionary<string, string> { { "txttitle", title }, { "txtsort", "1" }, { "txt_content", "周六全楼停电" }, { "BtnSubmit", "保存" } });
        Assert.Equal("保存成功", Web.Alert(html));
        Assert.Contains("/CYREREL/Admin/Notice/Notice_List.aspx", html);
        // Searching by the unique title leaves one matching row, so the first edit link's
        // 36-character GUID is this notice's id.
        string list = web.Get(Admin + "Notice/Notice_List.aspx?n_title=" + Uri.EscapeDataString(title));
        string id = Regex.Match(list, "Notice_Edit.aspx\\?id=([0-9a-f-]{36})").Groups[1].Value;
        var notice = new N25175_Notice_BLL().GetModel(new Guid(id));
        Assert.Equal("周六全楼停电", notice.n_content);

        // Title, sort and content are all changed in one post, and each is then read back from the
        // database.
        web.PostBack(Admin + "Notice/Notice_Edit.aspx?id=" + id, new Dictionary<string, string> { { "txttitle", title + "改" }, { "txtsort", "2" }, { "txt_content", "改为周日" }, { "BtnSubmit", "保存" } });
        notice = new N25175_Notice_BLL().GetModel(new Guid(id));
        Assert.Equal(title + "改", notice.n_title);
        Assert.Equal("改为周日", notice.n_content);
        Assert.Equal(2, notice.n_sort);

        // Deleting through the list page answers with the JSON {"state":1} rather than HTML, and
        // the row is gone afterwards.
        Assert.Equal("{\"state\":1}", web.Get(Admin + "Notice/Notice_List.aspx?deleteid=" + id));
        Assert.Null(new N25175_Notice_BLL().GetModel(notice.n_id));
    }

    [Fact]
    public void Notice_list_pages_by_fifteen_keeping_the_search_and_deletes_several()
    {
        N25175_Admin_Model admin;
        var web = AdminWeb(out admin);
        string prefix = Web.Unique("分页公告");
        // Twenty notices share one unique prefix, so a search on the prefix matches exactly these
        // twenty.
        var notices = Enumerable.Range(0, 20).Select(i => Data.Notice(prefix + i)).ToList();
        string page1 = web.Search(Admin + "Notice/Notice_List.aspx", new Dictionary<string, string> { { "n_title", prefix } });
        // Twenty matches at fifteen per page leave 15 edit links on page one and a page=2 link for
        // the other five.
        Assert.Equal(15, Regex.Matches(page1, "Notice_Edit.aspx").Count);
        Assert.Contains("page=2", page1);
        // The page writes the search value into its paging links with lower-case percent escapes,
        // while Uri.EscapeDataString uses upper case, so the expected text is lowered before
        // comparing.
        Assert.Contains("n_title=" + Uri.EscapeDataString(prefix).ToLowerInvariant(), page1);
        // deleteselect takes a comma-separated id list; after one call the search finds no edit
        // links at all.
        string ids = string.Join(",", notices.Select(n => n.n_id));
        Assert.Equal("{\"state\":1}", web.Get(Admin + "Notice/Notice_List.aspx?deleteselect=" + ids));
        Assert.DoesNotContain("Notice_Edit.aspx", web.Get(Admin + "Notice/Notice_List.aspx?n_title=" + Uri.EscapeDataString(prefix)));
    }

    [Fact]
    public void Instruments_add_edit_toggle_and_delete_refused_while_booked()
    {
        N25175_Admin_Model admin;
        var web = AdminWeb(out admin);
        string name = Web.Unique("电镜");
        // The ckuse checkbox posts "on" when checked. The value of txtday is stored in i_staedate,
        // which the test reads back as 7.
        var form = new Dictionary<string, string> { { "txtname", name }, { "ckuse", "on" }, { "txtsort", "5" }, { "txtday", "7" }, { "BtnSubmit", "保存" } };
        Assert.Equal("保存成功", Web.Alert(web.PostBack(Admin + "Instrument/Instrument_Insert.aspx", form)));
        string list = web.Search(Admin + "Instrument/Instrument_List.aspx", new Dictionary<string, string> { { "i_name", name } });
        Guid id = new Guid(Regex.Match(list, "Instrument_Edit.aspx\\?id=([0-9a-f-]{36})").Groups[1].Value);
        var bll = new N25175_Instrument_BLL();
        Assert.True(bll.GetModel(id).i_use);
        Assert.Equal(7, bll.GetModel(id).i_staedate);

        form["txtname"] = name + "二号";
        // Removing ckuse posts the form as an unchecked checkbox would be posted. Only the name
        // change is asserted after this edit.
        form.Remove("ckuse");
        web.PostBack(Admin + "Instrument/Instrument_Edit.aspx?id=" + id, form);
        Assert.Equal(name + "二号", bll.GetModel(id).i_name);

        // checkid with state=true then state=false sets i_use to each value in turn, read back
        // after each call.
        web.Get(Admin + "Instrument/Instrument_List.aspx?checkid=" + id + "&state=true");
        Assert.True(bll.GetModel(id).i_use);
        web.Get(Admin + "Instrument/Instrument_List.aspx?checkid=" + id + "&state=false");
        Assert.False(bll.GetModel(id).i_use);

        // A booking tomorrow ties a user to the instrument. Deleting the instrument then answers
        // with state 2 and leaves the row in place.
        Data.Bespeak(Data.User(Web.Unique("a6")).u_id, id, Data.Tomorrow(9), Data.Tomorrow(10));
        string refused = web.Get(Admin + "Instrument/Instrument_List.aspx?deleteid=" + id);
        Assert.Contains("\"state\":2", refused);
        Assert.NotNull(bll.GetModel(id));
        var free1 = Data.Instrument(Web.Unique("空闲"));
        var free2 = Data.Instrument(Web.Unique("空闲"));
        // Two instruments with no bookings are deleted together with state 1. Only the second is
        // checked to be gone.
        Assert.Contains("\"state\":1", web.Get(Admin + "Instrument/Instrument_List.aspx?deleteselect=" + free1.i_id + "," + free2.i_id));
        Assert.Null(bll.GetModel(free2.i_id));
    }

    [Fact]
    public void Users_add_with_a_working_password_edit_toggle_and_delete_refused_while_booked()
    {
        N25175_Admin_Model admin;
        var web = AdminWeb(out admin);
        string user = Web.Unique("u7");
        // Password and confirmation match and cklogin is checked, so the new user can sign in with
        // pw7 straight away.
        var form = new Dictionary<string, string> { { "txtname", "赵六" }, { "txtuser", user }, { "txtpass", "pw7" }, { "txtpass2", "pw7" }, { "cklogin", "on" }, { "txtemail", "z6@example.cn" }, { "txtnote", "研究生" }, { "BtnSubmit", "保存" } };
        Assert.Equal("保存成功", Web.Alert(web.PostBack(Admin + "User/User_Insert.aspx", form)));
        var bll = new N25175_User_BLL();
        var model = bll.Login(user, "pw7");
        Assert.Equal("赵六", model.u_name);
        // The list search takes both name and user fields, and the new user's id must appear in
        // the result.
        Assert.Contains(model.u_id.ToString(), web.Search(Admin + "User/User_List.aspx", new Dictionary<string, string> { { "u_name", "赵六" }, { "u_user", user } }));

        form["txtname"] = "赵六六";
        // Blank password fields on edit keep the stored password: Login with pw7 still succeeds
        // and returns the new name.
        form["txtpass"] = form["txtpass2"] = string.Empty;
        web.PostBack(Admin + "User/User_Edit.aspx?id=" + model.u_id, form);
        Assert.Equal("赵六六", bll.Login(user, "pw7").u_name);

        // Sign-in is switched off only after the login checks above. u_islogin is then read
        // directly, not through Login.
        web.Get(Admin + "User/User_List.aspx?checkid=" + model.u_id + "&state=false");
        Assert.False(bll.GetModel(model.u_id).u_islogin);

        Data.Bespeak(model.u_id, Data.Instrument(Web.Unique("a7")).i_id, Data.Tomorrow(9), Data.Tomorrow(10));
        // With a booking on record the user cannot be deleted; the page returns a message saying
        // the booking data references the user.
        Assert.Contains("预约信息中存在关联用户，无法删除", web.Get(Admin + "User/User_List.aspx?deleteid=" + model.u_id));
        Assert.NotNull(bll.GetModel(model.u_id));
        var free1 = Data.User(Web.Unique("free"));
        var free2 = Data.User(Web.Unique("free"));
        Assert.Contains("\"state\":1", web.Get(Admin + "User/User_List.aspx?deleteselect=" + free1.u_id + "," + free2.u_id));
        Assert.Null(bll.GetModel(free1.u_id));
    }

    [Fact]
    public void Bookings_list_filters_and_deletes_and_the_admin_adds_a_booking()
    {
        N25175_Admin_Model admin;
        var web = AdminWeb(out admin);
        var user = Data.User(Web.Unique("a8"));
        var instrument = Data.Instrument(Web.Unique("质谱仪"));
        // Two bookings tomorrow, 8–9 and 14–15, bracket the 12:00 search value used next.
        var early = Data.Bespeak(user.u_id, instrument.i_id, Data.Tomorrow(8), Data.Tomorrow(9));
        var late = Data.Bespeak(user.u_id, instrument.i_id, Data.Tomorrow(14), Data.Tomorrow(15));
        string list = Admin + "Bespeak/N25175_Bespeak_List.aspx";
        // With b_start at tomorrow 12:00, only the 14–15 booking is listed.
        var search = new Dictionary<string, string> { { "u_name", user.u_name }, { "i_name", instrument.i_name }, { "b_start", Data.Tomorrow(12).ToString("yyyy-MM-dd HH:mm:ss") } };
        string html = web.Search(list, search);
        Assert.Contains(late.b_id.ToString(), html);
        Assert.DoesNotContain(early.b_id.ToString(), html);
        // Moving 12:00 to b_end and clearing b_start flips the result: only the 8–9 booking is
        // listed.
        search["b_end"] = search["b_start"];
        search["b_start"] = string.Empty;
        html = web.Search(list, search);
        Assert.Contains(early.b_id.ToString(), html);
        Assert.DoesNotContain(late.b_id.ToString(), html);
        // A user name that matches no one, passed on the query string, filters the late booking
        // out as well.
        Assert.DoesNotContain(late.b_id.ToString(), web.Get(Admin + "Bespeak/N25175_Bespeak_List.aspx?u_name=nobody-" + user.u_user));

        string insert = web.Get(Admin + "Bespeak/N25175_Bespeak_Insert.aspx");
        // The insert page lists users and instruments as option values, so the ids posted below
        // must appear there.
        Assert.Contains("value=\"" + user.u_id + "\"", insert);
        Assert.Contains("value=\"" + instrument.i_id + "\"", insert);
        // ddlu_uame and ddlb_iid are the page's own control names for the user and instrument
        // lists.
        var form = new Dictionary<string, string> { { "ddlu_uame", user.u_id.ToString() }, { "ddlb_iid", instrument.i_id.ToString() }, { "txtStartTime", Data.Tomorrow(10).ToString("yyyy-MM-dd HH:mm") }, { "txtEndTime", Data.Tomorrow(11).ToString("yyyy-MM-dd HH:mm") }, { "txtNote", "管理员代约" }, { "txttestContent", "" }, { "txttestNumber", "" }, { "BtnSubmit", "保存" } };
        Assert.Equal("保存成功", Web.Alert(web.PostBack(Admin + "Bespeak/N25175_Bespeak_Insert.aspx", form)));
        // Posting the same 10–11 booking again is refused because that time is now taken.
        Assert.Equal("错误：该时间段已存在预约不允许预约了！", Web.Alert(web.PostBack(Admin + "Bespeak/N25175_Bespeak_Insert.aspx", form)));
        // A booking on yesterday's date is refused with the date error alert.
        form["txtStartTime"] = DateTime.Today.AddDays(-1).AddHours(10).ToString("yyyy-MM-dd HH:mm");
        form["txtEndTime"] = DateTime.Today.AddDays(-1).AddHours(11).ToString("yyyy-MM-dd HH:mm");
        Assert.StartsWith("错误：当前预约日期", Web.Alert(web.PostBack(Admin + "Bespeak/N25175_Bespeak_Insert.aspx", form)));
        // The count of 3 is early, late and the one admin booking; the two refused posts stored
        // nothing.
        Assert.Equal(3, Data.BespeakCount(user.u_id));

        // A single id passed to deleteselect works like deleteid. Afterwards only the admin-added
        // booking remains.
        Assert.Equal("{\"state\":1}", web.Get(Admin + "Bespeak/N25175_Bespeak_List.aspx?deleteid=" + early.b_id));
        Assert.Equal("{\"state\":1}", web.Get(Admin + "Bespeak/N25175_Bespeak_List.aspx?deleteselect=" + late.b_id));
        Assert.Equal(1, Data.BespeakCount(user.u_id));
    }

    [Fact]
    public void Register_creates_the_administrator_then_the_licence_is_refused()
    {
        var web = new Web();
        // Even a plain GET of the registration page carries the licence refusal alert.
        Assert.StartsWith("软件未授权", Web.Alert(web.Get("/CYREREL/register/Register.aspx")));
        string user = Web.Unique("reg");
        string html = Register(web, user, "reg-pass");
        // The response never reaches a RegisterComplete page, yet the administrator row is still
        // written.
        Assert.DoesNotContain("RegisterComplete", html);
        var admin = AdminByName(user);
        Assert.True(admin.a_isAdmin);
        // The stored password equals EncryptString.Encrypt with passKey applied to the plain text,
        // so tests can compare it directly.
        Assert.Equal(EncryptString.Encrypt("reg-pass", EncryptString.passKey), admin.a_pass);
        Assert.Equal("用户名已存在！", Web.Alert(Register(web, user, "other")));
    }

    [Fact]
    public void Reset_stores_a_password_that_sign_in_accepts()
    {
        var web = new Web();
        string user = Web.Unique("rp");
        Register(web, user, "old-pass");
        // RPUser.aspx overwrites the named administrator's password without asking for the old
        // one.
        string html = web.PostBack("/CYREREL/register/RPUser.aspx", new Dictionary<string, string> { { "txtt_user", user }, { "txtt_pass", "reset-pass" }, { "btnUpdate", "保存" } });
        Assert.Contains("管理员密码已重置", html);
        Assert.NotNull(new N25175_Admin_BLL().Login(user, "reset-pass"));
        // An unknown user name gives the save-failed alert instead of the reset message.
        Assert.Equal("错误！保存失败", Web.Alert(web.PostBack("/CYREREL/register/RPUser.aspx", new Dictionary<string, string> { { "txtt_user", user + "x" }, { "txtt_pass", "p" }, { "btnUpdate", "保存" } })));
    }

    [Fact]
    public void Header_links_every_admin_list()
    {
        N25175_Admin_Model admin;
        string html = AdminWeb(out admin).Get(Admin + "User/User_List.aspx");
        // The booking link in the header filters from today's date in yyyy-MM-dd form, taken from
        // DateTime.Now when the page renders.
        Assert.Contains("N25175_Bespeak_List.aspx?b_start=" + DateTime.Now.ToString("yyyy-MM-dd"), html);
        foreach (string link in new[] { "Instrument/Instrument_List.aspx", "User/User_List.aspx", "Notice/Notice_List.aspx", "web/passEdit.aspx", "web/Exit.aspx" })
            Assert.Contains(Admin + link, html);
    }
}
