/*
 * Base page whose constructor hooks PreInit to apply the global theme and Init to register a
 * script defining window.ApplicationRootURL. It gives derived pages typed access to session state,
 * with the impersonated user under CCUSER and the configuration under Config, and to the
 * configuration and mappings file paths held in Global.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CALMENO.Win32;

namespace Aurora
{
    public class CCPageBase : System.Web.UI.Page
    {
        public CCPageBase()
        {
            Page.PreInit += new EventHandler(CCPageBase_PreInit);
            Page.Init += new EventHandler(CCPageBase_Init);
        }

        private void CCPageBase_PreInit(object sender, EventArgs e)
        {
            // Theme can be assigned only up to PreInit, which is why this runs in that handler.
            Page.Theme = Global.Theme;
        }

        private void CCPageBase_Init(object sender, EventArgs e)
        {
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "FullApplicationPath", "<script language=javascript>window.ApplicationRootURL = '"+ HttpUtility.JavaScriptStringEncode(FullApplicationPath()) + "';</script>", false); 
        }

        /// <summary>
        /// Returns a fully qualified application path (scheme, host, port and application path)
        /// </summary>
        protected string FullApplicationPath()
        {
            return Request.Url.GetLeftPart(UriPartial.Authority) + Request.ApplicationPath;
        }


        protected UserImpersonation LoggedInUser
        {
            get { return Session["CCUSER"] as UserImpersonation; }
            set { Session["CCUSER"] = value; }
        }
        protected AuroraConfig Config
        {
            get { return Session["Config"] as AuroraConfig; }
        }
        protected string ApplicationConfigPath
        {
            get { return Global.ConfigPath; }
        }

        protected string StorageMappingsPath
        {
            get { return Global.MappingsPath; }
        }
    }
}
