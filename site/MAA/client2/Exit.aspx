<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Exit.aspx.cs" Inherits="MAA_Web_Exit" %>
