// Stand-in for the DevExpress ASP.NET tree list (not served by any registry): an ordinary Web
// Forms control whose virtual mode builds nodes through VirtualModeCreateChildren and
// VirtualModeNodeCreating, with only the members that Aurora's pages and markup use. Expanding,
// focusing and callbacks run in DevExpress' client script, which this stand-in does not provide.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxTreeList
{
    public class TreeListNode
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private List<TreeListNode> childNodes;

        internal TreeListNode(string key, TreeListNode parentNode, object dataItem)
        {
            Key = key;
            ParentNode = parentNode;
            DataItem = dataItem;
        }

        public string Key { get; private set; }

        public TreeListNode ParentNode { get; private set; }

        public object DataItem { get; private set; }

        public bool Expanded { get; set; }

        public bool IsLeaf { get; internal set; }

        internal Dictionary<string, object> Values { get { return values; } }

        internal List<TreeListNode> CreatedChildNodes
        {
            get { return childNodes; }
            set { childNodes = value; }
        }

        public object GetValue(string fieldName)
        {
            object value;
            return values.TryGetValue(fieldName, out value) ? value : null;
        }
    }

    public class TreeListVirtualModeCreateChildrenEventArgs : EventArgs
    {
        public TreeListVirtualModeCreateChildrenEventArgs(object nodeObject)
        {
            NodeObject = nodeObject;
        }

        public object NodeObject { get; private set; }

        public IList Children { get; set; }
    }

    public class TreeListVirtualModeNodeCreatingEventArgs : EventArgs
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public TreeListVirtualModeNodeCreatingEventArgs(object nodeObject)
        {
            NodeObject = nodeObject;
        }

        public object NodeObject { get; private set; }

        public object NodeKeyValue { get; set; }

        public bool IsLeaf { get; set; }

        internal Dictionary<string, object> Values { get { return values; } }

        public void SetNodeValue(string fieldName, object value)
        {
            values[fieldName] = value;
        }
    }

    public class TreeListCustomCallbackEventArgs : EventArgs
    {
        public TreeListCustomCallbackEventArgs(string argument)
        {
            Argument = argument;
        }

        public string Argument { get; private set; }
    }

    public delegate void TreeListVirtualModeCreateChildrenEventHandler(object sender, TreeListVirtualModeCreateChildrenEventArgs e);

    public delegate void TreeListVirtualModeNodeCreatingEventHandler(object sender, TreeListVirtualModeNodeCreatingEventArgs e);

    public delegate void TreeListCustomCallbackEventHandler(object sender, TreeListCustomCallbackEventArgs e);

    public class TreeListDataColumn
    {
        public TreeListDataColumn()
        {
            Visible = true;
        }

        public string FieldName { get; set; }

        public string Caption { get; set; }

        public bool Visible { get; set; }
    }

    /// <summary>
    /// A column whose value is an image URL.
    /// </summary>
    public class TreeListImageColumn : TreeListDataColumn { }

    public class TreeListColumnCollection : CollectionBase
    {
        public TreeListDataColumn this[int index] { get { return (TreeListDataColumn)List[index]; } }

        public void Add(TreeListDataColumn column)
        {
            List.Add(column);
        }
    }

    public class TreeListSettingsBehavior
    {
        public bool AllowFocusedNode { get; set; }
    }

    public class TreeListSettings
    {
        public bool ShowColumnHeaders { get; set; }
    }

    /// <summary>
    /// A tree whose nodes come from the virtual mode events: the root's children first, then the
    /// children of each expanded node. The focused node is the first root child until one is set.
    /// </summary>
    public class ASPxTreeList : ASPxWebControl
    {
        private readonly TreeListColumnCollection columns = new TreeListColumnCollection();
        private readonly ClientSideEvents clientSideEvents = new ClientSideEvents();
        private readonly TreeListSettingsBehavior settingsBehavior = new TreeListSettingsBehavior();
        private readonly TreeListSettings settings = new TreeListSettings();
        private readonly TreeListNode rootNode = new TreeListNode(null, null, null) { Expanded = true };
        private TreeListNode focusedNode;

        public event TreeListVirtualModeCreateChildrenEventHandler VirtualModeCreateChildren;
        public event TreeListVirtualModeNodeCreatingEventHandler VirtualModeNodeCreating;
        public event TreeListCustomCallbackEventHandler CustomCallback;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TreeListColumnCollection Columns { get { return columns; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TreeListSettingsBehavior SettingsBehavior { get { return settingsBehavior; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TreeListSettings Settings { get { return settings; } }

        public TreeListNode RootNode { get { return rootNode; } }

        public TreeListNode FocusedNode
        {
            get
            {
                if (focusedNode == null)
                {
                    List<TreeListNode> children = GetChildNodes(rootNode);
                    if (children.Count > 0)
                        focusedNode = children[0];
                }
                return focusedNode;
            }
        }

        /// <summary>
        /// Drops the node's children so that the next use asks the virtual mode events again.
        /// </summary>
        public void RefreshVirtualTree(TreeListNode node)
        {
            node.CreatedChildNodes = null;
        }

        private List<TreeListNode> GetChildNodes(TreeListNode node)
        {
            if (node.CreatedChildNodes == null)
            {
                List<TreeListNode> nodes = new List<TreeListNode>();
                TreeListVirtualModeCreateChildrenEventArgs childrenArgs = new TreeListVirtualModeCreateChildrenEventArgs(node.DataItem);
                if (VirtualModeCreateChildren != null)
                    VirtualModeCreateChildren(this, childrenArgs);
                if (childrenArgs.Children != null)
                {
                    foreach (object child in childrenArgs.Children)
                    {
                        TreeListVirtualModeNodeCreatingEventArgs nodeArgs = new TreeListVirtualModeNodeCreatingEventArgs(child);
                        if (VirtualModeNodeCreating != null)
                            VirtualModeNodeCreating(this, nodeArgs);
                        TreeListNode childNode = new TreeListNode(Convert.ToString(nodeArgs.NodeKeyValue), node, child);
                        childNode.IsLeaf = nodeArgs.IsLeaf;
                        foreach (KeyValuePair<string, object> value in nodeArgs.Values)
                            childNode.Values[value.Key] = value.Value;
                        nodes.Add(childNode);
                    }
                }
                node.CreatedChildNodes = nodes;
            }
            return node.CreatedChildNodes;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderNodes(writer, rootNode);
        }

        private void RenderNodes(HtmlTextWriter writer, TreeListNode parent)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (TreeListNode node in GetChildNodes(parent))
            {
                writer.AddAttribute("data-key", node.Key);
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                foreach (TreeListDataColumn column in columns)
                {
                    if (!column.Visible)
                        continue;
                    if (column is TreeListImageColumn)
                    {
                        writer.AddAttribute(HtmlTextWriterAttribute.Src, Convert.ToString(node.GetValue(column.FieldName)));
                        writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    }
                    else
                    {
                        writer.RenderBeginTag(HtmlTextWriterTag.Span);
                        writer.WriteEncodedText(Convert.ToString(node.GetValue(column.FieldName)));
                    }
                    writer.RenderEndTag();
                }
                if (node.Expanded && !node.IsLeaf)
                    RenderNodes(writer, node);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }
}
