using System.Collections;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Contains a collection of properties to store the path of resource file.
    /// </summary>
    public class OlapGridLocalizationParams : LocalizationParams
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OlapGridLocalizationParams"/> class.
        /// </summary>
        public OlapGridLocalizationParams()
        {
            ArrayList propertyNames = new ArrayList();

            propertyNames.Add("MemberCaption");
            propertyNames.Add("GridErrorTooltipText");
            propertyNames.Add("EmptyCellValue");
            propertyNames.Add("MessageNoData");

            ControlClassNames.Add(typeof(OlapGrid));
            ClassPropertyHash.Add(typeof(OlapGrid), propertyNames);
        }
    }
}
