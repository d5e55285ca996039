using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using AuroraConfig;
using Microsoft.Web.Administration;
using Microsoft.Win32;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace Aurora.Tests
{
    /// <summary>
    /// Does the wizard's start step in a temporary folder: Mono's LocalMachine registry (under
    /// MONO_REGISTRY_PATH) holds the installer's WebSitePath, the IIS stand-in keeps its file there,
    /// and Mono's machine certificate stores My and Root ("Trust") exist.
    /// </summary>
    public sealed class WizardFixture : IDisposable
    {
        public const string SettingsKey = @"Software\Veltrane Systems\Aurora";

        public readonly string Id = Guid.NewGuid().ToString("N").Substring(0, 12);
        public readonly string Root;
        public readonly string SitePath;

        public WizardFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "aurora-wizard-" + Id);
            SitePath = Directory.CreateDirectory(Path.Combine(Root, "site")).FullName;
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            Environment.SetEnvironmentVariable("IIS_APPLICATIONHOST_PATH", Path.Combine(Root, "applicationHost.xml"));
            string certs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ".mono", "certs");
            Directory.CreateDirectory(Path.Combine(certs, "My"));
            Directory.CreateDirectory(Path.Combine(certs, "Trust"));
            ResetSettings();
        }

        /// <summary>
        /// Leaves only the installer's WebSitePath in the registry and reloads Config from it.
        /// </summary>
        public void ResetSettings()
        {
            Registry.LocalMachine.DeleteSubKeyTree(SettingsKey, false);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                key.SetValue("WebSitePath", SitePath);
            }
            Config.Instance.LoadFromRegistry();
        }

        /// <summary>
        /// A host name of this run, so that no certificate of an earlier run matches.
        /// </summary>
        public string Host(string name)
        {
            return name + "-" + Id + ".test";
        }

        public void Dispose()
        {
            foreach (StoreName name in new[] { StoreName.My, StoreName.Root })
            {
                X509Store store = new X509Store(name, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadWrite);
                foreach (X509Certificate2 cert in store.Certificates.Cast<X509Certificate2>().Where(c => c.Subject.Contains(Id)).ToList())
                {
                    store.Remove(cert);
                }
                store.Close();
            }
            Directory.Delete(Root, true);
        }
    }

    public class AuroraConfigWizardTests : IClassFixture<WizardFixture>
    {
        private readonly WizardFixture _fixture;

        public AuroraConfigWizardTests(WizardFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void WizardOpensWithIntroAndIisComponentsAndListsAFailedIisEnable()
        {
            _fixture.ResetSettings();
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\InetStp", false);
            OnStaThread(form =>
            {
                Assert.Equal("Aurora Configuration Wizard", form.Text);
                Assert.Equal("Welcome to the Aurora Configuration Wizard.", Find<Label>(form, "labelIntro").Text);
                Assert.Equal(_fixture.SitePath, Find<TextBox>(form, "textBoxPath").Text);
                Assert.Equal(443, Find<NumericUpDown>(form, "numericUpDownPort").Value);
                Assert.Equal("IIS is not installed.", Find<Label>(form, "labelIisVersion").Text);
                ListView components = Find<ListView>(form, "listViewComponents");
                Assert.Equal(11, components.Items.Count);
                Assert.All(components.Items.Cast<ListViewItem>(), item => Assert.Equal("error", item.ImageKey));

                // dism.exe does not exist here: the failure is listed, and the list refreshed.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\InetStp"))
                {
                    key.SetValue("MajorVersion", 10);
                    key.SetValue("MinorVersion", 0);
                    key.CreateSubKey("Components").SetValue("W3SVC", 1);
                }
                Click(form, "buttonEnableIis");
                ListViewItem status = Find<ListView>(form, "listViewStatus").Items.Cast<ListViewItem>().Single();
                Assert.Equal("error", status.ImageKey);
                Assert.StartsWith("Enabling the IIS features failed:", status.Text);
                Assert.Equal("IIS 10.0 is installed.", Find<Label>(form, "labelIisVersion").Text);
                Assert.Equal("check", components.Items["W3SVC"].ImageKey);
                Assert.Equal("error", components.Items["CoreWebEngine"].ImageKey);
            });
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\InetStp", false);
        }

        [Fact]
        public void ConfiguringTheSiteCreatesCertificateSiteAndBindingAndSavesTheSettings()
        {
            _fixture.ResetSettings();
            string host = _fixture.Host("wizard");
            OnStaThread(form =>
            {
                FillSite(form, "Wizard " + _fixture.Id, _fixture.SitePath, host);
                Click(form, "buttonConfigure");
                // The firewall is COM, which Mono cannot activate: a warning after the site step.
                Assert.Equal(new[] { "info", "info", "info", "warning" }, Find<ListView>(form, "listViewStatus").Items.Cast<ListViewItem>().Select(i => i.ImageKey));
            });

            var binding = IISConfig.GetWebSite("Wizard " + _fixture.Id).Bindings.Single();
            Assert.Equal("*:8444:" + host, binding.BindingInformation);
            Assert.Equal("https", binding.Protocol);
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.OpenExistingOnly);
            Assert.Equal("CN=" + host, store.Certificates.Cast<X509Certificate2>().Single(c => c.GetCertHash().SequenceEqual(binding.CertificateHash)).Subject);
            Assert.True(IISConfig.AppPoolExists("Wizard " + _fixture.Id + " Pool"));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(WizardFixture.SettingsKey))
            {
                Assert.Equal(host, key.GetValue("WebSiteHostname"));
                Assert.Equal(8444, key.GetValue("WebSitePort"));
            }
        }

        [Fact]
        public void ConfiguringTheSiteInAMissingFolderIsReportedAndCreatesNothing()
        {
            _fixture.ResetSettings();
            string missing = Path.Combine(_fixture.Root, "missing");
            OnStaThread(form =>
            {
                FillSite(form, "Missing " + _fixture.Id, missing, _fixture.Host("missing"));
                Click(form, "buttonConfigure");
                ListViewItem last = Find<ListView>(form, "listViewStatus").Items.Cast<ListViewItem>().Last();
                Assert.Equal("error", last.ImageKey);
                Assert.Contains(missing, last.Text);
            });

            Assert.False(IISConfig.WebSiteExists("Missing " + _fixture.Id));
            Assert.False(IISConfig.AppPoolExists("Missing " + _fixture.Id + " Pool"));
            byte[] hash;
            Assert.False(IISConfig.ValidCertificateExists(MakeCertificate(_fixture.Host("missing")), out hash));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(WizardFixture.SettingsKey))
            {
                Assert.Null(key.GetValue("WebSiteName"));
            }
        }

        [Fact]
        public void CreateWebSiteAddsPoolSiteAndBindingThenReusesTheBindingOfTheSameAddress()
        {
            IISWebSiteEntry entry = new IISWebSiteEntry
            {
                WebSiteName = "Site " + _fixture.Id,
                AppPoolName = "Pool " + _fixture.Id,
                WebSitePath = _fixture.SitePath,
                WebSiteHostname = _fixture.Host("site"),
                WebSiteIPAddress = "*",
                WebSitePort = 8443,
                WebSiteProtocol = WebSiteProtocol.Https
            };
            X509Certificate2 first = MakeCertificate(_fixture.Host("first"));
            IISConfig.CreateWebSite(entry, first);

            ApplicationPool pool = IISConfig.GetApplicationPool(entry.AppPoolName);
            Assert.True(pool.AutoStart);
            Assert.Equal(ManagedPipelineMode.Integrated, pool.ManagedPipelineMode);
            Assert.Equal("v4.0", pool.ManagedRuntimeVersion);
            Site site = IISConfig.GetWebSite(entry.WebSiteName);
            Assert.Equal(entry.AppPoolName, site.ApplicationDefaults.ApplicationPoolName);
            var binding = site.Bindings.Single();
            Assert.Equal("*:8443:" + entry.WebSiteHostname, binding.BindingInformation);
            Assert.Equal(first.GetCertHash(), binding.CertificateHash);
            byte[] hash;
            Assert.True(IISConfig.ValidCertificateExists(first, out hash));

            // Same address and host: the binding takes the new certificate and the site the new folder.
            X509Certificate2 second = MakeCertificate(_fixture.Host("second"));
            entry.WebSitePath = Directory.CreateDirectory(Path.Combine(_fixture.Root, "moved")).FullName;
            IISConfig.CreateWebSite(entry, second);
            site = IISConfig.GetWebSite(entry.WebSiteName);
            Assert.Equal(second.GetCertHash(), site.Bindings.Single().CertificateHash);
            Assert.Equal(entry.WebSitePath, site.Applications["/"].VirtualDirectories["/"].PhysicalPath);
            Assert.Equal(entry.WebSitePath, IISConfig.GetWebSitesList().Single(s => s.WebSiteName == entry.WebSiteName).WebSitePath);

            // Another port is another binding.
            entry.WebSitePort = 9443;
            IISConfig.CreateWebSite(entry, second);
            Assert.Equal(new[] { "*:8443:", "*:9443:" }.Select(b => b + entry.WebSiteHostname), IISConfig.GetWebSite(entry.WebSiteName).Bindings.Select(b => b.BindingInformation));
        }

        [Fact]
        public void CreateWebSiteInAMissingFolderThrowsAndCreatesNothing()
        {
            IISWebSiteEntry entry = new IISWebSiteEntry
            {
                WebSiteName = "Nowhere " + _fixture.Id,
                AppPoolName = "Nowhere Pool " + _fixture.Id,
                WebSitePath = Path.Combine(_fixture.Root, "nowhere"),
                WebSiteHostname = _fixture.Host("nowhere"),
                WebSiteIPAddress = "*",
                WebSitePort = 443
            };
            X509Certificate2 cert = MakeCertificate(entry.WebSiteHostname);

            Assert.Throws<DirectoryNotFoundException>(() => IISConfig.CreateWebSite(entry, cert));
            Assert.False(IISConfig.WebSiteExists(entry.WebSiteName));
            Assert.False(IISConfig.AppPoolExists(entry.AppPoolName));
            byte[] hash;
            Assert.False(IISConfig.ValidCertificateExists(cert, out hash));
        }

        [Fact]
        public void ValidCertificateExistsMatchesAStoredCertificateByItsNames()
        {
            X509Certificate2 stored = MakeCertificate(_fixture.Host("stored"));
            IISConfig.AddCertificateToStore(stored);
            byte[] hash;

            // A renewed certificate (other key and serial, same names) is taken as the stored one.
            X509Certificate2 renewed = MakeCertificate(_fixture.Host("stored"));
            Assert.True(IISConfig.ValidCertificateExists(renewed, out hash));
            Assert.Equal(stored.GetCertHash(), hash);

            X509Certificate2 other = MakeCertificate(_fixture.Host("other"));
            Assert.False(IISConfig.ValidCertificateExists(other, out hash));
            Assert.Equal(other.GetCertHash(), hash);

            // Another subject from the same issuer is another certificate.
            Assert.False(IISConfig.ValidCertificateExists(MakeCertificate(_fixture.Host("sibling"), _fixture.Host("stored")), out hash));
        }

        [Fact]
        public void CreateSelfSignedX509Certificate_MakesANewKeyOfTheAskedLengthForSigningAndKeyExchange()
        {
            X509Certificate2 first = Certificate.CreateSelfSignedX509Certificate(1024, 1, _fixture.Host("key"), "Key");
            X509Certificate2 second = Certificate.CreateSelfSignedX509Certificate(2048, 1, _fixture.Host("key"), "Key");

            Assert.Equal(1024, first.PublicKey.Key.KeySize);
            Assert.Equal(2048, second.PublicKey.Key.KeySize);
            Assert.True(first.HasPrivateKey);
            X509KeyUsageFlags usage = first.Extensions.OfType<X509KeyUsageExtension>().Single().KeyUsages;
            Assert.Equal(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, usage & (X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment));
        }

        [Fact]
        public void ConfigFillsDefaultsAndReadsBackWhatItSaved()
        {
            _fixture.ResetSettings();
            Config config = Config.Instance;
            Assert.True(config.RegistryOK);
            Assert.Equal(_fixture.SitePath, config.WebSitePath);
            Assert.Equal("Aurora Site", config.WebSiteName);
            Assert.Equal("Aurora AppPool", config.AppPoolName);
            Assert.StartsWith("aurora.", config.WebSiteHostname);
            Assert.Equal("*", config.WebSiteAddress);
            Assert.Equal(443, config.WebSitePort);

            config.WebSiteName = "Saved Site";
            config.AppPoolName = "Saved Pool";
            config.WebSiteHostname = "saved.test";
            config.WebSiteAddress = "localhost";
            config.WebSitePort = 8443;
            Assert.True(config.SaveToRegistry());
            config.WebSiteName = config.AppPoolName = config.WebSiteHostname = config.WebSiteAddress = null;
            config.WebSitePort = 0;
            Assert.True(config.LoadFromRegistry());
            Assert.Equal(new object[] { "Saved Site", "Saved Pool", _fixture.SitePath, "saved.test", "localhost", 8443 },
                new object[] { config.WebSiteName, config.AppPoolName, config.WebSitePath, config.WebSiteHostname, config.WebSiteAddress, config.WebSitePort });
            _fixture.ResetSettings();
        }

        private static void FillSite(Form form, string name, string path, string host)
        {
            Find<TextBox>(form, "textBoxSiteName").Text = name;
            Find<TextBox>(form, "textBoxAppPool").Text = name + " Pool";
            Find<TextBox>(form, "textBoxPath").Text = path;
            Find<TextBox>(form, "textBoxHostname").Text = host;
            Find<NumericUpDown>(form, "numericUpDownPort").Value = 8444;
        }

        /// <summary>
        /// Opens the wizard as Program does, on an STA thread, and runs the checks on it.
        /// </summary>
        private static void OnStaThread(Action<Form> checks)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    using (Form1 form = new Form1())
                    {
                        form.Show();
                        checks(form);
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Clicks a button as a person would: its tab is brought to the front first.
        /// </summary>
        private static void Click(Form form, string name)
        {
            Button button = Find<Button>(form, name);
            Find<TabControl>(form, "tabControl").SelectedTab = (TabPage)button.Parent;
            button.PerformClick();
        }

        private static X509Certificate2 MakeCertificate(string host, string issuer = null)
        {
            RsaKeyPairGenerator keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
            generator.SetIssuerDN(new X509Name("CN=" + (issuer ?? host)));
            generator.SetSubjectDN(new X509Name("CN=" + host));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            return new X509Certificate2(generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private)).GetEncoded());
        }
    }
}
