/*
 * Base page that exposes per-user values from session state through typed read-only properties.
 * Each getter uses "as", so it returns null when the key is absent or holds another type. Only
 * DownloadTickets creates its entry on first access. Whatever fills the other keys must run before
 * these properties are relied on.
 */
using System;
using System.Collections.Generic;
using System.Web;


namespace Aurora
{
    public class CCEndUserPage : CCAuthenticatedUserPage
    {
        public CCEndUserPage()
            : base()
        {
        }

        protected string UserHomeFolder
        {
            get
            {
                return Session["HF"] as String;
            }
        }

        protected string UserProfilePath
        {
            get
            {
                return Session["PP"] as String;
            }
        }

        protected Dictionary<string, string> UserGroupStorage
        {
            get
            {
                return Session["CS"] as Dictionary<string, string>;
            }
        }

        protected Dictionary<string, string> UserAuxStorage
        {
            get
            {
                return Session["AS"] as Dictionary<string, string>;
            }
        }

        internal Dictionary<String, AuroraStorageMapping> StorageMappings
        {
            get
            {
                return Session["SM"] as Dictionary<String, AuroraStorageMapping>;
            }
        }

        protected FSOps FileSystem
        {
            get
            {
                return Session["FileSystem"] as FSOps;
            }
        }

        /// <summary>
        /// Created lazily, so callers can add tickets without a null check. Ticket keys compare
        /// ignoring case, and the dictionary is stored in session, so later requests in the same
        /// session see it.
        /// </summary>
        protected Dictionary<String, FSOps.FileDownloadTicket> DownloadTickets
        {
            get
            {
                if (Session["DownloadTickets"] == null)
                    Session["DownloadTickets"] = new Dictionary<String, FSOps.FileDownloadTicket>(StringComparer.InvariantCultureIgnoreCase);
                return Session["DownloadTickets"] as Dictionary<String, FSOps.FileDownloadTicket>;
            }
        }


    }
}
