<%@ Page Language="C#" AutoEventWireup="true" Inherits="CYREREL_Admin_Instrument_Instrument_Edit" %>
<%@ Register Src="../config/Header.ascx" TagName="Header" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 编辑仪器</title></head>
<body>
<form id="form1" runat="server">
<uc1:Header ID="Header" runat="server" />
    <p>仪器名称：<asp:TextBox ID="txtname" runat="server" /></p>
    <asp:RequiredFieldValidator ID="rfvname" runat="server" ControlToValidate="txtname" ErrorMessage="请输入仪器名称" Display="Dynamic" />
    <p>是否启用：<asp:CheckBox ID="ckuse" runat="server" /></p>
    <p>排序：<asp:TextBox ID="txtsort" runat="server" /></p>
    <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="txtsort" ErrorMessage="请输入排序" Display="Dynamic" />
    <p>可提前预约天数：<asp:TextBox ID="txtday" runat="server" /></p>
    <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="txtday" ErrorMessage="请输入天数" Display="Dynamic" />
    <p><asp:Button ID="BtnSubmit" runat="server" Text="保存" OnClick="submit_click" /></p>
</form>
</body>
</html>
