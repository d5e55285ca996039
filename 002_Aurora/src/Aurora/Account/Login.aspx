<%@ Page Title="Log In" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="Aurora.Account.Login" %>

<asp:Content ID="HeaderContent" runat="server" ContentPlaceHolderID="HeadContent">
    <script type="text/javascript">
        function chkUseMobileDeviceView_CheckedChanged(s, e) {
            document.cookie = "auroraMobileView=" + (s.GetChecked() ? "true" : "false") + "; path=/";
        }
    </script>
</asp:Content>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <h2>Log In</h2>
    <p>Please enter your Windows user name (DOMAIN\user) and password.</p>
    <asp:Label ID="lblFailure" runat="server" CssClass="failureNotification" EnableViewState="false" />
    <asp:ValidationSummary ID="LoginUserValidationSummary" runat="server" CssClass="failureNotification" ValidationGroup="LoginUserValidationGroup" />
    <fieldset class="login">
        <legend>Account Information</legend>
        <p>
            <asp:Label ID="UserNameLabel" runat="server" AssociatedControlID="txtUserName">User name:</asp:Label>
            <asp:TextBox ID="txtUserName" runat="server" CssClass="textEntry" />
            <asp:RequiredFieldValidator ID="UserNameRequired" runat="server" ControlToValidate="txtUserName" CssClass="failureNotification"
                ErrorMessage="User name is required." ToolTip="User name is required." ValidationGroup="LoginUserValidationGroup">*</asp:RequiredFieldValidator>
        </p>
        <p>
            <asp:Label ID="PasswordLabel" runat="server" AssociatedControlID="txtPassword">Password:</asp:Label>
            <asp:TextBox ID="txtPassword" runat="server" CssClass="passwordEntry" TextMode="Password" />
            <asp:RequiredFieldValidator ID="PasswordRequired" runat="server" ControlToValidate="txtPassword" CssClass="failureNotification"
                ErrorMessage="Password is required." ToolTip="Password is required." ValidationGroup="LoginUserValidationGroup">*</asp:RequiredFieldValidator>
        </p>
        <p>
            <dx:ASPxCheckBox ID="chkUseMobileDeviceView" runat="server" Text="Use the mobile device view">
                <ClientSideEvents CheckedChanged="chkUseMobileDeviceView_CheckedChanged" />
            </dx:ASPxCheckBox>
        </p>
    </fieldset>
    <p class="submitButton">
        <asp:Button ID="btnLogin" runat="server" Text="Log In" OnClick="btnLogin_Click" ValidationGroup="LoginUserValidationGroup" />
    </p>
    <asp:Label ID="lblJavascriptCookies" runat="server" CssClass="failureNotification"
        Text="JavaScript and cookies must be enabled in your browser to use Aurora." />
    <script type="text/javascript">
        if (navigator.cookieEnabled) document.getElementById("<%= lblJavascriptCookies.ClientID %>").style.display = "none";
    </script>
</asp:Content>
