/*
 * Logs the admin out by replacing the login cookie with an empty, already-expired one, then
 * redirects to the admin login page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DRAVORA;
public partial class CYREREL_Admin_web_Exit : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

        HttpCookie cookie = new HttpCookie(N25175_Admin_BLL.Admin, "");
        // A past expiry date makes the browser drop the cookie.
        cookie.Expires = DateTime.Now.AddDays(-1);
        Response.Cookies.Add(cookie);

        Response.Redirect("/CYREREL/Admin/AdminLogin.aspx");
    }
}
