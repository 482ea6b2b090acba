using System;
using System.ComponentModel;
using System.Globalization;

namespace Dundas.Olap.WebUIControls.Design
{
	/// <summary>
	/// A special ExpandableObjectConverter that shows no name for the object.
	/// </summary>
	public class NoNameExpandableObjectConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Convert the object to string.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="culture"></param>
		/// <param name="value"></param>
		/// <param name="destinationType"></param>
		/// <returns></returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			if(context != null && context.Instance != null && destinationType == typeof(string) )
			{
				return "";
			}
			else 
				return base.ConvertTo (context, culture, value, destinationType);
		}
	}


}
