/*
 * Shows a booking form for the instrument named by the "id" query value and submits new bookings
 * for the logged-in user. Page_Load first calls N25175_User_BLL.NotLoginBack. On the first GET it
 * stores the instrument id in ViewState, fills the labels from the instrument model and binds the
 * bookings that have not yet expired. Button1_Click later reads that same ViewState id, checks the
 * entered fields and times, and passes them to N25175_Bespeak_BLL.Add. Add returns an empty string
 * on success and a message otherwise.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MITAVIA;
using ZenraTro;
using CYREREL_Common;
using DRAVORA;
public partial class MAA_Web_Bsepeak : System.Web.UI.Page
{
    /// <summary>
    /// 页面加载完成
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        N25175_User_BLL.NotLoginBack();
        //初始化页面
        Guid id;
        // Only a first request with a parseable Guid fills the page. The id is kept in ViewState
        // so that bindBespeakData and Button1_Click can read it on later postbacks, when the query
        // string is not consulted.
        if (!IsPostBack && Request["id"] != null && Guid.TryParse(Request["id"].ToString(), out id))
        {
            this.ViewState["id"] = id.ToString();
            N25175_Instrument_BLL bll = new N25175_Instrument_BLL();
            N25175_Instrument_Model model = bll.GetModel(id);
            int days = model.i_staedate;
            // i_staedate is the number of days ahead a booking may be made, and 0 means same-day
            // only.
            if (days == 0)
                this.labDay.Text = "只允许当天预约";
            else
            {
                // The last bookable date comes from the server clock: with days = 3, it shows
                // today's date plus three days in yyyy年MM月dd日 form.
                this.labDay.Text = string.Format("允许提前{0}天预约，可提前预约到{1}，每个用户每天最多预约 6 小时 ", days,DateTime.Now.AddDays(days).ToString("yyyy年MM月dd日"));
                
            }
            this.labBespeak.Text = string.Format("{0} ",model.i_name);
            bindBespeakData();
        }
    }

    /// <summary>
    /// 绑定已被预约的数据
    /// </summary>
    void bindBespeakData()
    {
        N25175_Bespeak_BLL bll = new N25175_Bespeak_BLL();
        // The id was stored as a string, so it is turned back into a Guid here.
        DataTable table = bll.GetNotOverdueBespeak(new Guid(this.ViewState["id"].ToString()));
        this.BespeakDataList.DataSource = table;
        this.BespeakDataList.DataBind();
    }
    /// <summary>
    /// 点击提交按钮 填写预约请求
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button1_Click(object sender, EventArgs e)
    {
        string startdate = txtStart.Text.Trim();
        string enddate = txtEnd.Text.Trim();
        string bespeak = PageValidate.InputText(txtNote.Text.Trim(), 100);
        // The raw, untrimmed length is checked, so surrounding spaces count toward the 100 limit.
        // Longer text is refused with the current count instead of being cut.
        if (txttestContent.Text.Length > 100)
        {
            MessageBox.Show(this, string.Format("测试内容最多100个字符当前{0}字符！", txttestContent.Text.Length));
            return;
        }
        string testcontent = PageValidate.InputText(txttestContent.Text.Trim(), 100);
        string testnumber = PageValidate.InputText(txttestNumber.Text.Trim(), 50);
        
        // Both values are overwritten by the TryParse calls below.
        DateTime start = DateTime.MinValue;
        DateTime end = DateTime.MinValue;
        //开始时间
        if (!DateTime.TryParse(startdate, out start))
        {
            MessageBox.Show(this, "无效的起始日期！");
            return;
        }
        //结束时间
        if (!DateTime.TryParse(enddate, out end))
        {
            MessageBox.Show(this, "无效的终止日期！");
            return;
        }
        // Only a start later than the end is refused here; an equal start and end pass on to Add.
        if (start.CompareTo(end) > 0)
        {
            MessageBox.Show(this, "错误：起始日期不能大于终止日期！");
            return;
        }
        Guid iid = new Guid(ViewState["id"].ToString());
        //用户编号
        Guid uid =new Guid(N25175_User_BLL.GetLoginKey());
        N25175_Bespeak_BLL bll = new N25175_Bespeak_BLL();
        string result = bll.Add(iid, uid, start, end, bespeak, testcontent, testnumber,true);
        // An empty result string from Add means the booking was accepted; any other text is the
        // reason it was refused.
        if (result == string.Empty)//请求成功
        {
            // Passing true ends the response after the redirect, so nothing after this line runs.
            Response.Redirect("MyBespeak.aspx",true);
        }
        else
        {
            MessageBox.Show(this, result);
        }
    }
}
