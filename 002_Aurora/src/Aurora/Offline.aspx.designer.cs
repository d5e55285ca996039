namespace Aurora {
    public partial class Offline {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::DevExpress.Web.ASPxPopupControl.ASPxPopupControl dlgOffline;
        protected global::DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl1;
        protected global::DevExpress.Web.ASPxPanel.ASPxPanel Panel1;
        protected global::DevExpress.Web.ASPxPanel.PanelContent PanelContent1;
        protected global::DevExpress.Web.ASPxEditors.ASPxImage ASPxBinaryImage1;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lblErrorText;
    }
}
