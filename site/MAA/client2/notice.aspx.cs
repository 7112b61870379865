/*
 * Lists notices ten per page, after the NotLoginBack call. It selects id, title, sort and creation
 * date, ordered by n_index, then n_sort, then n_cdate. The page number comes from the "page" query
 * value and defaults to 1 when that value is absent or not an integer. The list is rebuilt on
 * every request, postbacks included.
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

/// <summary>
///公告列表
/// </summary>
public partial class MAA_Web_notice : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        N25175_User_BLL.NotLoginBack();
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
            if (!int.TryParse(Request["page"].ToString(), out pageIndex)) pageIndex = 1;
        }
        int pageSize = 10;                      //每页记录数
        int recodeCount = 0;                    //总记录数
        N25175_Notice_BLL bll = new N25175_Notice_BLL();

        MyFrom myFrom = new MyFrom(N25175_Notice_DAL.TableName);
        MyQuery query = new MyQuery(myFrom);

        query.AddColumn(N25175_Notice_DAL.n_id);
        query.AddColumn(N25175_Notice_DAL.n_title);
        query.AddColumn(N25175_Notice_DAL.n_sort);
        query.AddColumn(N25175_Notice_DAL.n_cdate);
        
        query.AddOrder(N25175_Notice_DAL.n_index, true);
        query.AddOrder(N25175_Notice_DAL.n_sort);
        query.AddOrder(N25175_Notice_DAL.n_cdate);

        // recodeCount receives the total number of notices, which markPageNav uses with pageSize
        // to size the page navigation.
        DataTable dt = bll.PageingQuery(pageIndex, pageSize, query, out recodeCount);
        this.rpt_type.DataSource = dt;
        this.rpt_type.DataBind();

        //创建页码
        CYREREL_Common.StaticOper.markPageNav(this, LitPageNav, recodeCount, pageIndex, pageSize, 2, 2);

    }
}
