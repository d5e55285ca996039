// Stand-in for Microsoft.Web.Administration (IIS's management API, not served by any registry); only the
// members the project calls. Sites and application pools are kept in an XML file shaped like IIS's
// applicationHost.config.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// Reads the configuration file when created; CommitChanges writes every change back to it.
    /// The file is named by the IIS_APPLICATIONHOST_PATH environment variable, by default
    /// IIS/applicationHost.xml under the common application data folder.
    /// </summary>
    public sealed class ServerManager : IDisposable
    {
        private readonly string _path;
        private readonly XDocument _document;

        public ServerManager()
        {
            _path = Environment.GetEnvironmentVariable("IIS_APPLICATIONHOST_PATH");
            if (string.IsNullOrEmpty(_path))
            {
                _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IIS", "applicationHost.xml");
            }

            _document = File.Exists(_path)
                ? XDocument.Load(_path)
                : new XDocument(new XElement("system.applicationHost", new XElement("applicationPools"), new XElement("sites")));
            ApplicationPools = new ApplicationPoolCollection(_document.Root.Element("applicationPools"));
            Sites = new SiteCollection(_document.Root.Element("sites"));
        }

        public ApplicationPoolCollection ApplicationPools { get; private set; }

        public SiteCollection Sites { get; private set; }

        /// <summary>
        /// Saves the sites and pools; nothing changed through this instance is kept before this call.
        /// </summary>
        public void CommitChanges()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            _document.Save(_path);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// An element of the configuration file; its properties read and write the element's attributes.
    /// </summary>
    public abstract class ConfigurationElement
    {
        internal ConfigurationElement(XElement element)
        {
            Element = element;
        }

        internal XElement Element { get; private set; }

        internal XElement Child(string name)
        {
            XElement child = Element.Element(name);
            if (child == null)
            {
                child = new XElement(name);
                Element.Add(child);
            }
            return child;
        }
    }

    /// <summary>
    /// The child elements of one name, looked up by their key attribute.
    /// </summary>
    public class ConfigurationElementCollection<T> : IEnumerable<T> where T : ConfigurationElement
    {
        private readonly string _name;
        private readonly string _key;
        private readonly Func<XElement, T> _wrap;

        internal ConfigurationElementCollection(XElement parent, string name, string key, Func<XElement, T> wrap)
        {
            Parent = parent;
            _name = name;
            _key = key;
            _wrap = wrap;
        }

        internal XElement Parent { get; private set; }

        /// <summary>
        /// Gets the element whose key equals <paramref name="key"/>, or null.
        /// </summary>
        public T this[string key]
        {
            get
            {
                XElement element = Parent.Elements(_name).FirstOrDefault(e => (string)e.Attribute(_key) == key);
                return element == null ? null : _wrap(element);
            }
        }

        internal T Add(XElement element)
        {
            Parent.Add(element);
            return _wrap(element);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Parent.Elements(_name).Select(_wrap).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class ApplicationPoolCollection : ConfigurationElementCollection<ApplicationPool>
    {
        internal ApplicationPoolCollection(XElement parent)
            : base(parent, "add", "name", e => new ApplicationPool(e))
        {
        }

        public ApplicationPool Add(string name)
        {
            return Add(new XElement("add", new XAttribute("name", name)));
        }
    }

    public sealed class SiteCollection : ConfigurationElementCollection<Site>
    {
        internal SiteCollection(XElement parent)
            : base(parent, "site", "name", e => new Site(e))
        {
        }

        /// <summary>
        /// Adds a site whose root application serves <paramref name="physicalPath"/>, with one https
        /// binding that uses the certificate of the given hash from the personal store.
        /// </summary>
        public Site Add(string name, string bindingInformation, string physicalPath, byte[] certificateHash)
        {
            Site site = Add(new XElement("site", new XAttribute("name", name),
                new XElement("application", new XAttribute("path", "/"),
                    new XElement("virtualDirectory", new XAttribute("path", "/"), new XAttribute("physicalPath", physicalPath)))));
            site.Bindings.Add(bindingInformation, certificateHash, "MY");
            return site;
        }
    }

    public sealed class BindingCollection : ConfigurationElementCollection<Binding>
    {
        internal BindingCollection(XElement parent)
            : base(parent, "binding", "bindingInformation", e => new Binding(e))
        {
        }

        /// <summary>
        /// Adds an https binding that uses the certificate of the given hash from the named store.
        /// </summary>
        public Binding Add(string bindingInformation, byte[] certificateHash, string certificateStoreName)
        {
            Binding binding = Add(new XElement("binding", new XAttribute("protocol", "https"), new XAttribute("bindingInformation", bindingInformation)));
            binding.CertificateHash = certificateHash;
            binding.CertificateStoreName = certificateStoreName;
            return binding;
        }
    }
}
