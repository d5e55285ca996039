using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Aurora.Tests
{
    /// <summary>
    /// Runs a copy of the web site (002_Aurora/src/Aurora) under lighttpd and Mono's FastCGI
    /// server, as the README starts it, on a free loopback port; the copy lets a test change its
    /// files without touching the checkout.
    /// </summary>
    public sealed class SiteHost : IDisposable
    {
        private readonly Process server;

        public SiteHost(Action<string> prepare = null)
        {
            string repo = RepoRoot();
            Root = Path.Combine(Path.GetTempPath(), "aurora-site-" + Guid.NewGuid().ToString("N"));
            CopyDirectory(Path.Combine(repo, "002_Aurora", "src", "Aurora"), Root);
            prepare?.Invoke(Root);

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            ProcessStartInfo start = new ProcessStartInfo("lighttpd", "-D -f " + Path.Combine(repo, "002_Aurora", "lighttpd.conf"))
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["AURORA_ROOT"] = Root;
            start.EnvironmentVariables["AURORA_PORT"] = Port.ToString();
            server = Process.Start(start);
            server.BeginErrorReadLine();
            server.BeginOutputReadLine();

            // The first request starts the application, which compiles the pages it needs.
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    Get("/Offline.aspx").Dispose();
                    return;
                }
                catch (WebException) { Thread.Sleep(500); }
            }
            throw new TimeoutException("The site did not start on port " + Port);
        }

        public string Root { get; }

        public int Port { get; }

        public CookieContainer Cookies { get; } = new CookieContainer();

        public HttpWebResponse Get(string path, string referrer = null, string userAgent = null)
        {
            return Send("GET", path, null, referrer, userAgent);
        }

        public HttpWebResponse Post(string path, string form)
        {
            return Send("POST", path, form, null, null);
        }

        public static string Text(HttpWebResponse response)
        {
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        private HttpWebResponse Send(string method, string path, string form, string referrer, string userAgent)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + path);
            request.Method = method;
            request.AllowAutoRedirect = false;
            request.CookieContainer = Cookies;
            request.Timeout = 120000;
            if (referrer != null) request.Referer = referrer;
            if (userAgent != null) request.UserAgent = userAgent;
            if (form != null)
            {
                request.ContentType = "application/x-www-form-urlencoded";
                using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                    writer.Write(form);
            }
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                return (HttpWebResponse)e.Response;
            }
        }

        public static string RepoRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Aurora.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        private static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public void Dispose()
        {
            try { server.Kill(); } catch (InvalidOperationException) { }
            server.WaitForExit(5000);
            // lighttpd started the FastCGI server for this copy; it goes with it.
            foreach (Process fastcgi in Process.GetProcesses())
            {
                try
                {
                    if (File.ReadAllText("/proc/" + fastcgi.Id + "/cmdline").Contains(Root)) fastcgi.Kill();
                }
                catch (Exception) { }
            }
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
