namespace ChartCommands
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Xml.Serialization;
    using System.Reflection;
    
    
    /// <summary>
    /// Type convertor for rectangleF type.
    /// </summary>
    internal class RectangleFConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this object supports properties, using
        /// the specified context.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext object</param>
        /// <returns>Returns whether this object supports properties</returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// This function returns the properties to be added to the object.
        /// Only the X, Y, Width and Height properties are displayed.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext object</param>
        /// <param name="value">Value to be converted</param>
        /// <param name="attributes">Array of attributes to be applied for the properties</param>
        /// <returns>Collection of properties of the object RectangleF</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
            object value, Attribute[] attributes)
        {
            if (context != null && context.Instance != null)
            {
                // Keep only the X, Y, Width and Height properties
                PropertyDescriptorCollection props = new PropertyDescriptorCollection(null);
                foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(value, attributes))
                {
                    props.Add(prop);
                }
                for (int i = 0; i < props.Count; i++)
                {
                    if (props[i].Name != StringDecoder.a("ᓁ") && props[i].Name != StringDecoder.a("ᓂ") &&
                        props[i].Name != StringDecoder.a("ᓀᓒᓍᓝᓑ") && props[i].Name != StringDecoder.a("ᒱᓎᓒᓐᓑᓝ"))
                    {
                        props.RemoveAt(i);
                        i--;
                    }
                }

                return props;
            }
            return base.GetProperties(context, value, attributes);
        }

        /// <summary>
        /// Support for the conversion from string type.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext object</param>
        /// <param name="sourceType">Type from which conversion is required</param>
        /// <returns>True if conversion is possible, false otherwise</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// This function can convert the rectangle to a specified destination type
        /// </summary>
        /// <param name="context">ITypeDescriptorContext object</param>
        /// <param name="destinationType">Type to which conversion is required</param>
        /// <returns>True if conversion is possible, false otherwise</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// This function converts the object type to the destination type.
        /// To convert to string, it joins the four values formatted
        /// with the invariant culture.
        /// for other types, it calls the base class implementation.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext object</param>
        /// <param name="culture">Culture Info of the type</param>
        /// <param name="value">The value to be converted</param>
        /// <param name="destinationType">The required conversion type</param>
        /// <returns>The object converted to the specified destination type</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (context != null && context.Instance != null && destinationType == typeof(string))
            {
                // convert the rectangle into a string.
                RectangleF rect = (RectangleF)value;
                string buf = rect.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + StringDecoder.a("ᒕ") +
                    rect.Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + StringDecoder.a("ᒕ") +
                        rect.Width.ToString(System.Globalization.CultureInfo.InvariantCulture) + StringDecoder.a("ᒕ") + rect.Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
                return buf;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// This function converts from string to the specified
        /// objectType.
        /// if the destination object of the conversion
        /// is a rectangleF, 4 float vals are extracted
        /// from the string, and the object created using
        /// these values.
        /// Else the base class conversion is called.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext object</param>
        /// <param name="culture">Culture Info of the type</param>
        /// <param name="value">The value to be converted</param>
        /// <returns>The converted object</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (context != null && context.Instance != null && value is string)
            {
                // get the values between the commas.
                string[] vals = ((string)value).Split(',');
                if (vals.Length == 4)
                {
                    return new RectangleF(float.Parse(vals[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(vals[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(vals[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(vals[3], System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    throw new ArgumentException(StringDecoder.a("ᒲᓗᓌᓘᓛᓛᓎᓌᓝᒉᓜᓝᓛᓒᓗᓐᒉᓏᓘᓛᓖᓊᓝᒗᒉᓁᒕᒉᓂᒕᒉᓀᓒᓍᓝᓑᒉᓊᓗᓍᒉᒱᓎᓒᓐᓑᓝᒉᓘᓏᒉᓝᓑᓎᒉᓛᓎᓌᓝᓊᓗᓐᓕᓎᒉᓖᓞᓜᓝᒉᓋᓎᒉᓜᓙᓎᓌᓒᓏᓒᓎᓍᒗᒉᒯᓘᓛᒉᓎᓡᓊᓖᓙᓕᓎᒣᒉᒋᒙᒕᒙᒕᒚᒙᒙᒕᒚᒙᒙᒋ"));
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
