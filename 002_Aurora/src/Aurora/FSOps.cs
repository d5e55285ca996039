namespace Aurora
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;

    using CALMENO.Win32;

    /// <summary>
    /// Maps hint paths such as "[Home]\Docs" to real paths through the root hint dictionary, and
    /// optionally caches folder listings per instance. Every file operation requires an
    /// impersonated user.
    /// </summary>
    public class FSOps
    {
        /// <summary>
        /// Contains descriptive information for a file or folder.
        /// </summary>
        public class FileObject
        {
            private FileInfo _info;

            public string Path { get; set; }

            public string Name
            {
                get { return this._info.Name; }
            }

            public long Size
            {
                get { return this._info.Length; }
            }

            public DateTime Modified
            {
                get { return this._info.LastWriteTime; }
            }

            public DateTime Created
            {
                get { return this._info.CreationTime; }
            }

            public DateTime Accessed
            {
                get { return this._info.LastAccessTime; }
            }

            public string Extension
            {
                get { return this._info.Extension; }
            }

            /// <summary>
            /// hintPath is stored as given and is not derived from info.
            /// </summary>
            public FileObject(string hintPath, FileInfo info)
            {
                this._info = info;

                this.Path = hintPath;
            }
        }

        /// <summary>
        /// Contains information necessary to optimize downloading of folders and files.
        /// </summary>
        public class FileDownloadTicket
        {
            public string Id { get; set; }

            public List<string> Paths { get; set; }
        }

        /// <summary>
        /// Contains information for a node in a tree structure.
        /// </summary>
        public class TreeFolderNode
        {
            public string Name { get; set; }
            public string Id { get; set; }
            public string ImgUrl { get; set; }

            public TreeFolderNode(string id, string name, string imgurl)
            {
                Id = id;
                Name = name;
                ImgUrl = imgurl;
            }
        }

        #region PathCache

        /// <summary>
        /// Contains information to optimize the listing of folder contents.
        /// </summary>
        public class PathCache
        {
            /// <summary>
            /// True only once a full directory listing has been stored in _children. Until then the
            /// children are not a complete listing.
            /// </summary>
            private bool _bUpdated = false;
            /// <summary>
            /// Keys are single folder-name segments (or a whole root hint at the top level),
            /// compared case-insensitively like Windows paths.
            /// </summary>
            private Dictionary<string, PathCache> _children = new Dictionary<string, PathCache>(StringComparer.InvariantCultureIgnoreCase);
            private object _lock = new object();

            public PathCache()
            {
            }

            /// <summary>
            /// Returns the specified entry from the cache.
            /// </summary>
            /// <param name="path">Path of the entry to be found.</param>
            /// <returns>PathCache entry. Null if no entry found.</returns>
            public PathCache GetCachedEntry(string path)
            {
                lock (_lock)
                {
                    if (!_children.ContainsKey(path))
                    {
                        return null;
                    }

                    return _children[path];
                }
            }

            /// <summary>
            /// Whether the entire path has been updated since being cached (indicating the update should be valid for some period of time into the future).
            /// </summary>
            public bool Updated
            {
                get
                {
                    var bRet = false;
                    lock (_lock)
                    {
                        bRet = _bUpdated;
                    }
                    return bRet;
                }
                set
                {
                    lock (_lock)
                    {
                        _bUpdated = value;
                    }
                }
            }

            /// <summary>
            /// Whether the specified path is cached or not.
            /// </summary>
            /// <param name="path">Path to be checked.</param>
            /// <returns>True if path is cached, false otherwise.</returns>
            public bool IsEntryCached(string path)
            {
                var bRet = false;
                lock (_lock)
                {
                    bRet = _children.ContainsKey(path);
                }
                return bRet;
            }

            /// <summary>
            /// Removes an entry from the cache.
            /// </summary>
            /// <param name="path">Path of entry to be removed.</param>
            public void RemoveCachedEntry(string path)
            {
                lock (_lock)
                {
                    if (_children.ContainsKey(path))
                    {
                        _children.Remove(path);
                    }
                }
            }

            /// <summary>
            /// Clears all cached entries.
            /// </summary>
            public void ClearCachedEntries()
            {
                lock (_lock)
                {
                    // Swaps in a new dictionary rather than clearing the old one, so child nodes
                    // already handed out keep their own state but are no longer reachable from
                    // here.
                    _children = new Dictionary<string,PathCache>(StringComparer.InvariantCultureIgnoreCase);
                }
            }

            /// <summary>
            /// Adds an entry to the cache.
            /// </summary>
            /// <param name="path">Path of entry to be added.</param>
            public PathCache AddCachedEntry(string path)
            {
                lock (_lock)
                {
                    _children[path] = new PathCache();

                    return _children[path];
                }
            }

            /// <summary>
            /// Adds an entry to the cache.
            /// </summary>
            /// <param name="path">Path of entry to be added.</param>
            /// <param name="oldchildcache">Pre-existing PathCache object to serve as entry in the cache.</param>
            public void AddCachedEntry(string path, PathCache oldchildcache)
            {
                lock (_lock)
                {
                    _children[path] = oldchildcache;
                }
            }

            /// <summary>
            /// Renames an entry in the cache.
            /// </summary>
            /// <param name="oldpath">Current path of the entry.</param>
            /// <param name="newpath">New path of the entry.</param>
            public bool RenameCachedEntry(string oldpath, string newpath)
            {
                lock (_lock)
                {
                    if (_children.ContainsKey(oldpath))
                    {
                        var entry = _children[oldpath];

                        _children.Remove(oldpath);

                        // Any existing entry under newpath is overwritten. The moved node keeps
                        // its cached subtree and Updated state.
                        _children[newpath] = entry;

                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Adds entries to the cache.
            /// </summary>
            /// <param name="lstPaths">List of paths to be added.</param>
            public void AddCachedEntries(List<string> lstPaths)
            {
                lock (_lock)
                {
                    foreach (var path in lstPaths)
                    {
                        // Each name gets an empty node that is not Updated, so descending into it
                        // still lists from disk.
                        _children[path] = new PathCache();
                    }
                }
            }

            /// <summary>
            /// Returns all entries in the cache.
            /// </summary>
            /// <returns>A list of all cached paths.</returns>
            public List<string> GetAllCachedEntries()
            {
                lock (_lock)
                {
                    return _children.Keys.ToList<string>();
                }
            }
        }
        #endregion

        private static HashSet<string> _imageExtensions = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        private static HashSet<string> _audioExtensions = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        private static HashSet<string> _videoExtensions = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        private static HashSet<string> _reservedPathNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        private static object _lockObject = new object();
        private static bool _initDone = false;

        private bool _bUseRootHints;
        private bool _bUsePathCache = true;
        private PathCache _pathCache;

        private Dictionary<string, string> _rootHints;

        public FSOps(bool bUsePathCache = true, bool bUseRootHints = false)
        {
            _bUsePathCache = bUsePathCache;
            _bUseRootHints = bUseRootHints;

            InitStatic();

            if (_bUsePathCache)
            {
                _pathCache = new PathCache();
            }
        }

        /// <summary>
        /// Called when the class is instantiated. Sets up static information used by the class. Only called once.
        /// </summary>
        private void InitStatic()
        {
            // Double-checked so that only the first construction pays for the lock. The sets are
            // static and shared by all instances after this.
            if (_initDone != true)
            {
                lock (_lockObject)
                {
                    if (_initDone != true)
                    {
                        // Extensions are stored without a leading dot and matched
                        // case-insensitively. FileInfo.Extension includes the dot, so callers must
                        // strip it before testing.
                        _imageExtensions.Add("bmp");
                        _imageExtensions.Add("gif");
                        _imageExtensions.Add("png");
                        _imageExtensions.Add("jpg");
                        _imageExtensions.Add("jpeg");

                        _audioExtensions.Add("mp3");
                        _audioExtensions.Add("mp4");
                        _audioExtensions.Add("m4a");
                        _audioExtensions.Add("wav");
                        _audioExtensions.Add("wma");
                        _audioExtensions.Add("aac");
                        _audioExtensions.Add("aacx");

                        _videoExtensions.Add("wmv");
                        _videoExtensions.Add("mpeg");
                        _videoExtensions.Add("avi");
                        _videoExtensions.Add("divx");
                        _videoExtensions.Add("m4v");
                        _videoExtensions.Add("mpg");
                        _videoExtensions.Add("mov");

                        // Matched against the whole name only, case-insensitively.
                        _reservedPathNames.Add("CON");
                        _reservedPathNames.Add("PRN");
                        _reservedPathNames.Add("AUX");
                        _reservedPathNames.Add("NUL");
                        _reservedPathNames.Add("COM1");
                        _reservedPathNames.Add("COM2");
                        _reservedPathNames.Add("COM3");
                        _reservedPathNames.Add("COM4");
                        _reservedPathNames.Add("COM5");
                        _reservedPathNames.Add("COM6");
                        _reservedPathNames.Add("COM7");
                        _reservedPathNames.Add("COM8");
                        _reservedPathNames.Add("COM9");
                        _reservedPathNames.Add("LPT1");
                        _reservedPathNames.Add("LPT2");
                        _reservedPathNames.Add("LPT3");
                        _reservedPathNames.Add("LPT4");
                        _reservedPathNames.Add("LPT5");
                        _reservedPathNames.Add("LPT6");
                        _reservedPathNames.Add("LPT7");
                        _reservedPathNames.Add("LPT8");
                        _reservedPathNames.Add("LPT9");

                        _initDone = true;
                    }
                }
            }
        }

        /// <summary>
        /// Is the specified file extension in our list of recognized video extensions.
        /// </summary>
        /// <param name="ext">File extension to be tested.</param>
        /// <returns>True if yes, false if no.</returns>
        public bool IsVideoExtension(string ext)
        {
            return _videoExtensions.Contains(ext);
        }

        /// <summary>
        /// Is the specified file extension in our list of recognized image extensions.
        /// </summary>
        /// <param name="ext">File extension to be tested.</param>
        /// <returns>True if yes, false if no.</returns>
        public bool IsImageExtension(string ext)
        {
            return _imageExtensions.Contains(ext);
        }

        /// <summary>
        /// Is the specified file extension in our list of recognized audio extensions.
        /// </summary>
        /// <param name="ext">File extension to be tested.</param>
        /// <returns>True if yes, false if no.</returns>
        public bool IsAudioExtension(string ext)
        {
            return _audioExtensions.Contains(ext);
        }

        /// <summary>
        /// Sets the root hints for absolute path translation.
        /// </summary>
        /// <param name="rootHints">Dictionary of root hints.</param>
        public void SetRootHints(Dictionary<string, string> rootHints)
        {
            _rootHints = rootHints;
        }

        /// <summary>
        /// Return the root hint for the Home directory of the currently logged in user.
        /// </summary>
        public static string GetHomeFolderRootHint()
        {
            return "[Home]";
        }

        /// <summary>
        /// Return the root hint for the Profile directory of the currently logged in user.
        /// </summary>
        public static string GetProfilePathRootHint()
        {
            return "[Profile]";
        }

        /// <summary>
        /// Return the root hint for the group collaboration directory.
        /// </summary>
        public static string GetCollabRootHint(string group)
        {
            return "[Group:" + group + "]";
        }

        /// <summary>
        /// Return the root hint for the auxiliary root hint (do not use prefixed/suffixed backslashes).
        /// </summary>
        public static string GetAuxRootHint(string directive)
        {
            return "[Auxiliary:" + directive + "]";
        }

        public static string GetStorageMappingRootHint(string directive)
        {
            return "[SM-Group:" + directive + "]";
        }

        /// <summary>
        /// Resets the PathCache. Used when changes to the file system need to be propagated and forcibly reflected for all users.
        /// </summary>
        /// <param name="hintPath">Path to be reset. If none specified, the entire cache is reset.</param>
        public void ClearPathCache(string hintPath)
        {
            // Null or empty clears every cached root. Otherwise only a node reachable through
            // Updated ancestors is reset. Without the cache there is nothing to reset.
            if (!_bUsePathCache)
            {
                return;
            }
            if (string.IsNullOrEmpty(hintPath))
            {
                _pathCache.ClearCachedEntries();
            }
            else
            {
                var cachedPathEntry = GetCachedPathEntry(hintPath);
                if (cachedPathEntry != null)
                {
                    // Cleared before its children so the node reads as incomplete and the next
                    // GetFolders goes to disk.
                    cachedPathEntry.Updated = false;
                    cachedPathEntry.ClearCachedEntries();
                }
            }
        }

        /// <summary>
        /// Get the cache object of the specifed hintpath. Return null if not found.
        /// </summary>
        /// <param name="hintpath"></param>
        private PathCache GetCachedPathEntry(string hintPath)
        {
            var cachedParentEntry = _pathCache;
            // Walks the cache one backslash-separated segment at a time from the root, so
            // "[Home]\A\B" needs a "[Home]" root node whose child is "A", whose child is "B". A
            // missing segment or any node along the way that is not marked Updated gives null,
            // which callers treat as "go to disk".
            var parts = hintPath.Split(new char[]{ '\\' });
            foreach (var part in parts)
            {
                cachedParentEntry = cachedParentEntry.GetCachedEntry(part);
                // A node that exists but is not Updated was only created as a placeholder (for
                // example by CreateFolder), so its child list cannot be trusted as a full listing.
                if ((cachedParentEntry == null) || (cachedParentEntry.Updated == false))
                    return null;
            }
            return cachedParentEntry;
        }

        /// <summary>
        /// Gets the filesystem path from the hint path as specified in the root hint dictionary.
        /// </summary>
        /// <param name="hintPath">Path to be resolved.</param>
        /// <returns>Real filesystem path.</returns>
        public string GetRealPathFromHintPath(string hintPath)
        {
            if (_bUseRootHints == false)
            {
                return hintPath;
            }

            var roothint = string.Empty;
            var remainder = string.Empty;

            var nSlash = hintPath.IndexOf('\\');
            if (nSlash == -1)
            {
                roothint = hintPath;
            }
            else
            {
                roothint = hintPath.Substring(0, nSlash);
                
                // Forward slashes are turned into backslashes before the ".." test below, so
                // "a/../b" is caught the same way as "a\..\b".
                remainder = hintPath.Substring(nSlash).Replace('/', '\\');
            }

            // Root hint lookup uses whatever key comparer the dictionary passed to SetRootHints
            // was built with. Calling this with root hints enabled and no dictionary set throws.
            if (_rootHints.ContainsKey(roothint) == false)
            {
                throw new Exception("The path '" + hintPath + "' is invalid.");
            }

            // Checks the remainder only. The root hint has already been matched exactly against a
            // dictionary key above.
            if ((remainder.Contains("\\..")) || (remainder.Contains("..\\")))
            {
                throw new Exception("The relative path '" + hintPath + "' is not allowed.");
            }

            var realpath = _rootHints[roothint] + remainder;

            return realpath;
        }

        /// <summary>
        /// Validates pathname for invalid characters, and throws exception if invalid.
        /// </summary>
        /// <param name="pathname">Pathname to be validated.</param>
        public void VerifyPathName(string pathname)
        {
            var bInvalidNameWarning = false;

            // Rejecting both slashes and the colon keeps a new name to a single segment, so rename
            // cannot reach another folder or drive.
            var invalidchars = "/\\:*?\"<>|";
            for (int i = 0; i < invalidchars.Length; i++)
            {
                var ch = invalidchars[i];
                if (pathname.IndexOf(ch) != -1)
                {
                    bInvalidNameWarning = true;
                    break;
                }
            }

            if (bInvalidNameWarning == true)
            {
                throw new ArgumentException("The name '" + pathname + "' is invalid. The following characters are not allowed: '/\\:*?\"<>|'.");
            }
            else if (_reservedPathNames.Contains(pathname))
            {
                throw new ArgumentException("The name '" + pathname + "' is reserved for system devices and therefore cannot be used.");
            }
        }

        /// <summary>
        /// Gets the list of folders from the path hint.
        /// Each folder will be prefixed/suffixed by the hintpath.
        /// </summary>
        /// <param name="hintpath">Hintpath to get folder list from.</param>
        /// <returns>List of folders with hintpath as their prefix/suffix.</returns>
        public List<string> GetFolders(UserImpersonation userImpersonation, string hintpath)
        {
            // Only the Impersonating flag is checked. File access below runs under whatever
            // identity the thread holds at the time.
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            var folders = new List<string>();

            var cached = new List<string>();
            if (_bUsePathCache == true)
            {
                // Get cached directory listing...
                var cachedPathEntry = GetCachedPathEntry(hintpath);
                if (cachedPathEntry != null)
                {
                    cached = cachedPathEntry.GetAllCachedEntries();

                    // Served entirely from memory. Folders created or removed on disk by other
                    // means are not seen until ClearPathCache resets this node.
                    foreach (var s in cached)
                    {
                        folders.Add(hintpath + "\\" + s);
                    }

                    return folders;
                }
            }

            var path = this.GetRealPathFromHintPath(hintpath);

            // Enumeration failures on the folder itself propagate. Only per-entry failures inside
            // the loop are swallowed.
            var list = Directory.EnumerateDirectories(path).ToList<string>();

            foreach (var s in list)
            {
                try
                {
                    var info = new DirectoryInfo(s);

                    // Skip any entries that are hidden or system folders.
                    if (((info.Attributes & FileAttributes.Hidden) > 0) || ((info.Attributes & FileAttributes.System) > 0))
                    {
                        continue;
                    }

                    folders.Add(hintpath + "\\" + info.Name);

                    if (_bUsePathCache == true)
                    {
                        cached.Add(info.Name);
                    }
                }
                catch { }   // Skip folders that can't be accessed.
            }

            if (_bUsePathCache == true)
            {
                // For a top-level hint such as "[Home]", GetDirectoryName returns an empty string,
                // so the parent lookup finds nothing and the listing is stored at the root under
                // the whole hint. For "[Home]\A", the parent "[Home]" is found and "A" is stored
                // as its child. This keeps the one-segment-per-level shape that GetCachedPathEntry
                // walks.
                var parenthintpath = Path.GetDirectoryName(hintpath);
                var cachedParentEntry = GetCachedPathEntry(parenthintpath);
                PathCache cachedPathEntry = null;

                // Cache this directory listing...
                if (cachedParentEntry == null)
                {
                    // Replaces any existing node for this key, which discards its cached subtree.
                    cachedPathEntry = _pathCache.AddCachedEntry(hintpath);
                }
                else
                {
                    // Replaces any earlier node for this folder name (for example a placeholder
                    // from CreateFolder) with a fresh one holding the listing just read.
                    cachedPathEntry = cachedParentEntry.AddCachedEntry(Path.GetFileName(hintpath));
                }

                // Only names that passed the hidden/system filter and could be read are cached.
                // Later cache hits therefore return the same filtered set without touching the
                // disk.
                cachedPathEntry.AddCachedEntries(cached);
                // Set last, after the children are added, so a lookup never treats this node as a
                // complete listing while it is still empty.
                cachedPathEntry.Updated = true;
            }

            return folders;
        }

        /// <summary>
        /// Creates a folder, relative to the folder specified by hintpath.
        /// </summary>
        /// <param name="hintpath">Relative folder path.</param>
        public void CreateFolder(UserImpersonation userImpersonation, string hintpath)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            var path = GetRealPathFromHintPath(hintpath);

            Directory.CreateDirectory(path);

            var parenthintpath = Path.GetDirectoryName(hintpath);
            var cachedParentEntry = _bUsePathCache ? GetCachedPathEntry(parenthintpath) : null;
            if (_bUsePathCache && cachedParentEntry != null)
            {
                var foldername = Path.GetFileName(hintpath);
                // The new entry is an empty node that is not marked Updated, so its first listing
                // still reads the disk. Directory.CreateDirectory does not fail if the folder
                // already exists, and in that case this call replaces the existing cached subtree
                // with the empty node.
                cachedParentEntry.AddCachedEntry(foldername);            
            }
        }

        /// <summary>
        /// Renames a folder.
        /// </summary>
        /// <param name="hintpath">Relative folder path.</param>
        /// <param name="newname">New name.</param>
        /// <returns>Path of the renamed folder.</returns>
        public string RenameFolder(UserImpersonation userImpersonation, string oldhintpath, string newname)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            // Only the new name is validated. The old path is checked for ".." during hint
            // resolution.
            VerifyPathName(newname);

            var parentpath = Path.GetDirectoryName(oldhintpath);

            var oldfoldername = Path.GetFileName(oldhintpath);

            // Built from the hint parent so the returned path stays in hint form for the client.
            var renamedhintpath = parentpath + "\\" + newname;

            Directory.Move(GetRealPathFromHintPath(oldhintpath), GetRealPathFromHintPath(renamedhintpath));

            if (_bUsePathCache == true)
            {
                var cachedParent = GetCachedPathEntry(parentpath);

                if (cachedParent != null)
                {
                    // Moves the cached subtree under the new name, so listings below the renamed
                    // folder stay valid without rereading the disk.
                    cachedParent.RenameCachedEntry(oldfoldername, newname);
                }
            }

            return renamedhintpath;
        }

        /// <summary>
        /// Deletes a folder.
        /// </summary>
        /// <param name="hintpath">Relative folder path.</param>
        public void DeleteFolder(UserImpersonation userImpersonation, string hintpath)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            var parentpath = Path.GetDirectoryName(hintpath);

            var foldername = Path.GetFileName(hintpath);

            var path = GetRealPathFromHintPath(hintpath);
            // Recursive: all contents are removed, not only an empty folder.
            Directory.Delete(path, true);

            if (_bUsePathCache == true)
            {
                var cachedParent = GetCachedPathEntry(parentpath);

                if (cachedParent != null)
                {
                    // The folder's whole cached subtree goes with its entry.
                    cachedParent.RemoveCachedEntry(foldername);
                }
            }
        }

        /// <summary>
        /// Renames a file.
        /// </summary>
        /// <param name="hintpath">Absolute path of file to be renamed.</param>
        /// <param name="newname">New name.</param>
        /// <returns>Hint path of renamed file.</returns>
        public string RenameFile(UserImpersonation userImpersonation, string hintpath, string newname)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            VerifyPathName(newname);

            // Get real path to file
            var realfilepath = GetRealPathFromHintPath(hintpath);

            // Get real path to parent folder
            var parentpath = Path.GetDirectoryName(realfilepath);

            // Create real path to renamed file
            var newfilepath = parentpath + "\\" + newname;

            // Rename the file
            File.Move(realfilepath, newfilepath);

            // return the hint path to the file
            return Path.GetDirectoryName(hintpath) + "\\" + newname;
        }

        /// <summary>
        /// Copies a file from one location to another.
        /// </summary>
        /// <param name="sourcehintpath">Storage mapping-relative path to the source.</param>
        /// <param name="targethintpath">Storage mapping-relative path to the target.</param>
        public void CopyFile(UserImpersonation userImpersonation, string sourcehintpath, string targethintpath)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            var source = GetRealPathFromHintPath(sourcehintpath);
            var target = GetRealPathFromHintPath(targethintpath);

            // File.Copy without the overwrite flag throws if the target exists.
            File.Copy(source, target);
        }

        /// <summary>
        /// Moves a file from one location to another.
        /// </summary>
        /// <param name="sourcehintpath">Storage mapping-relative path to the source.</param>
        /// <param name="targethintpath">Storage mapping-relative path to the target.</param>
        public void MoveFile(UserImpersonation userImpersonation, string sourcehintpath, string targethintpath)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            var source = GetRealPathFromHintPath(sourcehintpath);
            var target = GetRealPathFromHintPath(targethintpath);
            // Throws if the target exists. Folder listings in the path cache are unaffected
            // because only folders are cached.
            File.Move(source, target);
        }

        /// <summary>
        /// Deletes a file.
        /// </summary>
        /// <param name="hintpath">Relative file path.</param>
        public void DeleteFile(UserImpersonation userImpersonation, string hintpath)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            var path = GetRealPathFromHintPath(hintpath);
            // File.Delete does not throw when the file is already absent.
            File.Delete(path);
        }

        /// <summary>
        /// Gets detailed information about a file.
        /// </summary>
        /// <param name="hintpath">Relative file path.</param>
        public FileObject GetFileInfo(UserImpersonation userImpersonation, string hintpath)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            var path = GetRealPathFromHintPath(hintpath);
            // FileInfo does not touch the disk until a property is first read. After that,
            // FileObject reports values from that snapshot, and Size throws if the file does not
            // exist.
            var info = new FileInfo(path);

            return new FileObject(hintpath, info);
        }

        /// <summary>
        /// Gets the files under the folder specified by the hintpath.
        /// The hintpath will also be embedded in the file object entries.
        /// </summary>
        /// <param name="hintpath">Relative path to the folder.</param>
        /// <returns>List of FileObject objects.</returns>
        public List<FileObject> GetFiles(UserImpersonation userImpersonation, string hintpath)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            var files = new List<FileObject>();

            var realpath = GetRealPathFromHintPath(hintpath);

            // Only the top level is listed. Subfolders are returned by GetFolders.
            var enm = Directory.EnumerateFiles(realpath);

            foreach (var f in enm)
            {
                try
                {
                    var info = new FileInfo(f);

                    // Skip any entries that are hidden or system files.
                    if (((info.Attributes & FileAttributes.Hidden) > 0) || ((info.Attributes & FileAttributes.System) > 0))
                    {
                        continue;
                    }

                    files.Add(new FileObject(hintpath + "\\" + info.Name, info));
                }
                catch { }   // Skip files that can't be accessed.
            }

            return files;
        }

        /// <summary>
        /// Given a list of absolute paths, return a ticket containing meta information to aid in file/directory downloading.
        /// </summary>
        /// <param name="lstHintPaths">List of hint paths to be processed.</param>
        /// <returns>A ticket for file downloading.</returns>
        public FileDownloadTicket GetFileDownloadTicket(UserImpersonation userImpersonation, string[] lstHintPaths)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            if ((lstHintPaths == null) || (lstHintPaths.Length == 0))
            {
                throw new ArgumentException("No paths have been selected to download.");
            }

            var ticket = new FileDownloadTicket();

            // A random GUID, so each ticket id is unique per call even for the same selection.
            ticket.Id = Guid.NewGuid().ToString();

            var paths = new List<string>();

            foreach (var hintpath in lstHintPaths)
            {
                // Every path is checked before the ticket is returned. One missing path fails the
                // whole request. The ticket carries real file system paths, not hint paths.
                var path = GetRealPathFromHintPath(hintpath);
                if ((File.Exists(path) == false) && (Directory.Exists(path) == false))
                {
                    throw new FileNotFoundException("The path '" + hintpath + "' was not found.");
                }
                paths.Add(path);
            }

            ticket.Paths = paths;

            return ticket;
        }

        public static string ProvisionUploadTempDirectory(UserImpersonation userImpersonation, string sUploadTemp, string sIISAccount)
        {
            if ((userImpersonation == null) ||
                (userImpersonation.Impersonating == false))
            {
                throw new ArgumentException("No user account has been impersonated.");
            }

            // CreateDirectory returns the existing folder when it is already there, so this
            // provisions both new and existing folders.
            var info = Directory.CreateDirectory(sUploadTemp);

            if (info.Exists == false)
            {
                throw new Exception("Path '" + sUploadTemp + "' does not exist.");
            }

            if ((info.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
            {
                throw new Exception("Path '" + sUploadTemp + "' is not a directory.");
            }

            if ((info.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                throw new Exception("Path '" + sUploadTemp + "' is read only.");
            }

            if ((info.Attributes & FileAttributes.System) == FileAttributes.System)
            {
                throw new Exception("Path '" + sUploadTemp + "' is a system directory.");
            }

            // This three-argument rule has no inheritance flags, so the Modify grant applies to
            // the folder itself and not to files created inside it. Each call adds the rule again.
            var security = info.GetAccessControl();

            security.AddAccessRule(new FileSystemAccessRule(sIISAccount, FileSystemRights.Modify, AccessControlType.Allow));

            info.SetAccessControl(security);

            return info.FullName;
        }

        public static bool IsPathUNC(string path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            Uri pathUri = null;

            // Only absolute URIs can be UNC. For example, "\\server\share\x" gives true and "C:\x"
            // gives false.
            if (!Uri.TryCreate(path, UriKind.Absolute, out pathUri))
            {
                return false;
            }

            return pathUri.IsUnc;
        }

        /// <summary>
        /// Units step by 1024 and keep up to two decimals. For example, 1536 gives "1.5 KB" and
        /// 1048576 gives "1 MB". Sizes of 1024 TB and above stay in TB.
        /// </summary>
        public static string GetByteSizeString(ulong size)
        {
            double kilobytes = 0;
            string ret = "";
            if (size < 1024)
            {
                ret = size.ToString() + " bytes";
            }
            else if (size < 1048576)
            {
                kilobytes = (double)size / 1024;
                // The "#.##" format drops trailing zeros, so exactly 1024 gives "1 KB".
                ret = kilobytes.ToString("#.##") + " KB";
            }
            else if (size < 1073741824)
            {
                kilobytes = (double)size / 1048576;
                ret = kilobytes.ToString("#.##") + " MB";
            }
            else if (size < 1099511627776)
            {
                kilobytes = (double)size / 1073741824;
                ret = kilobytes.ToString("#.##") + " GB";
            }
            else
            {
                kilobytes = (double)size / 1099511627776;
                ret = kilobytes.ToString("#.##") + " TB";
            }

            return ret;
        }
    }

    class AuthException : Exception
    {
        public AuthException()
            : base("[AUTH]")
        {
        }
    }
}
