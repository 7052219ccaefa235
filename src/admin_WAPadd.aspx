<%@ Page Language="C#" AutoEventWireup="true" Inherits="BralaRia.WebSite.myAccount.admin_WAPadd" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>记账</title></head>
<body>
<div class="info"><%=INFO == "OK" ? "记账成功！" : INFO == "NULL" ? "金额和日期不能为空！" : INFO == "NUM" ? "金额或日期须是数字！" : INFO == "WAITING" ? "操作太快，请" + KL_CheckIPTime + "秒后再试！" : "" %></div>
<div class="error"><%=ERROR %></div>
<form action="admin_WAPadd.aspx?siteid=<%=siteid %>&amp;classid=<%=classid %>&amp;sid=<%=sid %>" method="post">
<input type="hidden" name="action" value="gomod" />
<select name="totype"><option value="0">支出</option><option value="1"<%=totype == "1" ? " selected" : "" %>>收入</option></select>
金额：<input name="money" value="<%=ToHtm(money) %>" />
备注：<input name="remark" value="<%=ToHtm(remark) %>" />
日期：<input name="paytime" value="<%=ToHtm(paytime) %>" />
<input type="submit" value="记账" />
</form>
<a href="book_list.aspx?siteid=<%=siteid %>&amp;classid=<%=classid %>&amp;sid=<%=sid %>">返回账单</a>
</body></html>
