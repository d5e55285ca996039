/*
 * Holds the application settings in memory and reads and writes them as an XML file with an Aurora
 * root and one element per setting. Booleans are stored as "1" or "0". The proxy password is
 * placed between fixed prefix and suffix constants, encrypted, and stored in ProxySalt; loading
 * decrypts it and strips both, and yields an empty password if either is missing. Every field
 * access takes the same lock.
 */
using System;
using System.Xml;


namespace Aurora
{
	public class AuroraConfig
	{
		private const  string PROXY_SALT_PREFIX = "PROXY_SALT_PREFIX_PLACEHOLDER";
		private const  string PROXY_SALT_SUFFIX = "PROXY_SALT_SUFFIX_PLACEHOLDER";

		/// <summary>
		/// Guards each access on its own; several property calls in a row are not atomic together.
		/// </summary>
		private object objLock = new Object();

		private string	sAuthGroup = "";
		private string	sBlackListGroup ="";
		private bool	bEnableFSFCollabStorage = true;
		private bool	bEnableFSFAuxStorage = true;
		private string	sUploadTempPath = "";
		private string	sProxyUser = "";
		private string	sProxyPassword = "";


		public string ProxyUser
		{
			get { lock (objLock) { return sProxyUser; } }
			set { lock (objLock) { sProxyUser = value; } }
		}

		public string ProxyPassword
		{
			get { lock (objLock) { return sProxyPassword; } }
			set { lock (objLock) { sProxyPassword = value; } }
		}

		public string AuthorizedUsersGroup
		{
			get { lock (objLock) { return sAuthGroup; } }
			set { lock (objLock) { sAuthGroup = value; } }
		}

		public string BlacklistUsersGroup
		{
			get { lock (objLock) { return sBlackListGroup; } }
			set { lock (objLock) { sBlackListGroup = value; } }
		}

		public bool EnableFSFCollabStorage
		{
			get { lock (objLock) { return bEnableFSFCollabStorage; } }
			set { lock (objLock) { bEnableFSFCollabStorage = value; } }
		}

		public bool EnableFSFAuxStorage
		{
			get { lock (objLock) { return bEnableFSFAuxStorage; } }
			set { lock (objLock) { bEnableFSFAuxStorage = value; } }
		}

		public string UploadTempPath
		{
			get { lock (objLock) { return sUploadTempPath; } }
			set { lock (objLock) { sUploadTempPath = value; } }
		}

		/// <summary>
		/// Restores the field initializer values: empty strings and both storage flags true.
		/// </summary>
		public void Clear()
		{
			lock (objLock) 
			{
				sAuthGroup = "";
				sBlackListGroup = "";
				bEnableFSFCollabStorage = true;
				bEnableFSFAuxStorage = true;
				sUploadTempPath = "";
				sProxyUser = "";
				sProxyPassword = "";
			}
		}

		/// <summary>
		/// The blacklist group and both flags are optional; the other four string settings must be
		/// non-blank.
		/// </summary>
		public bool IsComplete()
		{
			lock (objLock)
			{
				if (string.IsNullOrWhiteSpace(sAuthGroup)) return false;
				if (string.IsNullOrWhiteSpace(sUploadTempPath)) return false;
				if (string.IsNullOrWhiteSpace(sProxyUser)) return false;
				if (string.IsNullOrWhiteSpace(sProxyPassword)) return false;
				return true;
			}
		}

		public void LoadFromFile(string path)
		{
			Clear();

			XmlDocument xDoc = new XmlDocument();
			// With no resolver, external resources such as DTDs are not fetched while loading.
			xDoc.XmlResolver = null;

			try
			{
				xDoc.Load(path);
				XmlNode rootnode = xDoc.SelectSingleNode("Aurora");
				LoadFromXML(rootnode);
			}
			catch (Exception ex)
			{
				// Keeps the original exception as the inner exception.
				throw new Exception("Unable to load Aurora configuration: " + ex.Message, ex);
			}
		}

