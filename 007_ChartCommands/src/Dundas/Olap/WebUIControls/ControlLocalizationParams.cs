// The localizable properties of the axis builder and the dimension browser and of the dialogs
// they open.
using System.Collections;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls.Dialogs;

namespace Dundas.Olap.WebUIControls
{
    public class LocalizationParameters : LocalizationParams
    {
        public LocalizationParameters()
        {
            // AxisBuilder is paired with its two localizable property names in ClassPropertyHash.
            ArrayList propertyNames = new ArrayList();
            propertyNames.Add("PagerTotalPagesText");
            propertyNames.Add("EmptyBuilderMessage");
            ControlClassNames.Add(typeof(AxisBuilder));
            ClassPropertyHash.Add(typeof(AxisBuilder), propertyNames);

            // The three dialog types are added to ControlClassNames only and get no
            // ClassPropertyHash entry here.
            ControlClassNames.Add(typeof(Controls_DataAxisFilterDlg));
            ControlClassNames.Add(typeof(Controls_DimensionBrowserDlg));
            ControlClassNames.Add(typeof(Controls_DimensionMembersDlg));
        }
    }

    public class DimensionBrowserLocalizationParams : LocalizationParams
    {
        public DimensionBrowserLocalizationParams()
        {
            ControlClassNames.Add(typeof(CubeDimensionBrowser));
            // The browser type is paired with an empty list, so it is registered with no property
            // names of its own.
            ClassPropertyHash.Add(typeof(CubeDimensionBrowser), new ArrayList());
        }
    }
}
