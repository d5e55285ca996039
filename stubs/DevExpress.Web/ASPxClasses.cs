// Stand-in for the DevExpress ASP.NET controls (not served by any registry): ordinary Web Forms
// controls with only the members that Aurora's pages and markup use. No DevExpress client-side
// script API is provided; the controls render plain HTML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxClasses
{
    /// <summary>
    /// Base of the stand-in controls: inner tags of the markup are properties, not child controls.
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxWebControl : WebControl
    {
        private readonly Dictionary<string, object> jsProperties = new Dictionary<string, object>();

        public ASPxWebControl() : base(HtmlTextWriterTag.Div) { }

        /// <summary>The name of the control's client object in DevExpress pages.</summary>
        public string ClientInstanceName { get; set; }

        /// <summary>Values that DevExpress hands to the client object after a callback.</summary>
        public Dictionary<string, object> JSProperties { get { return jsProperties; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            foreach (KeyValuePair<string, object> property in jsProperties)
                writer.AddAttribute("data-" + property.Key, Convert.ToString(property.Value));
        }
    }

    /// <summary>
    /// Client event handlers as the markup names them (JavaScript function text).
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ClientSideEvents
    {
        public string Click { get; set; }
        public string KeyDown { get; set; }
        public string CheckedChanged { get; set; }
        public string ItemClick { get; set; }
        public string EndCallback { get; set; }
        public string CallbackError { get; set; }
        public string RowDblClick { get; set; }
        public string ContextMenu { get; set; }
        public string FocusedNodeChanged { get; set; }
        public string FileUploadComplete { get; set; }
        public string FilesUploadComplete { get; set; }
        public string FileUploadStart { get; set; }
        public string UploadingProgressChanged { get; set; }
    }

    /// <summary>
    /// Where a popup is placed horizontally.
    /// </summary>
    public enum PopupHorizontalAlign
    {
        NotSet,
        WindowCenter
    }

    /// <summary>
    /// Where a popup is placed vertically.
    /// </summary>
    public enum PopupVerticalAlign
    {
        NotSet,
        WindowCenter
    }

    /// <summary>
    /// The image of an item (a menu item): its URL.
    /// </summary>
    public class ItemImageProperties
    {
        public string Url { get; set; }
    }

    /// <summary>
    /// A container of markup content (popup, panel, tab page or splitter pane content).
    /// </summary>
    public class ContentControl : Control
    {
    }

    /// <summary>
    /// The content controls of an item; they join the owner control's children once it is known.
    /// </summary>
    public class ContentControlCollection : CollectionBase
    {
        private Control owner;

        public Control Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                foreach (Control content in List)
                    owner.Controls.Add(content);
            }
        }

        public ContentControl this[int index] { get { return (ContentControl)List[index]; } }

        public void Add(ContentControl content)
        {
            List.Add(content);
            if (owner != null)
                owner.Controls.Add(content);
        }

        internal void Render(HtmlTextWriter writer)
        {
            foreach (Control content in List)
                content.RenderControl(writer);
        }
    }

    /// <summary>
    /// A control whose markup content is held in a ContentCollection.
    /// </summary>
    public class ContentOwnerControl : ASPxWebControl
    {
        private ContentControlCollection contentCollection;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ContentControlCollection ContentCollection
        {
            get
            {
                if (contentCollection == null)
                    contentCollection = new ContentControlCollection { Owner = this };
                return contentCollection;
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            ContentCollection.Render(writer);
        }
    }
}
