<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Register.aspx.cs" Inherits="CYREREL_register_Register" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 软件授权注册</title></head>
<body>
<form id="form1" runat="server">
    <h2>软件授权注册</h2>
    <p>客户名称：<asp:TextBox ID="TxtCustName" runat="server" /></p>
    <p>联系人：<asp:TextBox ID="TxtContacts" runat="server" /></p>
    <p>QQ：<asp:TextBox ID="TxtQQ" runat="server" /></p>
    <p>电话：<asp:TextBox ID="TxtTelePhone" runat="server" /></p>
    <p>邮箱：<asp:TextBox ID="TxtEmail" runat="server" /></p>
    <h3>系统管理员</h3>
    <p>管理员账号：<asp:TextBox ID="txtt_user" runat="server" /></p>
    <p>管理员密码：<asp:TextBox ID="txtt_pass" runat="server" TextMode="Password" /></p>
    <p><asp:Button ID="btnSubmit" runat="server" Text="申请授权" OnClick="btnSubmit_Click" /> <a href="RPUser.aspx">重置管理员密码</a></p>
</form>
</body>
</html>
