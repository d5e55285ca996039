/*
 * HTTP module that, for each response it handles, overwrites the Server header with a fixed
 * application name just before headers are sent.
 */
using System;
using System.Web;

namespace Aurora
{
    public class CustomServerHeader : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            context.PreSendRequestHeaders +=
                new EventHandler(context_PreSendRequestHeaders);
        }

        private void context_PreSendRequestHeaders(object sender, EventArgs e)
        {
            HttpContext.Current.Response.Headers.Set("Server",
                                                     "Aurora Web Application");
        }

        /// <summary>
        /// Holds nothing to release; the handler lives as long as the application.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
