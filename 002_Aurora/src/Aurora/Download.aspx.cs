using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using CALMENO.Win32;

namespace Aurora
{
    public partial class Download : CCEndUserPage
    {
        /// <summary>
        /// Once this is true, headers and possibly data have already gone out, so an error can no
        /// longer be shown in lblErrorText.
        /// </summary>
        private Boolean bHeadersSent = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            String ticketId = "";
            Boolean open = false;
            UserImpersonation impersonatedUser = null;

            ticketId = Request.QueryString["p"];

            FSOps.FileDownloadTicket downloadTicket = null;

            try
            {
                // A missing, blank or unknown id gets this message, and so does a ticket that has
                // already been used.
                if (String.IsNullOrWhiteSpace(ticketId) || !DownloadTickets.ContainsKey(ticketId))
                {
                    throw new ArgumentException("The download ticket specified has expired or is invalid.");
                }

                downloadTicket = DownloadTickets[ticketId];

                if (Request.QueryString["open"] != null)
                {
                    open = true;
                }

                if (downloadTicket.Paths.Count > 0)
                {
                    // Download
                    impersonatedUser = LoggedInUser;
                    impersonatedUser.BeginImpersonation();

                    // Response.Clear, Response.ClearHeaders and Response.ClearContent seem to be necessary
                    // in order to download files in FireFox 3.6 and later.
                    Response.Clear();
                    Response.ClearHeaders();
                    Response.ClearContent();

                    // Only 1 downloadable path and not a directory.
                    if (downloadTicket.Paths.Count == 1 &&
                        (File.GetAttributes(downloadTicket.Paths[0]) & FileAttributes.Directory) != FileAttributes.Directory)
                    {
                        // Only a single path that is not a directory is streamed as is. Anything
                        // else becomes a zip.
                        DownloadSingleFile(downloadTicket.Paths[0], open);
                    }
                    else
                    {
                        DownloadZipFile(downloadTicket.Paths);
                    }
                }

                Response.Flush();
                // Ending the response keeps the page markup from being appended after the file
                // bytes.
                Response.End();
            }
            catch (Exception exp)
            {
                if (bHeadersSent)
                {
                    Response.End();
                }
                else
                {
                    lblErrorText.Text = exp.Message;
                }
            }
            finally
            {
                // The ticket is removed whatever the outcome, so an id cannot be used twice.
                if (downloadTicket != null)
                {
                    try
                    {
                        DownloadTickets.Remove(downloadTicket.Id);
                    }
                    catch { }
                }
                // This is set just before BeginImpersonation, so impersonation is ended only if it
                // was started.
                if (impersonatedUser != null)
                {
                    impersonatedUser.EndImpersonation();
                }
            }
        }

