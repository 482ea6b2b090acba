// Typed access to the Ajax images resources (SourceCode/Ajax/Images.resx): the dialog page blocks
// and the toolbar images.
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Dundas.Olap.WebUIControls.SourceCode.Ajax
{
    internal static class Images
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("Dundas.Olap.WebUIControls.SourceCode.Ajax.Images", typeof(Images).Assembly);
                }

                return resourceManager;
            }
        }

        /// <summary>Page block of the menus while they load.</summary>
        internal static string DialogPattern
        {
            get { return ResourceManager.GetString("DialogPattern", CultureInfo.CurrentUICulture); }
        }

        /// <summary>Page that loads a dialog; "%(action)" stands for the script that opens it.</summary>
        internal static string LoadDialog
        {
            get { return ResourceManager.GetString("LoadDialog", CultureInfo.CurrentUICulture) ?? string.Empty; }
        }

        /// <summary>The drop-down arrow of a toolbar menu button; a blank placeholder when the resources have none.</summary>
        internal static Image tbdown
        {
            get { return (ResourceManager.GetObject("tbdown", CultureInfo.CurrentUICulture) as Image) ?? new Bitmap(7, 4); }
        }
    }
}
