/*
 * Fills two public strings with the bounds of the server's current local day on every page load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class CYREREL_Admin_config_Header : System.Web.UI.UserControl
{
    public string DefaultStart = string.Empty;
    public string DefaultEnd = string.Empty;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the date comes from the clock; the times are literal text in the format string.
        DefaultStart = DateTime.Now.ToString("yyyy-MM-dd 00:00:00");
        DefaultEnd = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");
    }
}
