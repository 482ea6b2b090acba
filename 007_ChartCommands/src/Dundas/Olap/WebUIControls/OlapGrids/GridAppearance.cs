// The grid's predefined appearances: "<name>_def" strings of the embedded GridAppearance resources.
using System.Resources;

namespace Dundas.Olap.WebUIControls.OlapGrids
{
    internal static class GridAppearance
    {
        private static ResourceManager resourceManager;

        public static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager(typeof(GridAppearance));
            }

            return resourceManager;
        }
    }
}
