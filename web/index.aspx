<%@ Page Language="C#" Inherits="_Index" %><%= htmlcontent %>
