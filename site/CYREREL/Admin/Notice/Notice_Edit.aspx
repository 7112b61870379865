<%@ Page Language="C#" AutoEventWireup="true" Inherits="CYREREL_Admin_Notice_Notice_Edit" %>
<%@ Register Src="../config/Header.ascx" TagName="Header" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 编辑公告</title></head>
<body>
<form id="form1" runat="server">
<uc1:Header ID="Header" runat="server" />
    <p>标题：<asp:TextBox ID="txttitle" runat="server" /></p>
    <asp:RequiredFieldValidator ID="rfvname" runat="server" ControlToValidate="txttitle" ErrorMessage="请输入标题" Display="Dynamic" />
    <p>排序：<asp:TextBox ID="txtsort" runat="server" /></p>
    <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="txtsort" ErrorMessage="请输入排序" Display="Dynamic" />
    <p>正文：<asp:TextBox ID="txt_content" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /></p>
    <p><asp:Button ID="BtnSubmit" runat="server" Text="保存" OnClick="submit_click" /></p>
</form>
</body>
</html>
