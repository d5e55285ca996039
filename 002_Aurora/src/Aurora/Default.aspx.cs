/*
 * Code-behind for the main file browser page: a folder tree in virtual mode and a file grid, both
 * driven by client callbacks. Tree children load lazily: the root level comes from the user's
 * home, group, aux and storage-mapping hint paths, and deeper levels come from
 * FileSystem.GetFolders. Callback arguments have the form "operation@argument", and file-system
 * work runs between LoggedInUser.BeginImpersonation and EndImpersonation. Results go back to the
 * client in "cp-" JSProperties entries, which Page_Load clears on every request. The grid's rows
 * live in the session as a DataTable keyed by path, and Download/Open store tickets in
 * DownloadTickets for the Download page to consume.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxMenu;
using DevExpress.Web.ASPxTreeList;
using DevExpress.Web.ASPxUploadControl;
using CALMENO.Win32;
using System.Collections.Generic;

namespace Aurora
{
    /// <summary>
    /// Main interface page
    /// </summary>
    public partial class _Default : CCEndUserPage
    {
        #region Constants

        /// <summary>
        /// Icon URLs relative to the page, stored on tree nodes as ImgUrl; DirImageUrl marks
        /// ordinary subfolders and the others mark root-level entries.
        /// </summary>
        private const String DirImageUrl = "./Images/Directory.png";
        private const String HomeImageUrl = "./Images/Home.png";
        private const String CollabImageUrl = "./Images/Group.png";
        private const String AuxImageUrl = "./Images/AuxFolder.png";
        private const String ProfileImageUrl = "./Images/User.png";
        #endregion
        #region Properties

        /// <summary>
        /// A DataTable that is to be displayed in the file grid.
        /// </summary>
        protected DataTable FileGridTable
        {
            // The table is kept in session so that later callbacks (rename, delete) can look up
            // rows by path; the getter yields null when nothing is stored or the stored value is
            // not a DataTable.
            get { return Session["Files"] as DataTable; }
            set { Session["Files"] = value; }
        }
        #endregion
        #region Private Members
        /// <summary>
        /// Recomputed on every request by SetMobileViewIndicator before the grid is configured.
        /// </summary>
        private bool bUseMobileView = false;
        #endregion
        #region Event Handlers

        /// <summary>
        /// Handler for the page load event
        /// </summary>
        /// <param name="sender">The event source</param>
        /// <param name="e">Event arguments</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first GET, not on postbacks or DevExpress callbacks.
            if (!Page.IsPostBack && !Page.IsCallback)
            {
                // Redirect to config page if config info is empty
                if (Config == null && (Request.IsLocal))
                {
                    // The redirect applies only to requests made from the server itself; remote
                    // requests continue to the lines below.
                    Response.Redirect("~/Admin/Config.aspx");
                }

                // Drops any grid table left in the session by an earlier visit, so the grid stays
                // empty until a Refresh callback fills it.
                FileGridTable = null;

                UploadControl.AdvancedModeSettings.TemporaryFolder = Config.UploadTempPath;

                // Need to do this so that when the user drills down a node, all the elements are updated with the OnFocusChanged event.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "selectednode",
                    "trvFolders_FocusedNodeChanged(null, null);", true);
            }
            // Remove any of our custom JS properties from the JSProperties list.
            // We want to do this before updating the gridview in any callback or postback events.
            RemoveCustomJSProperties();

            // check if client browser user agent indicates it is a mobile device and
            // set bUseMobileView indicator and menu item state
            SetMobileViewIndicator();
            // when mobile view is set, the client JS event handlers for double click
            // and single click in the grid view are disabled;
            // so, we set up click and double click handlers for file rows via server-side
            if (bUseMobileView) {
                // In mobile view, double-click opening and row-click selection are switched off,
                // and each Name cell gets its own onclick through AddClientDataClickHandler. That
                // handler must be attached here, before the grid renders its cells.
                grdFiles.ClientSideEvents.RowDblClick = null;
                grdFiles.SettingsBehavior.AllowSelectByRowClick = false;
                grdFiles.HtmlDataCellPrepared += new ASPxGridViewTableDataCellEventHandler(AddClientDataClickHandler);
            }
        }

        /// <summary>
        /// The tree calls this when it needs a node's children. NodeObject is null for the
        /// invisible root, which gets the user's top-level storage entries; any other node is
        /// expanded by listing folders under its Id (a hint path).
        /// </summary>
        protected void trvFolders_VirtualModeCreateChildren(object sender, TreeListVirtualModeCreateChildrenEventArgs e)
        {
            List<FSOps.TreeFolderNode> children = new List<FSOps.TreeFolderNode>();
            try
            {
                FSOps.TreeFolderNode node = e.NodeObject as FSOps.TreeFolderNode;
                if (node == null)
                {
                    // The root node. We return the user's paths here.
                    AddPrimaryManagedPathsToTree(children);
                }
                else
                {
                    string pathId = node.Id;
                    AddFoldersToTree(pathId, children);
                }
            }
            catch
            {
                throw;
            }
            // Children are assigned only when no exception escaped the lookup.
            e.Children = children;
        }

        // This method is called per node in the tree.
        protected void trvFolders_VirtualModeNodeCreating(object sender, TreeListVirtualModeNodeCreatingEventArgs e)
        {
            // The node key is the hint path, and callbacks later read it back as FocusedNode.Key.
            // IsLeaf is always false, so every node shows an expander, because its children are
            // unknown until it is expanded.
            var node = e.NodeObject as FSOps.TreeFolderNode;
            e.NodeKeyValue = node.Id;
            e.IsLeaf = false;
            e.SetNodeValue("Name", node.Name);
            e.SetNodeValue("ImgUrl", node.ImgUrl);
        }

        /// <summary>
        /// Split with a limit of 2 keeps any later '@' in the argument: "NewFolder@Q1@2" gives
        /// operation "NewFolder" and argument "Q1@2", and "Refresh" alone leaves operationArg null.
        /// </summary>
        protected void trvFolders_CustomCallback(object sender, TreeListCustomCallbackEventArgs e)
        {
            // The first part of the argument defines the operation.
            // The second part defines any arguments to the operation (if any).
            var splitArg = e.Argument.Split(new char[] { '@' }, 2);
            String operation = splitArg[0];
            String operationArg = null;
            if (splitArg.Length > 1)
                operationArg = splitArg[1];

            switch (operation)
            {
                case "Refresh":
                    // Clears the cached listing for the given path first. The node is re-read only
                    // if it is expanded, because a collapsed node loads fresh children on its next
                    // expand anyway.
                    FileSystem.ClearPathCache(operationArg);
                    if (trvFolders.FocusedNode.Expanded)
                    {
                        trvFolders.RefreshVirtualTree(trvFolders.FocusedNode);
                    }
                    break;

                case "NewFolder":
                    try
                    {
                        // The name is checked before impersonation starts. A rejected name throws
                        // out of the callback, so the tree is not refreshed.
                        FileSystem.VerifyPathName(operationArg);

                        LoggedInUser.BeginImpersonation();
                        // The child path is the focused key plus a backslash plus the name, e.g.
                        // "X\Docs" and "Reports" give "X\Docs\Reports".
                        FileSystem.CreateFolder(LoggedInUser, trvFolders.FocusedNode.Key + "\\" + operationArg);
                    }
                    catch { throw; }
                    finally
                    {
                        LoggedInUser.EndImpersonation();
                    }

                    trvFolders.RefreshVirtualTree(trvFolders.FocusedNode);
                    break;

                case "RenameFolder":
                    // Root-level entries (home, group, aux, mapping roots) are direct children of
                    // RootNode; rename requests on them are ignored without an error.
                    if (trvFolders.FocusedNode.ParentNode == trvFolders.RootNode)
                    {
                        // Currently we only allow folders hosted and managed by Aurora to be renamed.
                        break;
                    }
                    var newFolderPath = "";
                    try
                    {
                        FileSystem.VerifyPathName(operationArg);

                        LoggedInUser.BeginImpersonation();
                        // RenameFolder returns the new path. After the parent is refreshed, that
                        // path is sent to the client as cp-renamefolder.
                        newFolderPath = FileSystem.RenameFolder(LoggedInUser, trvFolders.FocusedNode.Key, operationArg);

                    }
                    catch { throw; }
                    finally
                    {
                        LoggedInUser.EndImpersonation();
                    }
                    trvFolders.RefreshVirtualTree(trvFolders.FocusedNode.ParentNode);
                    trvFolders.Focus();

                    trvFolders.JSProperties["cp-renamefolder"] = newFolderPath;
                    break;

                case "DeleteFolder":
                    if (trvFolders.FocusedNode.ParentNode == trvFolders.RootNode)
                    {
                        // Currently we only allow folders hosted and managed by Aurora to be deleted.
                        break;
                    }
                    // The folder deleted is the focused one that was checked above.
                    operationArg = trvFolders.FocusedNode.Key;
                    // The client's argument is replaced by the focused node's key, so only the
                    // node focused on the server side can be deleted.
                    try
                    {
                        LoggedInUser.BeginImpersonation();
                        FileSystem.DeleteFolder(LoggedInUser, operationArg);
                    }
                    catch { throw; }
                    finally
                    {
                        LoggedInUser.EndImpersonation();
                    }
                    trvFolders.RefreshVirtualTree(trvFolders.FocusedNode.ParentNode);
                    // Reports the deleted key so the client can react to the removal.
                    trvFolders.JSProperties["cp-deletefolder"] = operationArg;
                    break;

                case "Download":
                    try
                    {
                        LoggedInUser.BeginImpersonation();
                        // A single-path ticket; its Id reaches the client as cp-dlid.
                        String ticketId = GenerateDownloadTicket(LoggedInUser, new String[] { operationArg });
                        trvFolders.JSProperties["cp-dlid"] = ticketId;
                    }
                    finally
                    {
                        LoggedInUser.EndImpersonation();
                    }
                    break;
            }
        }

        /// <summary>
        /// The path becomes the node's Id and key, while name is only the displayed text.
        /// </summary>
        private void AddPathToTree(String name, String path, String imageUrl, List<FSOps.TreeFolderNode> children)
        {
            var treeNode = new FSOps.TreeFolderNode(path, name, imageUrl);
            children.Add(treeNode);
        }

        /// <summary>
        /// Gets all the paths that Aurora will manage for this user.
        /// </summary>
        private void AddPrimaryManagedPathsToTree(List<FSOps.TreeFolderNode> children)
        {
            var userName = User.Identity.Name.Split(new char[] { '\\' })[1];

            // If user's home folder isn't empty
            if (UserHomeFolder.Trim().Length > 0)
            {
                // Entries are added in a fixed order: home (only when UserHomeFolder is not
                // blank), then each group, then each aux server, then each storage mapping.
                AddPathToTree(userName, FSOps.GetHomeFolderRootHint(), HomeImageUrl, children);
            }

            foreach (var groupName in UserGroupStorage.Keys)
            {
                var collabHintPath = FSOps.GetCollabRootHint(groupName);
                AddPathToTree(groupName, collabHintPath, CollabImageUrl, children);
            }

            foreach (var serverName in UserAuxStorage.Keys)
            {
                var auxHintPath = FSOps.GetAuxRootHint(serverName);
                AddPathToTree(serverName, auxHintPath, AuxImageUrl, children);
            }

            foreach (var storageMapping in StorageMappings)
            {
                var storageHintPath = FSOps.GetStorageMappingRootHint(storageMapping.Key);
                // Storage mappings are keyed by their dictionary key but displayed by Alias, and
                // they reuse the group icon.
                AddPathToTree(storageMapping.Value.Alias, storageHintPath, CollabImageUrl, children);
            }
        }

        /// <summary>
        /// Errors from GetFolders are swallowed, so an unreadable folder shows no children instead
        /// of failing the callback. Display names are the last path segment, e.g. "X\Docs\Reports"
        /// gives "Reports".
        /// </summary>
        private void AddFoldersToTree(string parentPath, List<FSOps.TreeFolderNode> children)
        {
            List<String> folders = new List<String>();

            try
            {
                LoggedInUser.BeginImpersonation();
                folders = FileSystem.GetFolders(LoggedInUser, parentPath);
            }
            catch { }
            finally
            {
                LoggedInUser.EndImpersonation();
            }

            foreach (var folder in folders)
            {
                AddPathToTree(Path.GetFileName(folder), folder, DirImageUrl, children);
            }
        }

        /// <summary>
        /// Removes every cp- value before any handler runs, so a response carries only the values
        /// set by this request's operation.
        /// </summary>
        private void RemoveCustomJSProperties()
        {
            grdFiles.JSProperties.Remove("cp-refreshed");
            grdFiles.JSProperties.Remove("cp-dlid");
            grdFiles.JSProperties.Remove("cp-paste");
            grdFiles.JSProperties.Remove("cp-opid");

            trvFolders.JSProperties.Remove("cp-dlid");
            trvFolders.JSProperties.Remove("cp-renamefolder");
            trvFolders.JSProperties.Remove("cp-deletefolder");
        }

        /// <summary>
        /// Callers pass file.Extension, and the text after the last '.' is used; with no dot,
        /// LastIndexOf gives -1 and the whole string is taken. For example, "Report.PDF" gives
        /// "pdf", which becomes "Images/ext/pdf.png" if that image exists, then falls back to the
        /// audio, video or image categories, then to generic. Any exception, such as a null
        /// argument, also yields the generic icon.
        /// </summary>
        private String GetFileIconUrl(String path)
        {
            const String IconResourcePath = "Images/ext/";
            var genericIconUrl = IconResourcePath + "generic.png";

            var extension = "";
            try
            {
                extension = path.Substring(path.LastIndexOf('.') + 1).ToLower();
                // MapPath turns the site-relative icon folder into a physical folder, so the check
                // tests for the icon image on disk.
                if (File.Exists(Server.MapPath("~/" + IconResourcePath) + extension + ".png"))
                {
                    return IconResourcePath + extension + ".png";
                }

                if (FileSystem.IsAudioExtension(extension))
                {
                    return IconResourcePath + "audio.png";
                }
                
                if (FileSystem.IsVideoExtension(extension))
                {
                    return IconResourcePath + "movie.png";
                }

                if (FileSystem.IsImageExtension(extension))
                {
                    return IconResourcePath + "imgfile.png";
                }

                return genericIconUrl;
            }
            catch
            {
                return genericIconUrl;
            }
        }

        /// <summary>
        /// A detected mobile or iPad user agent forces mobile view and hides the MobileView menu
        /// item. Otherwise the "auroraMobileView" cookie enables it when its value is "true" in any
        /// case, and the menu item's check mark mirrors the result.
        /// </summary>
        private void SetMobileViewIndicator()
        {
            // if this is a mobile device, set bUseMobileView and return
            if (Global.IsMobileUserAgent(Request) || Global.IsIPadUserAgent(Request)) {
                bUseMobileView = true;
                mnuFiles.Items.FindByName("MobileView").Visible = false;
                return;
            }

            // otherwise, check for mobile view cookie
            HttpCookie cookie = Request.Cookies["auroraMobileView"];
            bUseMobileView = false;
            if (cookie != null && cookie.Value.Equals("true", StringComparison.OrdinalIgnoreCase)) {
                    bUseMobileView = true;
            }

            DevExpress.Web.ASPxMenu.MenuItem mobileViewMenuItem = mnuFiles.Items.FindByName("MobileView");
            if (mobileViewMenuItem != null) {
                mobileViewMenuItem.Checked = bUseMobileView;
            }
        }

        /// <summary>
        /// Builds a new table on every call and expects the caller to have started impersonation,
        /// as the Refresh and Paste callbacks do. A null or blank path produces an empty table with
        /// the full schema, which clears the grid.
        /// </summary>
        protected void UpdateGridDataSource(CALMENO.Win32.UserImpersonation userImpersonation, String path)
        {
            var dt = new DataTable();
            dt.Columns.Add("Name", typeof(String));
            dt.Columns.Add("Icon", typeof(String));
            dt.Columns.Add("Size", typeof(long));
            dt.Columns.Add("Modified", typeof(DateTime));
            dt.Columns.Add("Created", typeof(DateTime));
            dt.Columns.Add("Last Accessed", typeof(DateTime));

            // Use real server paths as the key values because they need to be unique.
            dt.PrimaryKey = new DataColumn[] { dt.Columns.Add("Path", typeof(String)) };

            if (!String.IsNullOrWhiteSpace(path))
            {
                List<FSOps.FileObject> files = FileSystem.GetFiles(userImpersonation, path);

                foreach (var file in files)
                {
                    // A file whose row cannot be built or added, for example a duplicate Path that
                    // breaks the primary key, is skipped and the rest are still listed.
                    try
                    {
                        DataRow dr = dt.NewRow();
                        dr["Icon"] = GetFileIconUrl(file.Extension);
                        dr["Path"] = file.Path;
                        dr["Name"] = file.Name;
                        dr["Size"] = file.Size;
                        dr["Modified"] = file.Modified;
                        dr["Created"] = file.Created;
                        dr["Last Accessed"] = file.Accessed;
                        dt.Rows.Add(dr);
                    }
                    catch { }
                }
            }

            // The table must be stored before DataBind, because DataBind raises
            // grdFiles_DataBinding, which reads FileGridTable back from the session.
            FileGridTable = dt;
            grdFiles.DataBind();
        }

        protected void grdFiles_DataBinding(object sender, EventArgs e)
        {
            // Binding always reads the session table, so every callback binds the same rows the
            // last refresh or edit produced.
            grdFiles.DataSource = FileGridTable;
        }

        /// <summary>
        /// The grid's own update is cancelled and its editor closed; the rename is done on disk
        /// instead. Keys[0] is the Path primary key of the edited row, and an old path that is not
        /// in the session table makes the edit a no-op.
        /// </summary>
        protected void grdFiles_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs e)
        {
            e.Cancel = true;
            grdFiles.CancelEdit();

            // This is the old path.
            var oldPath = e.Keys[0] as String;

            // This is the name of the file.
            var newFilename = e.NewValues["Name"] as String;

            // Only a missing value is rejected here. An empty string after Trim is left to
            // VerifyPathName.
            if (newFilename == null)
            {
                throw new ArgumentException("The new file name can not be blank.");
            }

            newFilename = newFilename.Trim();

            // Could either be a folder or relative path.
            DataRow row = FileGridTable.Rows.Find(oldPath);
            if (row != null)
            {
                String newPath;
                try
                {
                    FileSystem.VerifyPathName(newFilename);

                    LoggedInUser.BeginImpersonation();
                    newPath = FileSystem.RenameFile(LoggedInUser, oldPath, newFilename);
                }
                catch { throw; }
                finally
                {
                    LoggedInUser.EndImpersonation();
                }
                // The cached row gets the new name and also the new Path key, so later lookups by
                // path find it.
                row["Name"] = newFilename;
                row["Path"] = newPath;

                grdFiles.DataBind();
            }
        }

        protected void grdFiles_CustomColumnDisplayText(object sender, ASPxGridViewColumnDisplayTextEventArgs e)
        {
            switch (e.Column.FieldName)
            {
                case "Size":
                    // The boxed value is unboxed as long first, because a boxed long cannot be
                    // unboxed straight to ulong.
                    e.DisplayText = FSOps.GetByteSizeString((ulong)(long)e.Value);
                    break;
                case "Modified":
                case "Created":
                    // Empty cells hold DBNull, whose ToString is "", so they keep the grid's own
                    // text. "Last Accessed" is not handled here.
                    if (e.Value != null && e.Value.ToString() != "")
                    {
                        e.DisplayText = ((DateTime)e.Value).ToString();
                    }
                    break;
            }
        }

        /// <summary>
        /// Parameters have the form "Operation@arg1|arg2|...". For example,
        /// "Paste@Copy|X\Dest|X\a.txt|X\b.txt" gives action Copy, target X\Dest and two sources.
        /// Without '@', both argList and operationArgs stay null.
        /// </summary>
        protected void grdFiles_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            const char COLUMN_DELIM = '|';

            var splitParam = e.Parameters.Split(new char[] { '@' }, 2);
            String[] operationArgs = null;
            String operation = splitParam[0];
            String argList = null;
            if (splitParam.Length > 1)
            {
                argList = splitParam[1];
            }
            
            if (argList != null)
            {
                operationArgs = argList.Split(COLUMN_DELIM);
            }


            switch (operation)
            {
                case "Refresh":
                    try
                    {
                        LoggedInUser.BeginImpersonation();
                        if (argList != null)
                        {
                            // Refresh uses the unsplit argList as a single folder path, so a '|'
                            // inside it is not treated as a separator.
                            UpdateGridDataSource(LoggedInUser, argList);
                        }
                        else
                        {
                            UpdateGridDataSource(LoggedInUser, null);
                        }
                    }
                    finally
                    {
                        LoggedInUser.EndImpersonation();
                    }
                    grdFiles.JSProperties["cp-refreshed"] = "refreshed";
                    break;

                case "Delete":
                    try
                    {
                        LoggedInUser.BeginImpersonation();
                        // Only paths present in the session table are deleted, and each row is
                        // removed right after its file is deleted. Empty entries, such as one left
                        // by a trailing '|', are skipped. If a DeleteFile call throws, the
                        // remaining paths are not processed and DataBind is not reached.
                        foreach (var path in operationArgs)
                        {
                            if (path.Length == 0)
                                continue;

                            // If this path isn't in the table, it's possible hackery.
                            var row = FileGridTable.Rows.Find(path);
                            if (row != null)
                            {
                                // All files are in the current folder, so the name doesn't need to be verified.
                                FileSystem.DeleteFile(LoggedInUser, path);
                                FileGridTable.Rows.Remove(row);
                            }
                        }
                    }
                    finally
                    {
                        LoggedInUser.EndImpersonation();
                    }
                    grdFiles.DataBind();
                    break;

                case "Download":
                    try
                    {
                        LoggedInUser.BeginImpersonation();
                        String ticketId = GenerateDownloadTicket(LoggedInUser, operationArgs);
                        grdFiles.JSProperties["cp-dlid"] = ticketId;
                    }
                    finally
                    {
                        LoggedInUser.EndImpersonation();
                    }
                    break;

                case "Open":
                    try
                    {
                        LoggedInUser.BeginImpersonation();
                        // Open differs from Download only in returning the ticket through cp-opid
                        // instead of cp-dlid.
                        String ticketId = GenerateDownloadTicket(LoggedInUser, operationArgs);
                        grdFiles.JSProperties["cp-opid"] = ticketId;
                    }
                    finally
                    {
                        LoggedInUser.EndImpersonation();
                    }
                    break;

                case "Paste":
                    // Paste needs at least three parts: the action, the target folder and one or
                    // more source paths.
                    if (operationArgs == null || operationArgs.Length <= 2)
                        break;

                    var resultText = "";
                    try
                    {
                        LoggedInUser.BeginImpersonation();
                        var action = operationArgs[0];
                        var targetFolder = operationArgs[1];
                        for (int i = 2; i < operationArgs.Length; i++)
                        {
                            var currentPath = operationArgs[i];
                            // The destination keeps the source's file name, e.g. "X\Src\a.txt"
                            // pasted into "X\Dest" gives "X\Dest\a.txt". An action other than Copy
                            // or Cut does nothing.
                            var destinationPath = targetFolder + "\\" + Path.GetFileName(currentPath);

                            try
                            {
                                if (action == "Copy")
                                {
                                    FileSystem.CopyFile(LoggedInUser, currentPath, destinationPath);
                                }
                                else if (action == "Cut")
                                {
                                    FileSystem.MoveFile(LoggedInUser, currentPath, destinationPath);
                                }
                            }
                            catch (Exception exp)
                            {
                                // Errors for individual files are collected one per line and the
                                // loop continues. Messages containing "already exists" are
                                // replaced by a short line naming the destination.
                                if (resultText.Length > 0) resultText += Environment.NewLine;
                                if (exp.Message.Contains("already exists"))
                                {
                                    resultText += "File " + destinationPath + " already exists.";
                                }
                                else
                                {
                                    resultText += exp.Message;
                                }
                            }
                        }

                        // The grid is reloaded with the target folder's contents even if some
                        // files failed.
                        UpdateGridDataSource(LoggedInUser, targetFolder);
                    }
                    finally
                    {
                        LoggedInUser.EndImpersonation();
                    }

                    // An empty string here means every file was pasted.
                    grdFiles.JSProperties["cp-paste"] = resultText;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// FileSystem builds the ticket from the hint paths. It is stored in DownloadTickets under
        /// its Id, replacing any entry with the same Id; the Download page looks it up by the "p"
        /// query value and removes it once used.
        /// </summary>
        private String GenerateDownloadTicket(UserImpersonation impersonatedUser, String[] hintpaths)
        {
            // Get a FileDownloadTicket object
            var fileDownloadTicket = FileSystem.GetFileDownloadTicket(impersonatedUser, hintpaths);
            // Add it to the session.
            DownloadTickets[fileDownloadTicket.Id] = fileDownloadTicket;

            return fileDownloadTicket.Id;
        }

        protected void AddClientDataClickHandler(object sender, ASPxGridViewTableDataCellEventArgs e) {
            // Only Name cells get the handler, e.g. onclick="grdFiles_DataCellClick(this, 3,
            // 'Name')" for the fourth visible row.
            if( e.DataColumn.FieldName == "Name" ) {
                e.Cell.Attributes.Add("onclick",
                    string.Format("grdFiles_DataCellClick(this, {0}, '{1}')",
                        e.VisibleIndex.ToString(), e.DataColumn.FieldName));
            }
        }

        protected void UploadControl_FilesUploadComplete(object sender, FilesUploadCompleteEventArgs e)
        {
        }

        /// <summary>
        /// Runs once for each uploaded file and saves it into the folder focused in the tree, after
        /// converting the hint path to a real path under impersonation. Without the overwrite box
        /// checked, an existing file raises an error carrying its name; a blank or invalid file is
        /// ignored.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {

            String desintationPath = trvFolders.FocusedNode.Key;
            bool bOverwrite = chkOverwrite.Checked;

            if (e.IsValid)
            {
                UploadedFile file = e.UploadedFile;

                if (file.FileName != "" && file.IsValid)
                {
                    try
                    {
                        LoggedInUser.BeginImpersonation();
                        String realPath = FileSystem.GetRealPathFromHintPath(desintationPath + "\\" + file.FileName);
                        if (!bOverwrite && File.Exists(realPath))
                        {
                            throw new Exception("A file named '" + file.FileName + "' already exists.");
                        }
                        file.SaveAs(realPath, bOverwrite);
                    }
                    finally
                    {
                        LoggedInUser.EndImpersonation();
                    }
                }
            }
        }

        /// <summary>
        /// HTML-encodes the text so markup characters display literally, e.g. "a&lt;b" becomes
        /// "a&amp;lt;b".
        /// </summary>
        protected String EncodeHTMLUnicodeString(String sRawString) 
        {
            return Server.HtmlEncode(sRawString);
        }
        #endregion
    }
}
