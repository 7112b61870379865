<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Bsepeak.aspx.cs" Inherits="MAA_Web_Bsepeak" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 预约仪器</title></head>
<body>
<form id="form1" runat="server">
    <p><a href="index.aspx">仪器列表</a> | <a href="MyBespeak.aspx">我的预约</a> | <a href="notice.aspx">公告</a> | <a href="Exit.aspx">退出</a></p>
    <h2>预约仪器：<asp:Label ID="labBespeak" runat="server" /></h2>
    <p><asp:Label ID="labDay" runat="server" /></p>
    <h3>已被预约的时间</h3>
    <asp:DataList ID="BespeakDataList" runat="server">
        <ItemTemplate><%# Eval("b_start", "{0:yyyy-MM-dd HH:mm}") %> 至 <%# Eval("b_end", "{0:yyyy-MM-dd HH:mm}") %></ItemTemplate>
    </asp:DataList>
    <p>开始时间：<asp:TextBox ID="txtStart" runat="server" /> (yyyy-MM-dd HH:mm)</p>
    <p>结束时间：<asp:TextBox ID="txtEnd" runat="server" /></p>
    <p>测试内容：<asp:TextBox ID="txttestContent" runat="server" /></p>
    <p>测试编号：<asp:TextBox ID="txttestNumber" runat="server" /></p>
    <p>备　　注：<asp:TextBox ID="txtNote" runat="server" /></p>
    <p><asp:Button ID="Button1" runat="server" Text="提交预约" OnClick="Button1_Click" /></p>
</form>
</body>
</html>
