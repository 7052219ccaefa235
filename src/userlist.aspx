<%@ Page Language="C#" AutoEventWireup="true" Inherits="BralaRia.WebSite.myAccount.userlist" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html><head><meta charset="utf-8" /><title>账单管理</title></head>
<body>
<form id="form1" runat="server">
类型：<asp:DropDownList ID="DropDownList3" runat="server"><asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="0">支出</asp:ListItem><asp:ListItem Value="1">收入</asp:ListItem></asp:DropDownList>
用户：<asp:TextBox ID="touserid" runat="server" /> 栏目：<asp:TextBox ID="TextBox4" runat="server" /> 备注：<asp:TextBox ID="TextBox5" runat="server" />
<asp:Button ID="bt_DoSearch" runat="server" Text="查询" OnClick="bt_DoSearch_Click" />
<asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSortCommand="DataGrid1_SortCommand">
<Columns>
<asp:TemplateColumn><ItemTemplate><input type="checkbox" name="hidHangBiaoShis" value="<%# Eval("id") %>" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="id" HeaderText="编号" SortExpression="id" />
<asp:BoundColumn DataField="siteid" HeaderText="网站" SortExpression="siteid" />
<asp:BoundColumn DataField="userid" HeaderText="用户" SortExpression="userid" />
<asp:BoundColumn DataField="book_classid" HeaderText="栏目" SortExpression="book_classid" />
<asp:TemplateColumn HeaderText="类型" SortExpression="toType"><ItemTemplate><%# getTypeName(Eval("toType").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="money" HeaderText="金额" SortExpression="money" />
<asp:BoundColumn DataField="payTime" HeaderText="日期" SortExpression="payTime" />
<asp:TemplateColumn HeaderText="备注" SortExpression="remark"><ItemTemplate><%# ToHtm(Eval("remark").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="审核" SortExpression="ischeck"><ItemTemplate><%# Eval("ischeck").ToString() == "0" ? "已审核" : "未审核" %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanged="AspNetPager1_PageChanged" />
转到第<asp:TextBox ID="tb_page" runat="server" />页，每页<asp:TextBox ID="tb_pagecount" runat="server" />条 <asp:Button ID="bt_go" runat="server" Text="转到" OnClick="bt_go_Click" />
<button type="submit" name="CommandType" value="del">删除</button> <button type="submit" name="CommandType" value="check">审核</button> <button type="submit" name="CommandType" value="uncheck">取消审核</button>
<asp:DropDownList ID="DropDownList2" runat="server" /><button type="submit" name="CommandType" value="myitem">转移到栏目</button>
<div class="result"><%=strCommandResult %></div>
</form>
</body></html>
