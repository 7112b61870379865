/*
 * Lists the instruments returned by GetUseInstrument after the NotLoginBack call. The list is
 * bound only on the first load, and postbacks keep it through view state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DRAVORA;

/// <summary>
/// 主页
/// </summary>
public partial class MAA_Web_index : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        N25175_User_BLL.NotLoginBack();
        if (!IsPostBack)
        {
            if (!IsPostBack)
            {
                N25175_Instrument_BLL bll = new N25175_Instrument_BLL();
                var table = bll.GetUseInstrument();
                this.DataList.DataSource = table;
                this.DataList.DataBind();
            }
        }
    }
}
