using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Tools.Cmn {
    /// <summary>
    /// Chooses where the loader runs the application from: the share of the first server that answers,
    /// else the local copy. Uses no WPF types.
    /// </summary>
    public static class LoaderServerChooser {
        /// <summary>
        /// appSettings key; when set (servers separated by ',' or ';', each "host" or "host:port")
        /// it replaces the loader's default server list.
        /// </summary>
        public const string ServersSetting = "LoaderServers";

        /// <summary>
        /// The port checked when a server names none (file sharing, which serves the shared bin path).
        /// </summary>
        public const int SharePort = 445;

        public const int TimeoutMilliseconds = 1000;

        public static string ChooseBinPath(IEnumerable<string> servers, string localPath, out bool isRunningFromSharedPath) {
            foreach (string server in servers) {
                string host;
                int port;
                Split(server, out host, out port);
                if (Answers(host, port)) {
                    isRunningFromSharedPath = true;
                    return @"\\" + host + @"\" + AppThinCmn.Product + @"\" + AppThinCmn.App + @"\bin";
                }
            }
            isRunningFromSharedPath = false;
            return localPath;
        }

        private static void Split(string server, out string host, out int port) {
            int colon = server.LastIndexOf(':');
            if (colon > 0 && int.TryParse(server.Substring(colon + 1), out port)) {
                host = server.Substring(0, colon);
                return;
            }
            host = server;
            port = SharePort;
        }

        private static bool Answers(string host, int port) {
            try {
                using (var client = new TcpClient()) {
                    IAsyncResult connecting = client.BeginConnect(host, port, null, null);
                    if (!connecting.AsyncWaitHandle.WaitOne(TimeoutMilliseconds))
                        return false;
                    client.EndConnect(connecting);
                    return true;
                }
            }
            catch (SocketException) {
                return false;
            }
        }
    }
}
