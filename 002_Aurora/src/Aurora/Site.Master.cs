using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace Aurora {
    public partial class SiteMaster : System.Web.UI.MasterPage {
        protected void Page_Load(object sender, EventArgs e) {
            spVersion.InnerText = "Aurora " + Global.PackageVersion +" ";

            // Při spuštění z localhostu jsou viditelné oba odkazy
            // Po konfiguraci se viditelnost přepíná mezi které se podle Request Path
            if (!Request.IsLocal) {
                // Remote requests never see the configuration link.
                divConfig.Visible = false;
            } else {
                // Compares the request path against the application-relative URL, so it still
                // works when the site runs under a virtual directory.
                if (Request.Url.LocalPath == ResolveUrl("~/Admin/Config.aspx")) {
                    divConfig.Visible = false;
                    divStorage.Visible = true;
                }
            }
        }
    }
}
