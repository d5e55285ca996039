// Stand-in for Microsoft.Web.Administration (IIS's management API, not served by any registry); only the
// members the project calls.
using System;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ManagedPipelineMode
    {
        Integrated = 0,
        Classic = 1
    }

    public sealed class ApplicationPool : ConfigurationElement
    {
        internal ApplicationPool(XElement element)
            : base(element)
        {
        }

        public string Name
        {
            get { return (string)Element.Attribute("name"); }
        }

        public bool AutoStart
        {
            get { return (bool?)Element.Attribute("autoStart") ?? true; }
            set { Element.SetAttributeValue("autoStart", value); }
        }

        public bool Enable32BitAppOnWin64
        {
            get { return (bool?)Element.Attribute("enable32BitAppOnWin64") ?? false; }
            set { Element.SetAttributeValue("enable32BitAppOnWin64", value); }
        }

        public ManagedPipelineMode ManagedPipelineMode
        {
            get
            {
                string mode = (string)Element.Attribute("managedPipelineMode");
                return mode == null ? ManagedPipelineMode.Integrated : (ManagedPipelineMode)Enum.Parse(typeof(ManagedPipelineMode), mode);
            }
            set { Element.SetAttributeValue("managedPipelineMode", value); }
        }

        public string ManagedRuntimeVersion
        {
            get { return (string)Element.Attribute("managedRuntimeVersion"); }
            set { Element.SetAttributeValue("managedRuntimeVersion", value); }
        }
    }
}
