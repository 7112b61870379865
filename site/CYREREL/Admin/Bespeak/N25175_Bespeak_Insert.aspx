<%@ Page Language="C#" AutoEventWireup="true" CodeFile="N25175_Bespeak_Insert.aspx.cs" Inherits="CYREREL_Admin_Bespeak_N25175_Bespeak_Insert" %>
<%@ Register Src="../config/Header.ascx" TagName="Header" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 添加预约</title></head>
<body>
<form id="form1" runat="server">
<uc1:Header ID="Header" runat="server" />
    <p>用户：<asp:DropDownList ID="ddlu_uame" runat="server" /></p>
    <p>仪器：<asp:DropDownList ID="ddlb_iid" runat="server" /></p>
    <p>开始时间：<asp:TextBox ID="txtStartTime" runat="server" /> (yyyy-MM-dd HH:mm)</p>
    <p>结束时间：<asp:TextBox ID="txtEndTime" runat="server" /></p>
    <p>测试内容：<asp:TextBox ID="txttestContent" runat="server" /></p>
    <p>测试编号：<asp:TextBox ID="txttestNumber" runat="server" /></p>
    <p>备　　注：<asp:TextBox ID="txtNote" runat="server" /></p>
    <p><asp:Button ID="BtnSubmit" runat="server" Text="保存" OnClick="BtnSubmit_Click" /></p>
</form>
</body>
</html>
