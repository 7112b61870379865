/*
 * Creates a new user from the insert form. submit_click copies the form values into a fresh model
 * and gives it a new Guid as its id. It stamps both the creation and update dates with today's
 * date and adds the model through the business layer. Success redirects to the user list; failure
 * shows an error and stays on the form.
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

public class CYREREL_Admin_User_User_Insert : System.Web.UI.Page
{
    protected CYREREL_Admin_config_Header Header;
    protected TextBox txtname;
    protected RequiredFieldValidator rfvname;
    protected TextBox txtuser;
    protected RequiredFieldValidator rfvu_user;
    protected RegularExpressionValidator revct_user;
    protected TextBox txtpass;
    protected RequiredFieldValidator RequiredFieldValidator2;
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
    }




    protected void submit_click(object sender, EventArgs e)
    {

     			String _u_name= txtname.Text ;
			String _u_user= txtuser.Text ;
			string _u_pass = txtpass.Text ;
			Boolean _u_islogin= cklogin.Checked ;
			String _u_note= txtnote.Text ;
			String _u_email= txtemail.Text ;
			
		
		        // Both date strings hold only the day, so after parsing, u_cdate and u_udate are
		        // both today at 00:00.
		        DateTime now = DateTime.Now;
            string dtt = now.ToString("yyyy-MM-dd");
            string strtimedtime = DateTime.Now.ToString("yyyy-MM-dd");
			N25175_User_BLL bll= new N25175_User_BLL();
			N25175_User_Model entity= new N25175_User_Model();
			
			// The key is generated here in the page rather than read back after Add.
			entity.u_id = Guid.NewGuid();
			entity.u_name =_u_name;
			entity.u_user =_u_user;
			entity.u_pass = _u_pass;
			entity.u_islogin =_u_islogin;
			entity.u_note =_u_note;
			entity.u_cdate =Convert.ToDateTime(dtt);
			entity.u_udate =Convert.ToDateTime(strtimedtime);
			entity.u_email =_u_email;
			
			
			
                // A false return from Add is the only failure handled here. The form keeps its
                // values so the user can submit again.
                if (bll.Add(entity))
                {
                    MessageBox.ShowAndRedirect(this, "保存成功", "/CYREREL/Admin/User/User_List.aspx");
                }
                else
                {
                    MessageBox.Show(this, "错误！保存失败");
                }
    }





	

}
