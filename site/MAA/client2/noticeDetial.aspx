<%@ Page Language="C#" AutoEventWireup="true" CodeFile="noticeDetial.aspx.cs" Inherits="MAA_Web_noticeDetial" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>仪器预约系统 - 公告详细</title></head>
<body>
    <p><a href="notice.aspx">返回公告列表</a></p>
    <div><asp:Literal ID="litContent" runat="server" /></div>
</body>
</html>
