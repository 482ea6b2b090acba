/*
 * Fills the inherited localization collections for OlapManager in the constructor: its control
 * class, a property-name list keyed by its type, and names added to DataSerializable.
 */
using Dundas.Olap.Manager;

namespace ManagerSupport{
	/// <summary>
	/// OlapManager localization params
	/// </summary>
	internal class OlapManagerLocalizationParams : LocalizationParams{
		public OlapManagerLocalizationParams(){
			ControlClassNames.Add(typeof(OlapManager));

			// Both names share this one list for OlapManager.
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			list.Add(ResourceStrings.a("ᒵᓘᓌᓊᓕᓒᓣᓊᓋᓕᓎᒼᓝᓛᓒᓗᓐᓜ"));
			list.Add(ResourceStrings.a("ᒶᓎᓜᓜᓊᓐᓎᓜ"));

			ClassPropertyHash.Add(typeof(OlapManager), list);
			
            DataSerializable.Add(ResourceStrings.a("ᒲᓝᓎᓖᓜ"));
            DataSerializable.Add(ResourceStrings.a("ᒮᓡᓌᓎᓙᓝᓒᓘᓗᓜ"));
        }
	}
}
