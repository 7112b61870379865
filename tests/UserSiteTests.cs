/*
 * Drives the users' pages over HTTP with Web. It signs in by planting the encrypted user cookie
 * instead of posting the login form. It checks output through alert text, redirects held in
 * Location, links and counts of matched markup. Rows are seeded through Data with unique names, so
 * each test reads its own instruments, users, notices and bookings. The booking-rule tests call
 * the business-layer Add overload directly, where an empty returned string means the booking was
 * accepted, and all times are built relative to tomorrow's midnight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DRAVORA;
using Xunit;

/// <summary>The users' site (/MAA/client2/) over HTTP, and the booking rules it rests on.</summary>
public class UserSiteTests
{
    private const string Site = "/MAA/client2/";

    /// <summary>
    /// The cookie name comes from N25175_User_BLL.User and its value is the user's id, encrypted
    /// inside Web.SignIn. Pages then treat the client as that user without a login postback.
    /// </summary>
    private static Web SignedIn(Guid uid)
    {
        var web = new Web();
        web.SignIn(N25175_User_BLL.User, uid.ToString());
        return web;
    }

    /// <summary>
    /// The keys are the control names of the sign-up page. Button1 carries the submit button's
    /// value, which Web Forms needs in the post to raise that button's click handler.
    /// </summary>
    private static Dictionary<string, string> SignUpForm(string user)
    {
        return new Dictionary<string, string> { { "txtu_name", "李四" }, { "txtu_user", user }, { "txtu_pass", "pw-123" }, { "txtEmail", "li@example.cn" }, { "txtu_note", "新用户" }, { "Button1", "注册" } };
    }

    [Fact]
    public void Sign_up_stores_the_account_and_refuses_a_taken_name()
    {
        string user = Web.Unique("u");
        var web = new Web();
        string html = web.PostBack(Site + "UserCreate.aspx", SignUpForm(user));
        Assert.Equal("注册成功", Web.Alert(html));
        Assert.Contains("window.location.href='Login.aspx'", html);
        var model = new N25175_User_BLL().Login(user, "pw-123");
        Assert.Equal("李四", model.u_name);
        Assert.True(model.u_islogin);

        // Signing up again with the upper-cased name is refused, so the taken-name check ignores
        // case.
        html = web.PostBack(Site + "UserCreate.aspx", SignUpForm(user.ToUpperInvariant()));
        Assert.Equal("用户名已存在 请重新填写一个用户名！", Web.Alert(html));
    }

    [Fact]
    public void Sign_in_checks_the_code_then_the_credentials()
    {
        var login = new Dictionary<string, string> { { "txtUsername", "nobody" }, { "txtPassword", "x" }, { "txtValidCode", "2345" }, { "btnSubmit", "登录" } };
        var web = new Web();
        // Before any code image is fetched the page reports the code as expired. After
        // ValidCode.aspx is fetched, a wrong guess is reported as wrong, and the same guess again
        // is reported as expired, so a code serves only one attempt.
        Assert.Equal("验证码已失效", Web.Alert(web.PostBack(Site + "Login.aspx", login)));
        web.GetBytes("/CYREREL/Admin/ValidCode.aspx");
        login["txtValidCode"] = "0000";
        Assert.Equal("验证码错误", Web.Alert(web.PostBack(Site + "Login.aspx", login)));
        Assert.Equal("验证码已失效", Web.Alert(web.PostBack(Site + "Login.aspx", login)));

        var user = Data.User(Web.Unique("f2"), "right");
        var disabled = Data.User(Web.Unique("f2"), "right", islogin: false);
        var bll = new N25175_User_BLL();
        // Login matches the user name regardless of case. A disabled account is still returned at
        // this layer, with u_islogin false.
        Assert.Equal(user.u_id, bll.Login(user.u_user.ToUpperInvariant(), "right").u_id);
        Assert.Null(bll.Login(user.u_user, "wrong"));
        Assert.False(bll.Login(disabled.u_user, "right").u_islogin);
    }

    [Fact]
    public void Sign_out_from_the_menu_sends_the_user_to_sign_in()
    {
        var web = SignedIn(Data.User(Web.Unique("out")).u_id);
        Assert.Contains("href=\"Exit.aspx\"", web.Get(Site + "index.aspx"));
        // Web does not follow redirects, so Location holds the target. After Exit, index.aspx
        // itself redirects to Login, showing the sign-in was cleared rather than the page simply
        // being left.
        web.Get(Site + "Exit.aspx");
        Assert.EndsWith(Site + "Login.aspx", web.Location);
        web.Get(Site + "index.aspx");
        Assert.EndsWith(Site + "Login.aspx", web.Location);
    }

    [Fact]
    public void Instrument_list_shows_instruments_in_use_in_sort_order()
    {
        // The second-sorted instrument is created first, so the order on the page must come from
        // i_sort rather than from insertion order.
        var second = Data.Instrument(Web.Unique("第二台"), sort: 20);
        var first = Data.Instrument(Web.Unique("第一台"), sort: 10);
        var unused = Data.Instrument(Web.Unique("停用"), use: false);
        var anonymous = new Web();
        anonymous.Get(Site + "index.aspx");
        Assert.EndsWith("/MAA/client2/Login.aspx", anonymous.Location);

        string html = SignedIn(Data.User(Web.Unique("f3")).u_id).Get(Site + "index.aspx");
        // The IndexOf > 0 part also requires the first name to appear at all, since a missing name
        // would give -1 and could still sort before the second.
        Assert.True(html.IndexOf(first.i_name) < html.IndexOf(second.i_name) && html.IndexOf(first.i_name) > 0);
        Assert.Contains("Bsepeak.aspx?id=" + first.i_id, html);
        Assert.DoesNotContain(unused.i_name, html);
    }

    [Fact]
    public void Booking_page_shows_the_instrument_and_stores_a_booking()
    {
        var instrument = Data.Instrument(Web.Unique("显微镜"), days: 3);
        var other = Data.User(Web.Unique("f4"));
        // Another user's booking tomorrow from 08:00 to 09:00 must be listed on the page,
        // formatted as yyyy-MM-dd HH:mm.
        Data.Bespeak(other.u_id, instrument.i_id, Data.Tomorrow(8), Data.Tomorrow(9));
        var user = Data.User(Web.Unique("f4"));
        var web = SignedIn(user.u_id);
        string path = Site + "Bsepeak.aspx?id=" + instrument.i_id;
        string html = web.Get(path);
        Assert.Contains(instrument.i_name, html);
        Assert.Contains("允许提前3天预约", html);
        Assert.Contains(Data.Tomorrow(8).ToString("yyyy-MM-dd HH:mm"), html);

        var form = new Dictionary<string, string> { { "txtStart", Data.Tomorrow(10).ToString("yyyy-MM-dd HH:mm") }, { "txtEnd", Data.Tomorrow(11).ToString("yyyy-MM-dd HH:mm") }, { "txtNote", "备注" }, { "txttestContent", "样品" }, { "txttestNumber", "T-1" }, { "Button1", "提交预约" } };
        // A successful post redirects to MyBespeak.aspx and stores exactly one booking for this
        // user.
        web.PostBack(path, form);
        Assert.EndsWith("/MAA/client2/MyBespeak.aspx", web.Location);
        Assert.Equal(1, Data.BespeakCount(user.u_id));

        // An unparsable start and a start later than the end are both refused with an alert. The
        // count stays at one, so neither reached the database.
        form["txtStart"] = "明天";
        Assert.Equal("无效的起始日期！", Web.Alert(web.PostBack(path, form)));
        form["txtStart"] = Data.Tomorrow(12).ToString("yyyy-MM-dd HH:mm");
        Assert.Equal("错误：起始日期不能大于终止日期！", Web.Alert(web.PostBack(path, form)));
        Assert.Equal(1, Data.BespeakCount(user.u_id));
    }

    /// <summary>The booking rules: N25175_Bespeak_BLL.Add as Bsepeak calls it.</summary>
    [Fact]
    public void Booking_rules_daily_cap_of_360_minutes_is_counted_on_the_day_booked()
    {
        var instrument = Data.Instrument(Web.Unique("光谱仪"), days: 3);
        var user = Data.User(Web.Unique("cap"));
        var bll = new N25175_Bespeak_BLL();
        // Add takes the instrument id, user id, start, end, three text fields and a final flag. It
        // returns an empty string when the booking is stored and a message otherwise.
        Func<DateTime, DateTime, string> book = (s, e) => bll.Add(instrument.i_id, user.u_id, s, e, "", "", "", true);
        DateTime now = DateTime.Now;
        // Example: at 14:20 this books 14:20 to 14:59 today. That time falls on today, so it
        // leaves tomorrow's allowance, checked next, untouched.
        if (now.Hour < 23) Assert.Equal(string.Empty, book(now, now.AddMinutes(59 - now.Minute)));
        Assert.Equal(string.Empty, book(Data.Tomorrow(8), Data.Tomorrow(13)));
        // Tomorrow 08:00 to 13:00 uses 300 of the 360 minutes. Adding 14:00 to 16:00 would make
        // 420, so it is refused with the 60 minutes over in the message, which ends in a space.
        // 14:00 to 15:00 brings the day to exactly 360 and is accepted. The day after starts again
        // from zero, so a six-hour booking there passes.
        Assert.Equal("用户每天预约时限不能起过六小时。您已超出60分钟。 ", book(Data.Tomorrow(14), Data.Tomorrow(16)));
        Assert.Equal(string.Empty, book(Data.Tomorrow(14), Data.Tomorrow(15)));
        Assert.Equal(string.Empty, book(Data.Tomorrow(8).AddDays(1), Data.Tomorrow(14).AddDays(1)));
    }

    [Fact]
    public void Booking_rules_clash_past_day_and_advance_window_are_refused_and_touching_is_allowed()
    {
        var instrument = Data.Instrument(Web.Unique("色谱仪"), days: 2);
        var user = Data.User(Web.Unique("clash"));
        var bll = new N25175_Bespeak_BLL();
        Func<DateTime, DateTime, string> book = (s, e) => bll.Add(instrument.i_id, user.u_id, s, e, "", "", "", true);
        Assert.Equal(string.Empty, book(Data.Tomorrow(9), Data.Tomorrow(10)));
        // 09:30 to 10:30 overlaps the 09:00 to 10:00 booking and is refused. The next booking,
        // 10:00 to 11:00, only touches the end of the first one and is accepted.
        Assert.Equal("错误：该时间段已存在预约不允许预约了！", book(Data.Tomorrow(9, 30), Data.Tomorrow(10, 30)));
        Assert.Equal(string.Empty, book(Data.Tomorrow(10), Data.Tomorrow(11)));
        // Tomorrow minus two days is yesterday, which is in the past. Tomorrow plus two days is
        // three days ahead, beyond the two-day window set for this instrument. Only the two
        // accepted bookings remain.
        Assert.StartsWith("错误：当前预约日期", book(Data.Tomorrow(9).AddDays(-2), Data.Tomorrow(10).AddDays(-2)));
        Assert.Contains("只能提前预约到", book(Data.Tomorrow(9).AddDays(2), Data.Tomorrow(10).AddDays(2)));
        Assert.Equal(2, Data.BespeakCount(user.u_id));
    }

    [Fact]
    public void My_bookings_pages_own_bookings_and_cancels_only_own()
    {
        var instrument = Data.Instrument(Web.Unique("离心机"));
        var user = Data.User(Web.Unique("f5"));
        var other = Data.User(Web.Unique("f5"));
        // Eleven five-minute bookings from 00:00 to 00:55 tomorrow are one more than a page of
        // ten. Page 1 must show ten cancel links and a link to page 2, which shows one.
        var own = Enumerable.Range(0, 11).Select(i => Data.Bespeak(user.u_id, instrument.i_id, Data.Tomorrow(0, i * 5), Data.Tomorrow(0, i * 5 + 5))).ToList();
        var foreign = Data.Bespeak(other.u_id, instrument.i_id, Data.Tomorrow(2), Data.Tomorrow(3));
        var web = SignedIn(user.u_id);

        string page1 = web.Get(Site + "MyBespeak.aspx");
        Assert.Equal(10, Regex.Matches(page1, "cancelBespeak\\('").Count);
        Assert.Contains("?page=2", page1);
        Assert.DoesNotContain(foreign.b_id.ToString(), page1);
        Assert.Equal(1, Regex.Matches(web.Get(Site + "MyBespeak.aspx?page=2"), "cancelBespeak\\('").Count);

        // Cancelling another user's booking answers state 0 and leaves the row in place.
        // Cancelling one's own booking answers state 1 and removes it.
        Assert.Equal("{\"state\":0}", web.Get(Site + "MyBespeak.aspx?deleteid=" + foreign.b_id));
        Assert.NotNull(new N25175_Bespeak_BLL().GetModel(foreign.b_id));
        Assert.Equal("{\"state\":1}", web.Get(Site + "MyBespeak.aspx?deleteid=" + own[0].b_id));
        Assert.Null(new N25175_Bespeak_BLL().GetModel(own[0].b_id));
    }

    [Fact]
    public void Notices_are_paged_by_ten_and_the_detail_shows_the_content()
    {
        // Eleven notices force a second page of ten. The detail page for the sixth notice must
        // show that notice's own content text.
        var notices = Enumerable.Range(0, 11).Select(i => Data.Notice(Web.Unique("通知"), "仪器维护通知：第" + i + "号")).ToList();
        var web = SignedIn(Data.User(Web.Unique("f6")).u_id);
        string html = web.Get(Site + "notice.aspx");
        Assert.Equal(10, Regex.Matches(html, "noticeDetial.aspx\\?id=").Count);
        Assert.Contains("?page=2", html);
        Assert.Contains("仪器维护通知：第5号", web.Get(Site + "noticeDetial.aspx?id=" + notices[5].n_id));
    }

    [Fact]
    public void Code_image_is_an_80_by_25_png()
    {
        var web = new Web();
        byte[] png = web.GetBytes("/CYREREL/Admin/ValidCode.aspx");
        // The first four bytes start the PNG signature. Bytes 16 to 19 and 20 to 23 are read as
        // big-endian integers, which in a PNG are the image width and height in the IHDR header.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        Assert.Equal(80, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
        Assert.Equal(25, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
    }
}
