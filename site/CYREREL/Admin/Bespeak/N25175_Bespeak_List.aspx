<%@ Page Language="C#" AutoEventWireup="true" CodeFile="N25175_Bespeak_List.aspx.cs" Inherits="CYREREL_Admin_Bespeak_N25175_Bespeak_List" %>
<%@ Register Src="../config/Header.ascx" TagName="Header" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 预约管理</title><script>
function call(query, confirmText) {
    if (confirmText && !confirm(confirmText)) return;
    fetch('?' + query).then(function (r) { return r.text(); }).then(function (t) {
        var d = t ? JSON.parse(t) : { state: 1 };
        if (d.state != 1) alert(d.message || '操作失败');
        location.reload();
    });
}
function deleteSelected() {
    var ids = [];
    document.querySelectorAll('input[name=sel]:checked').forEach(function (c) { ids.push(c.value); });
    if (ids.length) call('deleteselect=' + ids.join(','), '确定删除选中的记录吗？');
}
</script></head>
<body>
<uc1:Header ID="Header" runat="server" />
<form method="get"><p>用户姓名：<input name="u_name" value="<%= Server.HtmlEncode(Request["u_name"] ?? "") %>" /> 仪器名称：<input name="i_name" value="<%= Server.HtmlEncode(Request["i_name"] ?? "") %>" /> 开始时间不早于：<input name="b_start" value="<%= Server.HtmlEncode(Request["b_start"] ?? "") %>" /> 结束时间不晚于：<input name="b_end" value="<%= Server.HtmlEncode(Request["b_end"] ?? "") %>" /> <input type="submit" value="查询" /></p></form>
<form id="form1" runat="server">
    <p><a href="N25175_Bespeak_Insert.aspx">添加预约</a> <a href="javascript:deleteSelected()">删除选中</a></p>
    <table border="1">
        <tr><th></th><th>用户姓名</th><th>用户名</th><th>仪器</th><th>开始时间</th><th>结束时间</th><th>测试内容</th><th>测试编号</th><th>备注</th><th>预约时间</th><th>操作</th></tr>
        <asp:Repeater ID="rpt_type" runat="server"><ItemTemplate>
        <tr><td><input type="checkbox" name="sel" value="<%# Eval("b_id") %>" /></td><td><%# Server.HtmlEncode(Eval("u_name").ToString()) %></td><td><%# Server.HtmlEncode(Eval("u_user").ToString()) %></td><td><%# Server.HtmlEncode(Eval("i_name").ToString()) %></td><td><%# Eval("b_start", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("b_end", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Server.HtmlEncode(Eval("b_testContent").ToString()) %></td><td><%# Server.HtmlEncode(Eval("b_testNumber").ToString()) %></td><td><%# Server.HtmlEncode(Eval("b_note").ToString()) %></td><td><%# Eval("b_cdate", "{0:yyyy-MM-dd HH:mm}") %></td><td><a href="javascript:call('deleteid=<%# Eval("b_id") %>', '确定删除吗？')">删除</a></td></tr>
        </ItemTemplate></asp:Repeater>
    </table>
    <p><asp:Literal ID="LitPageNav" runat="server" /></p>
</form>
</body>
</html>
