using System;

namespace Tools.Cmn {
    /// <summary>
    /// Identity of the running application (corporation, product, application) for the common tools.
    /// </summary>
    public static class AppThinCmn {
        public static string Corp { get; private set; }
        public static string Product { get; private set; }
        public static string App { get; private set; }

        /// <summary>
        /// Sets the identity once; later calls keep the first one.
        /// </summary>
        public static void EnsureInit(string corp, string product, string app) {
            if (string.IsNullOrEmpty(corp) || string.IsNullOrEmpty(product) || string.IsNullOrEmpty(app))
                throw new ArgumentException("corp, product and app must be given.");
            if (Corp != null)
                return;
            Corp = corp;
            Product = product;
            App = app;
        }
    }
}
