using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CYREREL_Common;
using DRAVORA;
using DravaLor;
using MITAVIA;
using ZenraTro;
using Xunit;

/// <summary>The data layer through the BLLs against the running SQL Server stand-in.</summary>
public class DataLayerTests
{
    [Fact]
    public void B9_CursorQueryData_pages_the_whole_query_and_counts_every_row()
    {
        for (int i = 0; i < 4; i++) Data.Notice(Web.Unique("游标"));
        var bll = new N25175_Notice_BLL();
        var query = new MyQuery(new MyFrom(N25175_Notice_DAL.TableName));
        query.AddColumn(N25175_Notice_DAL.n_id);
        query.AddColumn(N25175_Notice_DAL.n_title);
        query.AddOrder(N25175_Notice_DAL.n_title);
        DataTable all = bll.QueryData(query);
        int pageCount, total;
        DataTable page = bll.CursorQueryData(2, 2, query, out pageCount, out total);
        Assert.Equal(all.Rows.Count, total);
        Assert.Equal((total + 1) / 2, pageCount);
        Assert.Equal(new[] { all.Rows[2]["n_id"], all.Rows[3]["n_id"] }, page.Rows.Cast<DataRow>().Select(r => r["n_id"]));
    }

    [Fact]
    public void B10_admin_accounts_add_edit_page_login_and_delete()
    {
        var bll = new N25175_Admin_BLL();
        string user = Web.Unique("admin");
        var model = new N25175_Admin_Model { a_id = Guid.NewGuid(), a_user = user, a_pass = EncryptString.Encrypt("secret", EncryptString.passKey), a_name = "管理员", a_islogin = true, a_cdate = DateTime.Now, a_udate = DateTime.Now };
        Assert.True(bll.Add(model));
        Assert.True(bll.isExistUser(user));
        Assert.Equal(model.a_id, bll.Login(user, "secret").a_id);
        Assert.Null(bll.Login(user, "wrong"));

        model.a_name = "新名字";
        Assert.True(bll.Update(model));
        var query = new MyQuery(new MyFrom(N25175_Admin_DAL.TableName));
        query.AddColumn(N25175_Admin_DAL.a_name);
        query.AddParam(bll.GetParam(N25175_Admin_DAL.a_user, user), OperType.Equals);
        int count;
        DataTable dt = bll.PageingQuery(1, 10, query, out count);
        Assert.Equal(1, count);
        Assert.Equal("新名字", dt.Rows[0]["a_name"]);

        Assert.Equal(1, bll.Delete(model.a_id.ToString()));
        Assert.Null(bll.GetModel(model.a_id));
    }

    [Fact]
    public void PageingQuery_gives_the_page_rows_and_the_total_for_each_condition_the_pages_use()
    {
        string prefix = Web.Unique("分页");
        for (int i = 0; i < 7; i++) Data.Notice(prefix + i, sort: i);
        var bll = new N25175_Notice_BLL();
        var query = new MyQuery(new MyFrom(N25175_Notice_DAL.TableName));
        query.AddColumn(N25175_Notice_DAL.n_title);
        query.AddParam(N25175_Notice_DAL.n_titleParam(prefix.ToUpper()), OperType.Contains);
        query.AddParam(bll.GetParam(N25175_Notice_DAL.n_sort, 2), OperType.GreaterThanAndEquals);
        query.AddParam(bll.GetParam(N25175_Notice_DAL.n_sort, 5), OperType.LessThanAndEquals);
        query.AddOrder(N25175_Notice_DAL.n_sort, true);
        int count;
        DataTable page = bll.PageingQuery(2, 3, query, out count);
        Assert.Equal(4, count);
        Assert.Equal(new[] { prefix + "2" }, page.Rows.Cast<DataRow>().Select(r => (string)r["n_title"]));
    }

    [Fact]
    public void PageingQuery_joins_users_and_instruments_to_bookings()
    {
        var user = Data.User(Web.Unique("join"));
        var instrument = Data.Instrument(Web.Unique("联表仪器"));
        Data.Bespeak(user.u_id, instrument.i_id, Data.Tomorrow(8), Data.Tomorrow(9));
        var bll = new N25175_Bespeak_BLL();
        var from = new MyFrom(N25175_Bespeak_DAL.TableName);
        from.FastOutJoin(N25175_Bespeak_DAL.TableName, N25175_User_DAL.TableName, N25175_Bespeak_DAL.b_uid, N25175_User_DAL.u_id);
        from.FastOutJoin(N25175_Bespeak_DAL.TableName, N25175_Instrument_DAL.TableName, N25175_Bespeak_DAL.b_iid, N25175_Instrument_DAL.i_id);
        var query = new MyQuery(from);
        query.AddColumn(N25175_User_DAL.u_name);
        query.AddColumn(N25175_Instrument_DAL.i_name);
        query.AddParam(N25175_User_DAL.u_userParam(user.u_user), OperType.Equals);
        int count;
        DataTable dt = bll.PageingQuery(1, 15, query, out count);
        Assert.Equal(1, count);
        Assert.Equal(user.u_name, dt.Rows[0]["u_name"]);
        Assert.Equal(instrument.i_name, dt.Rows[0]["i_name"]);
    }

    [Fact]
    public void Delete_of_several_keys_is_rolled_back_whole_when_one_key_is_malformed()
    {
        var a = Data.Notice(Web.Unique("删"));
        var b = Data.Notice(Web.Unique("删"));
        var bll = new N25175_Notice_BLL();
        Assert.Throws<FormatException>(() => bll.Delete(a.n_id.ToString(), "not-a-key"));
        Assert.NotNull(bll.GetModel(a.n_id));
        Assert.Equal(2, bll.Delete(a.n_id.ToString(), b.n_id.ToString().ToUpper()));
        Assert.Null(bll.GetModel(b.n_id));
    }

    [Fact]
    public void isExist_finds_only_stored_values()
    {
        var user = Data.User(Web.Unique("exist"));
        var bll = new N25175_User_BLL();
        Assert.True(bll.isExist(N25175_User_DAL.u_user, user.u_user));
        Assert.False(bll.isExist(N25175_User_DAL.u_user, user.u_user + "x"));
    }

    [Fact]
    public void A_rolled_back_transaction_leaves_nothing_and_does_not_block_readers()
    {
        var bll = new N25175_Notice_BLL();
        var model = new N25175_Notice_Model { n_id = Guid.NewGuid(), n_title = "事务", n_content = "回滚", n_cdate = DateTime.Now };
        using (var conn = new SqlConnection(WebConnection.ConnectionString))
        {
            conn.Open();
            SqlTransaction tran = conn.BeginTransaction();
            Assert.True(bll.Add(model, tran));
            Assert.Null(bll.GetModel(model.n_id));
            tran.Rollback();
        }
        Assert.Null(bll.GetModel(model.n_id));
    }
}
