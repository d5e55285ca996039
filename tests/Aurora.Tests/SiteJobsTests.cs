using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Aurora.Tests
{
    /// <summary>
    /// The site's jobs that run without a login (A1 to A5), through the running site.
    /// </summary>
    public class SiteJobsTests : IClassFixture<SiteJobsTests.Site>
    {
        public class Site : SiteHost { }

        private readonly Site site;

        public SiteJobsTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void Start_SendsTheAuroraServerHeader()
        {
            using (HttpWebResponse response = site.Get("/Offline.aspx"))
                Assert.Equal("Aurora Web Application", response.Headers["Server"]);
        }

        [Fact]
        public void LoginPage_RendersWithTheMobileViewCheckboxFromItsCookie()
        {
            site.Cookies.Add(new Cookie("auroraMobileView", "true", "/", "127.0.0.1"));
            string page = SiteHost.Text(site.Get("/Account/Login.aspx?ReturnUrl=%2fDefault.aspx"));

            Assert.Contains("ctl00$MainContent$txtUserName", page);
            Assert.Contains("window.ApplicationRootURL = 'http://127.0.0.1:" + site.Port + "/';", page);
            Assert.Matches("<input[^>]*checkbox[^>]*chkUseMobileDeviceView\"[^>]*checked", page);
            Assert.Contains("Aurora 1.0.0.0", page);
        }

        [Fact]
        public void LoginPage_HidesTheMobileViewChoiceFromPhonesAndIPads()
        {
            const string checkbox = "name=\"ctl00$MainContent$chkUseMobileDeviceView\"";
            Assert.Contains(checkbox, SiteHost.Text(site.Get("/Account/Login.aspx", userAgent: "Mozilla/5.0 (Windows NT 10.0; Win64; x64)")));
            Assert.DoesNotContain(checkbox, SiteHost.Text(site.Get("/Account/Login.aspx", userAgent: "Mozilla/5.0 (iPhone; CPU iPhone OS 16_0 like Mac OS X) Mobile/15E148")));
            Assert.DoesNotContain(checkbox, SiteHost.Text(site.Get("/Account/Login.aspx", userAgent: "Mozilla/5.0 (iPad; CPU OS 16_0 like Mac OS X)")));
        }

        [Fact]
        public void Login_RefusesAnEmptyPasswordAndReportsAFailedAttempt()
        {
            string empty = PostLogin("DOMAIN\\user", "");
            Assert.Contains("<li>Password is required.</li>", empty);

            string failed = PostLogin("DOMAIN\\user", "wrong");
            Assert.Contains("Your login attempt was not successful. Please try again.", failed);
            Assert.DoesNotContain("Password is required.</li>", failed);
        }

        [Fact]
        public void Logout_RedirectsToTheLoginPageWithTheReferrerAsReturnUrl()
        {
            using (HttpWebResponse response = site.Get("/Account/Logout.aspx", referrer: "http://127.0.0.1:" + site.Port + "/Default.aspx"))
            {
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.Equal("/Account/Login.aspx?ReturnUrl=%2fDefault.aspx", response.Headers["Location"]);
            }
        }

        [Theory]
        [InlineData("/Default.aspx")]
        [InlineData("/Admin/Config.aspx")]
        [InlineData("/DownloadImmediate.aspx")]
        public void ProtectedPage_RedirectsAnonymousUsersToLogin(string path)
        {
            using (HttpWebResponse response = site.Get(path))
            {
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.StartsWith("/Account/Login.aspx?ReturnUrl=", response.Headers["Location"]);
            }
        }

        [Fact]
        public void OfflineAndAboutPages_Render()
        {
            Assert.Contains("Aurora is offline for maintenance.", SiteHost.Text(site.Get("/Offline.aspx")));
            Assert.Contains("<h2>About Aurora</h2>", SiteHost.Text(site.Get("/About.aspx")));
        }

        private string PostLogin(string user, string password)
        {
            string page = SiteHost.Text(site.Get("/Account/Login.aspx"));
            string form = "";
            foreach (Match field in Regex.Matches(page, "name=\"(__[A-Z]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form += field.Groups[1].Value + "=" + WebUtility.UrlEncode(field.Groups[2].Value) + "&";
            form += "ctl00%24MainContent%24txtUserName=" + WebUtility.UrlEncode(user)
                + "&ctl00%24MainContent%24txtPassword=" + WebUtility.UrlEncode(password)
                + "&ctl00%24MainContent%24btnLogin=Log+In";
            return SiteHost.Text(site.Post("/Account/Login.aspx", form));
        }
    }
}
