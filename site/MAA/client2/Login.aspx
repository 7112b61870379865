<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Login.aspx.cs" Inherits="MAA_Web_Login" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 用户登录</title></head>
<body>
<form id="form1" runat="server">
    <h2>用户登录</h2>
    <p>用户名：<asp:TextBox ID="txtUsername" runat="server" /></p>
    <p>密　码：<asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></p>
    <p>验证码：<asp:TextBox ID="txtValidCode" runat="server" MaxLength="4" />
        <img src="/CYREREL/Admin/ValidCode.aspx" alt="验证码" onclick="this.src='/CYREREL/Admin/ValidCode.aspx?'+Math.random()" /></p>
    <p><asp:Button ID="btnSubmit" runat="server" Text="登录" OnClick="btnSubmit_Click" />
        <a href="UserCreate.aspx">注册新用户</a></p>
</form>
</body>
</html>
