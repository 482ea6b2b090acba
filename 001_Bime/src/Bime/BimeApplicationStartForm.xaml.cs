/*
 * Provides the Bime start form for the loader framework. The constructor passes the local path and
 * the shared-path flag to the base class, and the corp title callback does nothing.
 * InvokeAppWPFStart loads Common.WPF.exe from the given bin folder and calls
 * Common.WPF.AppWPF.Start through reflection.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Tools.Cmn;


namespace Bime {
    public partial class BimeApplicationStartForm : LoaderAppStartFormBase {
        /// <summary>
        /// Specifies message to display when asking about need to break in StartPage.AfterLoad method.
        /// </summary>
        private const string BreakInAfterLoadMethodConfirm = "Do you want to break in StartPage.AfterLoad method?";

        public BimeApplicationStartForm(string localPath, bool isRunningFromSharedPath)
            : base(localPath, isRunningFromSharedPath) {
            InitializeComponent();
        }

        public override void SetCorpTitleCallback(string corpTitle) {
        }
        protected override void InvokeAppWPFStart(string binPath) {
            var asmWPF = System.Reflection.Assembly.LoadFrom(Path.Combine(binPath, "Common.WPF.exe"));
            // Passing true makes GetType throw if the type is missing, instead of returning null.
            Type type = asmWPF.GetType("Common.WPF.AppWPF", true);
            var m = type.GetMethod("Start");
            // A null target works only because Start is static, and a null argument array means
            // Start takes no parameters.
            m.Invoke(null, null);
        }
    }
}
