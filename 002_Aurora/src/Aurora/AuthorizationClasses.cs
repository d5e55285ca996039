using System;
using System.Web;
using System.Web.Security;
using CALMENO.Win32;

namespace Aurora
{
    // Page for all users logged in
    public class CCAuthenticatedUserPage : CCPageBase
    {
        public CCAuthenticatedUserPage()
        {
            Page.Init += new EventHandler(CCAuthenticatedUserPage_Init);
        }
        private void CCAuthenticatedUserPage_Init(object sender, EventArgs e)
        {
            EnsureUserSessionIsValid();
        }
        /// <summary>
        /// The session is rejected when a remote request meets an incomplete config, or when the
        /// forms cookie is valid but the session lost its user, for example after a session
        /// timeout.
        /// </summary>
        protected void EnsureUserSessionIsValid()
        {
            if (
                (Global.IncompleteConfig && !Request.IsLocal)
                || 
                (Context.User.Identity.IsAuthenticated && LoggedInUser == null)
                )
            // User is not authenticated?
            {
                // The login page itself is excluded so that it cannot redirect to itself in a
                // loop.
                if (Request.Url.AbsolutePath != FormsAuthentication.LoginUrl)
                {
                    Session.Clear();
                    FormsAuthentication.SignOut();

                    // A callback cannot follow a redirect, so an exception is thrown instead.
                    if (!IsCallback) // This is a page request
                    {
                        // Invalid session. Kick back to login screen
                        FormsAuthentication.RedirectToLoginPage();
                        // Response.End stops the rest of the page lifecycle from running against
                        // the cleared session.
                        Response.End();
                    }
                    else // This is a callback request - throw exception
                        throw new AuthException();
                }
            }
        }
    }

    // Page for only admin user logged in
    public class CCAdminPage : CCAuthenticatedUserPage
    {
        /// <summary>
        /// This runs after the authenticated-user Init handler, because the base constructor
        /// subscribes first.
        /// </summary>
        public CCAdminPage()
        {
            Page.Init += new EventHandler(CCAdminPage_Init);
        }
        private void CCAdminPage_Init(object sender, EventArgs e)
        {
            EnsureUserIsAdmin();
        }
        protected void EnsureUserIsAdmin()
        {
            // The "admin" check here means the request came from the local machine only. Remote
            // callers get 403.
            if (!Request.IsLocal)
            {
                Response.StatusCode = 403;
                Response.End();
            }
        }
    }
}
