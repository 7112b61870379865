<%@ Page Language="C#" AutoEventWireup="true" CodeFile="AdminLogin.aspx.cs" Inherits="CYREREL_Admin_AdminLogin" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 管理员登录</title></head>
<body>
<form id="form1" runat="server">
    <h2>管理员登录</h2>
    <p>用户名：<asp:TextBox ID="txtUser" runat="server" /></p>
    <p>密　码：<asp:TextBox ID="txtPass" runat="server" TextMode="Password" /></p>
    <p>验证码：<asp:TextBox ID="txtCode" runat="server" MaxLength="4" />
        <img src="ValidCode.aspx" alt="验证码" onclick="this.src='ValidCode.aspx?'+Math.random()" /></p>
    <p><asp:Button ID="BtnLogin" runat="server" Text="登录" OnClick="BtnLogin_Click" /></p>
</form>
</body>
</html>
