<%@ Page Language="C#" AutoEventWireup="true" CodeFile="notice.aspx.cs" Inherits="MAA_Web_notice" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 公告</title></head>
<body>
<form id="form1" runat="server">
    <p><a href="index.aspx">仪器列表</a> | <a href="MyBespeak.aspx">我的预约</a> | <a href="notice.aspx">公告</a> | <a href="Exit.aspx">退出</a></p>
    <h2>公告</h2>
    <ul>
        <asp:Repeater ID="rpt_type" runat="server"><ItemTemplate>
        <li><a href="noticeDetial.aspx?id=<%# Eval("n_id") %>"><%# Server.HtmlEncode(Eval("n_title").ToString()) %></a> <%# Eval("n_cdate", "{0:yyyy-MM-dd}") %></li>
        </ItemTemplate></asp:Repeater>
    </ul>
    <p><asp:Literal ID="LitPageNav" runat="server" /></p>
</form>
</body>
</html>
