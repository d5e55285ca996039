/*
 * Signs the user out of forms authentication and redirects to the login page, adding the referring
 * page's URL-encoded path and query as ReturnUrl when a referrer exists.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Aurora.Account
{
    public partial class Logout : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            FormsAuthentication.SignOut();
            Uri refUrl = Request.UrlReferrer;
            string url = FormsAuthentication.LoginUrl;
            if (refUrl != null) url = FormsAuthentication.LoginUrl + "?ReturnUrl=" + Server.UrlEncode(refUrl.PathAndQuery);
            Response.Redirect(url);
        }
    }
}
