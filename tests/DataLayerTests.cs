/*
 * Exercises the data layer through BLL classes against the configured database. It covers cursor
 * paging compared with a full query, the admin account lifecycle including password checks, and a
 * multi-key delete that must succeed or fail as a whole. Each test creates its own rows with
 * unique names, so other rows in the shared tables do not affect the checked values.
 */
using System;
using System.Data;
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
    public void CursorQueryData_pages_the_whole_query_and_counts_every_row()
    {
        for (int i = 0; i < 4; i++) Data.Notice(Web.Unique("游标"));
        var bll = new N25175_Notice_BLL();
        var query = new MyQuery(new MyFrom(N25175_Notice_DAL.TableName));
        query.AddColumn(N25175_Notice_DAL.n_id);
        query.AddColumn(N25175_Notice_DAL.n_title);
        // Ordering by title makes the full result and the paged result comparable row by row. The
        // four inserted notices guarantee that rows 2 and 3 exist.
        query.AddOrder(N25175_Notice_DAL.n_title);
        DataTable all = bll.QueryData(query);
        int pageCount, total;
        // Page 2 of size 2 must hold the third and fourth rows of the same ordered query.
        // pageCount is the ceiling of total over 2: with total 7, (7 + 1) / 2 = 4 pages.
        DataTable page = bll.CursorQueryData(2, 2, query, out pageCount, out total);
        Assert.Equal(all.Rows.Count, total);
        Assert.Equal((total + 1) / 2, pageCount);
        Assert.Equal(new[] { all.Rows[2]["n_id"], all.Rows[3]["n_id"] }, page.Rows.Cast<DataRow>().Select(r => r["n_id"]));
    }

    [Fact]
    public void Admin_accounts_add_edit_page_login_and_delete()
    {
        var bll = new N25175_Admin_BLL();
        string user = Web.Unique("admin");
        // The password is stored in its encrypted form while Login is given plain text, so the
        // test relies on Login encrypting its argument the same way before comparing.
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
        // Filtering on the unique user name means the total must be exactly one, and that row must
        // carry the updated name.
        DataTable dt = bll.PageingQuery(1, 10, query, out count);
        Assert.Equal(1, count);
        Assert.Equal("新名字", dt.Rows[0]["a_name"]);

        // Delete returns the number of rows removed, and GetModel returning null confirms the row
        // is gone.
        Assert.Equal(1, bll.Delete(model.a_id.ToString()));
        Assert.Null(bll.GetModel(model.a_id));
    }

    [Fact]
    public void Delete_of_several_keys_is_rolled_back_whole_when_one_key_is_malformed()
    {
        var a = Data.Notice(Web.Unique("删"));
        var b = Data.Notice(Web.Unique("删"));
        var bll = new N25175_Notice_BLL();
        // The malformed second key throws FormatException. The first key's row must still exist
        // afterwards, which shows nothing of the batch was deleted.
        Assert.Throws<FormatException>(() => bll.Delete(a.n_id.ToString(), "not-a-key"));
        Assert.NotNull(bll.GetModel(a.n_id));
        // An upper-case Guid string is accepted as a key, and both rows count in the returned
        // total.
        Assert.Equal(2, bll.Delete(a.n_id.ToString(), b.n_id.ToString().ToUpper()));
        Assert.Null(bll.GetModel(b.n_id));
    }
}
