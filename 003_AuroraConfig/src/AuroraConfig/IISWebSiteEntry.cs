namespace AuroraConfig
{
    /// <summary>
    /// Transport protocol for HTTP and HTTPS 
    /// </summary>
    public enum WebSiteProtocol {
        /// <summary>
        /// The binding code compares protocols with the lowercased member names, "http" and
        /// "https", so renaming a member changes that match.
        /// </summary>
        Http = 0, 
        Https = 1
    }

    /// <summary>
    /// Information about web site to be created in IIS
    /// </summary>
    public class IISWebSiteEntry
    {
        /// <summary>
        /// Gets or sets the name of the web site.
        /// </summary>
        /// <value>The name of the web site.</value>
        public string WebSiteName { get; set; }
        
        /// <summary>
        /// Gets or sets the web site path (where web site files are deployed).
        /// </summary>
        /// <value>The web site path.</value>
        public string WebSitePath { get; set; }
        
        /// <summary>
        /// Gets or sets the web site port.
        /// </summary>
        /// <value>The web site port.</value>
        public int WebSitePort { get; set; }
        
        /// <summary>
        /// Gets or sets the web site protocol.
        /// </summary>
        /// <value>The web site protocol.</value>
        public WebSiteProtocol WebSiteProtocol{ get; set; }
        
        /// <summary>
        /// Gets or sets the web site ip address.
        /// </summary>
        /// <value>The web site ip address.</value>
        public string WebSiteIPAddress { get; set; }
        
        /// <summary>
        /// Gets or sets the web site hostname.
        /// </summary>
        /// <value>The web site hostname.</value>
        public string WebSiteHostname { get; set; }

        /// <summary>
        /// Gets or sets the name of the app pool.
        /// </summary>
        /// <value>The name of the app pool.</value>
        public string AppPoolName { get; set; }
    }
}
