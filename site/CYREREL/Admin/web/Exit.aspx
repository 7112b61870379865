<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Exit.aspx.cs" Inherits="CYREREL_Admin_web_Exit" %>
