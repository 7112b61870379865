/*
 * Serves the instrument list page and its action requests from the same URL. Page_Load checks
 * query values for single delete, multi-delete and in-use toggling. Each of these handlers ends
 * the response with Response.End, so when one runs the list is not rendered and the caller gets
 * JSON or an empty body. Otherwise InitPage builds a column query, lets BuildQuery add an optional
 * name filter, and binds one 15-row page to the repeater along with page navigation.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DRAVORA;
using CYREREL_Common;
using MITAVIA;
using DravaLor;
using ZenraTro;
using Jayrock.Json;

public class CYREREL_Admin_Instrument_Instrument_List : System.Web.UI.Page, IRequiresSessionState
{
    protected CYREREL_Admin_config_Header Header;
    protected Repeater rpt_type;
    protected Literal LitPageNav;

    #region 预编译控制器
    new protected DefaultProfile Profile
    {
        get
        { return ((DefaultProfile)(HttpContext.Current.Profile)); }
    }
    new protected HttpApplication ApplicationInstance
    {
        get
        { return HttpContext.Current.ApplicationInstance; }
    }
    #endregion


    public string Msg = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request["deleteid"]!=null)
        {//删除
            DeleteNew();
        }
        if (Request["deleteselect"]!=null)
        {//多选删除
            DeleteSelect();
        }
        if (Request["checkid"]!=null)
        {//上下架操作
            ChangeTop();
        }

        InitPage();
    }

    private void InitPage()
    {
        int pageIndex = 1;
        if (Request["page"]!=null)
        {
            // A missing or non-numeric page value falls back to the first page.
            if (!int.TryParse(Request["page"].ToString(), out pageIndex)) pageIndex = 1;
        }
        int size = 15;
        int count = 0;

        N25175_Instrument_BLL n25175bll = new N25175_Instrument_BLL();

        MyFrom from = new MyFrom(N25175_Instrument_DAL.TableName);

        MyQuery query = new MyQuery(from);
        query.AddColumn(N25175_Instrument_DAL.i_id);
        query.AddColumn(N25175_Instrument_DAL.i_name);
        query.AddColumn(N25175_Instrument_DAL.i_sort);
        query.AddColumn(N25175_Instrument_DAL.i_use);
        query.AddColumn(N25175_Instrument_DAL.i_staedate);
        query.AddColumn(N25175_Instrument_DAL.i_cdate);

        BuildQuery(query);
        // Rows are ordered by i_index, then i_cdate, then i_id, so rows tied on the first two
        // still get a fixed order across pages.
        query.AddOrder(N25175_Instrument_DAL.i_index, true);
        query.AddOrder(N25175_Instrument_DAL.i_cdate);
        query.AddOrder(N25175_Instrument_DAL.i_id);
        // count receives the total number of matching rows, which markPageNav needs to work out
        // the number of pages.
        DataTable data = n25175bll.PageingQuery(pageIndex, size, query, out count);



        this.rpt_type.DataSource = data;
        this.rpt_type.DataBind();
        StaticOper.markPageNav(this, this.LitPageNav, count, pageIndex, size, 2, 2);
    }
    #region 删除/多选删除
    private void DeleteNew()
    {//单个删除
        JsonObject jsonObj = new JsonObject();
        string id = Request["deleteid"];

        N25175_Bespeak_BLL bespeak_bll = new N25175_Bespeak_BLL();

        N25175_Instrument_BLL n25175bll = new N25175_Instrument_BLL();

        // An instrument referenced by b_iid in any booking is refused with state 2 and a message;
        // otherwise it is deleted and state 1 is returned.
        if (bespeak_bll.isExist("b_iid", new Guid(id)))
        {
            jsonObj.Accumulate("state", 2);
            jsonObj.Accumulate("message", "预约信息中存在关联仪器，无法删除");
            Response.Write(jsonObj);
            Response.End();
            return;
        }

        n25175bll.Delete(new string[] { id });
        jsonObj.Accumulate("state", 1);
        Response.Write(jsonObj);
        Response.End();
    }

    private void DeleteSelect()
    {//多选删除
        JsonObject jsonObj = new JsonObject();
        string array_id = Request["deleteselect"];
        // Ids arrive comma-separated, so "a,b" gives two entries, and each must be GUID text.
        string[] array_list = array_id.Split(',');

        N25175_Instrument_BLL n25175_bll = new N25175_Instrument_BLL();

        N25175_Bespeak_BLL bespeak_bll = new N25175_Bespeak_BLL();

        for (int i = 0; i < array_list.Length; i++)
        {
            // Response.End stops the request at the first referenced id, so the batch Delete below
            // runs only when none of the ids is referenced.
            if (bespeak_bll.isExist("b_iid", new Guid(array_list[i])))
            {
                jsonObj.Accumulate("message", "预约信息中存在关联仪器，无法删除");
                jsonObj.Accumulate("state", 2);
                Response.Write(jsonObj);
                Response.End();
            }
        }

        n25175_bll.Delete(array_list);
        jsonObj.Accumulate("state", 1);
        Response.Write(jsonObj);
        Response.End();
    }
    #endregion
    public void BuildQuery(MyQuery query)
    {
        if (Request["i_name"] != null && Request["i_name"].ToString().Trim() != string.Empty)
        {
            // A blank or whitespace-only name adds no filter; otherwise only rows whose name
            // contains the trimmed text are kept.
            query.AddParam(N25175_Instrument_DAL.i_nameParam(Request["i_name"].ToString().Trim()),OperType.Contains);
        }
    }

    #region 是否显示
    private void ChangeTop()
    {
        string id = Request["checkid"].ToString();
        string status = Request["state"].ToString();
        // Only the exact text "true" sets the flag; any other value, including "True", clears it.
        bool state = status.Equals("true") ? true : false;
        
        N25175_Instrument_BLL N25175_Instrument_BLL = new N25175_Instrument_BLL();

        ZenraTro.N25175_Instrument_Model N25175_Instrument_Model = N25175_Instrument_BLL.GetModel(new Guid(id));
        N25175_Instrument_Model.i_use = state;
        N25175_Instrument_BLL.Update(N25175_Instrument_Model);
        // No body is written, so the caller gets an empty response.
        Response.End();

    }
    #endregion
}
