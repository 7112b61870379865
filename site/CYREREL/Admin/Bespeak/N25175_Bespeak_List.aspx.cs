/*
 * Lists bookings one page at a time with optional filters and also answers delete requests.
 * Page_Load first sets today's start and end strings. A request carrying deleteid or deleteselect
 * deletes the records, writes JSON with state 1 and ends the response through Response.End, so the
 * listing code after it does not run. Otherwise InitPage joins bookings to users and instruments,
 * applies the filters from the request, sorts, fetches 15 rows for the requested page, binds the
 * repeater and writes the page navigation from the total count.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DravaLor;
using DRAVORA;
using MITAVIA;
using ZenraTro;
using CYREREL_Common;
using Jayrock.Json;

public partial class CYREREL_Admin_Bespeak_N25175_Bespeak_List : System.Web.UI.Page
{
    /// <summary>
    /// These are set on every load to midnight and the last second of the current day, in server
    /// local time.
    /// </summary>
    public string DefaultStart = string.Empty;
    public string DefaultEnd = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        DefaultStart = System.DateTime.Now.ToString("yyyy-MM-dd 00:00:00");
        DefaultEnd = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
        // Response.End inside the delete methods stops the page, so at most one delete branch runs
        // and InitPage is skipped for it.
        if (Request["deleteid"] != null)
        {
            DeleteNew();
        }
        if (Request["deleteselect"] != null)
        {
            DeleteSelect();
        }
        InitPage();
    }

    private void InitPage()
    {
        int page = 1;
        if (Request["page"] != null)
        {
            // A missing or non-numeric page falls back to 1; a numeric value such as 0 or -3 is
            // kept as is.
            if (!int.TryParse(Request["page"].ToString(), out page)) page = 1;
        }
        //定义变量
        int pageSize = 15;//分页长度为n
        int recordCount = 0;//总记录数
        #region

        N25175_Bespeak_BLL bll = new N25175_Bespeak_BLL();
        MyFrom from = new MyFrom(N25175_Bespeak_DAL.TableName);
        // These joins match b_uid to u_id and b_iid to i_id so that user and instrument names can
        // be selected next to each booking.
        from.FastOutJoin(N25175_Bespeak_DAL.TableName, N25175_User_DAL.TableName, N25175_Bespeak_DAL.b_uid, N25175_User_DAL.u_id);
        from.FastOutJoin(N25175_Bespeak_DAL.TableName, N25175_Instrument_DAL.TableName, N25175_Bespeak_DAL.b_iid, N25175_Instrument_DAL.i_id);
        MyQuery query = new MyQuery(from);
        //构造一些条件
        query.AddColumn(N25175_Bespeak_DAL.b_id);
        query.AddColumn(N25175_Bespeak_DAL.b_start);
        query.AddColumn(N25175_Bespeak_DAL.b_end);
        query.AddColumn(N25175_Bespeak_DAL.b_testContent);
        query.AddColumn(N25175_Bespeak_DAL.b_testNumber);
        query.AddColumn(N25175_Bespeak_DAL.b_cdate);
        query.AddColumn(N25175_Bespeak_DAL.b_note);
        query.AddColumn(N25175_User_DAL.u_name);
        query.AddColumn(N25175_User_DAL.u_user);
        query.AddColumn(N25175_Instrument_DAL.i_name);
        BuildQuery(query);
        //构造排序
        query.AddOrder(N25175_Bespeak_DAL.b_index, true);
        query.AddOrder(N25175_Bespeak_DAL.b_cdate);
        query.AddOrder(N25175_Bespeak_DAL.b_id);

        // recordCount returns the total number of matching rows, which markPageNav uses along with
        // page and pageSize.
        System.Data.DataTable dt_bespeak = bll.PageingQuery(page, pageSize, query, out recordCount);
        rpt_type.DataSource = dt_bespeak;
        rpt_type.DataBind();
        StaticOper.markPageNav(this.Page, LitPageNav, recordCount, page, pageSize);
        #endregion

    }
    #region 删除

    private void DeleteNew()
    {
        JsonObject ret = new JsonObject();
        string id = Request["deleteid"];
        N25175_Bespeak_BLL dao = new N25175_Bespeak_BLL();
        dao.Delete(new string[] { id });
        // The reply is always {"state":1} once Delete returns.
        ret.Accumulate("state", 1);
        Response.Write(ret);
        Response.End();
    }

    private void DeleteSelect()
    {
        JsonObject ret = new JsonObject();
        string id = Request["deleteselect"];
        // The ids arrive comma-separated. new Guid throws for any entry that is not a GUID, and
        // because that loop runs before Delete, one bad id stops the whole batch.
        string[] ids = id.Split(',');

        N25175_Bespeak_BLL dao = new N25175_Bespeak_BLL();
        for (int i = 0; i < ids.Length; i++)
        {

            dao.GetModel(new Guid(ids[i]));
        }
        dao.Delete(ids);
        ret.Accumulate("state", 1);
        Response.Write(ret);
        Response.End();
    }


    #endregion
    #region 查询

    public void BuildQuery(MyQuery query)
    {
        // Each filter is added only when its value is non-empty after trimming. Names match by
        // containment. A booking matches the dates only if it starts at or after b_start and ends
        // at or before b_end. DateTime.Parse throws on text that is not a date.
        if (this.Request["u_name"] != null && this.Request["u_name"].ToString().Trim() != string.Empty)
        {
            query.AddParam(N25175_User_DAL.u_nameParam(Request["u_name"].ToString().Trim()), OperType.Contains);
        }

        if (this.Request["i_name"] != null && this.Request["i_name"].ToString().Trim() != string.Empty)
        {
            query.AddParam(N25175_Instrument_DAL.i_nameParam(Request["i_name"].ToString().Trim()), OperType.Contains);
        }

        if (this.Request["b_start"] != null && this.Request["b_start"].ToString().Trim() != string.Empty)
        {
            query.AddParam(new N25175_Bespeak_BLL().GetParam(N25175_Bespeak_DAL.b_start, DateTime.Parse(Request["b_start"].ToString().Trim())), OperType.GreaterThanAndEquals);
        }

        if (this.Request["b_end"] != null && this.Request["b_end"].ToString().Trim() != string.Empty)
        {
            query.AddParam(new N25175_Bespeak_BLL().GetParam(N25175_Bespeak_DAL.b_end, DateTime.Parse(Request["b_end"].ToString().Trim())), OperType.LessThanAndEquals);
        }
    }
    #endregion
}
