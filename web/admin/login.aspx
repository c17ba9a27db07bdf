<%@ Page Language="C#" CodeFile="login.aspx.cs" Inherits="admin_login" %>
<html>
<head><meta charset="utf-8"><title>Log in</title></head>
<body>
<form id="form1" runat="server">
<p>User name <asp:TextBox ID="username" runat="server" /></p>
<p>Password <asp:TextBox ID="password" runat="server" TextMode="Password" /></p>
<p><asp:Button ID="Button1" runat="server" Text="Log in" OnClick="Button1_Click" /></p>
</form>
</body>
</html>
