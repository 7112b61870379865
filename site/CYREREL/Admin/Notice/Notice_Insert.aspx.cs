/*
 * Creates a new notice from the submitted title, content and sort fields. submit_click builds a
 * fresh model with a newly generated GUID id, stamps both the creation and update times, and hands
 * it to Add. The boolean result chooses between the success message with the list page address and
 * the failure message.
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

public class CYREREL_Admin_Notice_Notice_Insert : System.Web.UI.Page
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


    }

    #endregion

    #region 事件

    protected void submit_click(object sender, EventArgs e)
    {
        string title = txttitle.Text;
        string content = txt_content.Text;
        // Blank or non-numeric sort text makes Convert.ToInt32 throw a FormatException before
        // anything is added.
        int sort = Convert.ToInt32(txtsort.Text.Trim());
        DateTime cdate = System.DateTime.Now;
        // Each time comes from its own DateTime.Now call, so the two may differ by a few ticks.
        DateTime udate = System.DateTime.Now;
        

        ZenraTro.N25175_Notice_Model _model = new ZenraTro.N25175_Notice_Model();
        DRAVORA.N25175_Notice_BLL _bll = new DRAVORA.N25175_Notice_BLL();

        // Guid.NewGuid gives each submit its own key.
        _model.n_id = Guid.NewGuid();
        _model.n_title = title;
        _model.n_content = content;
        _model.n_sort = sort;
        _model.n_cdate = cdate;
        _model.n_udate = udate;
      

        if (_bll.Add(_model))
            MessageBox.ShowAndRedirect(this, "保存成功", "/CYREREL/Admin/Notice/Notice_List.aspx");
        else
            MessageBox.Show(this, "错误！保存失败");
    }

    #endregion

    #region 方法

    #endregion 
}
