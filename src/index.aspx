<%@ Page Language="C#" AutoEventWireup="true" Inherits="BralaRia.WebSite.myAccount.index" %>
