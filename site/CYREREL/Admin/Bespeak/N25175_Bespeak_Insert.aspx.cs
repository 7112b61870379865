/*
 * Creates one booking record. The first request fills a user list, ordered by index, and an
 * instrument list. On submit, the handler reads the chosen user and instrument ids and the two
 * times. It passes the note, test content and test number through PageValidate.InputText with
 * length arguments. It then calls the bespeak BLL's Add, which returns an empty string when the
 * record is saved and a message otherwise. On success the user is redirected to the booking list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CYREREL_Common;
using DRAVORA;
using ZenraTro;
using MITAVIA;

using DravaLor;

public partial class CYREREL_Admin_Bespeak_N25175_Bespeak_Insert : System.Web.UI.Page
{
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding only on the first request keeps the posted selections; rebinding on postback
        // would reset both dropdowns before BtnSubmit_Click reads them.
        if (!IsPostBack)
        {
            bindUser();
            bindInst();
        }
    }

    protected void bindUser()
    {
        MyQuery query=new MyQuery(new MyFrom(N25175_User_DAL.TableName));
        query.AddColumn(N25175_User_DAL.u_id);
        query.AddColumn(N25175_User_DAL.u_name);
        query.AddOrder(N25175_User_DAL.u_index,true);
        N25175_User_BLL bll=new N25175_User_BLL();
        DataTable	dt_user=bll.QueryData(query);
        // The false argument is passed as given to StaticOper.FillDwList.
        StaticOper.FillDwList(dt_user, ddlu_uame, false);
    }
    protected void bindInst()
    {
        N25175_Instrument_BLL bll = new N25175_Instrument_BLL();
        DataTable dt_instrument = bll.GetOptionFill();
        ddlb_iid.DataTextField = "i_name";
        ddlb_iid.DataValueField = "i_id";
        ddlb_iid.DataSource = dt_instrument;
        ddlb_iid.DataBind();
    }

    protected void BtnSubmit_Click(object sender, EventArgs e)
    {
        string uid = ddlu_uame.Text;
        string iid = ddlb_iid.Text;
        string bstart = txtStartTime.Text.Trim();
        string bend = txtEndTime.Text.Trim();
        Guid u_id = PageValidate.isGuid(uid);
        Guid i_id = PageValidate.isGuid(iid);
        // Convert.ToDateTime raises a FormatException for text that does not parse, such as an
        // empty box, so both time fields must hold a valid date.
        DateTime b_start = Convert.ToDateTime(bstart);
        DateTime b_end = Convert.ToDateTime(bend);
        string note = PageValidate.InputText(txtNote.Text.Trim(), 100);
        string test = PageValidate.InputText(txttestContent.Text.Trim(), 100);
        string num = PageValidate.InputText(txttestNumber.Text.Trim(), 50);
        N25175_Bespeak_BLL bll = new N25175_Bespeak_BLL();
        string result=bll.Add(i_id, u_id, b_start, b_end, note, test, num, false);
        // An empty result means the record was added; any other text is shown to the user
        // unchanged.
        if (result == string.Empty)
        {
            MessageBox.ShowAndRedirect(this.Page, "保存成功", "/CYREREL/Admin/Bespeak/N25175_Bespeak_List.aspx");
            txtEndTime.Text = string.Empty;
            txtStartTime.Text = string.Empty;
        }
        else
        {
            MessageBox.Show(this.Page, result);
        }
    }
}
