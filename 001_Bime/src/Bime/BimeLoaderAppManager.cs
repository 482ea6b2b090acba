/*
 * Supplies the Bime-specific parts of the loader manager: the start form it creates and the
 * default server list for the current insurance corp.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;

using Tools.Cmn;
using Common.Cmn;


namespace Bime {
    public class BimeLoaderAppManager : LoaderAppManager {
        /// <summary>
        /// Hides the base Instance and casts it, so this works only while the base instance is a
        /// BimeLoaderAppManager.
        /// </summary>
        public static new BimeLoaderAppManager Instance { get { return (BimeLoaderAppManager)LoaderAppManager.Instance; } }

        /// <summary>
        /// The object created here is not stored in this class.
        /// </summary>
        static BimeLoaderAppManager() {
            new BimeLoaderAppManager();
        }

        protected override LoaderAppStartFormBase GetApplicationStartPage(string appBinPath, bool isRunningFromSharedPath) {
            return new BimeApplicationStartForm(appBinPath, isRunningFromSharedPath);
        }

        protected override List<string> GetDefaultServerList() {
            var serverNames = new List<string>();

            // Only Day adds servers; any other corp value returns an empty list.
            switch (CurrentIncuranceCorp.Value) {
                case InsuranceCorp.Day:
                    serverNames.Add("app1.insurer.example");
                    serverNames.Add("app2.insurer.example");
                    break;
            }

            return serverNames;
        }
    }
}
