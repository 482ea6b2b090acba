/*
 * Holds the bin path and shared-path flag chosen by the loader; after the window's content
 * renders, it queues StartApp, which passes the path to the subclass's InvokeAppWPFStart and then
 * closes the window.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Tools.Cmn {
    /// <summary>
    /// The loader's start window: once shown, it starts the application from its bin path and closes.
    /// </summary>
    public abstract class LoaderAppStartFormBase : Window {
        private readonly string localPath;

        protected LoaderAppStartFormBase(string localPath, bool isRunningFromSharedPath) {
            this.localPath = localPath;
            IsRunningFromSharedPath = isRunningFromSharedPath;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SizeToContent = SizeToContent.WidthAndHeight;
            // Background priority lets the rendered window be drawn before the application start
            // runs.
            ContentRendered += (sender, e) => Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(StartApp));
        }

        protected bool IsRunningFromSharedPath { get; private set; }

        public virtual void SetCorpTitleCallback(string corpTitle) {
            Title = corpTitle;
        }

        protected abstract void InvokeAppWPFStart(string binPath);

        private void StartApp() {
            InvokeAppWPFStart(localPath);
            // Close runs only after InvokeAppWPFStart returns; if it throws, the window stays
            // open.
            Close();
        }
    }
}
