/*
 * Loads one instrument record by the GUID in the id query value and fills the edit form with its
 * name, in-use flag, sort value and advance-booking days. On submit it writes the edited values
 * back. The id is kept in ViewState on first load, so the postback can reload the same record
 * before saving. The save then redirects to the instrument list on success, or shows an error if
 * the update fails.
 */
using System;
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

public class CYREREL_Admin_Instrument_Instrument_Edit : System.Web.UI.Page, IRequiresSessionState
{
    protected CYREREL_Admin_config_Header Header;
    protected TextBox txtname;
    protected RequiredFieldValidator rfvname;
    protected CheckBox ckuse;
    protected TextBox txtsort;
    protected RequiredFieldValidator RequiredFieldValidator5;
    protected TextBox txtday;
    protected RequiredFieldValidator RequiredFieldValidator6;
    protected Button BtnSubmit;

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

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the first request fills the controls, so on postback the user's edits are not
        // overwritten by stored values.
        if (!IsPostBack)
        {
            if (Request["id"] != null)
            {
                this.ViewState["key"] = Request["id"].ToString();

                N25175_Instrument_BLL n25175bll = new N25175_Instrument_BLL();
                ZenraTro.N25175_Instrument_Model model = n25175bll.GetModel(new Guid(this.ViewState["key"].ToString()));

                // A null name becomes an empty text box instead of failing on ToString.
                this.txtname.Text = model.i_name != null ? model.i_name.ToString() : string.Empty;
                this.ckuse.Checked = model.i_use;
                this.txtsort.Text = model.i_sort.ToString();
                this.txtday.Text = model.i_staedate.ToString();
            }
        }
    }
    protected void submit_click(object sender, EventArgs e)
    {
        string name = this.txtname.Text;
        bool use = this.ckuse.Checked;
        string sort = this.txtsort.Text;
        string udate = System.DateTime.Now.ToString("yyyy-MM-dd");
        string staedate = this.txtday.Text;
        int i_sort, i_staedate;
        // Both values must parse as whole numbers: "3" passes, but "3.5" or an empty box stops the
        // save with a message.
        if (!int.TryParse(sort, out i_sort) || !int.TryParse(staedate, out i_staedate))
        {
            CYREREL_Common.MessageBox.Show(this, "排序和可提前预约天数须为整数！");
            return;
        }

        N25175_Instrument_BLL n25175_bll = new N25175_Instrument_BLL();
        // Relies on the key that the first load stored in ViewState. Re-reading the record means
        // fields not on the form carry their stored values into Update.
        ZenraTro.N25175_Instrument_Model model = n25175_bll.GetModel(new Guid(this.ViewState["key"].ToString()));
        model.i_name = name;
        model.i_use = use;
        model.i_sort = i_sort;
        // The round trip through a yyyy-MM-dd string keeps only the date, so the time part is
        // midnight.
        model.i_udate = Convert.ToDateTime(udate);
        model.i_staedate = i_staedate;
        if (n25175_bll.Update(model))
        {
            CYREREL_Common.MessageBox.ShowAndRedirect(this, "保存成功", "/CYREREL/Admin/Instrument/Instrument_List.aspx");
        }
        else
        {
            CYREREL_Common.MessageBox.Show(this, "错误！保存失败");
        }
    }
}
