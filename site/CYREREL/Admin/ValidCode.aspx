<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ValidCode.aspx.cs" Inherits="CYREREL_Admin_ValidCode" %>
