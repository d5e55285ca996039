// Stand-in for the DevExpress ASP.NET upload control (not served by any registry): a file input
// whose posted files raise FileUploadComplete, one by one, then FilesUploadComplete.
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxUploadControl
{
    public class UploadedFile
    {
        private readonly HttpPostedFile postedFile;

        public UploadedFile(HttpPostedFile postedFile)
        {
            this.postedFile = postedFile;
        }

        public string FileName { get { return Path.GetFileName(postedFile.FileName); } }

        public bool IsValid { get { return postedFile.ContentLength > 0; } }

        /// <summary>
        /// Saves the file; an existing file is kept unless allowOverwrite is set.
        /// </summary>
        public void SaveAs(string fileName, bool allowOverwrite)
        {
            if (!allowOverwrite && File.Exists(fileName))
                throw new IOException("The file '" + fileName + "' already exists.");
            postedFile.SaveAs(fileName);
        }
    }

    public class FileUploadCompleteEventArgs : EventArgs
    {
        public FileUploadCompleteEventArgs(UploadedFile uploadedFile)
        {
            UploadedFile = uploadedFile;
            IsValid = uploadedFile.IsValid;
        }

        public UploadedFile UploadedFile { get; private set; }

        public bool IsValid { get; set; }
    }

    public class FilesUploadCompleteEventArgs : EventArgs
    {
    }

    public delegate void FileUploadCompleteEventHandler(object sender, FileUploadCompleteEventArgs e);

    public delegate void FilesUploadCompleteEventHandler(object sender, FilesUploadCompleteEventArgs e);

    public class UploadAdvancedModeSettings
    {
        public bool EnableMultiSelect { get; set; }

        public string TemporaryFolder { get; set; }
    }

    public enum UploadControlUploadMode
    {
        Standard,
        Advanced
    }

    public class ASPxUploadControl : ASPxWebControl
    {
        private readonly UploadAdvancedModeSettings advancedModeSettings = new UploadAdvancedModeSettings();
        private readonly ClientSideEvents clientSideEvents = new ClientSideEvents();

        public event FileUploadCompleteEventHandler FileUploadComplete;

        public event FilesUploadCompleteEventHandler FilesUploadComplete;

        /// <summary>
        /// Advanced mode uploads in packets with client progress; the stand-in always posts the file.
        /// </summary>
        public UploadControlUploadMode UploadMode { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public UploadAdvancedModeSettings AdvancedModeSettings { get { return advancedModeSettings; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Page.IsPostBack)
                return;
            HttpFileCollection files = Page.Request.Files;
            bool uploaded = false;
            for (int i = 0; i < files.Count; i++)
            {
                if (files.GetKey(i) != UniqueID || files[i].ContentLength == 0)
                    continue;
                uploaded = true;
                if (FileUploadComplete != null)
                    FileUploadComplete(this, new FileUploadCompleteEventArgs(new UploadedFile(files[i])));
            }
            if (uploaded && FilesUploadComplete != null)
                FilesUploadComplete(this, new FilesUploadCompleteEventArgs());
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page.Form != null)
                Page.Form.Enctype = "multipart/form-data";
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "file");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (advancedModeSettings.EnableMultiSelect)
                writer.AddAttribute("multiple", "multiple");
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }
    }
}
