/*
 * Handles the password-update form. The button handler passes the two text boxes through
 * PageValidate.InputText and then to N25175_Admin_BLL.UpdateUserOfPass. It moves to
 * RPComplete.aspx if that call returns true, and shows an error message otherwise.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CYREREL_Common;
using DRAVORA;

public partial class CYREREL_register_RPUser : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }

    protected void btnUpdate_Click(object sender, EventArgs e)
    {
        // The length arguments are 50 for the name and 100 for the password.
        string userName = PageValidate.InputText(txtt_user.Text, 50);
        string Pass = PageValidate.InputText(txtt_pass.Text, 100);
        N25175_Admin_BLL bll = new N25175_Admin_BLL();
        if (bll.UpdateUserOfPass(userName,Pass))
        {
            Server.Transfer("RPComplete.aspx",true);
        }
        else 
        {
            MessageBox.Show(this, "错误！保存失败");
        }
    }
}
