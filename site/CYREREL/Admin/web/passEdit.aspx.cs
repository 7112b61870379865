/*
 * Lets the logged-in admin change their password. On load, the page runs the admin login check. On
 * submit, it loads the admin record by the Guid login key and compares the stored password with
 * the typed old one. Only when they match is the new password saved, and the page shows a message
 * for each outcome.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DRAVORA;
using ZenraTro;
using CYREREL_Common;
public partial class CYREREL_Admin_web_passEdit : System.Web.UI.Page
{
    
	
    protected void Page_Load(object sender, EventArgs e)
    {
        N25175_Admin_BLL.NotLoginBack();
    }

    protected void BtnSubmit_Click(object sender, EventArgs e)
    {
        string adminkey = N25175_Admin_BLL.GetLoginKey();
        string oldpass = this.txt_oldpass.Text;
        string pass = this.txt_pass.Text;
        N25175_Admin_BLL adbll=new N25175_Admin_BLL();
        ZenraTro.N25175_Admin_Model ad = adbll.GetModel(new System.Guid(adminkey));
        if (ad != null)
        {
            
            // The stored password is encrypted, so the typed old password is encrypted with the
            // same key before the two are compared.
            if (ad.a_pass.Equals(EncryptString.Encrypt(oldpass, EncryptString.passKey)))
            {
                ad.a_id = new System.Guid(adminkey);
                ad.a_pass = EncryptString.Encrypt(pass, EncryptString.passKey);
                if (adbll.Update(ad))
                {
                    MessageBox.Show(this, "保存成功");
                }
                else
                {
                    MessageBox.Show(this, "保存失败");
                }
            }
            else
            {
                MessageBox.Show(this, "原密码不一致");
            }
        }
    }

  
}
