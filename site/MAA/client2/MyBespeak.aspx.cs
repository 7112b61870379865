/*
 * Lists the logged-in user's bookings page by page and also serves delete requests. When the query
 * has "deleteid", Page_Load calls DeleteNew, which writes a JSON object and ends the response, so
 * InitPage is not reached on that request. InitPage joins bookings to users and instruments,
 * filters on the current user and binds one page to the repeater, with navigation built from the
 * total count. IsOwnBespeak allows a delete only when a row matches both the booking id and the
 * current user.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DRAVORA;
using MITAVIA;
using DravaLor;
using Jayrock.Json;
using CYREREL_Common;
/// <summary>
///我的预约
/// </summary>
public partial class MAA_Web_MyBespeak : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        N25175_User_BLL.NotLoginBack();
        // Response.End inside DeleteNew stops the request, so InitPage below runs only for normal
        // page loads.
        if (Request["deleteid"] != null)
        {
            DeleteNew();
        }
        InitPage();
    }

    /// <summary>
    /// 初始化页面 
    /// </summary>
    private void InitPage()
    {
        //请求列表
        int pageIndex = 1;
        if (Request["page"] != null)
        {
            // A value that is not an integer falls back to page 1; other integers are passed on
            // unchanged.
            if (!int.TryParse(Request["page"].ToString(), out pageIndex)) pageIndex = 1;
        }
        int pageSize = 10;                      //每页记录数
        int recodeCount = 0;                    //总记录数
        N25175_Bespeak_BLL bll = new N25175_Bespeak_BLL();

        //表连接
        MyFrom myFrom = new MyFrom(N25175_Bespeak_DAL.TableName);
        // Joins bookings to users through b_uid = u_id and to instruments through b_iid = i_id, so
        // user and instrument names can be selected.
        myFrom.FastOutJoin(N25175_Bespeak_DAL.TableName, N25175_User_DAL.TableName, N25175_Bespeak_DAL.b_uid, N25175_User_DAL.u_id);
        myFrom.FastOutJoin(N25175_Bespeak_DAL.TableName, N25175_Instrument_DAL.TableName, N25175_Bespeak_DAL.b_iid, N25175_Instrument_DAL.i_id);

        MyQuery query = new MyQuery(myFrom);

        query.AddColumn(N25175_Bespeak_DAL.b_id);
        query.AddColumn(N25175_Bespeak_DAL.b_start);
        query.AddColumn(N25175_Bespeak_DAL.b_end);
        query.AddColumn(N25175_Bespeak_DAL.b_cdate);

        query.AddColumn(N25175_User_DAL.u_name);
        query.AddColumn(N25175_User_DAL.u_user);
        query.AddColumn(N25175_Instrument_DAL.i_name);

        // Restricts rows to bookings whose b_uid is the logged-in user's id.
        query.AddParam(bll.GetParam(N25175_Bespeak_DAL.b_uid,new Guid(N25175_User_BLL.GetLoginKey())), OperType.Equals);

        query.AddOrder(N25175_Bespeak_DAL.b_index, true);
        query.AddOrder(N25175_Bespeak_DAL.b_cdate);
        // b_id comes last to give every row a unique position, so that rows do not shift between
        // pages when b_index and b_cdate are equal.
        query.AddOrder(N25175_Bespeak_DAL.b_id);

        DataTable dt = bll.PageingQuery(pageIndex, pageSize, query, out recodeCount);
        this.rpt_type.DataSource = dt;
        this.rpt_type.DataBind();

        //创建页码
        CYREREL_Common.StaticOper.markPageNav(this, LitPageNav, recodeCount, pageIndex, pageSize, 2, 2);

    }

    /// <summary>
    /// 删除预约
    /// </summary>
    private void DeleteNew()
    {
        JsonObject obj = new JsonObject();
        // The raw id is not parsed here; IsOwnBespeak does that.
        string id=Request["deleteid"];
        N25175_Bespeak_BLL bll = new N25175_Bespeak_BLL();
        if (IsOwnBespeak(bll, id))
        {
            // Deletes only after ownership is confirmed.
            bll.Delete(new string[] { id });
            obj.Accumulate("state",1);
        }
        else
        {
            obj.Accumulate("state", 0);
        }
        // Writes the object as JSON, e.g. {"state":1} after a delete or {"state":0} when the id is
        // invalid or belongs to someone else.
        Response.Write(obj);
        Response.End();
    }

    /// <summary>
    /// 判断预约是否属于当前登录用户
    /// </summary>
    private bool IsOwnBespeak(N25175_Bespeak_BLL bll, string id)
    {
        Guid bid;
        // A malformed id returns false without querying the database.
        if (!Guid.TryParse(id, out bid))
        {
            return false;
        }
        MyQuery query = new MyQuery(new MyFrom(N25175_Bespeak_DAL.TableName));
        query.AddColumn(N25175_Bespeak_DAL.b_id);
        query.AddParam(bll.GetParam(N25175_Bespeak_DAL.b_id, bid), OperType.Equals);
        query.AddParam(bll.GetParam(N25175_Bespeak_DAL.b_uid, new Guid(N25175_User_BLL.GetLoginKey())), OperType.Equals);
        query.AddOrder(N25175_Bespeak_DAL.b_id);
        int count = 0;
        // A page size of 1 is enough because only existence matters. count receives the total
        // number of matches, e.g. 1 for an owned booking and 0 otherwise.
        DataTable dt = bll.PageingQuery(1, 1, query, out count);
        return count > 0 && dt != null && dt.Rows.Count > 0;
    }
}
