/*
 * Handles the admin login button by first checking a registration key online, then comparing the
 * typed code with the one the code image stored in session, and only then calling Login. The
 * session code is removed before the comparison, so each image's code can be checked once. A user
 * marked admin, or one allowed to log in, gets their id stored in an encrypted cookie and is
 * redirected to the booking list filtered to the current day. Any other outcome shows a message
 * and leaves the user on the page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DRAVORA;
using ZenraTro;
using CYREREL_Common;

public partial class CYREREL_Admin_AdminLogin : System.Web.UI.Page
{
    /// <summary>
    /// Both values are built from the server clock each time a page instance is created, so
    /// together they span the whole current day, from midnight to 23:59:59.
    /// </summary>
    public string DefaultStart = DateTime.Now.ToString("yyyy-MM-dd 00:00:00");
    public string DefaultEnd = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void BtnLogin_Click(object sender, EventArgs e)
    {
        string Msg = "";
        regsiter.RegisterClient rg = new regsiter.RegisterClient("A002-2");
        // If the check fails, Msg from the check is shown and the user is sent to the registration
        // page before any credentials are read.
        if (!rg.CheckKeyOnline(out Msg))
        {
            MessageBox.ShowAndRedirect(this, Msg, "../register/Register.aspx");
            return;
        }
        string UserName = txtUser.Text;
        string PWD = txtPass.Text;
        string CheckCode = txtCode.Text;
        // A null entry means no image has set a code in this session, or its code was already
        // checked.
        if (Session["CheckCode"] != null)
        {
            string getCheckCode = Session["CheckCode"].ToString();
            Session.Remove("CheckCode");//验证码只能使用一次
            // Both sides are lowercased, so letter case does not matter. Because the code was
            // already removed, a wrong guess needs a fresh image.
            if (getCheckCode.ToLower().Equals(CheckCode.ToLower()))
            {
                // A null result means the name and password did not match. Otherwise the returned
                // flags decide the branch.
                N25175_Admin_Model adminModel = new N25175_Admin_BLL().Login(UserName, PWD);
                if (adminModel != null)
                {
                    // An admin is let in whatever a_islogin holds, while any other user needs
                    // a_islogin set.
                    if (adminModel.a_isAdmin)
                    {
                        CookieEncrypt.SetEncryptedCookie(N25175_Admin_BLL.Admin, adminModel.a_id.ToString());//保存登录用户
                        // Redirect with true ends the request, so the return below is a guard
                        // rather than a normal path.
                        Response.Redirect("../Admin/Bespeak/N25175_Bespeak_List.aspx?b_start=" + DefaultStart + "&b_end=" + DefaultEnd, true);//预约（预定列表）
                        return;
                    }
                    else if (adminModel.a_islogin)
                    {
                        CookieEncrypt.SetEncryptedCookie(N25175_Admin_BLL.Admin, adminModel.a_id.ToString());//保存登录用户
                        Response.Redirect("../Admin/Bespeak/N25175_Bespeak_List.aspx?b_start=" + DefaultStart + "&b_end=" + DefaultEnd, true);//预约（预定列表）
                        return;
                    }
                    else
                    {
                        StaticOper.MessagePop(this, "当前用户已禁止登录！");
                        return;
                    }

                }
                else
                {
                    MessageBox.Show(this.Page, " 用户名或密码错误 登录失败！");
                    return;
                }
            }
            else
            {
                MessageBox.Show(this, "验证码错误");
                return;
            }
        }
        else
        {
            MessageBox.Show(this, "验证码已失效");
            return;
        }
    }
}
