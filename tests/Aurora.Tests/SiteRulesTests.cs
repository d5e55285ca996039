using System;
using System.IO;
using Xunit;

namespace Aurora.Tests
{
    /// <summary>
    /// The rules the site's start and admin page rest on: the saved settings, their encrypted proxy
    /// password, the verdict on settings and licence, times of day, and the MIME types of downloads.
    /// </summary>
    public class SiteRulesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "aurora-rules-" + Guid.NewGuid().ToString("N"));

        public SiteRulesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string SaveConfig(bool complete)
        {
            AuroraConfig config = new AuroraConfig();
            config.AuthorizedUsersGroup = "CORP\\Aurora Users";
            config.UploadTempPath = "C:\\Temp\\Aurora";
            config.ProxyUser = "CORP\\aurora-proxy";
            config.ProxyPassword = complete ? "p@ss wörd" : "";
            string path = Path.Combine(folder, "AuroraConfig.xml");
            config.SaveToFile(path);
            return path;
        }

        [Fact]
        public void AuroraConfig_SaveAndLoad_RoundTripsTheProxyPasswordAndIsComplete()
        {
            string path = SaveConfig(true);
            Assert.DoesNotContain("p@ss", File.ReadAllText(path));

            AuroraConfig loaded = new AuroraConfig();
            loaded.LoadFromFile(path);

            Assert.Equal("p@ss wörd", loaded.ProxyPassword);
            Assert.Equal("CORP\\aurora-proxy", loaded.ProxyUser);
            Assert.True(loaded.IsComplete());
        }

        [Fact]
        public void AuroraConfig_Load_FailsOnACipherTextItCannotDecrypt()
        {
            string path = SaveConfig(true);
            File.WriteAllText(path, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(path), "<ProxySalt>.*</ProxySalt>", "<ProxySalt>" + Convert.ToBase64String(new byte[48]) + "</ProxySalt>"));

            AuroraConfig loaded = new AuroraConfig();
            Exception e = Assert.ThrowsAny<Exception>(() => loaded.LoadFromFile(path));

            Assert.StartsWith("Unable to load Aurora configuration: ", e.Message);
            Assert.Equal("", loaded.ProxyPassword);
            Assert.False(loaded.IsComplete());
        }

        [Fact]
        public void VerifyAppSettings_MarksAMissingOrIncompleteConfigAndAFailedLicence()
        {
            Global.ConfigPath = Path.Combine(folder, "missing.xml");
            Global.VerifyAppSettings(false);
            Assert.True(Global.IncompleteConfig);
            Assert.StartsWith("Unable to load Aurora configuration", Global.IncompleteConfigReason);

            Global.ConfigPath = SaveConfig(false);
            Global.VerifyAppSettings(false);
            Assert.True(Global.IncompleteConfig);
            Assert.StartsWith("The Aurora configuration is incomplete", Global.IncompleteConfigReason);

            // No AuroraLib library exists here, so the licence check fails and nothing may pass it.
            Global.ConfigPath = SaveConfig(true);
            Global.AuroraDLLPath = Path.Combine(folder, "AuroraLib.dll");
            Global.LicensePath = Path.Combine(folder, "Aurora.lic");
            File.WriteAllText(Global.LicensePath, "LICENSE");
            Global.VerifyAppSettings(true);
            Assert.True(Global.IncompleteConfig);
            Assert.StartsWith("The Aurora license could not be verified", Global.IncompleteConfigReason);
            Assert.Equal(DateTime.MinValue, Global.LastAuthorizedUsersCheck);
        }

        [Fact]
        public void GetDateFromTimeOfDayString_ReadsHoursAndMinutes_AndRaisesItsParseErrorForTextWithoutAColon()
        {
            Assert.Equal(DateTime.Today.AddHours(7).AddMinutes(5), CALMENO.Utility.CCDateTime.GetDateFromTimeOfDayString("07:05").DateTimeObj());
            Assert.Throws<CALMENO.Utility.CCDateTimeParseException>(() => CALMENO.Utility.CCDateTime.GetDateFromTimeOfDayString("0705"));
        }

        [Fact]
        public void GetMimeType_KnowsCommonTypesAndGivesNullForUnknownOnes()
        {
            Assert.Equal("application/pdf", Global.GetMimeType(".pdf"));
            Assert.Equal("image/png", Global.GetMimeType("png"));
            Assert.Null(Global.GetMimeType(".aurora-unknown"));
            Assert.Null(Global.GetMimeType(""));
        }
    }
}
