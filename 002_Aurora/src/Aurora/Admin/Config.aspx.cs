/*
 * Runs the admin configuration page. On the first request it loads the settings file into a
 * per-session AuroraConfig, shows the license details, and fills the controls. It also loads the
 * storage mappings and builds the grid's backing table. Later postbacks and callbacks instead save
 * group and folder settings, provision the proxy account, upload a license, or edit mappings
 * (alias to group account and UNC path). The session holds the config, the alias-keyed Mappings
 * dictionary and the DataTable that mirrors it for the grid. Each mapping change validates,
 * updates the dictionary, writes the mappings file, then updates the table and rebinds. Directory
 * and file work runs between LoggedInUser.BeginImpersonation and EndImpersonation.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Collections.Generic;
using System.Net.NetworkInformation;


namespace Aurora.Admin
{
	public partial class Config : CCAdminPage
	{
		/// <summary>
		/// Created lazily on first access and kept in session, so postbacks reuse the values loaded
		/// in Page_Load instead of rereading the file.
		/// </summary>
		protected AuroraConfig CurrentConfig
		{
			get
			{
				AuroraConfig cfg = Session["CurrentConfig"] as AuroraConfig;
				if (cfg == null)
				{
					cfg = new AuroraConfig();
					Session["CurrentConfig"] = cfg;
				}
				return cfg;
			}
		}


		/// <summary>
		/// Backing table for grdCollab, kept in session across callbacks; it is null until
		/// InitCollabGridDataSource runs and must hold the same aliases as Mappings.
		/// </summary>
		protected DataTable CollabGridTable
		{
			get { return Session["CollabDS"] as System.Data.DataTable; }
			set { Session["CollabDS"] = value; }
		}

		/// <summary>
		/// Keyed by alias; the fallback dictionary built in Page_Load compares keys ignoring case.
		/// </summary>
		internal Dictionary<string, AuroraStorageMapping> Mappings
		{
			get { return Session["Mappings"] as Dictionary<string, AuroraStorageMapping>; }
			set { Session["Mappings"] = value; }
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			// Only the first GET loads everything; grid callbacks and postbacks depend on what the
			// session already holds.
			if (!IsPostBack && !IsCallback)
			{
				// Only decides which message lblFailure shows: the first failure wins, and the
				// incomplete-config reason appears only when nothing failed.
				bool bCanSave = true;
				
				try
				{
					CurrentConfig.LoadFromFile(Global.ConfigPath);
				}
				catch (Exception ex)
				{
					lblFailure.Text = ex.Message;
					bCanSave = false;
				}

				try
				{
					// App_Data creation and license reading run as the logged-in user; the finally
					// block ends impersonation even when either throws.
					LoggedInUser.BeginImpersonation();

					Directory.CreateDirectory(Server.MapPath("~/App_Data"));
					UpdateLicenseInfo();
				}
				catch (Exception ex)
				{
					if (bCanSave) lblFailure.Text = ex.Message;
					bCanSave = false;

					// Any failure in this block, including creating App_Data, is shown as a
					// license problem.
					lblLicenseType.Text = "* LICENSE IS MISSING OR INVALID *";
				}
				finally
				{
					LoggedInUser.EndImpersonation();
				}

				// Runs even after a failed load, in which case the controls show the defaults that
				// Clear left in the config.
				PopulateConfigControls();

				if (bCanSave)	if (Global.IncompleteConfig) lblFailure.Text = Global.IncompleteConfigReason;

				try
				{
					// A missing or unreadable mappings file gives an empty dictionary, so the grid
					// still opens.
					Mappings = AuroraStorageMapping.LoadFromFile(Global.MappingsPath);
				}
				catch
				{
					Mappings = new Dictionary<string, AuroraStorageMapping>(StringComparer.InvariantCultureIgnoreCase);
				}
				
				InitCollabGridDataSource();
			}
			else
			{
				// Clears the previous round trip's message; handlers that run later in the cycle
				// set it again on failure.
				lblFailure.Text = "";
			}
		}

		private void PopulateConfigControls()
		{
			txtProxyAccount.Text = CurrentConfig.ProxyUser;

			txtAuthorizedUsers.Text = CurrentConfig.AuthorizedUsersGroup;
			txtDeniedUsers.Text = CurrentConfig.BlacklistUsersGroup;

			txtUploadTempFolder.Text = CurrentConfig.UploadTempPath;

			chkEnableFSFCollab.Checked = CurrentConfig.EnableFSFCollabStorage;
			chkEnableFSFAux.Checked = CurrentConfig.EnableFSFAuxStorage;
		}

		protected void btnLicense_Click(object source, EventArgs args)
		{
			UpdateLicenseInfo();
		}

		/// <summary>
		/// Accepts only "DOMAIN\name" with exactly one backslash and two non-blank parts:
		/// "CORP\Admins" passes, while "Admins", "CORP\" and "a\b\c" (three parts) fail. Whether
		/// the account exists is not checked here.
		/// </summary>
		private bool ValidateNT4Account(string sAccount)
		{
			if (string.IsNullOrWhiteSpace(sAccount)) return false;
			
			string[] sParts = sAccount.Split('\\');
			if (sParts.Length != 2) return false;

			string sDomain = sParts[0];
			string sName = sParts[1];
			
			if (string.IsNullOrWhiteSpace(sName) || string.IsNullOrWhiteSpace(sDomain)) return false;

			return true;
		}

		/// <summary>
		/// Unlike ValidateNT4Account, reports failure by throwing ArgumentException, which
		/// ValidateStorageMapping lets propagate.
		/// </summary>
		private void ValidateAlias(string sAlias)
		{
			if (string.IsNullOrWhiteSpace(sAlias))
			{
				throw new ArgumentException("Alias cannot be blank or whitespace.");
			}

			const string Invalids = "/\\:*?\"<>|";
			char c;
			for (int i = 0; i < Invalids.Length; i++)
			{
				c = Invalids[i];
				if (sAlias.IndexOf(c) != -1) throw new ArgumentException(string.Concat("The alias '", sAlias, "' is invalid. The following characters are not allowed: '", Invalids, "'."));
			}
		}

		protected void btnProvisionProxyAccount_Click(object source, EventArgs args)
		{
			string sProxyAccount = txtProxyAccount.Text.Trim();

			if (!ValidateNT4Account(sProxyAccount))
			{
				lblFailure.Text = "The Proxy Account specified is invalid.";
				return;
			}

			try
			{
				LoggedInUser.BeginImpersonation();

				string[] sParts = sProxyAccount.Split('\\');
				string sDomain = sParts[0];
				string sName = sParts[1];

				string sPassword = "";
				// The provisioning call returns the account's password through the out parameter;
				// it goes into the config and is written to the file at once.
				DSOps.ProvisionProxyAccount(LoggedInUser, sDomain, sName, true, out sPassword);
				
				CurrentConfig.ProxyUser = sProxyAccount;
				CurrentConfig.ProxyPassword = sPassword;
				CurrentConfig.SaveToFile(Global.ConfigPath);

				this.Page.ClientScript.RegisterStartupScript(
					this.GetType(),
					"Proxy",
					"alert('Proxy account provisioned successfully');",
					true);
			}
			catch (Exception x)
			{
				lblFailure.Text = "Unable to provision Aurora Proxy Account: " + x.Message;
			}
			finally
			{
				LoggedInUser.EndImpersonation();
			}
		}
		
		/// <summary>
		/// Input checks run before impersonation; early returns inside the try still pass through
		/// the finally block.
		/// </summary>
		protected void btnSave_Click(object source, EventArgs args)
		{
			string sAuthGroup = txtAuthorizedUsers.Text.Trim();
			string sBlacklistGroup = txtDeniedUsers.Text.Trim();

			string sUploadTempFolder = txtUploadTempFolder.Text.Trim();

			bool bEnableFSFCollab = chkEnableFSFCollab.Checked;
			bool bEnableFSFAux = chkEnableFSFAux.Checked;

			try
			{
				if (!ValidateNT4Account(sAuthGroup))
				{
					lblFailure.Text = "The Authorized Users Group specified is invalid.";
					return;
				}
				// The blacklist group is optional, so an empty value skips its format check.
				if (sBlacklistGroup.Length > 0)
				{
					if (!ValidateNT4Account(sBlacklistGroup))
					{
						lblFailure.Text = "The Unauthorized Users Group specified is invalid.";
						return;
					}
				}
				if (sUploadTempFolder.Length == 0)
				{
					lblFailure.Text = "The File Upload Temporary Folder specified is invalid.";
					return;
				}


				// Read before impersonation starts, so it names the process identity rather than
				// the logged-in user; it is passed to folder provisioning.
				string sUser = WindowsIdentity.GetCurrent().Name;

				LoggedInUser.BeginImpersonation();

				string[] sParts;


				// Try to provision the group.
				sParts = sAuthGroup.Split('\\');
				DSOps.ProvisionAuthUsersGroup(LoggedInUser, sParts[0], sParts[1], true);
				CurrentConfig.AuthorizedUsersGroup = sAuthGroup;
				
				// Try to read the optional blacklist group.
				sParts = sBlacklistGroup.Split('\\');
				if (sBlacklistGroup.Length > 0)
				{
					DSOps.VerifyUsersGroup(LoggedInUser, sParts[0], sParts[1]);
				}
				CurrentConfig.BlacklistUsersGroup = sBlacklistGroup;

				// Try to create upload temp folder.
				try
				{
					// Stores the path returned by provisioning, not the raw text. Fields assigned
					// earlier in this method are already changed in the session config if this
					// throws, but nothing is written to the file.
					CurrentConfig.UploadTempPath = FSOps.ProvisionUploadTempDirectory(LoggedInUser, sUploadTempFolder, sUser);
				}
				catch (Exception f)
				{
					throw new Exception("The File Upload Temporary Folder specified is invalid: " + f.Message);
				}

				CurrentConfig.EnableFSFCollabStorage = bEnableFSFCollab;
				CurrentConfig.EnableFSFAuxStorage = bEnableFSFAux;

				// Try to save the configuration file.
				CurrentConfig.SaveToFile(Global.ConfigPath);

				this.Page.ClientScript.RegisterStartupScript(
					this.GetType(),
					"ConfigSave",
					"alert('Aurora configuration saved successfully');",
					true);

				LoggedInUser.EndImpersonation();

				// Checked after saving: an invalid proxy only shows a message and skips
				// app-settings verification and the queued authorized-users check.
				if (!ValidateNT4Account(CurrentConfig.ProxyUser))
				{
					lblFailure.Text = "The Proxy Account specified is invalid.";
				}
				else
				{
					Global.VerifyAppSettings(false);
					Global.QueueAuthUsersCheck();
				}

				// Store the current configuration in the session.
				Session["Config"] = CurrentConfig;
			}
			catch (Exception ex)
			{
				lblFailure.Text = ex.Message;
			}
			finally
			{
				LoggedInUser.EndImpersonation();
			}
		}

		protected void UploadControl_FileUploadComplete(object sender, DevExpress.Web.ASPxUploadControl.FileUploadCompleteEventArgs e)
		{
			// Overwrites the license file at Global.LicensePath, then refreshes the license labels
			// and re-verifies the app settings.
			if (e.IsValid)
			{
				DevExpress.Web.ASPxUploadControl.UploadedFile file = e.UploadedFile;

				if (file.FileName != "" && file.IsValid)
				{
					try
					{
						LoggedInUser.BeginImpersonation();

						string sSave = Global.LicensePath;

						file.SaveAs(sSave, true);

						UpdateLicenseInfo();
						
						Global.VerifyAppSettings(false);
					}
					catch (Exception ex)
					{
						lblFailure.Text = "Unable to upload license file: " + ex.Message;
					}
					finally
					{
						LoggedInUser.EndImpersonation();
					}
				}
			}
		}

		/// <summary>
		/// Labels are set to "[ Unknown ]" before verification so a throw from VerifyLicenseFile
		/// leaves them that way; the exception reaches the caller, which btnLicense_Click does not
		/// catch.
		/// </summary>
		private void UpdateLicenseInfo()
		{
			int iCount = 0;
			const int DEMO = 1;
			int iLicenseType = -1;
			string sForest = "";
			string sOrg = "";
			DateTime dExpiration = DateTime.Now;

			string sPath = Global.LicensePath;

			// Starts visible so the missing-license text that Page_Load sets after a failure can
			// be seen.
			rLicenseType.Visible = true;
			rAuthUsers.Visible = false;

			lblLicenseExpiration.Text = "[ Unknown ]";
			lblLicenseForest.Text = "[ Unknown ]";
			lblLicenseCount.Text = "[ Unknown ]";
			lblLicenseOrg.Text = "[ Unknown ]";
			using (AuroraLicense license = new AuroraLicense(Global.AuroraDLLPath, sPath))
			{
				license.VerifyLicenseFile(ref iLicenseType, ref sForest, ref sOrg, ref iCount, ref dExpiration);

				CALMENO.Utility.CCDateTime dtlic = new CALMENO.Utility.CCDateTime(dExpiration);
				lblLicenseExpiration.Text = dtlic.LongDateTimeString();

				// A license type of 1 is shown as evaluation; any other type hides the row.
				if (iLicenseType == DEMO)
				{
					rLicenseType.Visible = true;
					lblLicenseType.Text = "* EVALUATION LICENSE *";
				}
				else
				{
					rLicenseType.Visible = false;
				}

				// DateTime.MinValue means no authorized-users check has run yet, so that row stays
				// hidden.
				if (Global.LastAuthorizedUsersCheck != DateTime.MinValue)
				{
					rAuthUsers.Visible = true;
					lblAuthUsersCount.Text = Global.CurrentAuthorizedUsers.ToString() + " as of " + Global.LastAuthorizedUsersCheck;
				}

				lblLicenseForest.Text = sForest;
				lblLicenseOrg.Text = sOrg;
				lblLicenseCount.Text = iCount.ToString();
			}
		}

		protected void InitCollabGridDataSource()
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("Account", typeof(string));
			dt.Columns.Add("Path", typeof(string));
			// Alias is the primary key so Rows.Find in ReplaceMapping and RemoveMapping can locate
			// rows; rows the table rejects, such as a null alias or one colliding under the
			// table's comparison, are silently skipped.
			dt.PrimaryKey = new DataColumn[1] { dt.Columns.Add("Alias", typeof(string)) };

			DataRow newDataRow;
			foreach (KeyValuePair<string, AuroraStorageMapping> kv in Mappings)
			{
				try
				{
					newDataRow = dt.NewRow();
					newDataRow["Account"] = kv.Value.Account;
					newDataRow["Path"] = kv.Value.Path;
					newDataRow["Alias"] = kv.Value.Alias;
					dt.Rows.Add(newDataRow);
				}
				catch { }
			}

			CollabGridTable = dt;
			grdCollab.DataBind();
		}

		protected void grdCollab_CellEditorInitialize(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewEditorEventArgs e)
		{
			DevExpress.Web.ASPxEditors.ASPxTextBox t = e.Editor as DevExpress.Web.ASPxEditors.ASPxTextBox;
			if (t == null) return;
			
			// Attaches the page's client-side grdCollab_KeyDown handler to each text-box editor;
			// other editor types are left alone.
			t.ClientSideEvents.KeyDown = "grdCollab_KeyDown";
		}

		protected void grdCollab_DataBinding(object sender, System.EventArgs e)
		{
			// Rebinds to the session table's view each time, so changes made to CollabGridTable
			// show after DataBind.
			grdCollab.DataSource = CollabGridTable.DefaultView;
		}

		protected void grdCollab_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs args)
		{
			// Cancelling stops the grid from updating its data source itself; ReplaceMapping
			// applies the change. If it throws, CancelEdit is not reached and the edit form stays
			// open.
			args.Cancel = true;

			string sAlias = args.NewValues["Alias"] as string;
			string sAccount = args.NewValues["Account"] as string;
			string sPath = args.NewValues["Path"] as string;

			AuroraStorageMapping newMap = new AuroraStorageMapping(sAlias, sAccount, sPath);

			string sOldAlias = args.OldValues["Alias"] as string;

			this.ReplaceMapping(sOldAlias, newMap);

			grdCollab.CancelEdit();
		}

		protected void grdCollab_RowInserting(object sender, DevExpress.Web.Data.ASPxDataInsertingEventArgs args)
		{
			args.Cancel = true;

			string sAlias = args.NewValues["Alias"] as string;
			string sAccount = args.NewValues["Account"] as string;
			string sPath = args.NewValues["Path"] as string;

			AuroraStorageMapping newMap = new AuroraStorageMapping(sAlias, sAccount, sPath);

			this.AddMapping(newMap);

			grdCollab.CancelEdit();
		}

		protected void grdCollab_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs args)
		{
			args.Cancel = true;
			// The single key is the Alias primary key.
			string sAlias = args.Keys[0] as string;
			this.RemoveMapping(sAlias);
		}

		/// <summary>
		/// Validation throws before anything changes. If SaveMappings then fails, the dictionary
		/// already holds the entry but the grid table does not.
		/// </summary>
		private void AddMapping(AuroraStorageMapping map)
		{
			this.ValidateStorageMapping(map, true);

			this.Mappings[map.Alias] = map;

			this.SaveMappings();

			// Add to the grid.
			DataRow newDataRow = CollabGridTable.NewRow();
			newDataRow["Account"] = map.Account;
			newDataRow["Path"] = map.Path;
			newDataRow["Alias"] = map.Alias;
			CollabGridTable.Rows.Add(newDataRow);
			grdCollab.DataBind();
		}

		private void ReplaceMapping(string oldAlias, AuroraStorageMapping map)
		{
			// Uniqueness is checked only when the alias changes, compared ignoring case, so
			// renaming "docs" to "Docs" does not clash with itself.
			this.ValidateStorageMapping(map, string.Compare(oldAlias, map.Alias, true) != 0);

			this.Mappings.Remove(oldAlias);

			this.Mappings[map.Alias] = map;

			this.SaveMappings();

			// Looked up by the old alias because the row's key has not been changed yet.
			DataRow dr = CollabGridTable.Rows.Find(oldAlias);
			
			dr["Account"] = map.Account;
			dr["Path"] = map.Path;
			dr["Alias"] = map.Alias;

			grdCollab.DataBind();
		}

		private void RemoveMapping(string alias)
		{
			// An alias that is not in the dictionary leaves everything unchanged.
			if (this.Mappings.ContainsKey(alias))
			{
				this.Mappings.Remove(alias);

				this.SaveMappings();

				DataRow dr = CollabGridTable.Rows.Find(alias);
				dr.Delete();
				grdCollab.DataBind();
			}
		}

		/// <summary>
		/// Format checks come first; only then, under impersonation, does it confirm the group
		/// exists and the path is an existing directory as the logged-in user sees it.
		/// </summary>
		private void ValidateStorageMapping(AuroraStorageMapping map, bool bVerifyExistence = true)
		{
			this.ValidateAlias(map.Alias);
			if (bVerifyExistence && this.Mappings.ContainsKey(map.Alias))
			{
				throw new Exception("A storage mapping for Alias '" + map.Alias + "' already exists. Aliases must be unique.");
			}

			if (!this.ValidateNT4Account(map.Account))
			{
				throw new Exception("Group NT4 Account '" + map.Account + "' is invalid.");
			}

			if (!FSOps.IsPathUNC(map.Path))
			{
				throw new Exception("Path '" + map.Path + "' is not a valid UNC Path.");
			}

			try
			{
				LoggedInUser.BeginImpersonation();
			
				string[] sParts = map.Account.Split('\\');
				CALMENO.Win32.LSAAccount lsa = new CALMENO.Win32.LSAAccount(sParts[0], sParts[1], CALMENO.Win32.LSAAccount.AccountType.Group);
				if (!lsa.AccountExists())
				{
					throw new Exception("Group NT4 Account '" + map.Account + "' does not exist or is inaccessible: " + lsa.LastErrorString);
				}

				System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(map.Path);
				if (!di.Exists)
				{
					throw new Exception("Path '" + map.Path + "' does not exist.");
				}

				if ((di.Attributes & System.IO.FileAttributes.Directory) != System.IO.FileAttributes.Directory)
				{
					throw new Exception("Path '" + map.Path + "' is not a directory.");
				}
			}
			finally
			{
				LoggedInUser.EndImpersonation();
			}
		}
		
		protected void SaveMappings()
		{
			try
			{
				LoggedInUser.BeginImpersonation();
				// Errors are rethrown with a prefixed message to the mapping method that called
				// it.
				AuroraStorageMapping.SaveToFile(Global.MappingsPath, this.Mappings);
			}
			catch (Exception x)
			{
				throw new Exception("Failed to save Storage Mappings: " + x.Message);
			}
			finally
			{
				LoggedInUser.EndImpersonation();
			}
		}
	}
}
