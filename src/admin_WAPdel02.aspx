<%@ Page Language="C#" AutoEventWireup="true" Inherits="BralaRia.WebSite.myAccount.admin_WAPdel02" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>删除</title></head>
<body>
<div class="info"><%=INFO == "OK" ? "删除成功！" : ToHtm(INFO) %></div>
<a href="book_list.aspx?siteid=<%=siteid %>&amp;classid=<%=classid %>&amp;sid=<%=sid %>">返回列表</a>
</body></html>
