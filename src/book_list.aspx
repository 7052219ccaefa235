<%@ Page Language="C#" AutoEventWireup="true" Inherits="BralaRia.WebSite.myAccount.Book_List" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>我的账单</title></head>
<body>
<form action="book_list.aspx" method="get">
<input type="hidden" name="siteid" value="<%=siteid %>" /><input type="hidden" name="classid" value="<%=classid %>" /><input type="hidden" name="sid" value="<%=sid %>" />
<select name="totype"><option value="">全部</option><option value="0"<%=totype == "0" ? " selected" : "" %>>支出</option><option value="1"<%=totype == "1" ? " selected" : "" %>>收入</option></select>
<input name="starttime" value="<%=ToHtm(starttime) %>" placeholder="<%=format %>" />-<input name="endtime" value="<%=ToHtm(endtime) %>" placeholder="<%=format %>" />
<input name="key" value="<%=ToHtm(key) %>" /><input type="submit" value="查询" />
</form>
<div><%=linkTOP %></div>
<div class="error"><%=ERROR %></div>
<% if (listVo != null) foreach (BralaRia.ClassManager.Model.wap_myAccount_Model vo in listVo) { index++; %>
<div class="entry"><%=index %>. <%=vo.payTime %> <%=getTypeName(vo.toType) %> <span class="money"><%=vo.money %></span> <%=ToHtm(vo.remark) %> <a href="admin_WAPdel02.aspx?action=godel&amp;id=<%=vo.id %>&amp;siteid=<%=siteid %>&amp;classid=<%=classid %>&amp;sid=<%=sid %>">删除</a></div>
<% } %>
<div><%=linkURL %></div>
<div>合计：<span class="sum"><%=sum %></span></div>
<a href="admin_WAPadd.aspx?siteid=<%=siteid %>&amp;classid=<%=classid %>&amp;sid=<%=sid %>">记一笔</a>
</body></html>
