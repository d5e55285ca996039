<%@ Page Title="Aurora Configuration" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Config.aspx.cs" Inherits="Aurora.Admin.Config" %>

<asp:Content ID="HeaderContent" runat="server" ContentPlaceHolderID="HeadContent">
    <script type="text/javascript">
        // Attached by the page to the storage mapping editors: Enter saves the row instead of
        // submitting the page, Escape drops the edit.
        function grdCollab_KeyDown(s, e) {
            var key = ASPxClientUtils.GetKeyCode(e.htmlEvent);
            if (key == 13) {
                ASPxClientUtils.PreventEvent(e.htmlEvent);
                grdCollab.UpdateEdit();
            }
            else if (key == 27) {
                grdCollab.CancelEdit();
            }
        }
    </script>
</asp:Content>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <h2>Aurora Configuration</h2>
    <asp:Label ID="lblFailure" runat="server" CssClass="failureNotification" />
    <dx:ASPxPageControl ID="tbcConfig" runat="server" ActiveTabIndex="0" Width="100%">
        <TabPages>
            <dx:TabPage Name="Settings" Text="Settings">
                <ContentCollection>
                    <dx:ContentControl ID="ContentControl1" runat="server">
                        <dx:ASPxRoundPanel ID="pnlLicensing" runat="server" HeaderText="Licensing" Width="100%">
                            <PanelCollection>
                                <dx:PanelContent runat="server">
                                    <table>
                                        <tr id="rLicenseType" runat="server">
                                            <td colspan="2">
                                                <dx:ASPxLabel ID="lblLicenseType" runat="server" CssClass="failureNotification" />
                                            </td>
                                        </tr>
                                        <tr id="Tr1" runat="server">
                                            <td><dx:ASPxLabel ID="lblLicenseExpirationCaption" runat="server" Text="Expires:" /></td>
                                            <td><dx:ASPxLabel ID="lblLicenseExpiration" runat="server" /></td>
                                        </tr>
                                        <tr>
                                            <td><dx:ASPxLabel ID="lblLicenseOrgCaption" runat="server" Text="Organization:" /></td>
                                            <td><dx:ASPxLabel ID="lblLicenseOrg" runat="server" /></td>
                                        </tr>
                                        <tr>
                                            <td><dx:ASPxLabel ID="lblLicenseForestCaption" runat="server" Text="Forest:" /></td>
                                            <td><dx:ASPxLabel ID="lblLicenseForest" runat="server" /></td>
                                        </tr>
                                        <tr>
                                            <td><dx:ASPxLabel ID="lblLicenseCountCaption" runat="server" Text="Licensed users:" /></td>
                                            <td><dx:ASPxLabel ID="lblLicenseCount" runat="server" /></td>
                                        </tr>
                                        <tr id="rAuthUsers" runat="server">
                                            <td><dx:ASPxLabel ID="lblAuthUsersCountCaption" runat="server" Text="Authorized users:" /></td>
                                            <td><dx:ASPxLabel ID="lblAuthUsersCount" runat="server" /></td>
                                        </tr>
                                    </table>
                                    <dx:ASPxButton ID="btnShowUploadLicense" runat="server" Text="Upload License..." AutoPostBack="False">
                                        <ClientSideEvents Click="function(s, e) { dlgUpload.Show(); }" />
                                    </dx:ASPxButton>
                                </dx:PanelContent>
                            </PanelCollection>
                        </dx:ASPxRoundPanel>
                        <dx:ASPxRoundPanel ID="pnlProxy" runat="server" HeaderText="Proxy Account" Width="100%">
                            <PanelCollection>
                                <dx:PanelContent runat="server">
                                    <dx:ASPxLabel ID="lblProxyAccountCaption" runat="server" Text="Proxy account (DOMAIN\user):"
                                        AssociatedControlID="txtProxyAccount" />
                                    <dx:ASPxTextBox ID="txtProxyAccount" runat="server" Width="300px" />
                                    <dx:ASPxButton ID="btnProvisionProxyAccount" runat="server" Text="Provision Proxy Account"
                                        OnClick="btnProvisionProxyAccount_Click" />
                                </dx:PanelContent>
                            </PanelCollection>
                        </dx:ASPxRoundPanel>
                        <dx:ASPxRoundPanel ID="pnlAuthGroups" runat="server" HeaderText="Groups" Width="100%">
                            <PanelCollection>
                                <dx:PanelContent runat="server">
                                    <dx:ASPxLabel ID="lblAuthorizedUsers" runat="server" Text="Authorized users group (DOMAIN\group):"
                                        AssociatedControlID="txtAuthorizedUsers" />
                                    <dx:ASPxTextBox ID="txtAuthorizedUsers" runat="server" Width="300px" />
                                    <dx:ASPxLabel ID="lblDeniedUsers" runat="server" Text="Unauthorized users group (DOMAIN\group, optional):"
                                        AssociatedControlID="txtDeniedUsers" />
                                    <dx:ASPxTextBox ID="txtDeniedUsers" runat="server" Width="300px" />
                                </dx:PanelContent>
                            </PanelCollection>
                        </dx:ASPxRoundPanel>
                        <dx:ASPxRoundPanel ID="pnlUserStorage" runat="server" HeaderText="Storage" Width="100%">
                            <PanelCollection>
                                <dx:PanelContent runat="server">
                                    <dx:ASPxLabel ID="lblUploadTempFolder" runat="server" Text="File upload temporary folder:"
                                        AssociatedControlID="txtUploadTempFolder" />
                                    <dx:ASPxTextBox ID="txtUploadTempFolder" runat="server" Width="300px" />
                                    <dx:ASPxCheckBox ID="chkEnableFSFCollab" runat="server" Text="Show the users' group storage folders" />
                                    <dx:ASPxCheckBox ID="chkEnableFSFAux" runat="server" Text="Show the users' auxiliary storage folders" />
                                </dx:PanelContent>
                            </PanelCollection>
                        </dx:ASPxRoundPanel>
                        <dx:ASPxButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
                    </dx:ContentControl>
                </ContentCollection>
            </dx:TabPage>
            <dx:TabPage Name="StorageMappings" Text="Storage Mappings">
                <ContentCollection>
                    <dx:ContentControl ID="ContentControl2" runat="server">
                        <dx:ASPxGridView ID="grdCollab" runat="server" ClientInstanceName="grdCollab" KeyFieldName="Alias" Width="100%"
                            OnDataBinding="grdCollab_DataBinding" OnRowUpdating="grdCollab_RowUpdating"
                            OnRowInserting="grdCollab_RowInserting" OnRowDeleting="grdCollab_RowDeleting"
                            OnCellEditorInitialize="grdCollab_CellEditorInitialize">
                            <Columns>
                                <dx:GridViewCommandColumn VisibleIndex="0" Width="120px">
                                    <NewButton Visible="True" />
                                    <EditButton Visible="True" />
                                    <DeleteButton Visible="True" />
                                </dx:GridViewCommandColumn>
                                <dx:GridViewDataTextColumn FieldName="Alias" VisibleIndex="1" />
                                <dx:GridViewDataTextColumn FieldName="Account" Caption="Group (DOMAIN\group)" VisibleIndex="2" />
                                <dx:GridViewDataTextColumn FieldName="Path" Caption="Path (\\server\share)" VisibleIndex="3" />
                            </Columns>
                            <SettingsBehavior ConfirmDelete="True" />
                        </dx:ASPxGridView>
                    </dx:ContentControl>
                </ContentCollection>
            </dx:TabPage>
        </TabPages>
    </dx:ASPxPageControl>

    <dx:ASPxPopupControl ID="dlgUpload" runat="server" ClientInstanceName="dlgUpload" HeaderText="Upload License" Modal="True"
        PopupHorizontalAlign="WindowCenter" PopupVerticalAlign="WindowCenter">
        <ContentCollection>
            <dx:PopupControlContentControl ID="PopupControlContentControl4" runat="server">
                <dx:ASPxLabel ID="lblSelectMultipleFiles" runat="server" Text="Choose the license file (Aurora.lic):" />
                <dx:ASPxUploadControl ID="UploadControl" runat="server" ClientInstanceName="UploadControl" Width="400px"
                    OnFileUploadComplete="UploadControl_FileUploadComplete" />
                <dx:ASPxButton ID="btnUpload" runat="server" Text="Upload" />
                <dx:ASPxButton ID="btnCloseUpload" runat="server" Text="Close" AutoPostBack="False">
                    <ClientSideEvents Click="function(s, e) { dlgUpload.Hide(); }" />
                </dx:ASPxButton>
            </dx:PopupControlContentControl>
        </ContentCollection>
    </dx:ASPxPopupControl>
</asp:Content>
