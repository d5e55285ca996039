<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DownloadImmediate.aspx.cs" Inherits="Aurora.DownloadImmediate" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Aurora download</title>
</head>
<body>
    <form id="form1" runat="server">
        <dx:ASPxPopupControl ID="dlgOffline" runat="server" HeaderText="Download" ShowOnPageLoad="True">
            <ContentCollection>
                <dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server">
                    <dx:ASPxPanel ID="Panel1" runat="server">
                        <PanelCollection>
                            <dx:PanelContent ID="PanelContent1" runat="server">
                                <dx:ASPxImage ID="ASPxBinaryImage1" runat="server" ImageUrl="~/Images/Error.png" />
                                <dx:ASPxLabel ID="lblErrorText" runat="server" />
                            </dx:PanelContent>
                        </PanelCollection>
                    </dx:ASPxPanel>
                </dx:PopupControlContentControl>
            </ContentCollection>
        </dx:ASPxPopupControl>
    </form>
</body>
</html>
