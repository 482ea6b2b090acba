namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// What the dimension browser dialog writes into the page for the browser it holds: the
    /// style sheet of the browser's tree, which a callback reply cannot register in the page head.
    /// </summary>
    internal class DimensionBrowserDataManager
    {
        private readonly OlapTreeView tree;

        internal DimensionBrowserDataManager(OlapTreeView tree)
        {
            this.tree = tree;
        }

        public string GetJavaScriptGetTransferStringForWebService()
        {
            return this.tree == null ? string.Empty : this.tree.BuildStylesheet();
        }
    }
}
