<%@ Page Language="C#" AutoEventWireup="true" CodeFile="RegisterComplete.aspx.cs" Inherits="CYREREL_register_RegisterComplete" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 注册完成</title></head>
<body>
    <h2>软件授权注册完成</h2>
    <p><a href="../Admin/AdminLogin.aspx">进入管理员登录</a></p>
</body>
</html>
