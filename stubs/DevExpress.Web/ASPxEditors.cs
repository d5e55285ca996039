// Stand-in for the DevExpress ASP.NET editors (not served by any registry): ordinary Web Forms
// controls with only the members that Aurora's pages and markup use.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxLabel : Label
    {
        public string ClientInstanceName { get; set; }
    }

    /// <summary>
    /// A button; with AutoPostBack off it only runs its client Click handler.
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxButton : Button
    {
        private readonly ClientSideEvents clientSideEvents = new ClientSideEvents();

        public ASPxButton()
        {
            AutoPostBack = true;
        }

        public string ClientInstanceName { get; set; }

        public bool AutoPostBack { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(clientSideEvents.Click))
                OnClientClick = "(" + clientSideEvents.Click + ")(this, {});" + (AutoPostBack ? "" : " return false;");
            else if (!AutoPostBack)
                OnClientClick = "return false;";
            base.AddAttributesToRender(writer);
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxTextBox : TextBox
    {
        private readonly ClientSideEvents clientSideEvents = new ClientSideEvents();

        public string ClientInstanceName { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(clientSideEvents.KeyDown))
                writer.AddAttribute("onkeydown", "(" + clientSideEvents.KeyDown + ")(this, { htmlEvent: event });");
            base.AddAttributesToRender(writer);
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class ASPxCheckBox : CheckBox
    {
        private readonly ClientSideEvents clientSideEvents = new ClientSideEvents();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }
    }

    public class ASPxImage : Image
    {
    }

    /// <summary>
    /// A progress bar; DevExpress' client script moves it, so the stand-in renders an empty box.
    /// </summary>
    public class ASPxProgressBar : ASPxWebControl
    {
    }
}
