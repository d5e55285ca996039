/*
 * Holds alias, account and path triples and converts a dictionary of them to and from XML shaped
 * as Aurora/Mappings/StorageMapping, with Alias, Acct and Path attributes. Loading keys entries by
 * alias, ignoring case. Saving writes each value's own Alias rather than the dictionary key.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;

namespace Aurora
{
    class AuroraStorageMapping
    {
        #region Constructor

        public string Alias { get; set; }
        public string Account { get; set; }
        public string Path { get; set; }

        /// <summary>
        /// Empty strings instead of nulls keep a default mapping's attributes defined when it is
        /// saved.
        /// </summary>
        public AuroraStorageMapping()
        {
            Alias = "";
            Account = "";
            Path = "";
        }

        public AuroraStorageMapping(string alias, string acct, string path)
        {
            Alias = alias;
            Account = acct;
            Path = path;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// A missing file, bad XML or a missing Aurora or Mappings element all become one
        /// exception. The cause's message is appended, and the cause is kept as the inner
        /// exception.
        /// </summary>
        public static Dictionary<String, AuroraStorageMapping> LoadFromFile(string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            try
            {
                xml.Load(path);
                XmlNode root = xml.SelectSingleNode("Aurora").SelectSingleNode("Mappings");
                return LoadFromXML(root);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to load Aurora storage mappings: " + ex.Message, ex);
            }
        }

        public static Dictionary<String, AuroraStorageMapping> LoadFromXML(XmlNode rootnode)
        {
            // Aliases compare ignoring case, so a later "Docs" replaces the value stored under an
            // earlier "docs".
            Dictionary<String, AuroraStorageMapping> ret = new Dictionary<string, AuroraStorageMapping>(StringComparer.InvariantCultureIgnoreCase);
            XmlNodeList nodelist = rootnode.SelectNodes("StorageMapping");

            if (nodelist != null)
            {
                foreach (XmlNode n in nodelist)
                {
                    // An element missing any of the three attributes throws on .Value and is
                    // skipped, so the valid entries in a partly bad file still load.
                    try
                    {
                        AuroraStorageMapping m = new AuroraStorageMapping(
                            n.Attributes["Alias"].Value,
                            n.Attributes["Acct"].Value,
                            n.Attributes["Path"].Value);
                        ret[m.Alias] = m;
                    }
                    catch
                    {
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes the whole document to path, replacing any existing file.
        /// </summary>
        public static void SaveToFile(string path, Dictionary<String, AuroraStorageMapping> mappings)
        {
            XmlDocument xml = new XmlDocument();


            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", "yes"));

            // Create main root node
            XmlElement root = xml.CreateElement("Aurora");

            // Create Mappings node
            XmlElement mappingNode = xml.CreateElement("Mappings");
            root.AppendChild(mappingNode);

            // Create StorageMapping child nodes
            foreach (KeyValuePair<string, AuroraStorageMapping> kvp in mappings)
            {
                XmlElement mapping = xml.CreateElement("StorageMapping");
                mapping.SetAttribute("Alias", kvp.Value.Alias);
                mapping.SetAttribute("Acct", kvp.Value.Account);
                mapping.SetAttribute("Path", kvp.Value.Path);
                mappingNode.AppendChild(mapping);
            }

            // The root is appended after the declaration so the declaration comes first in the
            // saved file.
            xml.AppendChild(root);

            xml.Save(path);
        }
        #endregion
    }
}
