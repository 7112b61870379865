<%@ Control Language="C#" AutoEventWireup="true" Inherits="CYREREL_Admin_config_Header" %>
<p>
    <a href="/CYREREL/Admin/Bespeak/N25175_Bespeak_List.aspx?b_start=<%= Server.UrlEncode(DefaultStart) %>&amp;b_end=<%= Server.UrlEncode(DefaultEnd) %>">预约管理</a> |
    <a href="/CYREREL/Admin/Instrument/Instrument_List.aspx">仪器管理</a> |
    <a href="/CYREREL/Admin/User/User_List.aspx">用户管理</a> |
    <a href="/CYREREL/Admin/Notice/Notice_List.aspx">公告管理</a> |
    <a href="/CYREREL/Admin/web/passEdit.aspx">修改密码</a> |
    <a href="/CYREREL/Admin/web/Exit.aspx">退出</a>
</p>
