<%@ Page Language="C#" AutoEventWireup="true" Inherits="CYREREL_Admin_Instrument_Instrument_List" %>
<%@ Register Src="../config/Header.ascx" TagName="Header" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 仪器管理</title>
<script>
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
<form method="get"><p>仪器名称：<input name="i_name" value="<%= Server.HtmlEncode(Request["i_name"] ?? "") %>" /> <input type="submit" value="查询" /></p></form>
<form id="form1" runat="server">
    <p><a href="Instrument_Insert.aspx">添加</a> <a href="javascript:deleteSelected()">删除选中</a></p>
    <table border="1">
        <tr><th></th><th>仪器名称</th><th>是否启用</th><th>排序</th><th>可提前预约天数</th><th>创建时间</th><th>操作</th></tr>
        <asp:Repeater ID="rpt_type" runat="server"><ItemTemplate>
        <tr><td><input type="checkbox" name="sel" value="<%# Eval("i_id") %>" /></td><td><%# Server.HtmlEncode(Eval("i_name").ToString()) %></td><td><a href="javascript:call('checkid=<%# Eval("i_id") %>&state=<%# Eval("i_use").Equals(true) ? "false" : "true" %>')"><%# Eval("i_use").Equals(true) ? "是" : "否" %></a></td><td><%# Eval("i_sort") %></td><td><%# Eval("i_staedate") %></td><td><%# Eval("i_cdate", "{0:yyyy-MM-dd HH:mm}") %></td><td><a href="Instrument_Edit.aspx?id=<%# Eval("i_id") %>">编辑</a> <a href="javascript:call('deleteid=<%# Eval("i_id") %>', '确定删除吗？')">删除</a></td></tr>
        </ItemTemplate></asp:Repeater>
    </table>
    <p><asp:Literal ID="LitPageNav" runat="server" /></p>
</form>
</body>
</html>
