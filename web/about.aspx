<%@ Page Language="C#" CodeFile="about.aspx.cs" Inherits="_Index" %><%= htmlcontent %>
