/*
 * Code-behind for the offline page; its load handler is empty, so this file adds no page logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CALMENO.Win32;

namespace Aurora {
    public partial class Offline : CCPageBase {
        protected void Page_Load(object sender, EventArgs e) {
        }
    }
}
