namespace Aurora
{
    public partial class _Default
    {
        protected global::DevExpress.Web.ASPxSplitter.ASPxSplitter ASPxSplitter1;
        protected global::DevExpress.Web.ASPxSplitter.SplitterContentControl SplitterContentControl1;
        protected global::DevExpress.Web.ASPxMenu.ASPxMenu mnuFolders;
        protected global::DevExpress.Web.ASPxPanel.ASPxPanel pnlTreeView;
        protected global::DevExpress.Web.ASPxTreeList.ASPxTreeList trvFolders;
        protected global::DevExpress.Web.ASPxSplitter.SplitterContentControl SplitterContentControl2;
        protected global::DevExpress.Web.ASPxMenu.ASPxMenu mnuFiles;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView grdFiles;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl dlgUpload;
        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl4;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lblSelectMultipleFiles;
        protected global::DevExpress.Web.ASPxUploadControl.ASPxUploadControl UploadControl;
        protected global::DevExpress.Web.ASPxEditors.ASPxCheckBox chkOverwrite;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnUpload;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnCloseUpload;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl ASPxPopupControl1;
        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl3;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lblFileName;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lblCurrentUploadedFileLength;
        protected global::DevExpress.Web.ASPxEditors.ASPxProgressBar progCurFile;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lblUploadedFiles;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lblUploadedFileLength;
        protected global::DevExpress.Web.ASPxEditors.ASPxProgressBar progTotal;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lblProgressStatus;
        protected global::DevExpress.Web.ASPxMenu.ASPxPopupMenu mnuGridCtx;
        protected global::DevExpress.Web.ASPxMenu.ASPxPopupMenu mnuTreeCtx;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl dlgCreateFolder;
        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl1;
        protected global::DevExpress.Web.ASPxPanel.ASPxPanel Panel1;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lblParent;
        protected global::DevExpress.Web.ASPxEditors.ASPxTextBox dlgCreateFolder_txtParent;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lblNewFolder;
        protected global::DevExpress.Web.ASPxEditors.ASPxTextBox dlgCreateFolder_txtNewFolder;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnOK;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnCancel;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl dlgRenameFolder;
        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl2;
        protected global::DevExpress.Web.ASPxPanel.ASPxPanel ASPxPanel1;
        protected global::DevExpress.Web.ASPxPanel.PanelContent PanelContent1;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel ASPxLabel1;
        protected global::DevExpress.Web.ASPxEditors.ASPxTextBox ASPxTextBox1;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel ASPxLabel2;
        protected global::DevExpress.Web.ASPxEditors.ASPxTextBox ASPxTextBox2;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton ASPxButton1;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton ASPxButton2;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl dlgDownloadSilverlight;
        protected global::DevExpress.Web.ASPxPanel.ASPxPanel ASPxPanel2;
        protected global::DevExpress.Web.ASPxEditors.ASPxImage ASPxBinaryImage1;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl dlgOpenSingleFile;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnOpenSingleFile;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnCloseSingleFile;
    }
}
