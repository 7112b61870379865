/*
 * Lists users in pages of 15 and also serves actions that reply with JSON or with nothing.
 * Page_Load first checks for a single delete, a multiple delete or a login-flag change; each
 * writes its reply and ends the response, so the table is rendered only when none of them applies.
 * InitPage builds a query over the user table and adds optional name and user filters through
 * BuildQuery. It then orders the rows and binds one page to the repeater, with a page bar below. A
 * delete is refused with state 2 while bespeak data still refers to the user; state 1 marks
 * success.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DRAVORA;
using ZenraTro;
using CYREREL_Common;
using Jayrock.Json;
using DravaLor;
using System.Data.SqlClient;
using MITAVIA;

public class CYREREL_Admin_User_User_List : System.Web.UI.Page
{
    protected CYREREL_Admin_config_Header Header;
    protected Repeater rpt_type;
    protected Literal LitPageNav;


	/// <summary>
	/// 页面初始化
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	protected void Page_Load(object sender, EventArgs e)
	{
		//如果存在删除id，删除栏目
		if (Request["deleteid"] != null)
		{
			DeleteNew();
		}
		//如果存在删除id，删除栏目
		if (Request["deleteselect"] != null)
		{
			DeleteSelect();
		}

      
		//判断请求id是否为空
		if (Request["checkid"] != null)
		{
			ChangeTop();
		}

		InitPage();
	}
	/// <summary>
	/// 初始化页面参数
	/// </summary>
	private void InitPage()
	{
		//当前页的默认值
		int page = 1;
		//判断当前页参数是否为空
		if (Request["page"] != null)
		{
			//赋值当前页
			if (!int.TryParse(Request["page"].ToString(), out page)) page = 1;
		}
		//页大小
		int pageSize =15;
		// PageingQuery fills this with the total number of matching rows, which the page bar needs
		// to work out how many pages there are.
		int recordCount = 0;
		//定义查询类
		N25175_User_BLL bll= new N25175_User_BLL() ;
		//定义从表
		MyFrom from = new MyFrom(N25175_User_DAL.TableName);
		//创建查询表达式
		MyQuery query = new MyQuery(from);
		//增加列
		query.AddColumn(N25175_User_DAL.u_id);
		query.AddColumn(N25175_User_DAL.u_name);
		query.AddColumn(N25175_User_DAL.u_user);
		query.AddColumn(N25175_User_DAL.u_pass);
		query.AddColumn(N25175_User_DAL.u_islogin);
		query.AddColumn(N25175_User_DAL.u_note);
		query.AddColumn(N25175_User_DAL.u_cdate);
		query.AddColumn(N25175_User_DAL.u_udate);
		query.AddColumn(N25175_User_DAL.u_email);


		//回调搜索方法
       BuildQuery(query);

		//根据排序列添加表达式 True为倒叙列
		query.AddOrder(N25175_User_DAL.u_index, true);
		// u_cdate and then u_id break ties in u_index, so rows with equal index keep a fixed order
		// from one page to the next.
		query.AddOrder(N25175_User_DAL.u_cdate);
		query.AddOrder(N25175_User_DAL.u_id);

		//查询分页数据
		DataTable dt = bll.PageingQuery(page, pageSize,query,out recordCount);
		//绑定数据源
		rpt_type.DataSource = dt;
		//绑定
		rpt_type.DataBind();
		//分页方法
		StaticOper.markPageNav(this, LitPageNav, recordCount, page, pageSize, 2, 2);
		
	}




	/// <summary>
	/// 删除
	/// </summary>
	private void DeleteNew()
	{
        var jsonObj = new JsonObject();
		//获取id
		string deleteid = Request["deleteid"];
		//创建Bll
		N25175_User_BLL Bll = new N25175_User_BLL();
        DRAVORA.N25175_Bespeak_BLL bespeakbll = new DRAVORA.N25175_Bespeak_BLL();
        // A user referenced by any b_uid in the bespeak data is not deleted; the reply is state 2
        // with a message.
        if (bespeakbll.isExist("b_uid", new Guid(deleteid))==true)
        {
            jsonObj.Accumulate("state", 2);
            jsonObj.Accumulate("message", "预约信息中存在关联用户，无法删除");
            Response.Write(jsonObj);
            Response.End();
            return;
        }

        Bll.Delete(new string[] { deleteid });
        jsonObj.Accumulate("state", 1);
        Response.Write(jsonObj);
        Response.End();
	}




	/// <summary>
	/// 选择删除
	/// </summary>
	private void DeleteSelect()
	{
        var jsonObj = new JsonObject();
		//获取传到页面的参数字符串
		string deletestr = Request["deleteselect"];
		//根据分隔符进行分割成string数组
		string[] strlist = deletestr.Split(',');
		//创建Bll
		N25175_User_BLL Bll = new N25175_User_BLL();

        DRAVORA.N25175_Bespeak_BLL bespeakbll = new DRAVORA.N25175_Bespeak_BLL();

        for (int i = 0; i < strlist.Length; i++)
        {

            Bll.GetModel(new Guid (strlist[i]));
            // Response.End stops the request at the first referenced id, so nothing in the list is
            // deleted when any id is blocked. For "a,b" with only b referenced, a is kept too.
            if (bespeakbll.isExist("b_uid", new Guid(strlist[i])) == true)
             {
                jsonObj.Accumulate("state", 2);
                jsonObj.Accumulate("message", "预约信息中存在关联用户，无法删除");
                Response.Write(jsonObj);
                Response.End();
            }
        }
  

        Bll.Delete(strlist);

        jsonObj.Accumulate("state", 1);
        //拼接返回成功字符串
        Response.Write(jsonObj);
        Response.End();
	}




	#region 搜索条件
	/// <summary>
	/// 搜索调用的方法
	/// </summary>
	/// <param name="query"></param>
	public void BuildQuery(MyQuery query)
	{
		//如果name搜索条件不为空
		if (Request["u_name"] != null && Request["u_name"].ToString().Trim() != string.Empty)
		{
			//增加key模糊搜索条件
			query.AddParam(N25175_User_DAL.u_nameParam(Request["u_name"].ToString().Trim()), OperType.Contains);
		}
 		//如果name搜索条件不为空
		if (Request["u_user"] != null && Request["u_user"].ToString().Trim() != string.Empty)
		{
			//增加key模糊搜索条件
			query.AddParam(N25175_User_DAL.u_userParam(Request["u_user"].ToString().Trim()), OperType.Contains);
		}
		return;
	}
	#endregion

	/// <summary>
	/// 改变审核状态
	/// </summary>
	private void ChangeTop()
	{
		string checkid = Request["checkid"].ToString();
		string state = Request["state"].ToString();
        N25175_User_BLL typeBll = new N25175_User_BLL();
        N25175_User_Model Model = typeBll.GetModel(new Guid(checkid));
        // Only the exact lowercase "true" sets the flag; "True", "1" or any other text clears it.
        Model.u_islogin = (state.Equals("true"));//审核状态写入
        typeBll.Update(Model);
        // Nothing is written back, so the caller gets an empty reply whether or not Update
        // succeeded.
        Response.End();
	}
}
