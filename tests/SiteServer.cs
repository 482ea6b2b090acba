/*
 * Runs the example site in a separate host process shared by the xUnit collection named "site".
 * The constructor climbs from the test output folder to the first ancestor holding site/web.config
 * and reserves a free loopback port by binding a listener to port 0. It then starts the host under
 * mono with that port and the site folder, and blocks until the host writes its first line. Get
 * and Send then make requests against BaseUrl, and Dispose kills the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Dundas.Olap.Tests
{
    /// <summary>Starts the example site through the host program on a free loopback port, once for the tests that share it.</summary>
    public sealed class SiteServer : IDisposable
    {
        readonly Process process;
        public readonly string BaseUrl;

        public SiteServer()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "site", "web.config"))) dir = Path.GetDirectoryName(dir);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "host/bin/Debug/net48/OlapHost.exe") + "\" " + port + " \"" + Path.Combine(dir, "site") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Any first line the host prints counts as its ready signal; the content is not
            // checked.
            process.StandardOutput.ReadLine();
        }

        public string Get(string path, CookieContainer cookies = null)
        {
            return Send(path, null, cookies);
        }

        public string Send(string path, string form, CookieContainer cookies = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(BaseUrl + path);
            // Without a caller's container each request gets a fresh one, so cookies such as the
            // session's do not carry over.
            request.CookieContainer = cookies ?? new CookieContainer();
            request.Timeout = 120000;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (var writer = new StreamWriter(request.GetRequestStream())) writer.Write(form);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException once the process has exited, and that case is
            // ignored.
            try { process.Kill(); } catch (InvalidOperationException) { }
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteServer> { }
}