		public void LoadFromXML(XmlNode rootnode)
		{
			// A missing root or element, or a proxy password that does not decrypt, throws to the
			// caller. Fields read before that keep their values; later ones keep the defaults from
			// Clear.
			Clear();
			
			try
			{
				lock (objLock)
				{
					XmlNode node;

					node = rootnode.SelectSingleNode("AuthorizedGroup");
					sAuthGroup = node.InnerText.Trim();

					node = rootnode.SelectSingleNode("BlackListGroup");
					sBlackListGroup = node.InnerText.Trim();

					node = rootnode.SelectSingleNode("EnableFSFCollabStorage");
					// Any text other than "0", including an empty element, reads as true.
					bEnableFSFCollabStorage = node.InnerText.Trim() != "0";

					node = rootnode.SelectSingleNode("EnableFSFAuxStorage");
					bEnableFSFAuxStorage = node.InnerText.Trim() != "0";

					node = rootnode.SelectSingleNode("UploadTempPath");
					sUploadTempPath = node.InnerText.Trim();

					node = rootnode.SelectSingleNode("ProxyUser");
					sProxyUser = node.InnerText.Trim();

					node = rootnode.SelectSingleNode("ProxySalt");
					string sAESCipherText = node.InnerText.Trim();

					if (sAESCipherText.Length > 0)
					{
						using (Aurora.CCAESEncryption aes = new CCAESEncryption())
						{
							string sPlainText = aes.DecryptString(sAESCipherText);
							// With prefix length p and suffix length s, plaintext
							// prefix+"abc"+suffix has length p+3+s, and Substring(p, 3) yields
							// "abc". Shorter text or a missing prefix or suffix gives an empty
							// password.
							if (sPlainText.Length < PROXY_SALT_PREFIX.Length + PROXY_SALT_SUFFIX.Length) sProxyPassword = "";
							else if (!sPlainText.StartsWith(PROXY_SALT_PREFIX)) sProxyPassword = "";
							else if (!sPlainText.EndsWith(PROXY_SALT_SUFFIX)) sProxyPassword = "";
							else sProxyPassword = sPlainText.Substring(PROXY_SALT_PREFIX.Length, sPlainText.Length - PROXY_SALT_PREFIX.Length - PROXY_SALT_SUFFIX.Length);
						}
					}
					else sProxyPassword = "";
				}
			}
			catch { throw; }
		}

		public void SaveToFile(string path)
		{
			lock (objLock)
			{
				XmlDocument xDoc = new XmlDocument();
				xDoc.AppendChild(xDoc.CreateXmlDeclaration("1.0", "utf-8", "yes"));

				XmlElement xRoot = xDoc.CreateElement("Aurora");

				XmlElement xNode = xDoc.CreateElement("AuthorizedGroup");
				xNode.InnerText = sAuthGroup;
				xRoot.AppendChild(xNode);

				xNode = xDoc.CreateElement("BlackListGroup");
				xNode.InnerText = sBlackListGroup;
				xRoot.AppendChild(xNode);

				xNode = xDoc.CreateElement("EnableFSFCollabStorage");
				xNode.InnerText = (bEnableFSFCollabStorage) ? "1" : "0";
				xRoot.AppendChild(xNode);

				xNode = xDoc.CreateElement("EnableFSFAuxStorage");
				xNode.InnerText = (bEnableFSFAuxStorage) ? "1" : "0";
				xRoot.AppendChild(xNode);
				
				xNode = xDoc.CreateElement("UploadTempPath");
				xNode.InnerText = sUploadTempPath;
				xRoot.AppendChild(xNode);

				xNode = xDoc.CreateElement("ProxyUser");
				xNode.InnerText = sProxyUser;
				xRoot.AppendChild(xNode);

				string sCipherText = "";
				// An empty password writes an empty ProxySalt element, which loading reads back as
				// empty.
				if (sProxyPassword.Length > 0)
				{
					string sAESPlainText = PROXY_SALT_PREFIX + sProxyPassword + PROXY_SALT_SUFFIX;

					using (Aurora.CCAESEncryption aes = new CCAESEncryption())
					{
						sCipherText = aes.EncryptToString(sAESPlainText);
					}
				}
				xNode = xDoc.CreateElement("ProxySalt");
				xNode.InnerText = sCipherText;
				xRoot.AppendChild(xNode);

				xDoc.AppendChild(xRoot);
				xDoc.Save(path);
			}
		}
	}
}
