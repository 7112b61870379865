/*
 * Loads one user record into an edit form and writes the changed fields back. On the first GET,
 * Page_Load reads the id query value, keeps it in ViewState under "key" and fills the text boxes
 * and login checkbox from that record. On postback, submit_click reloads the same record by the
 * kept key, overwrites its fields from the form, sets the update date and saves it. It then either
 * redirects to the user list or shows an error message.
 */
using System;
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
using System.Data.SqlClient;

/// <summary>
///页面功能描述：添加编辑页面
/// </summary>

public class CYREREL_Admin_User_User_Edit : System.Web.UI.Page
{
    protected CYREREL_Admin_config_Header Header;
    protected TextBox txtname;
    protected RequiredFieldValidator rfvname;
    protected TextBox txtuser;
    protected RequiredFieldValidator rfvu_user;
    protected RegularExpressionValidator revct_user;
    protected TextBox txtpass;
    protected TextBox txtpass2;
    protected CompareValidator CompareValidator1;
    protected CheckBox cklogin;
    protected TextBox txtemail;
    protected RequiredFieldValidator RequiredFieldValidator5;
    protected TextBox txtnote;
    protected RequiredFieldValidator RequiredFieldValidator6;
    protected Button BtnSubmit;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
             if(Request["id"] !=null)
                {
                    // The key is kept in ViewState because submit_click runs later, on a postback.
                    // submit_click depends on this key, so saving needs the page to have been
                    // opened with an id.
                    ViewState["key"] = Request["id"].ToString();
                    N25175_User_BLL bll = new N25175_User_BLL();
                    N25175_User_Model entity = bll.GetModel(new Guid(ViewState["key"].ToString()));
                     			// Each null string field is shown as an empty box rather than
                     			// passed to the text box as null.
                     			txtname.Text = entity.u_name!= null ?  entity.u_name.ToString() : string.Empty;
			txtuser.Text = entity.u_user!= null ?  entity.u_user.ToString() : string.Empty;
			cklogin.Checked = entity.u_islogin;
			txtnote.Text = entity.u_note!= null ?  entity.u_note.ToString() : string.Empty;
			txtemail.Text = entity.u_email!= null ?  entity.u_email.ToString() : string.Empty;
	
                }
        }
    }




    protected void submit_click(object sender, EventArgs e)
    {

     			String _u_name= txtname.Text ;
			String _u_user= txtuser.Text ;
			string _u_pass = txtpass.Text ;
			Boolean _u_islogin= cklogin.Checked ;
			String _u_note= txtnote.Text ;
			String _u_email= txtemail.Text ;
			
		
            // Formatting to yyyy-MM-dd and parsing back at u_udate drops the time of day, so a
            // save at 15:30 records midnight of that same day.
            string strtimedtime = DateTime.Now.ToString("yyyy-MM-dd");
			N25175_User_BLL bll= new N25175_User_BLL();
			N25175_User_Model entity= bll.GetModel(new Guid(ViewState["key"].ToString ()));
			
			entity.u_name =_u_name;
			entity.u_user =_u_user;
			// A blank password box keeps the stored password. Only a typed one replaces it, and it
			// is encrypted with the shared key first.
			if(_u_pass!=string.Empty )
			{
				 entity.u_pass = EncryptString.Encrypt(_u_pass, EncryptString.passKey); ;
			}
			entity.u_islogin =_u_islogin;
			entity.u_note =_u_note;
			entity.u_udate =Convert.ToDateTime(strtimedtime);
			entity.u_email =_u_email;
			
			
			
                // A false result from Update keeps the user on the form with an error message, and
                // the typed values stay in the boxes.
                if (bll.Update(entity))
                {
                    MessageBox.ShowAndRedirect(this, "保存成功", "/CYREREL/Admin/User/User_List.aspx");
                }
                else
                {
                    MessageBox.Show(this, "错误！保存失败");
                }
    }





	

}
