// Stand-in for the DevExpress ASP.NET container controls (not served by any registry): popups,
// panels, tab pages, splitter panes and the callback panel, as ordinary Web Forms controls with
// only the members that Aurora's pages and markup use.
using System.Collections;
using System.Web.UI;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxPopupControl
{
    public class PopupControlContentControl : ContentControl
    {
    }

    /// <summary>
    /// A dialog: hidden unless ShowOnPageLoad is set, with its header text above its content.
    /// </summary>
    public class ASPxPopupControl : ContentOwnerControl
    {
        public string HeaderText { get; set; }

        public bool ShowOnPageLoad { get; set; }

        public bool Modal { get; set; }

        public bool AllowDragging { get; set; }

        public PopupHorizontalAlign PopupHorizontalAlign { get; set; }

        public PopupVerticalAlign PopupVerticalAlign { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!ShowOnPageLoad)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(HeaderText))
            {
                writer.RenderBeginTag(HtmlTextWriterTag.H3);
                writer.WriteEncodedText(HeaderText);
                writer.RenderEndTag();
            }
            base.RenderContents(writer);
        }
    }
}

namespace DevExpress.Web.ASPxPanel
{
    public class PanelContent : ContentControl
    {
    }

    public class ASPxPanel : ASPxWebControl
    {
        private ContentControlCollection panelCollection;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ContentControlCollection PanelCollection
        {
            get
            {
                if (panelCollection == null)
                    panelCollection = new ContentControlCollection { Owner = this };
                return panelCollection;
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            PanelCollection.Render(writer);
        }
    }
}

namespace DevExpress.Web.ASPxRoundPanel
{
    /// <summary>
    /// A panel with its header text above its content.
    /// </summary>
    public class ASPxRoundPanel : ASPxPanel.ASPxPanel
    {
        public string HeaderText { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.H3);
            writer.WriteEncodedText(HeaderText ?? "");
            writer.RenderEndTag();
            base.RenderContents(writer);
        }
    }
}

namespace DevExpress.Web.ASPxTabControl
{
    public class TabPage
    {
        private readonly ContentControlCollection contentCollection = new ContentControlCollection();

        public string Text { get; set; }

        public string Name { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ContentControlCollection ContentCollection { get { return contentCollection; } }
    }

    public class TabPageCollection : CollectionBase
    {
        private readonly Control owner;

        public TabPageCollection(Control owner)
        {
            this.owner = owner;
        }

        public TabPage this[int index] { get { return (TabPage)List[index]; } }

        public void Add(TabPage page)
        {
            List.Add(page);
            page.ContentCollection.Owner = owner;
        }
    }

    /// <summary>
    /// Tab pages rendered one after the other, each under its caption.
    /// </summary>
    public class ASPxPageControl : ASPxWebControl
    {
        private TabPageCollection tabPages;

        public int ActiveTabIndex { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TabPageCollection TabPages
        {
            get
            {
                if (tabPages == null)
                    tabPages = new TabPageCollection(this);
                return tabPages;
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (TabPage page in TabPages)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Fieldset);
                writer.RenderBeginTag(HtmlTextWriterTag.Legend);
                writer.WriteEncodedText(page.Text ?? "");
                writer.RenderEndTag();
                page.ContentCollection.Render(writer);
                writer.RenderEndTag();
            }
        }
    }
}

namespace DevExpress.Web.ASPxSplitter
{
    public class SplitterContentControl : ContentControl
    {
    }

    public class SplitterPane
    {
        private readonly ContentControlCollection contentCollection = new ContentControlCollection();

        public string Name { get; set; }

        public string Size { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ContentControlCollection ContentCollection { get { return contentCollection; } }
    }

    public class SplitterPaneCollection : CollectionBase
    {
        private readonly Control owner;

        public SplitterPaneCollection(Control owner)
        {
            this.owner = owner;
        }

        public SplitterPane this[int index] { get { return (SplitterPane)List[index]; } }

        public void Add(SplitterPane pane)
        {
            List.Add(pane);
            pane.ContentCollection.Owner = owner;
        }
    }

    /// <summary>
    /// Panes rendered side by side, each at its Size.
    /// </summary>
    public class ASPxSplitter : ASPxWebControl
    {
        private SplitterPaneCollection panes;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public SplitterPaneCollection Panes
        {
            get
            {
                if (panes == null)
                    panes = new SplitterPaneCollection(this);
                return panes;
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (SplitterPane pane in Panes)
            {
                writer.AddStyleAttribute("display", "inline-block");
                writer.AddStyleAttribute("vertical-align", "top");
                if (!string.IsNullOrEmpty(pane.Size))
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Width, pane.Size);
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                pane.ContentCollection.Render(writer);
                writer.RenderEndTag();
            }
        }
    }
}

namespace DevExpress.Web.ASPxCallbackPanel
{
    public class ASPxCallbackPanel : ASPxPanel.ASPxPanel
    {
    }
}
