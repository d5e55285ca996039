using System;
using System.Web;
using System.Web.UI;
using DevExpress.Web.ASPxCallbackPanel;
using System.DirectoryServices;

namespace Aurora {
	public partial class DownloadImmediate : CCEndUserPage {
		/// <summary>
		/// Streams the file named by the DLPath cookie, under the logged-in user's identity, with
		/// support for a single byte range so downloads can resume.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {
			Response.Buffer = false;// (no need to buffer the file in memory on the server)
			// The cookie was sent by the browser as part of the GET wrapper to DownloadImmediate.aspx.
			HttpCookie HintPathCookie = this.Page.Request.Cookies["DLPath"];
			FSOps FileSys = this.Page.Session["FileSystem"] as FSOps;
			// A missing cookie, or a session that no longer holds the file system, only shows a
			// message on the page; no exception escapes from here.
			if (HintPathCookie == null || FileSys == null) {
				// This could happen if someone tries to download this file ticket URL twice.
				// Quietly decline to post (or otherwise promolgate) an exception so the user still gets their partial file.
				lblErrorText.Text = "Ticket is invalid or expired.";
				return;
			}
			string keyValue = HintPathCookie == null ? "" : HintPathCookie.Value;
			// normally downloadToken is the URL-escaped actual file path, but we enter the escaped hash key, so we need to
			// un-escape that to get back the actual key value.
			keyValue =  System.Uri.UnescapeDataString(keyValue);
			string sRealServerPath = FileSys.GetRealPathFromHintPath(keyValue);

			Response.Clear();
			try {
				// The file is opened under the user's own identity, so file-system permissions
				// decide what can be read.
				LoggedInUser.BeginImpersonation();
				DownloadSingleFile(sRealServerPath, false);
			} finally {
				LoggedInUser.EndImpersonation();
			}
			// Response.End runs after impersonation has ended, and only after a download that
			// succeeded, so that a failure is not replaced by the end of the page.
			Response.End();
		}
		private void DownloadSingleFile(string path, bool bOpen) {
			System.IO.FileInfo file = new System.IO.FileInfo(path);
			long totallength = file.Length;
			string filename = file.Name;
			long startbyte = 0;
			long endbyte = -1;
			const int packSize = 1024 * 10; // read 10KB at a time

			// Only the forms "bytes=start-end", "bytes=start-" and "bytes=-suffix" are read. For
			// "bytes=100-" the end is missing and becomes the last byte.
			string range = Request.Headers["Range"];
			if (range != null) {
				//Set start and end bytes
				var ranges = range.Split(new char[] { '=' });
				if (ranges.Length > 1) ranges = ranges[1].Split(new char[] { '-' });
				long.TryParse(ranges[0], out startbyte);
				if (!long.TryParse(ranges[1], out endbyte)) endbyte = -1;
				// "bytes=-500" asks for the last 500 bytes.
				if (ranges[0].Length == 0 && endbyte >= 0) { startbyte = Math.Max(totallength - endbyte, 0); endbyte = -1; }
			}
			// A missing end, or one past the file, is the last byte. For a 1000-byte file that
			// gives end 999, and with start 0 the length is 1000.
			if (endbyte < 0 || endbyte >= totallength) {
				endbyte = file.Length - 1;
			}
			long rangeLength = (endbyte - startbyte) + 1;

			//Content-Disposition
			if (Request.Browser.Browser == "IE") {
				// UrlPathEncode should be sufficient for IE...
				filename = System.Web.HttpUtility.UrlPathEncode(filename);
				// ...but, it's buggy on semicolons (Fortify issue)
				filename = filename.Replace(";", "%3B");
			}
			string mimeType = Global.GetMimeType(System.IO.Path.GetExtension(filename)) ?? "application/octet-stream";
			// The Content-Disposition specifies whether the file should be displayed in the browser or whether we prompt
			// again for where to download it; here the browser is allowed to display it inline.
			Response.ClearHeaders();
            Response.AddHeader("Content-Disposition", "inline; filename=\"" + filename + "\"");
			Response.AddHeader("Content-Type", mimeType);

			//Set response headers
			Response.AddHeader("Content-Length", rangeLength.ToString());
			Response.AddHeader("Cache-Control", "no-cache");
			Response.AddHeader("Expires", "0");
			Response.AddHeader("Accept-Ranges", "bytes");
			if (range != null) {
				Response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", startbyte, endbyte, totallength));
				Response.StatusCode = 206;
			}
			try {
				var buffer = new Byte[packSize];
				using (var stream = file.OpenRead()) {
					long pos = 0;
					stream.Seek(startbyte, System.IO.SeekOrigin.Begin);
					var length = stream.Read(buffer, 0, buffer.Length);
					while (length > 0) {
						pos += length;
						// The last chunk is trimmed to the range. With rangeLength 15000 and pos
						// 20480, only 10240 - 5480 = 4760 bytes are written.
						if (pos > rangeLength) length = length - (int)(pos - rangeLength);

						Response.OutputStream.Write(buffer, 0, length);
						if (pos >= rangeLength) {// the requested range has been sent
							break;
						}
						length = stream.Read(buffer, 0, buffer.Length);
						// The check comes after the next read, so a disconnect stops the loop
						// before another write.
						if (!Response.IsClientConnected) {// verify that client is still connected
							break;
						}
					}
					stream.Close();
				}
			}
			catch (Exception ex) {
				throw ex;
			}
		}
	}
}
