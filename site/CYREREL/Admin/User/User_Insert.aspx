<%@ Page Language="C#" AutoEventWireup="true" Inherits="CYREREL_Admin_User_User_Insert" %>
<%@ Register Src="../config/Header.ascx" TagName="Header" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 添加用户</title></head>
<body>
<form id="form1" runat="server">
<uc1:Header ID="Header" runat="server" />
    <p>姓名：<asp:TextBox ID="txtname" runat="server" /></p>
    <asp:RequiredFieldValidator ID="rfvname" runat="server" ControlToValidate="txtname" ErrorMessage="请输入姓名" Display="Dynamic" />
    <p>用户名：<asp:TextBox ID="txtuser" runat="server" /></p>
    <asp:RequiredFieldValidator ID="rfvu_user" runat="server" ControlToValidate="txtuser" ErrorMessage="请输入用户名" Display="Dynamic" />
    <asp:RegularExpressionValidator ID="revct_user" runat="server" ControlToValidate="txtuser" ValidationExpression="\w{2,50}" ErrorMessage="用户名为2到50个字母、数字或下划线" Display="Dynamic" />
    <p>密码：<asp:TextBox ID="txtpass" runat="server" TextMode="Password" /></p>
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtpass" ErrorMessage="请输入密码" Display="Dynamic" />
    <p>确认密码：<asp:TextBox ID="txtpass2" runat="server" TextMode="Password" /></p>
    <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtpass2" ControlToCompare="txtpass" ErrorMessage="两次密码不一致" Display="Dynamic" />
    <p>允许登录：<asp:CheckBox ID="cklogin" runat="server" /></p>
    <p>邮箱：<asp:TextBox ID="txtemail" runat="server" /></p>
    <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="txtemail" ErrorMessage="请输入邮箱" Display="Dynamic" />
    <p>备注：<asp:TextBox ID="txtnote" runat="server" /></p>
    <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="txtnote" ErrorMessage="请输入备注" Display="Dynamic" />
    <p><asp:Button ID="BtnSubmit" runat="server" Text="保存" OnClick="submit_click" /></p>
</form>
</body>
</html>
