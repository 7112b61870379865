<%@ Page Language="C#" AutoEventWireup="true" CodeFile="MyBespeak.aspx.cs" Inherits="MAA_Web_MyBespeak" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 我的预约</title>
<script>
function cancelBespeak(id) {
    if (!confirm('确定取消该预约吗？')) return;
    fetch('MyBespeak.aspx?deleteid=' + id).then(function (r) { return r.json(); }).then(function (d) {
        alert(d.state == 1 ? '取消成功' : '取消失败'); location.reload();
    });
}
</script></head>
<body>
<form id="form1" runat="server">
    <p><a href="index.aspx">仪器列表</a> | <a href="MyBespeak.aspx">我的预约</a> | <a href="notice.aspx">公告</a> | <a href="Exit.aspx">退出</a></p>
    <h2>我的预约</h2>
    <table border="1">
        <tr><th>仪器</th><th>开始时间</th><th>结束时间</th><th>预约时间</th><th>预约人</th><th>操作</th></tr>
        <asp:Repeater ID="rpt_type" runat="server"><ItemTemplate>
        <tr><td><%# Server.HtmlEncode(Eval("i_name").ToString()) %></td><td><%# Eval("b_start", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("b_end", "{0:yyyy-MM-dd HH:mm}") %></td>
            <td><%# Eval("b_cdate", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Server.HtmlEncode(Eval("u_name").ToString()) %></td>
            <td><a href="javascript:cancelBespeak('<%# Eval("b_id") %>')">取消</a></td></tr>
        </ItemTemplate></asp:Repeater>
    </table>
    <p><asp:Literal ID="LitPageNav" runat="server" /></p>
</form>
</body>
</html>
