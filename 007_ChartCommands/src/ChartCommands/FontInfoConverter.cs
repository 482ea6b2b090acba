/*
 * Converts between comma-separated text and FontInfo objects by reading and writing FontInfo
 * properties through reflection. Text is split on commas, and each piece is assigned through
 * SetFontProperty to the next name of propertyNames. The reverse direction reads the same named
 * properties and joins their values, empty ones too, with commas. CreateInstance builds a font from
 * name and value pairs through the same setter.
 */
namespace ChartCommands
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Web.UI.WebControls;

    internal class FontInfoConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value.GetType() != typeof(string))
            {
                return null;
            }
            // Pieces are read in the order ConvertTo writes them; an empty piece leaves its
            // property unset.
            string str = (string)value;
            // The returned FontInfo is taken from a new Style's Font property; the Style is
            // disposed when the block ends, but the font object is still returned.
            using (Style style = new Style())
            {
                FontInfo font = style.Font;
                string[] strArray = str.Split(new char[] { ',' });
                int num = 0;
                foreach (string str2 in strArray)
                {
                    if (num < this.propertyNames.Length && this.propertyNames[num] == StringDecoder.Decode("ᒷᓊᓖᓎᓜ")) num++;
                    if (num >= this.propertyNames.Length) break;
                    if (str2.Length > 0) this.SetFontProperty(font, this.propertyNames[num], str2);
                    num++;
                }
                return font;
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Returns null unless a non-null FontInfo is being turned into a string.
            if (((destinationType != typeof(string)) || (value == null)) || (value.GetType() != typeof(FontInfo)))
            {
                return null;
            }
            string str = string.Empty;
            foreach (string str2 in this.propertyNames)
            {
                // One name in the table is excluded, so that property never appears in the output
                // text.
                if (str2 != StringDecoder.Decode("ᒷᓊᓖᓎᓜ"))
                {
                    System.Reflection.PropertyInfo property = value.GetType().GetProperty(str2);
                    object obj2 = property.GetValue(value, null);
                    if (obj2 != null)
                    {
                        string str3 = obj2 is FontUnit ? ((FontUnit)obj2).ToString(CultureInfo.InvariantCulture) : obj2.ToString();
                        {
                            // Each value, an empty one too so that every value keeps its place,
                            // is followed by a comma, and the final comma is cut off afterwards.
                            // For example, "Arial" and "12pt" build "Arial,12pt," and then go on
                            // with the style flags.
                            str = str + str3 + ",";
                        }
                    }
                }
            }
            str = str.Substring(0, str.Length - 1);
            return str;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            using (Style style = new Style())
            {
                FontInfo font = style.Font;
                // Keys are property names and values are their text; both are cast to string.
                foreach (System.Collections.DictionaryEntry entry in propertyValues)
                {
                    this.SetFontProperty(font, (string)entry.Key, (string)entry.Value);
                }
                return font;
            }
        }

        private void SetFontProperty(FontInfo font, string propertyName, string value)
        {
            System.Reflection.PropertyInfo property = font.GetType().GetProperty(propertyName);
            Type propertyType = property.PropertyType;
            string str;
            // The parse is chosen by the property's type (bool, or the lowercased name of a string
            // or font unit type), and properties of any other type are left unchanged. bool.Parse accepts only true or false text, and
            // FontUnit.Parse reads sizes such as "12pt".
            if ((str = propertyType.Name.ToLower()) != null)
            {
                if (propertyType == typeof(bool))
                {
                    property.SetValue(font, bool.Parse(value), null);
                }
                else if (str == StringDecoder.Decode("ᓜᓝᓛᓒᓗᓐ"))
                {
                    property.SetValue(font, value, null);
                }
                else if (str == StringDecoder.Decode("ᓏᓘᓗᓝᓞᓗᓒᓝ"))
                {
                    property.SetValue(font, FontUnit.Parse(value, CultureInfo.InvariantCulture), null);
                }
            }
        }

        private string GetFontProperty(FontInfo font, string propertyName)
        {
            System.Reflection.PropertyInfo property = font.GetType().GetProperty(propertyName);
            object obj2 = property.GetValue(font, null);
            // Returns the named property's value as text through ToString.
            return obj2.ToString();
        }

        /// <summary>
        /// The order of this table sets the order in which values are written to the text.
        /// </summary>
        private string[] propertyNames = new string[] { StringDecoder.Decode("ᒷᓊᓖᓎ"), StringDecoder.Decode("ᒼᓒᓣᓎ"), StringDecoder.Decode("ᒷᓊᓖᓎᓜ"), StringDecoder.Decode("ᒫᓘᓕᓍ"), StringDecoder.Decode("ᒲᓝᓊᓕᓒᓌ"), StringDecoder.Decode("ᒸᓟᓎᓛᓕᓒᓗᓎ"), StringDecoder.Decode("ᒾᓗᓍᓎᓛᓕᓒᓗᓎ"), StringDecoder.Decode("ᒼᓝᓛᓒᓔᓎᓘᓞᓝ") };
    }
}
