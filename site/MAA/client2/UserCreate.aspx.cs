/*
 * Registers a new user from the form. Text fields are bounded with PageValidate.InputText, and a
 * user name already stored in u_user is refused. A N25175_User_Model is filled with a new Guid,
 * login enabled and the current time, then saved through N25175_User_BLL.Add. On success the page
 * shows a message and redirects to Login.aspx; on failure it shows an error.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ZenraTro;
using DRAVORA;
using MITAVIA;
using CYREREL_Common;
/// <summary>
/// 用户注册页面
/// </summary>
public partial class MAA_Web_UserCreate : System.Web.UI.Page
{
    /// <summary>
    /// 初始化页面加载
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// 点击新建按钮 实现数据添加
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button1_Click(object sender, EventArgs e)
    {
        //获得所有的数据
        string name = PageValidate.InputText(txtu_name.Text, 50);
        string user = PageValidate.InputText(txtu_user.Text, 50);
        // The password is taken exactly as typed and is not passed through InputText, so its
        // spaces and length are kept.
        string pass = txtu_pass.Text;
        string note = PageValidate.InputText(txtu_note.Text, 100);

        string mail = PageValidate.InputText(txtEmail.Text, 100);
        DateTime timeNow = DateTime.Now;
        DateTime udateNow = DateTime.Now;

        //数据实体
        N25175_User_Model model = new N25175_User_Model();

        //数据处理对象
        N25175_User_BLL bll = new N25175_User_BLL();
        // The uniqueness check uses the same processed user string that is stored below.
        if (bll.isExist(N25175_User_DAL.u_user, user))
        {
           MessageBox.Show(this.Page,"用户名已存在 请重新填写一个用户名！");
           return;
        }
        //数据整理
        model.u_id = Guid.NewGuid();
        model.u_name = name;
        model.u_user = user;
        model.u_pass = pass;
        // New accounts start able to log in; the login page refuses accounts with u_islogin false.
        model.u_islogin = true;
        model.u_note = note;
        // Both timestamps are read from the clock separately, so they can differ slightly.
        model.u_cdate = timeNow;
        model.u_udate = udateNow;
        model.u_email = mail;

        //添加操作
        if (bll.Add(model))
        {
            MessageBox.ShowAndRedirect(this.Page, "注册成功", "Login.aspx");
        }
        else
        {
            MessageBox.Show(this, "错误！保存失败");
        }
    }

}
