/*
 * Checks how LoaderServerChooser.ChooseBinPath picks a bin path: the share of the first listed
 * server that accepts a connection, reported as shared, or else the given local path, reported as
 * not shared. ClosedPort binds a free loopback port and releases it at once, so a connection to it
 * fails.
 */
using System.Net;
using System.Net.Sockets;
using Tools.Cmn;
using Xunit;

namespace Dundas.Olap.Tests {
    public class BimeLoaderTests {
        [Fact]
        public void RunsFromTheShareOfTheFirstServerThatAnswers() {
            AppThinCmn.EnsureInit("Day", "Bime", "Bime");
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try {
                int port = ((IPEndPoint)server.LocalEndpoint).Port;
                bool shared;
                // The closed port is listed first, so the listening server's share is chosen only
                // after the chooser passes over one that refused.
                string binPath = LoaderServerChooser.ChooseBinPath(
                    new[] { "127.0.0.1:" + ClosedPort(), "127.0.0.1:" + port }, "local", out shared);
                Assert.True(shared);
                Assert.Equal(@"\\127.0.0.1\Bime\Bime\bin", binPath);
            }
            finally {
                server.Stop();
            }
        }

        [Fact]
        public void FallsBackToTheLocalCopyWhenNoServerAnswers() {
            bool shared;
            string binPath = LoaderServerChooser.ChooseBinPath(new[] { "127.0.0.1:" + ClosedPort() }, "local", out shared);
            Assert.False(shared);
            Assert.Equal("local", binPath);
        }

        private static int ClosedPort() {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
