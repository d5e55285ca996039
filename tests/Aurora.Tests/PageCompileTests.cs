using System;
using System.IO;
using System.Net;
using Xunit;

namespace Aurora.Tests
{
    /// <summary>
    /// One copy of the site for the page tests, with the login requirement dropped from its
    /// Web.config: otherwise the pages behind login are redirected before ASP.NET builds them.
    /// </summary>
    public sealed class OpenSiteFixture : IDisposable
    {
        public SiteHost Host { get; } = new SiteHost(root =>
        {
            string config = Path.Combine(root, "Web.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("<deny users=\"?\" />", ""));
        });

        public void Dispose()
        {
            Host.Dispose();
        }
    }

    /// <summary>
    /// The views behind login build with the stand-in controls and run their code-behind: each
    /// request ends where the page's own code takes it without a login (a redirect, a message, or
    /// a runtime error raised inside the page's handlers), never in a parser or compiler error.
    /// </summary>
    public class PageCompileTests : IClassFixture<OpenSiteFixture>
    {
        private readonly SiteHost host;

        public PageCompileTests(OpenSiteFixture fixture)
        {
            host = fixture.Host;
        }

        [Theory]
        // No settings in the session: the file browser sends a local user to the admin page.
        [InlineData("/Default.aspx", null, HttpStatusCode.Found, "Location: /Admin/Config.aspx")]
        // A postback from a phone: the MobileView item is hidden, then the folder tree asks its
        // virtual-mode handler for the roots, which fails on the anonymous user's name.
        [InlineData("/Default.aspx?__EVENTTARGET=", "Mozilla/5.0 (iPhone)", HttpStatusCode.InternalServerError,
            "at Aurora._Default.trvFolders_VirtualModeCreateChildren")]
        [InlineData("/Download.aspx?p=nope", null, HttpStatusCode.OK, "The download ticket specified has expired or is invalid.")]
        [InlineData("/DownloadImmediate.aspx", null, HttpStatusCode.OK, "Ticket is invalid or expired.")]
        // The admin page and its Save button run until they use the logged-in user, who is null.
        [InlineData("/Admin/Config.aspx", null, HttpStatusCode.InternalServerError,
            "at Aurora.Admin.Config.Page_Load")]
        [InlineData("/Admin/Config.aspx?__EVENTTARGET=&ctl00%24MainContent%24btnSave=Save", null, HttpStatusCode.InternalServerError,
            "at Aurora.Admin.Config.btnSave_Click")]
        public void Page_BuildsAndRunsItsCode(string path, string userAgent, HttpStatusCode status, string expected)
        {
            HttpWebResponse response = host.Get(path, null, userAgent);
            HttpStatusCode code = response.StatusCode;
            string text = "Location: " + response.Headers["Location"] + "\n" + SiteHost.Text(response);

            Assert.DoesNotContain("Compilation Error", text);
            Assert.DoesNotContain("Parser Error", text);
            Assert.Equal(status, code);
            Assert.Contains(expected, text);
        }

        [Fact]
        public void DownloadImmediate_WithACookieButNoFileSystemInTheSession_SaysTheTicketIsInvalid()
        {
            host.Cookies.Add(new Cookie("DLPath", "%5BHome%5D%5Ca.txt", "/", "127.0.0.1"));
            try
            {
                HttpWebResponse response = host.Get("/DownloadImmediate.aspx");
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Contains("Ticket is invalid or expired.", SiteHost.Text(response));
            }
            finally
            {
                host.Cookies.Add(new Cookie("DLPath", "", "/", "127.0.0.1") { Expired = true });
            }
        }
    }
}
