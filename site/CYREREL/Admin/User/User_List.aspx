<%@ Page Language="C#" AutoEventWireup="true" Inherits="CYREREL_Admin_User_User_List" %>
<%@ Register Src="../config/Header.ascx" TagName="Header" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 用户管理</title>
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
<form method="get"><p>姓名：<input name="u_name" value="<%= Server.HtmlEncode(Request["u_name"] ?? "") %>" /> 用户名：<input name="u_user" value="<%= Server.HtmlEncode(Request["u_user"] ?? "") %>" /> <input type="submit" value="查询" /></p></form>
<form id="form1" runat="server">
    <p><a href="User_Insert.aspx">添加</a> <a href="javascript:deleteSelected()">删除选中</a></p>
    <table border="1">
        <tr><th></th><th>姓名</th><th>用户名</th><th>允许登录</th><th>邮箱</th><th>备注</th><th>创建时间</th><th>操作</th></tr>
        <asp:Repeater ID="rpt_type" runat="server"><ItemTemplate>
        <tr><td><input type="checkbox" name="sel" value="<%# Eval("u_id") %>" /></td><td><%# Server.HtmlEncode(Eval("u_name").ToString()) %></td><td><%# Server.HtmlEncode(Eval("u_user").ToString()) %></td><td><a href="javascript:call('checkid=<%# Eval("u_id") %>&state=<%# Eval("u_islogin").Equals(true) ? "false" : "true" %>')"><%# Eval("u_islogin").Equals(true) ? "是" : "否" %></a></td><td><%# Server.HtmlEncode(Eval("u_email").ToString()) %></td><td><%# Server.HtmlEncode(Eval("u_note").ToString()) %></td><td><%# Eval("u_cdate", "{0:yyyy-MM-dd HH:mm}") %></td><td><a href="User_Edit.aspx?id=<%# Eval("u_id") %>">编辑</a> <a href="javascript:call('deleteid=<%# Eval("u_id") %>', '确定删除吗？')">删除</a></td></tr>
        </ItemTemplate></asp:Repeater>
    </table>
    <p><asp:Literal ID="LitPageNav" runat="server" /></p>
</form>
</body>
</html>
