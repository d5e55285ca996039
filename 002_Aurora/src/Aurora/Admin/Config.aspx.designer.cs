namespace Aurora.Admin
{
	public partial class Config
	{
		protected System.Web.UI.WebControls.Label lblFailure;
		protected DevExpress.Web.ASPxTabControl.ASPxPageControl tbcConfig;
		protected DevExpress.Web.ASPxClasses.ContentControl ContentControl1;
		protected DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel pnlLicensing;
		protected System.Web.UI.HtmlControls.HtmlTableRow rLicenseType;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblLicenseType;
		protected System.Web.UI.HtmlControls.HtmlTableRow Tr1;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblLicenseExpirationCaption;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblLicenseExpiration;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblLicenseOrgCaption;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblLicenseOrg;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblLicenseForestCaption;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblLicenseForest;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblLicenseCountCaption;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblLicenseCount;
		protected System.Web.UI.HtmlControls.HtmlTableRow rAuthUsers;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblAuthUsersCountCaption;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblAuthUsersCount;
		protected DevExpress.Web.ASPxEditors.ASPxButton btnShowUploadLicense;
		protected DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel pnlProxy;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblProxyAccountCaption;
		protected DevExpress.Web.ASPxEditors.ASPxTextBox txtProxyAccount;
		protected DevExpress.Web.ASPxEditors.ASPxButton btnProvisionProxyAccount;
		protected DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel pnlAuthGroups;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblAuthorizedUsers;
		protected DevExpress.Web.ASPxEditors.ASPxTextBox txtAuthorizedUsers;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblDeniedUsers;
		protected DevExpress.Web.ASPxEditors.ASPxTextBox txtDeniedUsers;
		protected DevExpress.Web.ASPxRoundPanel.ASPxRoundPanel pnlUserStorage;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblUploadTempFolder;
		protected DevExpress.Web.ASPxEditors.ASPxTextBox txtUploadTempFolder;
		protected DevExpress.Web.ASPxEditors.ASPxCheckBox chkEnableFSFCollab;
		protected DevExpress.Web.ASPxEditors.ASPxCheckBox chkEnableFSFAux;
		protected DevExpress.Web.ASPxEditors.ASPxButton btnSave;
		protected DevExpress.Web.ASPxClasses.ContentControl ContentControl2;
		protected DevExpress.Web.ASPxGridView.ASPxGridView grdCollab;
		protected DevExpress.Web.ASPxPopupControl.ASPxPopupControl dlgUpload;
		protected DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl4;
		protected DevExpress.Web.ASPxEditors.ASPxLabel lblSelectMultipleFiles;
		protected DevExpress.Web.ASPxUploadControl.ASPxUploadControl UploadControl;
		protected DevExpress.Web.ASPxEditors.ASPxButton btnUpload;
		protected DevExpress.Web.ASPxEditors.ASPxButton btnCloseUpload;
	}
}
