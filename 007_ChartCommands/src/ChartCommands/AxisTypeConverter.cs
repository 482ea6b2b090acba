using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
namespace ChartCommands { internal class AxisTypeConverter:TypeConverter {public override bool GetPropertiesSupported(ITypeDescriptorContext context) {return false;}public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,object value,Type destinationType) {if (destinationType==typeof(string)) {return StringDecoder.Decode("ᒑᒬᓘᓕᓕᓎᓌᓝᓒᓘᓗᒒ");}return base.ConvertTo(context,culture,value,destinationType);}}}
