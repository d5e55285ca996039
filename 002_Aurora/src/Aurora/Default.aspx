<%@ Page Title="Aurora" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Aurora._Default" %>

<asp:Content ID="HeaderContent" runat="server" ContentPlaceHolderID="HeadContent">
    <script type="text/javascript">
        // Copied or cut file paths, waiting for Paste: { action: "Copy" | "Cut", paths: [...] }.
        var clipboard = null;
        var uploadErrors = [];

        function showError(message) {
            dlgError_lblErrorText.SetText(message);
            dlgError.Show();
        }

        function confirmThen(message, onConfirm) {
            dlgConfirm_lblMessage.SetText(message);
            dlgConfirm.onConfirm = onConfirm;
            dlgConfirm.Show();
        }

        // A callback that meets an expired session fails with "[AUTH]"; reloading the page then
        // leads to the login page.
        function callbackError(s, e) {
            e.handled = true;
            if (e.message.indexOf("[AUTH]") >= 0) window.location.reload();
            else showError(e.message);
        }

        // The file grid follows the focused folder (also run once at start-up by the page).
        function trvFolders_FocusedNodeChanged(s, e) {
            var folder = trvFolders.GetFocusedNodeKey();
            grdFiles.PerformCallback(folder ? "Refresh@" + folder : "Refresh");
        }

        function trvFolders_ContextMenu(s, e) {
            if (e.objectType != "Node") return;
            s.SetFocusedNodeKey(e.objectKey);
            trvFolders_FocusedNodeChanged(s, null);
            mnuTreeCtx.ShowAtPos(ASPxClientUtils.GetEventX(e.htmlEvent), ASPxClientUtils.GetEventY(e.htmlEvent));
        }

        function trvFolders_EndCallback(s, e) {
            var dlid = s["cp-dlid"], renamed = s["cp-renamefolder"], deleted = s["cp-deletefolder"];
            delete s["cp-dlid"];
            delete s["cp-renamefolder"];
            delete s["cp-deletefolder"];
            if (dlid) download(dlid, false);
            if (renamed) {
                s.SetFocusedNodeKey(renamed);
                trvFolders_FocusedNodeChanged(s, null);
            }
            if (deleted) {
                s.SetFocusedNodeKey(deleted.substring(0, deleted.lastIndexOf("\\")));
                trvFolders_FocusedNodeChanged(s, null);
            }
        }

        function grdFiles_RowDblClick(s, e) {
            s.PerformCallback("Open@" + s.GetRowKey(e.visibleIndex));
        }

        // In the mobile view a tap on a file name opens the file (the page adds it to the cells):
        // DownloadImmediate.aspx streams the file whose hint path (the row's key) is in DLPath.
        function grdFiles_DataCellClick(cell, visibleIndex, fieldName) {
            document.cookie = "DLPath=" + encodeURIComponent(grdFiles.GetRowKey(visibleIndex)) + "; path=/";
            window.location.href = "DownloadImmediate.aspx";
        }

        function grdFiles_ContextMenu(s, e) {
            if (e.objectType != "row") return;
            if (!s.IsRowSelectedOnPage(e.index)) {
                s.UnselectRows();
                s.SelectRowOnPage(e.index);
            }
            s.SetFocusedRowIndex(e.index);
            mnuGridCtx.ShowAtPos(ASPxClientUtils.GetEventX(e.htmlEvent), ASPxClientUtils.GetEventY(e.htmlEvent));
        }

        function grdFiles_EndCallback(s, e) {
            var refreshed = s["cp-refreshed"], dlid = s["cp-dlid"], opid = s["cp-opid"], paste = s["cp-paste"];
            delete s["cp-refreshed"];
            delete s["cp-dlid"];
            delete s["cp-opid"];
            delete s["cp-paste"];
            if (refreshed) s.UnselectRows();
            if (dlid) download(dlid, false);
            if (opid) download(opid, true);
            if (paste) showError(paste);
        }

        // A file to open is offered in a dialog, since a window opened after a callback is blocked.
        function download(ticketId, open) {
            var url = "Download.aspx?p=" + encodeURIComponent(ticketId);
            if (open) {
                dlgOpenSingleFile.url = url + "&open=1";
                dlgOpenSingleFile.Show();
            }
            else window.location.href = url;
        }

        function withSelectedPaths(action) {
            grdFiles.GetSelectedFieldValues("Path", function (paths) {
                if (paths.length > 0) action(paths);
            });
        }

        function mnu_ItemClick(s, e) {
            var folder = trvFolders.GetFocusedNodeKey();
            var row = grdFiles.GetFocusedRowIndex();
            var name = e.item.name;
            switch (name) {
                case "RefreshFolder":
                    trvFolders.PerformCustomCallback("Refresh@" + folder);
                    break;
                case "NewFolder":
                    dlgCreateFolder_txtParent.SetText(folder);
                    dlgCreateFolder_txtNewFolder.SetText("");
                    dlgCreateFolder.Show();
                    break;
                case "RenameFolder":
                    dlgRenameFolder_txtFolder.SetText(folder);
                    dlgRenameFolder_txtNewName.SetText(folder.substring(folder.lastIndexOf("\\") + 1));
                    dlgRenameFolder.Show();
                    break;
                case "DeleteFolder":
                    confirmThen("Delete the folder " + folder + " and everything in it?", function () {
                        trvFolders.PerformCustomCallback("DeleteFolder@" + folder);
                    });
                    break;
                case "DownloadFolder":
                    trvFolders.PerformCustomCallback("Download@" + folder);
                    break;
                case "Refresh":
                    trvFolders_FocusedNodeChanged(trvFolders, null);
                    break;
                case "Upload":
                    dlgUpload.Show();
                    if (!hasSilverlight()) dlgDownloadSilverlight.Show();
                    break;
                case "Open":
                    if (row >= 0) grdFiles.PerformCallback("Open@" + grdFiles.GetRowKey(row));
                    break;
                case "Rename":
                    if (row >= 0) grdFiles.StartEditRow(row);
                    break;
                case "Download":
                    withSelectedPaths(function (paths) { grdFiles.PerformCallback("Download@" + paths.join("|")); });
                    break;
                case "Delete":
                    withSelectedPaths(function (paths) {
                        confirmThen("Delete the " + paths.length + " selected file(s)?", function () {
                            grdFiles.PerformCallback("Delete@" + paths.join("|"));
                        });
                    });
                    break;
                case "Copy":
                case "Cut":
                    withSelectedPaths(function (paths) { clipboard = { action: name, paths: paths }; });
                    break;
                case "Paste":
                    if (!clipboard) break;
                    grdFiles.PerformCallback("Paste@" + [clipboard.action, folder].concat(clipboard.paths).join("|"));
                    if (clipboard.action == "Cut") clipboard = null;
                    break;
                case "MobileView":
                    document.cookie = "auroraMobileView=" + (e.item.GetChecked() ? "true" : "false") + "; path=/";
                    window.location.reload();
                    break;
            }
        }

        function dlgCreateFolder_OK() {
            var name = dlgCreateFolder_txtNewFolder.GetText();
            if (!name) return;
            dlgCreateFolder.Hide();
            trvFolders.PerformCustomCallback("NewFolder@" + name);
        }

        function dlgRenameFolder_OK() {
            var name = dlgRenameFolder_txtNewName.GetText();
            if (!name) return;
            dlgRenameFolder.Hide();
            trvFolders.PerformCustomCallback("RenameFolder@" + name);
        }

        function hasSilverlight() {
            try {
                return !!(navigator.plugins["Silverlight Plug-In"] || new ActiveXObject("AgControl.AgControl"));
            }
            catch (ex) {
                return false;
            }
        }

        function UploadControl_FileUploadStart(s, e) {
            uploadErrors = [];
            dlgUpload.Hide();
            dlgUploadProgress.Show();
        }

        function UploadControl_UploadingProgressChanged(s, e) {
            lblFileName.SetText(e.currentFileName);
            lblCurrentUploadedFileLength.SetText(e.currentFileUploadedContentLength + " of " + e.currentFileContentLength + " bytes");
            progCurFile.SetPosition(e.currentFileProgress);
            lblUploadedFiles.SetText(e.fileCount + " file(s)");
            lblUploadedFileLength.SetText(e.uploadedContentLength + " of " + e.totalContentLength + " bytes");
            progTotal.SetPosition(e.progress);
        }

        function UploadControl_FileUploadComplete(s, e) {
            if (e.errorText) uploadErrors.push(e.errorText);
        }

        function UploadControl_FilesUploadComplete(s, e) {
            dlgUploadProgress.Hide();
            if (uploadErrors.length > 0) showError(uploadErrors.join("\n"));
            trvFolders_FocusedNodeChanged(trvFolders, null);
        }
    </script>
