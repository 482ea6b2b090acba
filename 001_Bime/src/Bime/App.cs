/*
 * Starts the WPF application. Main hooks assembly resolution and then calls DoMain, which creates
 * the App, initialises AppThinCmn with the current corp and product names, and hands the
 * application to the loader manager. Any exception thrown during startup is shown in a
 * right-to-left error box. When the runtime cannot find an assembly, ResolveAssembly loads it from
 * a matching embedded resource and caches Tools.ThinCmn in a static field so later requests for it
 * reuse the same loaded assembly.
 */
using System;
using System.Linq;
using System.Windows;
using System.Reflection;
using System.IO;

using Tools.Cmn;

using Common.Cmn;


namespace Bime {
    public class App : Application {

        /// <summary>
        /// Set the first time Tools.ThinCmn is loaded from resources and returned directly on every
        /// later request for that name.
        /// </summary>
        private static Assembly toolsThinCmnAssembly;

        #region Constructors

        public static void DoMain() {
            App application = new App();
            AppThinCmn.EnsureInit(CurrentIncuranceCorp.Value.ToString(), ALTALIAProduct.Bime.ToString(), ALTALIAProduct.Bime.ToString());
            BimeLoaderAppManager.Instance.Start(application);
        }
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        public static void Main() {
            try {
                // Registered before DoMain is called, so assemblies that DoMain's code references
                // can already be resolved when DoMain is compiled and run.
                AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
                DoMain();
            }
            catch (Exception e) {
                MessageBox.Show(e.Message + Environment.NewLine + e.StackTrace, "خطا",
                                    MessageBoxButton.OK, MessageBoxImage.Error,
                                    MessageBoxResult.OK,
                                    MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            }
        }

        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args) {
            Assembly phoenixAssembly = null;
            bool isToolsThinCmnAssembly = args.Name.Contains("Tools.ThinCmn,");
            if (isToolsThinCmnAssembly && toolsThinCmnAssembly != null) {
                phoenixAssembly = toolsThinCmnAssembly;
            }
            else {
                Assembly parent = Assembly.GetExecutingAssembly();
                if (args.Name.Contains(",")) {
                    string name = args.Name.Substring(0, args.Name.IndexOf(',')) + ".dll";
                    if (parent.GetManifestResourceNames().Any(s => s.EndsWith(name))) {
                        var resourceName = parent.GetManifestResourceNames().First(s => s.EndsWith(name));
                        using(Stream stream = parent.GetManifestResourceStream(resourceName)) {
                            byte[] block = new byte[stream.Length];
                            stream.Read(block, 0, block.Length);
                            phoenixAssembly = Assembly.Load(block);

                            if(isToolsThinCmnAssembly)
                                toolsThinCmnAssembly = phoenixAssembly;

                            return phoenixAssembly;
                        }
                    }

                }
            }
            // Null tells the runtime this handler could not supply the assembly.
            return phoenixAssembly;
        }

        #endregion

    }
}
