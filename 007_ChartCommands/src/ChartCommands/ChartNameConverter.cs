using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ChartCommands
{
	/// <summary>
	/// Properties editor for chart controls
	/// </summary>
	internal class ChartNameConverter : StringConverter
	{
        
        #region Type Converter Overrides

		/// <summary>
        /// GetStandardValuesExclusive method
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>bool</returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
		{
			return true;
		}

		/// <summary>
        /// GetStandardValuesSupported method
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>bool</returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
		{
			return true;
		}

		/// <summary>
        /// Method gets the chart controls available on the current page.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>StandardValuesCollection</returns>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
		{
			ArrayList values = new ArrayList();
			String chartName = OlapChartDesigner.GetChartTypeName();
			
			if (context != null) 
			{
				foreach(IComponent c in context.Container.Components) 
				{
					if (c.GetType().Name.Equals(chartName) && (c.Site != null)) 
					{
						values.Add(c.Site.Name);
					}
				}	
			}

			values.Add(StringDecoder.Decode("ᒷᓘᓝᒼᓎᓝ"));

			return new TypeConverter.StandardValuesCollection(values);
		}

		#endregion

	}
}
