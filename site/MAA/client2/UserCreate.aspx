<%@ Page Language="C#" AutoEventWireup="true" CodeFile="UserCreate.aspx.cs" Inherits="MAA_Web_UserCreate" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 用户注册</title></head>
<body>
<form id="form1" runat="server">
    <h2>用户注册</h2>
    <p>姓　名：<asp:TextBox ID="txtu_name" runat="server" /></p>
    <p>用户名：<asp:TextBox ID="txtu_user" runat="server" /></p>
    <p>密　码：<asp:TextBox ID="txtu_pass" runat="server" TextMode="Password" /></p>
    <p>邮　箱：<asp:TextBox ID="txtEmail" runat="server" /></p>
    <p>备　注：<asp:TextBox ID="txtu_note" runat="server" /></p>
    <p><asp:Button ID="Button1" runat="server" Text="注册" OnClick="Button1_Click" /> <a href="Login.aspx">返回登录</a></p>
</form>
</body>
</html>
