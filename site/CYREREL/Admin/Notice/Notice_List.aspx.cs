/*
 * Lists notices fifteen per page and also serves two delete requests. Page_Load first checks the
 * deleteid and deleteselect query values. Each delete handler removes records, writes a small JSON
 * reply and ends the response, so the listing runs only when neither value is present. InitPage
 * builds a query over five notice columns and lets BuildQuery add an optional title filter. It
 * then runs a paged query that also reports the total count, binds the rows to the repeater and
 * renders the page links.
 */
using DRAVORA;
using CYREREL_Common;
using MITAVIA;
using DravaLor;
using ZenraTro;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Jayrock.Json;

public class CYREREL_Admin_Notice_Notice_List : System.Web.UI.Page
{
    protected CYREREL_Admin_config_Header Header;
    protected Repeater rpt_type;
    protected Literal LitPageNav;

    #region 常用对象

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }

    }
    protected HttpApplication ApplicationInstance
    {
        get { return Context.ApplicationInstance; }
    }

    #endregion

    #region Page 事件

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request["deleteid"] != null)
        {
            // Response.End inside DeleteNew stops the request, so if both delete values are sent
            // only the single delete runs.
            DeleteNew();
        }
        if (Request["deleteselect"] != null)
        {
            DeleteSelect();
        }

        InitPage();
    }

    #endregion

    #region 事件

    private void InitPage()
    {

        #region 页码

        int pageIndex = 1;

        if (Request["page"] != null)
        {
            // A non-numeric page value stays on page 1.
            if (!int.TryParse(Request["page"].ToString(), out pageIndex)) pageIndex = 1;
        }

        int pageSize = 15;
        int recordCount = 0;

        #endregion

        // 取出所有符合条件的数据
        DRAVORA.N25175_Notice_BLL _bll = new DRAVORA.N25175_Notice_BLL();

        MyFrom from = new MyFrom(N25175_Notice_DAL.TableName);
        MyQuery query = new MyQuery(from);

        #region 取特定字段

        query.AddColumn(N25175_Notice_DAL.n_id);
        query.AddColumn(N25175_Notice_DAL.n_title);
        query.AddColumn(N25175_Notice_DAL.n_sort);
        query.AddColumn(N25175_Notice_DAL.n_cdate);
        query.AddColumn(N25175_Notice_DAL.n_udate);
    

        #endregion

        #region 配置查询条件

        BuildQuery(query);

        // Rows are ordered by n_index first, then by sort value, then by creation time.
        query.AddOrder(N25175_Notice_DAL.n_index, true);
        query.AddOrder(N25175_Notice_DAL.n_sort);
        query.AddOrder(N25175_Notice_DAL.n_cdate);

        #endregion

        // recordCount comes back through out as the total match count, which the pager needs to
        // work out the page count.
        DataTable dt = _bll.PageingQuery(pageIndex, pageSize, query, out recordCount);
       

        rpt_type.DataSource = dt;
        rpt_type.DataBind();

        StaticOper.markPageNav(this, LitPageNav, recordCount, pageIndex, pageSize, 2, 2);
    }

    private void DeleteNew()
    {

        JsonObject jsonObject = new JsonObject();
        string Key = Request["deleteid"];
        
        DRAVORA.N25175_Notice_BLL _bll = new DRAVORA.N25175_Notice_BLL();
        // The single id goes to Delete as a one-item array without GUID parsing, and the reply
        // carries state 1 whenever Delete returns without throwing.
        _bll.Delete(new string[] { Key });
        jsonObject.Accumulate("state", 1);
        Response.Write(jsonObject);
        Response.End();
    }

    private void DeleteSelect()
    {
        JsonObject jsonObject = new JsonObject();
        string Key = Request["deleteselect"];


        // For example, "a,b" gives two ids, while an empty value gives one empty item.
        string[] items = Key.Split(',');

        DRAVORA.N25175_Notice_BLL _bll = new DRAVORA.N25175_Notice_BLL();
        for (int i = 0; i < items.Length; i++)
        {
            // new Guid throws on any malformed item, so one bad id in the list stops the request
            // before Delete runs and nothing is removed.
            _bll.GetModel(new Guid(items[i]));

        }
        _bll.Delete(items);
        jsonObject.Accumulate("state", 1);
        Response.Write(jsonObject);
        Response.End();

    }
    #endregion

    #region 方法

    public void BuildQuery(MyQuery query)
    {
        
        // Only a non-blank title adds a condition, and the trimmed text is matched with
        // OperType.Contains.
        if (Request["n_title"] != null && Request["n_title"].ToString().Trim() != string.Empty)
        {
            query.AddParam(
                N25175_Notice_DAL.n_titleParam(
                    Request["n_title"].ToString().Trim()), OperType.Contains
                    );
        }
    }
    #endregion
}
