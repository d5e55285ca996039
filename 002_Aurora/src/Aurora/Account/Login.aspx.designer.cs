namespace Aurora.Account
{
    public partial class Login
    {
        protected global::System.Web.UI.WebControls.Label lblFailure;
        protected global::System.Web.UI.WebControls.ValidationSummary LoginUserValidationSummary;
        protected global::System.Web.UI.WebControls.Label UserNameLabel;
        protected global::System.Web.UI.WebControls.TextBox txtUserName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator UserNameRequired;
        protected global::System.Web.UI.WebControls.Label PasswordLabel;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator PasswordRequired;
        protected global::System.Web.UI.WebControls.Button btnLogin;
        protected global::DevExpress.Web.ASPxEditors.ASPxCheckBox chkUseMobileDeviceView;
        protected global::System.Web.UI.WebControls.Label lblJavascriptCookies;
    }
}
