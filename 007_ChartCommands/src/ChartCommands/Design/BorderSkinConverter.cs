using System;
using System.ComponentModel;
using System.Globalization;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Converter of the toolbar's border skin: shows the skin style as its text, and lists the
	/// frame settings only while a skin style is set.
	/// </summary>
	internal class BorderSkinConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			BorderSkinAttributes skin = value as BorderSkinAttributes;
			if (skin != null && destinationType == typeof(string))
			{
				return skin.SkinStyle.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);
			BorderSkinAttributes skin = value as BorderSkinAttributes;
			if (skin == null || skin.SkinStyle != BorderSkinStyle.None)
			{
				return properties;
			}
			PropertyDescriptor style = properties.Find(nameof(BorderSkinAttributes.SkinStyle), false);
			return new PropertyDescriptorCollection(style == null ? new PropertyDescriptor[0] : new PropertyDescriptor[] { style });
		}
	}
}
