<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Logout.aspx.cs" Inherits="Aurora.Account.Logout" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <title>Log Out</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
