/*
 * Shows the content of one notice chosen by the Guid in the "id" query value. When the id is
 * missing or not a Guid, the literal keeps its default text.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DRAVORA;
using MITAVIA;
using DravaLor;
using ZenraTro;

/// <summary>
/// 公告详细
/// </summary>
public partial class MAA_Web_noticeDetial : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        N25175_User_BLL.NotLoginBack();
        Guid id;
        if(Request["id"]!=null && Guid.TryParse(Request["id"].ToString(), out id))
        {
            N25175_Notice_BLL bll = new N25175_Notice_BLL();
            N25175_Notice_Model model = bll.GetModel(id);
            // The stored content is assigned to a Literal, so any markup in it is rendered as
            // HTML.
            this.litContent.Text = model.n_content;
        }
    }
}