</asp:Content>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <dx:ASPxSplitter ID="ASPxSplitter1" runat="server" Width="100%" Height="600px">
        <Panes>
            <dx:SplitterPane Name="Folders" Size="30%">
                <ContentCollection>
                    <dx:SplitterContentControl ID="SplitterContentControl1" runat="server">
                        <dx:ASPxMenu ID="mnuFolders" runat="server">
                            <Items>
                                <dx:MenuItem Name="NewFolder" Text="New Folder">
                                    <Image Url="~/Images/Directory.png" />
                                </dx:MenuItem>
                                <dx:MenuItem Name="RenameFolder" Text="Rename" />
                                <dx:MenuItem Name="DeleteFolder" Text="Delete" />
                                <dx:MenuItem Name="DownloadFolder" Text="Download" />
                                <dx:MenuItem Name="RefreshFolder" Text="Refresh" />
                            </Items>
                            <ClientSideEvents ItemClick="mnu_ItemClick" />
                        </dx:ASPxMenu>
                        <dx:ASPxPanel ID="pnlTreeView" runat="server" Width="100%">
                            <PanelCollection>
                                <dx:PanelContent runat="server">
                                    <dx:ASPxTreeList ID="trvFolders" runat="server" ClientInstanceName="trvFolders" Width="100%"
                                        OnVirtualModeCreateChildren="trvFolders_VirtualModeCreateChildren"
                                        OnVirtualModeNodeCreating="trvFolders_VirtualModeNodeCreating"
                                        OnCustomCallback="trvFolders_CustomCallback">
                                        <Columns>
                                            <dx:TreeListImageColumn FieldName="ImgUrl" />
                                            <dx:TreeListDataColumn FieldName="Name" Caption="Folder" />
                                        </Columns>
                                        <Settings ShowColumnHeaders="False" />
                                        <SettingsBehavior AllowFocusedNode="True" />
                                        <ClientSideEvents FocusedNodeChanged="trvFolders_FocusedNodeChanged" EndCallback="trvFolders_EndCallback"
                                            ContextMenu="trvFolders_ContextMenu" CallbackError="callbackError" />
                                    </dx:ASPxTreeList>
                                </dx:PanelContent>
                            </PanelCollection>
                        </dx:ASPxPanel>
                    </dx:SplitterContentControl>
                </ContentCollection>
            </dx:SplitterPane>
            <dx:SplitterPane Name="Files">
                <ContentCollection>
                    <dx:SplitterContentControl ID="SplitterContentControl2" runat="server">
                        <dx:ASPxMenu ID="mnuFiles" runat="server">
                            <Items>
                                <dx:MenuItem Name="Upload" Text="Upload" />
                                <dx:MenuItem Name="Download" Text="Download" />
                                <dx:MenuItem Name="Open" Text="Open" />
                                <dx:MenuItem Name="Rename" Text="Rename" BeginGroup="True" />
                                <dx:MenuItem Name="Copy" Text="Copy" />
                                <dx:MenuItem Name="Cut" Text="Cut" />
                                <dx:MenuItem Name="Paste" Text="Paste" />
                                <dx:MenuItem Name="Delete" Text="Delete" />
                                <dx:MenuItem Name="Refresh" Text="Refresh" BeginGroup="True" />
                                <dx:MenuItem Name="MobileView" Text="Mobile View" GroupName="MobileView" />
                            </Items>
                            <ClientSideEvents ItemClick="mnu_ItemClick" />
                        </dx:ASPxMenu>
                        <dx:ASPxGridView ID="grdFiles" runat="server" ClientInstanceName="grdFiles" KeyFieldName="Path" Width="100%"
                            OnDataBinding="grdFiles_DataBinding" OnRowUpdating="grdFiles_RowUpdating"
                            OnCustomColumnDisplayText="grdFiles_CustomColumnDisplayText" OnCustomCallback="grdFiles_CustomCallback">
                            <Columns>
                                <dx:GridViewCommandColumn ShowSelectCheckbox="True" VisibleIndex="0" Width="20px" />
                                <dx:GridViewDataImageColumn FieldName="Icon" Caption=" " VisibleIndex="1" Width="20px" ReadOnly="True" />
                                <dx:GridViewDataTextColumn FieldName="Name" VisibleIndex="2" />
                                <dx:GridViewDataTextColumn FieldName="Size" VisibleIndex="3" Width="90px" ReadOnly="True" />
                                <dx:GridViewDataDateColumn FieldName="Modified" VisibleIndex="4" Width="140px" ReadOnly="True" />
                                <dx:GridViewDataDateColumn FieldName="Created" VisibleIndex="5" Width="140px" ReadOnly="True" />
                                <dx:GridViewDataDateColumn FieldName="Last Accessed" VisibleIndex="6" Width="140px" ReadOnly="True" />
                            </Columns>
                            <SettingsBehavior AllowFocusedRow="True" AllowSelectByRowClick="True" AllowMultiSelection="True" />
                            <SettingsEditing Mode="Inline" />
                            <ClientSideEvents RowDblClick="grdFiles_RowDblClick" EndCallback="grdFiles_EndCallback"
                                ContextMenu="grdFiles_ContextMenu" CallbackError="callbackError" />
                        </dx:ASPxGridView>
                    </dx:SplitterContentControl>
                </ContentCollection>
            </dx:SplitterPane>
        </Panes>
    </dx:ASPxSplitter>

    <dx:ASPxPopupControl ID="dlgUpload" runat="server" ClientInstanceName="dlgUpload" HeaderText="Upload Files" Modal="True"
        PopupHorizontalAlign="WindowCenter" PopupVerticalAlign="WindowCenter" AllowDragging="True">
        <ContentCollection>
            <dx:PopupControlContentControl ID="PopupControlContentControl4" runat="server">
                <dx:ASPxLabel ID="lblSelectMultipleFiles" runat="server"
                    Text="Choose the files to upload to the selected folder (hold Ctrl or Shift to choose several)." />
                <dx:ASPxUploadControl ID="UploadControl" runat="server" ClientInstanceName="UploadControl" Width="400px"
                    UploadMode="Advanced" OnFileUploadComplete="UploadControl_FileUploadComplete"
                    OnFilesUploadComplete="UploadControl_FilesUploadComplete">
                    <AdvancedModeSettings EnableMultiSelect="True" />
                    <ClientSideEvents FileUploadStart="UploadControl_FileUploadStart"
                        UploadingProgressChanged="UploadControl_UploadingProgressChanged"
                        FileUploadComplete="UploadControl_FileUploadComplete"
                        FilesUploadComplete="UploadControl_FilesUploadComplete" />
                </dx:ASPxUploadControl>
                <dx:ASPxCheckBox ID="chkOverwrite" runat="server" Text="Overwrite files that already exist" />
                <dx:ASPxButton ID="btnUpload" runat="server" Text="Upload" AutoPostBack="False">
                    <ClientSideEvents Click="function(s, e) { UploadControl.Upload(); }" />
                </dx:ASPxButton>
                <dx:ASPxButton ID="btnCloseUpload" runat="server" Text="Close" AutoPostBack="False">
                    <ClientSideEvents Click="function(s, e) { dlgUpload.Hide(); }" />
                </dx:ASPxButton>
            </dx:PopupControlContentControl>
        </ContentCollection>
    </dx:ASPxPopupControl>

    <dx:ASPxPopupControl ID="ASPxPopupControl1" runat="server" ClientInstanceName="dlgUploadProgress" HeaderText="Uploading"
        Modal="True" PopupHorizontalAlign="WindowCenter" PopupVerticalAlign="WindowCenter">
        <ContentCollection>
            <dx:PopupControlContentControl ID="PopupControlContentControl3" runat="server">
                <dx:ASPxLabel ID="lblFileName" runat="server" ClientInstanceName="lblFileName" />
                <dx:ASPxLabel ID="lblCurrentUploadedFileLength" runat="server" ClientInstanceName="lblCurrentUploadedFileLength" />
                <dx:ASPxProgressBar ID="progCurFile" runat="server" ClientInstanceName="progCurFile" Width="400px" />
                <dx:ASPxLabel ID="lblUploadedFiles" runat="server" ClientInstanceName="lblUploadedFiles" />
                <dx:ASPxLabel ID="lblUploadedFileLength" runat="server" ClientInstanceName="lblUploadedFileLength" />
                <dx:ASPxProgressBar ID="progTotal" runat="server" ClientInstanceName="progTotal" Width="400px" />
                <dx:ASPxLabel ID="lblProgressStatus" runat="server" Text="Uploading, please wait..." />
            </dx:PopupControlContentControl>
        </ContentCollection>
    </dx:ASPxPopupControl>

    <dx:ASPxPopupMenu ID="mnuGridCtx" runat="server" ClientInstanceName="mnuGridCtx">
        <Items>
            <dx:MenuItem Name="Open" Text="Open" />
            <dx:MenuItem Name="Download" Text="Download" />
            <dx:MenuItem Name="Rename" Text="Rename" BeginGroup="True" />
            <dx:MenuItem Name="Copy" Text="Copy" />
            <dx:MenuItem Name="Cut" Text="Cut" />
            <dx:MenuItem Name="Paste" Text="Paste" />
            <dx:MenuItem Name="Delete" Text="Delete" />
        </Items>
        <ClientSideEvents ItemClick="mnu_ItemClick" />
    </dx:ASPxPopupMenu>

    <dx:ASPxPopupMenu ID="mnuTreeCtx" runat="server" ClientInstanceName="mnuTreeCtx">
        <Items>
            <dx:MenuItem Name="NewFolder" Text="New Folder">
                <Image Url="~/Images/Directory.png" />
            </dx:MenuItem>
            <dx:MenuItem Name="RenameFolder" Text="Rename" />
            <dx:MenuItem Name="DeleteFolder" Text="Delete" />
            <dx:MenuItem Name="DownloadFolder" Text="Download" />
            <dx:MenuItem Name="Paste" Text="Paste" BeginGroup="True" />
            <dx:MenuItem Name="RefreshFolder" Text="Refresh" />
        </Items>
        <ClientSideEvents ItemClick="mnu_ItemClick" />
    </dx:ASPxPopupMenu>

    <dx:ASPxPopupControl ID="dlgCreateFolder" runat="server" ClientInstanceName="dlgCreateFolder" HeaderText="New Folder"
        Modal="True" PopupHorizontalAlign="WindowCenter" PopupVerticalAlign="WindowCenter">
        <ContentCollection>
            <dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server">
                <dx:ASPxPanel ID="Panel1" runat="server">
                    <PanelCollection>
                        <dx:PanelContent runat="server">
                            <dx:ASPxLabel ID="lblParent" runat="server" Text="In folder:" />
                            <dx:ASPxTextBox ID="dlgCreateFolder_txtParent" runat="server" ClientInstanceName="dlgCreateFolder_txtParent"
                                ReadOnly="True" Width="300px" />
                            <dx:ASPxLabel ID="lblNewFolder" runat="server" Text="New folder name:" />
                            <dx:ASPxTextBox ID="dlgCreateFolder_txtNewFolder" runat="server" ClientInstanceName="dlgCreateFolder_txtNewFolder"
                                Width="300px" />
                            <dx:ASPxButton ID="btnOK" runat="server" Text="OK" AutoPostBack="False">
                                <ClientSideEvents Click="function(s, e) { dlgCreateFolder_OK(); }" />
                            </dx:ASPxButton>
                            <dx:ASPxButton ID="btnCancel" runat="server" Text="Cancel" AutoPostBack="False">
                                <ClientSideEvents Click="function(s, e) { dlgCreateFolder.Hide(); }" />
                            </dx:ASPxButton>
                        </dx:PanelContent>
                    </PanelCollection>
                </dx:ASPxPanel>
            </dx:PopupControlContentControl>
        </ContentCollection>
    </dx:ASPxPopupControl>

    <dx:ASPxPopupControl ID="dlgRenameFolder" runat="server" ClientInstanceName="dlgRenameFolder" HeaderText="Rename Folder"
        Modal="True" PopupHorizontalAlign="WindowCenter" PopupVerticalAlign="WindowCenter">
        <ContentCollection>
            <dx:PopupControlContentControl ID="PopupControlContentControl2" runat="server">
                <dx:ASPxPanel ID="ASPxPanel1" runat="server">
                    <PanelCollection>
                        <dx:PanelContent ID="PanelContent1" runat="server">
                            <dx:ASPxLabel ID="ASPxLabel1" runat="server" Text="Folder:" />
                            <dx:ASPxTextBox ID="ASPxTextBox1" runat="server" ClientInstanceName="dlgRenameFolder_txtFolder"
                                ReadOnly="True" Width="300px" />
                            <dx:ASPxLabel ID="ASPxLabel2" runat="server" Text="New name:" />
                            <dx:ASPxTextBox ID="ASPxTextBox2" runat="server" ClientInstanceName="dlgRenameFolder_txtNewName" Width="300px" />
                            <dx:ASPxButton ID="ASPxButton1" runat="server" Text="OK" AutoPostBack="False">
                                <ClientSideEvents Click="function(s, e) { dlgRenameFolder_OK(); }" />
                            </dx:ASPxButton>
                            <dx:ASPxButton ID="ASPxButton2" runat="server" Text="Cancel" AutoPostBack="False">
                                <ClientSideEvents Click="function(s, e) { dlgRenameFolder.Hide(); }" />
                            </dx:ASPxButton>
                        </dx:PanelContent>
                    </PanelCollection>
                </dx:ASPxPanel>
            </dx:PopupControlContentControl>
        </ContentCollection>
    </dx:ASPxPopupControl>

    <dx:ASPxPopupControl ID="dlgDownloadSilverlight" runat="server" ClientInstanceName="dlgDownloadSilverlight"
        HeaderText="Microsoft Silverlight" PopupHorizontalAlign="WindowCenter" PopupVerticalAlign="WindowCenter">
        <ContentCollection>
            <dx:PopupControlContentControl runat="server">
                <dx:ASPxPanel ID="ASPxPanel2" runat="server">
                    <PanelCollection>
                        <dx:PanelContent runat="server">
                            <dx:ASPxImage ID="ASPxBinaryImage1" runat="server" ImageUrl="~/Images/Error.png" />
                            Choosing several files at once and the upload progress need Microsoft Silverlight;
                            without it, files are uploaded one at a time.
                            <a href="http://go.microsoft.com/fwlink/?LinkID=149156" target="_blank">Get Microsoft Silverlight</a>
                        </dx:PanelContent>
                    </PanelCollection>
                </dx:ASPxPanel>
            </dx:PopupControlContentControl>
        </ContentCollection>
    </dx:ASPxPopupControl>

    <dx:ASPxPopupControl ID="dlgOpenSingleFile" runat="server" ClientInstanceName="dlgOpenSingleFile" HeaderText="Open File"
        Modal="True" PopupHorizontalAlign="WindowCenter" PopupVerticalAlign="WindowCenter">
        <ContentCollection>
            <dx:PopupControlContentControl runat="server">
                <p>The file is ready to open.</p>
                <dx:ASPxButton ID="btnOpenSingleFile" runat="server" Text="Open" AutoPostBack="False">
                    <ClientSideEvents Click="function(s, e) { dlgOpenSingleFile.Hide(); window.open(dlgOpenSingleFile.url); }" />
                </dx:ASPxButton>
                <dx:ASPxButton ID="btnCloseSingleFile" runat="server" Text="Close" AutoPostBack="False">
                    <ClientSideEvents Click="function(s, e) { dlgOpenSingleFile.Hide(); }" />
                </dx:ASPxButton>
            </dx:PopupControlContentControl>
        </ContentCollection>
    </dx:ASPxPopupControl>
</asp:Content>