        private void DownloadZipFile(List<String> lstPaths)
        {
            // The zip root is the parent of the first path, or the path itself when there is only
            // one, which is then a directory. For example, "D:\\S\\a.txt" and "D:\\S\\b.txt" give
            // "S.zip", while the single path "D:\\S\\Docs" gives "Docs.zip".
            var rootFolderPath = Path.GetDirectoryName(lstPaths[0]);
            if (lstPaths.Count == 1)
            {
                rootFolderPath = lstPaths[0];
            }

            String filename = Path.GetFileName(rootFolderPath) + ".zip";

            // Encode the filename with UnicodeTextDataURLCharacters so that non-ASCII characters will be named correctly
            if (BrowserIsIE())
            {
                filename = Uri.EscapeDataString(filename);
            }

            Response.ContentType = "application/x-zip-compressed";
            Response.AddHeader("Content-Disposition", "attachment; filename=\"" + filename + "\"");
            Response.Flush();
            // Headers are flushed before zipping so the download starts at once. From here on,
            // errors cannot become an error page.
            bHeadersSent = true;

            try
            {
                var buffer = new byte[10240];

                // Zip all the files
                using (var zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(Response.OutputStream))
                {
                    // SharpZipLib levels run from 0 (store) to 9 (smallest).
                    zipStream.SetLevel(6);

                    // Count is read on every pass because directories append their files to the
                    // list during the loop. EnumerateFiles returns files only, so these appended
                    // entries are never expanded again, and an empty directory adds no entries.
                    for (int i = 0; i < lstPaths.Count; i++)
                    {
                        var localPath = lstPaths[i];
                        var zipPath = "";

                        if (localPath != rootFolderPath)
                        {
                            // This strips the root and its separator: "D:\\S\\sub\\a.txt" becomes
                            // "sub\\a.txt", which CleanName turns into "sub/a.txt".
                            zipPath = localPath.Substring(rootFolderPath.Length + 1);
                        }

                        var file = new System.IO.FileInfo(localPath);

                        // If this is a directory, add all the items inside it to the list of paths to zip.
                        if ((file.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            var paths = Directory.EnumerateFiles(localPath, "*", SearchOption.AllDirectories);
                            foreach (var p in paths)
                            {
                                lstPaths.Add(p);
                            }
                            continue;
                        }

                        using (var inputStream = file.OpenRead())
                        {
                            // Using forward slashes for a vaild ZipEntry
                            var entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(
                                ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(zipPath));

                            // By default, Zip will save filenames that contain characters beyond the ASCII charset 
                            // in OEM format, which can corrupt filenames at extraction time if an OEM-aware decompressor 
                            // is not used.  To avoid this problem, we set the language encoding flag in  
                            // the general purpose bit field of the Zip-entry header.  This in effect declares the filename  
                            // in Zip-entry header to be encoded using the UTF8 code page.
                            entry.Flags = (int)ICSharpCode.SharpZipLib.Zip.GeneralBitFlags.UnicodeText; // Bitmask of language encoding flag

                            // Assign the size of the file to be zipped (the original file).
                            entry.Size = inputStream.Length;

                            // Assign the original file's last write time.
                            entry.DateTime = file.LastWriteTime;
                            // Size and DateTime must be set before PutNextEntry so they go into
                            // the entry header.
                            zipStream.PutNextEntry(entry);

                            int count = inputStream.Read(buffer, 0, buffer.Length);

                            while (count > 0)
                            {
                                zipStream.Write(buffer, 0, count);
                                count = inputStream.Read(buffer, 0, buffer.Length);
                                // Each 10 KB chunk is flushed so the archive is never held in
                                // memory. Reading this file stops once the client has gone.
                                Response.Flush();
                                if (!Response.IsClientConnected)
                                {
                                    break;
                                }
                            }

                            inputStream.Close();
                        }
                    }

                    zipStream.Close();
                }
            }
            catch (Exception exp)
            {
                throw (exp);
            }
        }

        private void DownloadSingleFile(String path, Boolean bOpen)
        {
            var file = new FileInfo(path);
            var contentLength = file.Length;
            var filename = file.Name;

            // Encode the filename with UnicodeTextDataURLCharacters so that non-ASCII characters will be named correctly
            if (BrowserIsIE())
            {
                filename = HttpUtility.UrlPathEncode(filename);
                // UrlPathEncode leaves ';' as is, and ';' would end the filename parameter in
                // Content-Disposition.
                filename = filename.Replace(";", "%3B");
            }

            // Set the browser's page title to the filename.
            this.Page.Title = filename;

            // Inline means it should try to open it in the browser (i.e. preview)
            String dispositionType = bOpen ? "inline" : "attachment";

            Response.AddHeader("Content-Disposition", dispositionType + "; filename=\"" + filename + "\"");
            Response.AddHeader("Content-Length", contentLength.ToString());

            String mimeType = "application/octet-stream";
            if (bOpen)
            {
                // A plain download always uses octet-stream so the browser saves it. Opening looks
                // up the type by extension, and an unknown extension falls back to octet-stream.
                mimeType = Global.GetMimeType(Path.GetExtension(filename)) ?? "application/octet-stream";
            }

            Response.AddHeader("Content-Type", mimeType);

            Response.Flush();
            bHeadersSent = true;

            try
            {
                byte[] buffer = new byte[10240];

                using (Stream fileStream = file.OpenRead())
                {
                    int currentBytes = fileStream.Read(buffer, 0, buffer.Length);
                    while (currentBytes > 0)
                    {
                        Response.OutputStream.Write(buffer, 0, currentBytes);
                        currentBytes = fileStream.Read(buffer, 0, buffer.Length);
                        // Checking after each write stops reading once the client has
                        // disconnected.
                        if (!Response.IsClientConnected)
                        {
                            break;
                        }
                        Response.Flush();
                    }
                    fileStream.Close();
                }
            }
            catch (Exception exp)
            {
                throw (exp);
            }

            Response.Flush();
        }

        private bool BrowserIsIE()
        {
            try
            {
                HttpBrowserCapabilities browser = Request.Browser;
                return (browser.Browser == "IE");
            }
            catch
            {
                // Any failure reading the browser capabilities counts as not IE.
                return false;
            }
        }
        private float GetIEBrowserVersion()
        {
            float version = -1.0f;
            try
            {
                HttpBrowserCapabilities browser = Request.Browser;
                if (browser.Browser == "IE")
                {
                    // The version is the sum of the major and minor values, so major 8 with minor
                    // 0 gives 8.0. It stays -1 for other browsers or on error.
                    version = (float)(browser.MajorVersion + browser.MinorVersion);
                }
            }
            catch { }

            return version;
        }

    }
}
