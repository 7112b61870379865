/*
 * Edits one stored notice chosen by the id query value. On the first GET, Page_Load keeps the id
 * in ViewState under "key" and fills the title, content and sort boxes from the stored record. On
 * submit, submit_click reads that key back, fetches the record again, overwrites the edited fields
 * and the update time, and saves it through Update.
 */
using DRAVORA;
using CYREREL_Common;
using MITAVIA;
using DravaLor;
using ZenraTro;
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class CYREREL_Admin_Notice_Notice_Edit : System.Web.UI.Page
{
    protected CYREREL_Admin_config_Header Header;
    protected TextBox txttitle;
    protected RequiredFieldValidator rfvname;
    protected TextBox txtsort;
    protected RequiredFieldValidator RequiredFieldValidator5;
    protected TextBox txt_content;
    protected Button BtnSubmit;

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
        if (!IsPostBack)
        {
            if (Request["id"] != null)
            {
                // The id is kept in ViewState so the postback from the submit button still knows
                // which record to save, because submit_click reads this same key.
                this.ViewState["key"] = Request["id"].ToString();
               
                DRAVORA.N25175_Notice_BLL _bll = new DRAVORA.N25175_Notice_BLL();

                // new Guid throws a FormatException if the id is not in GUID format, before any
                // lookup happens.
                ZenraTro.N25175_Notice_Model _model = _bll.GetModel(new Guid(this.ViewState["key"].ToString()));

             
                this.txttitle.Text = _model.n_title != null ? _model.n_title.ToString() : string.Empty;
                this.txt_content.Text = _model.n_content != null ? _model.n_content.ToString() : string.Empty;
                this.txtsort.Text = _model.n_sort.ToString();
                
                
            }
        }
    }

    #endregion

    #region 事件

  

    protected void submit_click(object sender, EventArgs e)
    {
        string title = txttitle.Text;
        string content = txt_content.Text;
        // Convert.ToInt32 throws a FormatException for blank or non-numeric sort text, so nothing
        // is saved in that case.
        int sort = Convert.ToInt32(txtsort.Text.Trim());
        DateTime udate = System.DateTime.Now;
       

        DRAVORA.N25175_Notice_BLL _bll = new DRAVORA.N25175_Notice_BLL();
        // Fetching the stored record again keeps fields not set below, such as the creation time,
        // at their stored values.
        ZenraTro.N25175_Notice_Model _model = _bll.GetModel(new Guid(this.ViewState["key"].ToString()));

        _model.n_title = title;
        _model.n_content = content;
        _model.n_sort = sort;
        _model.n_udate = udate;
       

        if (_bll.Update(_model))
            MessageBox.ShowAndRedirect(this, "保存成功", "/CYREREL/Admin/Notice/Notice_List.aspx");
        else
            MessageBox.Show(this, "错误！保存失败");
    }
    
    #endregion 

    #region 方法

    #endregion 
}
