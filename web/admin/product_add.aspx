<%@ Page Language="C#" CodeFile="product_add.aspx.cs" Inherits="admin_addbook" ValidateRequest="false" %>
<html>
<head><meta charset="utf-8"><title>Product</title></head>
<body>
<form id="form1" runat="server">
<p>Type <asp:DropDownList ID="DropDownList1" runat="server" /></p>
<p>Title <asp:TextBox ID="title" runat="server" /></p>
<p>Date <asp:TextBox ID="times" runat="server" /></p>
<p>Picture <asp:TextBox ID="txtProImg" runat="server" /> <asp:FileUpload ID="FileUpload1" runat="server" />
<asp:Button ID="UpImg" runat="server" Text="Upload" OnClick="UpImg_Click" /></p>
<p><textarea id="content1" runat="server" cols="60" rows="10"></textarea></p>
<p><asp:CheckBox ID="CheckBox1" runat="server" Text="Featured" /></p>
<p><asp:Button ID="Button1" runat="server" Text="Add" OnClick="Button1_Click" />
<asp:Button ID="Button2" runat="server" Text="Save" OnClick="Button2_Click" Visible="false" /></p>
</form>
</body>
</html>
