// Stands in for Common.WPF.exe, the main application that the Bime loader starts by reflection
// (Common.WPF.AppWPF.Start); that application is not in this repo.
using System;
using System.Windows;

namespace Common.WPF {
    public static class AppWPF {
        /// <summary>
        /// Opens the main window in the running WPF application.
        /// </summary>
        public static void Start() {
            var window = new Window { Title = "Common.WPF", Width = 640, Height = 480 };
            Application.Current.MainWindow = window;
            window.Show();
        }

        [STAThread]
        private static void Main() {
            var application = new Application();
            Start();
            application.Run();
        }
    }
}
