using System;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using AuroraConfig.Properties;
using NetFwTypeLib;

namespace AuroraConfig
{
    /// <summary>
    /// The wizard: checks IIS and enables its features, then creates the certificate, the web site
    /// and the firewall rule from the settings kept in the registry. Each step's outcome is listed
    /// at the bottom of the window.
    /// </summary>
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();

            imageListStatus.Images.Add("check", Resources.check_16);
            imageListStatus.Images.Add("error", Resources.error_16);
            imageListStatus.Images.Add("warning", Resources.warning_16);
            imageListStatus.Images.Add("info", Resources.info_16);

            Config config = Config.Instance;
            textBoxSiteName.Text = config.WebSiteName;
            textBoxAppPool.Text = config.AppPoolName;
            textBoxPath.Text = config.WebSitePath;
            textBoxHostname.Text = config.WebSiteHostname;
            textBoxAddress.Text = config.WebSiteAddress;
            numericUpDownPort.Value = config.WebSitePort;

            RefreshComponents();
        }

        /// <summary>
        /// Shows the IIS version and whether each required IIS component is enabled.
        /// </summary>
        private void RefreshComponents()
        {
            listViewComponents.Items.Clear();
            RunStep(() =>
            {
                Version version = IISConfig.GetIisVersion();
                labelIisVersion.Text = version.Major == 0 ? "IIS is not installed." : string.Format("IIS {0} is installed.", version);

                foreach (IISConfigEntry entry in IISConfig.GetComponentsEnabledList())
                {
                    listViewComponents.Items.Add(entry.Feature, entry.Description, entry.Enabled ? "check" : "error");
                }
            }, null, "Reading the IIS configuration failed:", "error");
        }

        /// <summary>
        /// Runs one step and lists its outcome.
        /// </summary>
        /// <param name="step">The step.</param>
        /// <param name="success">The text listed with the info icon when the step succeeds, or null for none.</param>
        /// <param name="failure">The text listed, followed by the exception's message, when the step throws.</param>
        /// <param name="failureImageKey">The icon listed with a failure, "error" or "warning".</param>
        /// <returns><c>true</c> if the step succeeded; otherwise, <c>false</c>.</returns>
        private bool RunStep(Action step, string success, string failure, string failureImageKey)
        {
            try
            {
                step();
            }
            catch (Exception ex)
            {
                AddStatus(failureImageKey, failure + " " + ex.Message);
                return false;
            }

            if (success != null)
            {
                AddStatus("info", success);
            }
            return true;
        }

        /// <summary>
        /// Lists a line with an icon ("info", "warning" or "error") in the status list.
        /// </summary>
        private void AddStatus(string imageKey, string text)
        {
            listViewStatus.Items.Add(text, imageKey).EnsureVisible();
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            RefreshComponents();
        }

        private void buttonEnableIis_Click(object sender, EventArgs e)
        {
            RunStep(() =>
            {
                IISConfig.EnableRequiredFeatures(true);
                IISConfig.RegisterASP(true);
            }, "The IIS features were enabled and ASP.NET was registered.", "Enabling the IIS features failed:", "error");

            RefreshComponents();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.SelectedPath = textBoxPath.Text;
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                textBoxPath.Text = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Creates the certificate for the host name and the https site with it; once the site is
        /// configured, the settings are saved and the firewall is opened for the site's port.
        /// </summary>
        private void buttonConfigure_Click(object sender, EventArgs e)
        {
            IISWebSiteEntry site = new IISWebSiteEntry();
            site.WebSiteName = textBoxSiteName.Text;
            site.AppPoolName = textBoxAppPool.Text;
            site.WebSitePath = textBoxPath.Text;
            site.WebSiteHostname = textBoxHostname.Text;
            site.WebSiteIPAddress = textBoxAddress.Text;
            site.WebSitePort = (int)numericUpDownPort.Value;
            site.WebSiteProtocol = WebSiteProtocol.Https;

            // CreateWebSite checks the folder before it changes anything, so a missing folder leaves
            // the stores and IIS as they were.
            X509Certificate2 cert = null;
            if (!RunStep(() => cert = Certificate.CreateSelfSignedX509Certificate(2048, 10, site.WebSiteHostname, site.WebSiteName),
                    string.Format("A certificate for '{0}' was created.", site.WebSiteHostname), "Creating the certificate failed:", "error")
                || !RunStep(() => IISConfig.CreateWebSite(site, cert),
                    string.Format("The web site '{0}' was configured.", site.WebSiteName), "Configuring the web site failed:", "error"))
            {
                return;
            }

            Config config = Config.Instance;
            config.WebSiteName = site.WebSiteName;
            config.AppPoolName = site.AppPoolName;
            config.WebSitePath = site.WebSitePath;
            config.WebSiteHostname = site.WebSiteHostname;
            config.WebSiteAddress = site.WebSiteIPAddress;
            config.WebSitePort = site.WebSitePort;
            if (config.SaveToRegistry())
            {
                AddStatus("info", "The settings were saved.");
            }
            else
            {
                AddStatus("error", "The settings could not be saved to the registry.");
            }

            RunStep(() => AddFirewallRule(site.WebSiteName, site.WebSitePort),
                string.Format("The firewall allows TCP port {0}.", site.WebSitePort), "The firewall rule could not be added:", "warning");
        }

        /// <summary>
        /// Adds an inbound rule that allows TCP connections to the port, replacing a rule of the same name.
        /// </summary>
        /// <param name="name">The rule name.</param>
        /// <param name="port">The TCP port.</param>
        private static void AddFirewallRule(string name, int port)
        {
            INetFwPolicy2 policy = (INetFwPolicy2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
            INetFwRule rule = (INetFwRule)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"));

            rule.Name = name;
            rule.Description = string.Format("Allows HTTPS connections to {0} on TCP port {1}.", name, port);
            rule.Protocol = (int)ProtocolType.Tcp;
            rule.LocalPorts = port.ToString();
            rule.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
            rule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
            rule.Enabled = true;

            policy.Rules.Remove(name);
            policy.Rules.Add(rule);
        }
    }
}
