<%@ Page Title="About Aurora" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="About.aspx.cs" Inherits="Aurora.About" %>

<asp:Content ID="HeaderContent" runat="server" ContentPlaceHolderID="HeadContent">
</asp:Content>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <h2>About Aurora</h2>
    <p>
        Aurora gives you your home, group and mapped folders in the browser: browse, upload, download,
        rename, copy and delete your files with your Windows account.
    </p>
</asp:Content>
