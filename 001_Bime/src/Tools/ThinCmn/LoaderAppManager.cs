using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;

namespace Tools.Cmn {
    /// <summary>
    /// Starts a loader: picks the bin path of the application (a server's share or the local copy),
    /// shows the start page, which then starts the application.
    /// </summary>
    public abstract class LoaderAppManager {
        public static LoaderAppManager Instance { get; private set; }

        protected LoaderAppManager() {
            Instance = this;
        }

        public void Start(Application application) {
            string setting = ConfigurationManager.AppSettings[LoaderServerChooser.ServersSetting];
            List<string> servers = string.IsNullOrWhiteSpace(setting)
                ? GetDefaultServerList()
                : setting.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();

            bool isRunningFromSharedPath;
            string binPath = LoaderServerChooser.ChooseBinPath(servers, AppDomain.CurrentDomain.BaseDirectory, out isRunningFromSharedPath);

            LoaderAppStartFormBase startPage = GetApplicationStartPage(binPath, isRunningFromSharedPath);
            startPage.SetCorpTitleCallback(AppThinCmn.Corp);
            application.Run(startPage);
        }

        protected abstract LoaderAppStartFormBase GetApplicationStartPage(string appBinPath, bool isRunningFromSharedPath);

        protected abstract List<string> GetDefaultServerList();
    }
}
