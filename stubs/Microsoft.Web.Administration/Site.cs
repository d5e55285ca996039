// Stand-in for Microsoft.Web.Administration (IIS's management API, not served by any registry); only the
// members the project calls.
using System;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public sealed class Site : ConfigurationElement
    {
        internal Site(XElement element)
            : base(element)
        {
        }

        public string Name
        {
            get { return (string)Element.Attribute("name"); }
        }

        public bool ServerAutoStart
        {
            get { return (bool?)Element.Attribute("serverAutoStart") ?? true; }
            set { Element.SetAttributeValue("serverAutoStart", value); }
        }

        public ApplicationDefaults ApplicationDefaults
        {
            get { return new ApplicationDefaults(Child("applicationDefaults")); }
        }

        public ConfigurationElementCollection<Application> Applications
        {
            get { return new ConfigurationElementCollection<Application>(Element, "application", "path", e => new Application(e)); }
        }

        public BindingCollection Bindings
        {
            get { return new BindingCollection(Child("bindings")); }
        }
    }

    public sealed class ApplicationDefaults : ConfigurationElement
    {
        internal ApplicationDefaults(XElement element)
            : base(element)
        {
        }

        public string ApplicationPoolName
        {
            get { return (string)Element.Attribute("applicationPool"); }
            set { Element.SetAttributeValue("applicationPool", value); }
        }
    }

    public sealed class Application : ConfigurationElement
    {
        internal Application(XElement element)
            : base(element)
        {
        }

        public ConfigurationElementCollection<VirtualDirectory> VirtualDirectories
        {
            get { return new ConfigurationElementCollection<VirtualDirectory>(Element, "virtualDirectory", "path", e => new VirtualDirectory(e)); }
        }
    }

    public sealed class VirtualDirectory : ConfigurationElement
    {
        internal VirtualDirectory(XElement element)
            : base(element)
        {
        }

        public string PhysicalPath
        {
            get { return (string)Element.Attribute("physicalPath"); }
            set { Element.SetAttributeValue("physicalPath", value); }
        }
    }

    /// <summary>
    /// A binding; its information reads "address:port:host".
    /// </summary>
    public sealed class Binding : ConfigurationElement
    {
        internal Binding(XElement element)
            : base(element)
        {
        }

        public string Protocol
        {
            get { return (string)Element.Attribute("protocol"); }
        }

        public string BindingInformation
        {
            get { return (string)Element.Attribute("bindingInformation"); }
        }

        /// <summary>
        /// Gets the host part, after the last colon, since an IPv6 address holds colons too.
        /// </summary>
        public string Host
        {
            get { return BindingInformation.Substring(BindingInformation.LastIndexOf(':') + 1); }
        }

        /// <summary>
        /// Gets or sets the hash of the certificate used for https, kept as hex digits.
        /// </summary>
        public byte[] CertificateHash
        {
            get
            {
                string hex = (string)Element.Attribute("certificateHash");
                return hex == null ? null : Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            }
            set { Element.SetAttributeValue("certificateHash", value == null ? null : BitConverter.ToString(value).Replace("-", "")); }
        }

        public string CertificateStoreName
        {
            get { return (string)Element.Attribute("certificateStoreName"); }
            set { Element.SetAttributeValue("certificateStoreName", value); }
        }
    }
}
