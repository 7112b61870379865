<%@ Page Language="C#" AutoEventWireup="true" CodeFile="RPUser.aspx.cs" Inherits="CYREREL_register_RPUser" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 重置管理员密码</title></head>
<body>
<form id="form1" runat="server">
    <h2>重置管理员密码</h2>
    <p>管理员账号：<asp:TextBox ID="txtt_user" runat="server" /></p>
    <p>新密码：<asp:TextBox ID="txtt_pass" runat="server" TextMode="Password" /></p>
    <p><asp:Button ID="btnUpdate" runat="server" Text="保存" OnClick="btnUpdate_Click" /></p>
</form>
</body>
</html>
