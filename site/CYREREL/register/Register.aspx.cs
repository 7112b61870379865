/*
 * Handles licence registration and creation of the first administrator. On the first load, it asks
 * registerclient for a state flag: 2 shows that flag's message and 3 moves straight to
 * RegisterComplete.aspx. On submit, it stops if an online key is found or GetMAC is empty. It then
 * adds the administrator account if the name is new, and sends the form fields and request host to
 * RegisterServer.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DRAVORA;
using regsiter;

public partial class CYREREL_register_Register : System.Web.UI.Page
{
    ClientFunction sf = new ClientFunction();

    /// <summary>
    /// Every page instance builds its own client with the fixed code "A002-2".
    /// </summary>
    RegisterClient registerclient = new RegisterClient("A002-2");

    
    protected void Page_Load(object sender, EventArgs e)
    {
        // This runs only on the first request, so submit postbacks skip the state check.
        if (!Page.IsPostBack)
        {
            CheckDefault();
        }
    }

    protected void CheckDefault()
    {
        string msg = string.Empty;
        string u = sf.GetMAC();
        string[] us = u.Split('|');
        int flag;

        // Flag values other than 2 and 3 leave the form on screen.
        flag = registerclient.CheckState(out msg);
        if (flag == 2)
        {
            CYREREL_Common.MessageBox.Show(this, msg);
        }
        else if (flag == 3)
        {
            Server.Transfer("RegisterComplete.aspx",true);
        }
    }
    

    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        string rMsg = "";
        //检查是否再线注册
        if (registerclient.CheckKeyOnline(out rMsg))
        {
            return;
        }

        bool W = true;
        string u = sf.GetMAC();
        if (string.IsNullOrEmpty(u))
        {
            CYREREL_Common.MessageBox.Show(this, "无法申请授权！");
            return;
        }


        // The host of the current request is sent as the user's URL.
        string ur = Request.Url.Host.ToString();

        string[] us = u.Split('|');  //取得远程mac地址

        // The GetMAC result is split on '|': for "A|B", MacMsg is "A" and MCMsg is "B".
        string MCMsg = us[1];
        string MacMsg = us[0];
        string UserNamexx = TxtCustName.Text.ToString();
        string UserUrl = ur; 
        string Contact = TxtContacts.Text.ToString();
        string QQ = TxtQQ.Text.ToString();
        string PhOne = TxtTelePhone.Text.ToString();
        string Mail = TxtEmail.Text.ToString();
        string rmsg = "";
        string adMName = txtt_user.Text.Trim();
        string adMPass = txtt_pass.Text.Trim();

        N25175_Admin_BLL addnotice = new N25175_Admin_BLL();
        // Both the account write and the server registration happen only for a user name that does
        // not already exist.
        if (!addnotice.isExistUser(adMName))
        {
            //写管理员时同时注册管理员为管理员
            ZenraTro.N25175_Admin_Model registModel = new ZenraTro.N25175_Admin_Model();
            registModel.a_id = Guid.NewGuid();
            registModel.a_user = adMName;
            // The password is stored encrypted with EncryptString.passKey, never as the typed
            // text.
            registModel.a_pass = CYREREL_Common.EncryptString.Encrypt(adMPass, CYREREL_Common.EncryptString.passKey);
            registModel.a_isAdmin = true;
            registModel.a_islogin = true;
            registModel.a_name = "系统管理";
            registModel.a_note = string.Empty;
            registModel.a_udate = DateTime.Now;
            registModel.a_cdate = DateTime.Now;
            if (addnotice.Add(registModel))
            {
                W = true;
            }
            else
            {
                W = false;
                CYREREL_Common.MessageBox.Show(this.Page, "申请授权失败,管理员注册失败！");
            }
            

            // W is reassigned here, so the transfer below depends only on the RegisterServer
            // result.
            W = registerclient.RegisterServer(MCMsg, MacMsg, UserNamexx, UserUrl, Contact, QQ, PhOne, Mail, out rmsg);
            if (W == true) 
            {
                // Passing true keeps the posted form values available to the target page.
                Server.Transfer("RegisterComplete.aspx",true);
            }
        }
        else 
        {
            CYREREL_Common.MessageBox.Show(this.Page, "用户名已存在！");
        }
        
    }
}
