/*
 * Logs a user in after checking a one-time captcha kept in session. The name and password go to
 * N25175_User_BLL.Login, and the account must also have u_islogin set. On success the user id is
 * stored in an encrypted cookie and the browser is sent to index.aspx; each failure shows a popup
 * instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DRAVORA;
using CYREREL_Common;

/// <summary>
/// 登陆页面
/// </summary>
public partial class MAA_Web_Login : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    protected void btnSubmit_Click(object sender, System.EventArgs e)
    {
        string userPass = txtPassword.Text.Trim();//密码
        string userName = txtUsername.Text.Trim();//用户名
        string checkCode = this.txtValidCode.Text;//验证码
        //将验证码的编码进行判断
        if (Session["CheckCode"] != null)
        {
            string SessionAdminCheckCode = Session["CheckCode"].ToString();
            // The code is removed before comparing, so each captcha value works for one attempt
            // only, right or wrong, and a retry needs a new code.
            Session.Remove("CheckCode");//验证码只能使用一次
            // The comparison ignores case, so an entered "abc" matches a stored "AbC".
            if (SessionAdminCheckCode.ToLower().Equals(checkCode.ToLower()))
            {
                //用户登录
                var model = new N25175_User_BLL().Login(userName, userPass);
                if (model == null)
                {
                    StaticOper.MessagePop(this, "用户名或密码错误 登录失败！");
                    return;
                }
                // Valid credentials are still refused when u_islogin is false.
                if (!model.u_islogin)
                {
                    StaticOper.MessagePop(this, "当前用户已禁止登录！");
                    return;
                }
                CookieEncrypt.SetEncryptedCookie(N25175_User_BLL.User, model.u_id.ToString());
                this.ViewState["userLogin"] = model.u_name;
                Response.Redirect("index.aspx", true);
            }
            else
            {
                MessageBox.Show(this, "验证码错误");
            }
        }
        else
        {
           MessageBox.Show(this, "验证码已失效");
        }
    }
}
