<%@ Page Language="C#" AutoEventWireup="true" CodeFile="passEdit.aspx.cs" Inherits="CYREREL_Admin_web_passEdit" %>
<%@ Register Src="../config/Header.ascx" TagName="Header" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 修改密码</title></head>
<body>
<form id="form1" runat="server">
<uc1:Header ID="Header" runat="server" />
    <p>原密码：<asp:TextBox ID="txt_oldpass" runat="server" TextMode="Password" /></p>
    <p>新密码：<asp:TextBox ID="txt_pass" runat="server" TextMode="Password" /></p>
    <p><asp:Button ID="BtnSubmit" runat="server" Text="保存" OnClick="BtnSubmit_Click" /></p>
</form>
</body>
</html>
