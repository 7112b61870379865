<%@ Page Language="C#" AutoEventWireup="true" CodeFile="index.aspx.cs" Inherits="MAA_Web_index" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 仪器列表</title></head>
<body>
<form id="form1" runat="server">
    <p><a href="index.aspx">仪器列表</a> | <a href="MyBespeak.aspx">我的预约</a> | <a href="notice.aspx">公告</a> | <a href="Exit.aspx">退出</a></p>
    <h2>可预约的仪器</h2>
    <asp:DataList ID="DataList" runat="server">
        <ItemTemplate><a href="Bsepeak.aspx?id=<%# Eval("i_id") %>"><%# Server.HtmlEncode(Eval("i_name").ToString()) %></a></ItemTemplate>
    </asp:DataList>
</form>
</body>
</html>
