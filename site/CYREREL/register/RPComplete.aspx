<%@ Page Language="C#" AutoEventWireup="true" CodeFile="RPComplete.aspx.cs" Inherits="CYREREL_register_RPComplete" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 密码已重置</title></head>
<body>
    <h2>管理员密码已重置</h2>
    <p><a href="../Admin/AdminLogin.aspx">进入管理员登录</a></p>
</body>
</html>
