<%@ Page Language="C#" CodeFile="productlist.aspx.cs" Inherits="admin_productlist" %>
<html>
<head><meta charset="utf-8"><title>Products</title></head>
<body>
<p><a href="product_add.aspx?pid=<%= pid %>">Add a product</a></p>
<asp:Repeater ID="Repeater1" runat="server"><ItemTemplate>
<p><%# Eval("title") %> <%# Eval("addtime") %> <a href="product_add.aspx?id=<%# Eval("id") %>&pid=<%# pid %>">Edit</a></p>
</ItemTemplate></asp:Repeater>
</body>
</html>
