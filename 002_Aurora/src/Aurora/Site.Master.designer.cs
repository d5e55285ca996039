namespace Aurora {
    public partial class SiteMaster {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder HeadContent;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.LoginView HeadLoginView;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divConfig;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkConfig;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divStorage;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor A1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContent;
        protected global::System.Web.UI.WebControls.Image Image1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spVersion;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl dlgConfirm;
        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl2;
        protected global::DevExpress.Web.ASPxPanel.ASPxPanel ASPxPanel1;
        protected global::DevExpress.Web.ASPxPanel.PanelContent PanelContent1;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel dlgConfirm_lblMessage;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton dlgConfirm_btnOK;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton dlgConfirm_btnCancel;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl dlgError;
        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl1;
        protected global::DevExpress.Web.ASPxEditors.ASPxImage ASPxBinaryImage1;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lblErrorText;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnDlgErrorOK;
    }
}
