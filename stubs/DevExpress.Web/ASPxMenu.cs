// Stand-in for the DevExpress ASP.NET menus (not served by any registry): ordinary Web Forms
// controls with only the members that Aurora's pages and markup use.
using System.Collections;
using System.Web.UI;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxMenu
{
    public class MenuItem
    {
        private readonly MenuItemCollection items = new MenuItemCollection();
        private readonly ItemImageProperties image = new ItemImageProperties();

        public MenuItem()
        {
            Visible = true;
        }

        public string Name { get; set; }

        public string Text { get; set; }

        public bool Visible { get; set; }

        public bool Checked { get; set; }

        public string GroupName { get; set; }

        public bool BeginGroup { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ItemImageProperties Image { get { return image; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public MenuItemCollection Items { get { return items; } }
    }

    public class MenuItemCollection : CollectionBase
    {
        public MenuItem this[int index] { get { return (MenuItem)List[index]; } }

        public void Add(MenuItem item)
        {
            List.Add(item);
        }

        /// <summary>
        /// Finds an item by name at any depth; null when there is none.
        /// </summary>
        public MenuItem FindByName(string name)
        {
            foreach (MenuItem item in List)
            {
                if (item.Name == name)
                    return item;
                MenuItem found = item.Items.FindByName(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal void Render(HtmlTextWriter writer)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (MenuItem item in List)
            {
                if (!item.Visible)
                    continue;
                if (item.Name != null)
                    writer.AddAttribute("data-name", item.Name);
                if (item.Checked)
                    writer.AddAttribute("data-checked", "true");
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                writer.WriteEncodedText(item.Text ?? "");
                if (item.Items.Count > 0)
                    item.Items.Render(writer);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }

    public class ASPxMenu : ASPxWebControl
    {
        private readonly MenuItemCollection items = new MenuItemCollection();
        private readonly ClientSideEvents clientSideEvents = new ClientSideEvents();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public MenuItemCollection Items { get { return items; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            items.Render(writer);
        }
    }

    /// <summary>
    /// A context menu: hidden until shown.
    /// </summary>
    public class ASPxPopupMenu : ASPxMenu
    {
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            base.AddAttributesToRender(writer);
        }
    }
}
