/*
 * Page whose load only calls N25175_User_BLL.Exit and writes nothing itself.
 */
using System;
using DRAVORA;

/// <summary>
/// 用户退出
/// </summary>
public partial class MAA_Web_Exit : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        N25175_User_BLL.Exit();
    }
}
