/*
 * Supplies the property grid with one editable entry for each registered chart custom attribute
 * that fits the current selection, plus one entry that holds the whole attribute string.
 * GetProperties reaches the attribute registry through the series behind the CustomAttributes
 * wrapper. It filters each registered attribute with IsAttributeApplicable by point or series, 2D
 * or 3D, and chart type, and wraps each match in a CustomAttributePropertyDescriptor. Each
 * descriptor reads the stored text from attributeSource and converts it to the attribute's value
 * type. On write it checks the range, formats the value in invariant culture, and then stores it,
 * or deletes the key when the value equals the default. ConvertFrom and ConvertTo move the whole
 * attribute string between the grid and the selected objects.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Security.Cryptography;
using Dundas.Charting.WebControl;
using Dundas.Charting.WebControl.Utilities;
namespace ChartCommands
{
    /// <summary>
    /// TypeConverter for CustomAttributes class properties, which allows defining specific to this class. 
    /// The converter returns properties based on diferent Series properties and dynamically adds properties 
    /// to the custom attributes property grid.
    /// </summary>
    internal class CustomAttributesConverter : TypeConverter
    {
        /// <summary>
        /// SimplePropertyDescriptor is used to display additional properties 
        /// added to the the property grid at runtim.
        /// </summary>
        protected class CustomAttributePropertyDescriptor : TypeConverter.SimplePropertyDescriptor
        {
            // Name of the property
            private string propertyName = string.Empty;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="componentType"></param>
            /// <param name="name"></param>
            /// <param name="propertyType"></param>
            /// <param name="attributes"></param>
            public CustomAttributePropertyDescriptor
            
                (
                Type componentType, 
                string name, 
                Type propertyType, 
                Attribute[] attributes, 
                CustomAttributeInfo customAttributeInfo
                ) :
                base(componentType, name, propertyType, attributes)
            {
                // Kept so GetValue and SetValue can tell the whole-string entry
                // (CustomAttributesPropertyName) apart from single attributes, and so they can
                // look up the stored text by key.
                propertyName =name;
                attributeInfo = customAttributeInfo;
            }
			
			/// <summary>
			/// Registry entry that gives the value type, default and bounds. It is null only for
			/// the whole-string descriptor built in GetProperties, so that entry is never converted
			/// or range-checked.
			/// </summary>
			private CustomAttributeInfo attributeInfo;

            /// <summary>
            /// Gets a value from one of the Series properties which are 
            /// displayed as additional custom attribues.
            /// </summary>
            /// <param name="component"></param>
            /// <returns></returns>
            public override object GetValue(object component)
            {
                // The component is the CustomAttributes wrapper that the grid edits; the
                // descriptor reads through its attributeSource, which is either a Series or a
                // DataPointAttributes.
                Dundas.Olap.WebUIControls.CustomAttributes ga = component as Dundas.Olap.WebUIControls.CustomAttributes;

                // Get custom attributes
                if (propertyName == Dundas.Olap.WebUIControls.CustomAttributes.CustomAttributesPropertyName)
                {
                    // The whole-string entry returns the wrapper's full attribute text before any
                    // lookup by key.
                    return ga.GetCustomAttributeText();
                }

                object value = null;
                // The source stores every attribute as text keyed by name, so a missing or empty
                // entry means the attribute is unset.
                string returnValue = ga.attributeSource[propertyName];

                // Get default value
                if (attributeInfo != null)
                {
                    // Use default value
                    if (returnValue == null || returnValue.Length == 0)
                    {
                        // An unset attribute shows its registered default converted to ValueType,
                        // so a typed property is never blank; e.g. a float attribute with the
                        // default string "0.8" displays 0.8f.
                        value = ConvertToValueType(attributeInfo.DefaultValue);

                    }

                    // Convert to specific type
                    else
                    {
                        // Stored text is parsed with invariant culture, so "1.5" reads as 1.5f
                        // even where the current culture uses a comma.
                        value = ConvertToValueType(returnValue);
                    }
                }
                else
                {
                    value = returnValue;
                }

                return value;
            }

            /// <summary>
            /// Sets one of the series related property values as an attribute.
            /// </summary>
            /// <param name="component"></param>
            /// <param name="value"></param>
            public override void SetValue(object component, object value)
            {
                // Validation runs before anything is written, so an out-of-range or wrongly typed
                // value throws and leaves the source unchanged.
                ValidateRange(propertyName, value);
                // Every value is stored as invariant text, the same form that ConvertToValueType
                // parses back in GetValue.
                string returnValue = FormatValue(value);

                Dundas.Olap.WebUIControls.CustomAttributes ga =component as Dundas.Olap.WebUIControls.CustomAttributes;

                // Set custom attributes
                if (propertyName == Dundas.Olap.WebUIControls.CustomAttributes.CustomAttributesPropertyName)
                {
                    // Editing the whole-string entry hands the full text to the wrapper instead of
                    // writing a single key.
                    ga.AddCustomAttributes(returnValue);
                }

                // Save as series attribute
                else
                {
                    // Becomes false only when the key is deleted below, so every other path ends
                    // with a write.
                    bool saveAttribute = true;

                    // Some additional validation for different attributes
                    if (this.Name == Dundas.Olap.WebUIControls.Series.xh)
                    {
                        // Values for Series.xh must split on ':' into exactly two parts that each
                        // parse as float: "1.25:3" passes, while "1.25" or "a:3" throws before the
                        // source is touched.
                        string[] parts = returnValue.Split(System.Convert.ToChar(":"));
                        if (parts.Length != 2)
                        {
                            throw new System.ArgumentException(String.Format("{0} has to be a two values string separated by ':' (e.g. 1.25:3).", Dundas.Olap.WebUIControls.Series.xh));
                        }
                        else
                        {
                            for (int i = 0; i < parts.Length; i++)
                            {
                                float temp;
                                if (!float.TryParse(parts[i], out temp))
                                {
                                    throw new System.ArgumentException(String.Format("{0} has to be a two values string separated by ':' (e.g. 1.25:3).", Dundas.Olap.WebUIControls.Series.xh));
                                }
                            }
                        }
                    }


                    // Remove attribute if DataPointAttribute diffrent than property.
                    if (IsDefaultValue(returnValue))
                    {
                        // A value equal to the default is removed only when the key is set on the
                        // source itself. The default text is still written as a key when the key
                        // is not set at all, or when the source is a DataPoint whose wm already
                        // has that key set.
                        if (((object)ga.attributeSource is Dundas.Olap.WebUIControls.DataPoint && ((Dundas.Olap.WebUIControls.DataPoint)ga.attributeSource).wm.IsAttributeSet(propertyName))
                        || !ga.attributeSource.IsAttributeSet(propertyName))
                        {
                        }
                        else
                        {
                            if (ga.attributeSource.IsAttributeSet(propertyName))
                            {
                                ga.attributeSource.DeleteAttribute(propertyName);
                                saveAttribute = false;
                            }
                        }
                    }

                    // Save the attribute
                    if (saveAttribute)
                    {
                       ga.attributeSource[propertyName] = returnValue;
                    }
                }

                // Update property grid
                ga.attributeSource.CustomAttributes = ga.attributeSource.CustomAttributes;
            }

            /// <summary>
            /// Returns true if value is default
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public bool IsDefaultValue(string value)
            {
                // The default is formatted the same way as the new value, and the comparison
                // ignores case, so a bool default of false ("False") matches "false". SetValue
                // reaches this only for names other than the whole-string entry, whose info is
                // null.
                string defaultValue = FormatValue(attributeInfo.DefaultValue);
                return (string.Compare(value, defaultValue, true) == 0);
            }

            /// <summary>
            /// Converts string value to a specified type
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public object ConvertToValueType(object value)
            {
                // Returns null for null input and for a non-string value whose type differs from
                // ValueType; a value that already has type ValueType comes back unchanged.
                object convertedValue = null;

                // Convert value into specific type
                if (value != null)
                {
                    if (attributeInfo.ValueType == value.GetType())
                    {
                        return value;
                    }
                    else if (value is string)
                    {
                        string stringValue = (string)value;

                        if (attributeInfo.ValueType == typeof(string))
                        {
                            convertedValue = stringValue;
                        }

                        else if (attributeInfo.ValueType == typeof(float))
                        {
                            // Numbers are parsed with invariant culture to match FormatValue; text
                            // that cannot be parsed throws a FormatException from Parse.
                            convertedValue = float.Parse(stringValue, CultureInfo.InvariantCulture);
                        }
                        else if (attributeInfo.ValueType == typeof(double))
                        {
                            convertedValue = double.Parse(stringValue, CultureInfo.InvariantCulture);
                        }

                        else if (attributeInfo.ValueType == typeof(int))
                        {
                            convertedValue = int.Parse(stringValue, CultureInfo.InvariantCulture);
                        }
                        else if (attributeInfo.ValueType == typeof(bool))
                        {
                            // bool.Parse accepts "True" or "false" in any case, which covers the
                            // "True" and "False" that FormatValue writes.
                            convertedValue = bool.Parse(stringValue);
                        }
                        else if (attributeInfo.ValueType == typeof(Color))
                        {
                            ColorConverter converter = new ColorConverter();
                            // Colors go through ColorConverter with invariant culture, the same
                            // converter that FormatValue uses to write them.
                            convertedValue = (Color)converter.ConvertFromString(null, CultureInfo.InvariantCulture, stringValue);
                        }
                        else if (attributeInfo.ValueType.IsEnum)
                        {
                            // Enum names are matched ignoring case, so "line" and "Line" give the
                            // same member.
                            convertedValue = System.Enum.Parse(attributeInfo.ValueType, stringValue, true);
                        }
                        else
                        {
                            throw (new InvalidOperationException("Value type '" + attributeInfo.ValueType.ToString() + "' is not supported."));
                        }
                    }
                }

                return convertedValue;
            }

            /// <summary>
            /// Converts input value to string
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public string FormatValue(object value)
            {
                // Get culture invarinat string
                if (value is Color)
                {
                    ColorConverter converter = new ColorConverter();
                    // Each supported type is written in invariant culture so the stored text does
                    // not depend on the machine's culture; e.g. 1.5f becomes "1.5", never "1,5".
                    return converter.ConvertToString(null, CultureInfo.InvariantCulture, value);
                }
                else if (value is float)
                {
                    return ((float)value).ToString(CultureInfo.InvariantCulture);
                }
                else if (value is double)
                {
                    return ((double)value).ToString(CultureInfo.InvariantCulture);
                }
                else if (value is int)
                {
                    return ((int)value).ToString(CultureInfo.InvariantCulture);
                }
                else if (value is bool)
                {
                    // bool writes "True" or "False"; strings, enums and all other types fall
                    // through to ToString.
                    return ((bool)value).ToString();
                }
                else
                {
                    return value.ToString();
                }
            }

            /// <summary>
            /// Checks if specified value is valid. 
            /// </summary>
            /// <param name="name"></param>
            /// <param name="value"></param>
            public void ValidateRange(string name, object value)
            {


                // The whole-string descriptor has no info, so it is never range-checked.
                if (attributeInfo == null) return;
                // Check if exceeds MinValue or MaxValue
                Boolean minFailed = false;
                // Each bound must have exactly the same runtime type as the value, so an int bound
                // with a float value throws, and only float, double and int are compared. The
                // upper bound is inclusive: with MaxValue 100, the value 100 passes and 101 fails.
                if (attributeInfo.MaxValue != null)
                {
                    if (value.GetType() != attributeInfo.MaxValue.GetType())
                    {
                        throw new System.InvalidOperationException("Chart custom atttribute '" + name + "' processing failed - wrong MaxValue type specified.");
                    }
                    if (value is float)
                    {
                        if ((float)value > (float)attributeInfo.MaxValue)
                        {
                            minFailed = true;
                        }
                    }
                    else if (value is double)
                    {
                        if ((double)value > (double)attributeInfo.MaxValue)
                        {
                            minFailed = true;
                        }
                    }

                    else if (value is int)
                    {
                        if ((int)value > (int)attributeInfo.MaxValue)
                        {
                            minFailed = true;
                        }
                    }
                    else
                    {
                        throw new System.InvalidOperationException("Chart custom atttribute '" + name + "' processing failed - only float, double and int CustomAttribute type is supported.");
                    }

                }
                // The lower bound follows the same type rules and is also inclusive; a value below
                // MinValue sets the same flag as a value above MaxValue.
                if (attributeInfo.MinValue != null)
                {
                    if (value.GetType() != attributeInfo.MinValue.GetType())
                    {
                        throw new System.InvalidOperationException("Chart custom atttribute '" + name + "' processing failed - wrong MinValue type specified.");
                    }
                    if (value is float)
                    {
                        if ((float)value < (float)attributeInfo.MinValue)
                        {
                            minFailed = true;
                        }
                    }
                    else if (value is double)
                    {
                        if ((double)value < (double)attributeInfo.MinValue)
                        {
                            minFailed = true;
                        }
                    }
                    else if (value is int)
                    {
                        if ((int)value < (int)attributeInfo.MinValue)
                        {
                            minFailed = true;
                        }
                    }
                    else
                    {
                        throw new System.InvalidOperationException("Chart custom atttribute '" + name + "' processing failed - only float, double and int CustomAttribute type is supported.");
                    }

                }



                // Exception
                if (minFailed)
                {
                    // The message depends on which bounds exist: with Min 0 and Max 100, a value
                    // of 150 reports "between 0 and 100", and with only one bound the message
                    // names just that bound.
                    if (attributeInfo.MaxValue != null && attributeInfo.MinValue != null)
                    {
                        throw new System.InvalidOperationException("Parameter '" + name + "' value (" + value + ") is out of range. The value has to be between " + attributeInfo.MinValue.ToString() + " and " + attributeInfo.MaxValue.ToString() + ".");
                    }
                    else if (attributeInfo.MinValue != null)
                    {
                        throw new System.InvalidOperationException("Parameter '" + name + "' value (" + value + ") is excluded from custom attribute range. The value has to be grater or equal than " + attributeInfo.MinValue.ToString() + ".");
                    }
                    else if (attributeInfo.MaxValue != null)
                    {
                        throw new System.InvalidOperationException("Parameter '" + name + "' value (" + value + ") is excluded from custom attribute range. The value has to be less or equal than " + attributeInfo.MaxValue.ToString() + ".");
                    }

                }
            }
        }
        #region Type coverter extended properties methods


        /// <summary>
        /// Returns if convert from is supported
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
        {
            // Strings are accepted so the collapsed grid row can be typed into directly;
            // ConvertFrom applies the text.
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }


        /// <summary>
        /// Returns if convert to is supported
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
        {
            // Reports the string form ConvertTo writes.
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts object to the destination type - String
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context,
                    System.Globalization.CultureInfo culture,
                    object value,
                    Type destinationType)
        {

            // The string form of the wrapper is the raw attribute text held by its source, which
            // is shown as the value of the collapsed row.
            if (destinationType == typeof(string))
            {

                // Convert to string
                return ((Dundas.Olap.WebUIControls.CustomAttributes)value).attributeSource.CustomAttributes;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Convert from string to CustomAttributes object
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Needs the grid context to know which objects to write to; without a context, or for
            // input that is not a string, the base converter handles the value.
            if (value is string && context != null && context.Instance != null)
            {
                // Set string to single series
                if (context.Instance is Dundas.Olap.WebUIControls.DataPointAttributes)
                {
                    ((Dundas.Olap.WebUIControls.DataPointAttributes)context.Instance).CustomAttributes = (string)value;
                    // The text is written to the selected object first, and then a new wrapper
                    // over that object is returned for the grid to show.
                    Dundas.Olap.WebUIControls.CustomAttributes ga = new Dundas.Olap.WebUIControls.CustomAttributes((Dundas.Olap.WebUIControls.DataPointAttributes)context.Instance); ;
                return ga;
            }
                // Set string to multiple series
                else if (context.Instance is Array)
                {
                    Dundas.Olap.WebUIControls.DataPointAttributes dpa = null;
                    // With a multiple selection the same text goes to every DataPointAttributes
                    // element and other elements are skipped; the returned wrapper wraps the last
                    // matching element.
                    foreach (object attributeObj in (Array)context.Instance)
                    {
                        if (attributeObj is Dundas.Olap.WebUIControls.DataPointAttributes)
                        {
                            dpa = ((Dundas.Olap.WebUIControls.DataPointAttributes)attributeObj); ;
                            dpa.CustomAttributes = (string)value;
                        }
                    }
                    // If no element matched, control drops through to the base conversion.
                    if (dpa != null)
                        {
                            Dundas.Olap.WebUIControls.CustomAttributes ga = new Dundas.Olap.WebUIControls.CustomAttributes(dpa); ;
                            return ga;
                        }
                    
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Returns true if Properties are supported for one type
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetPropertiesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns extended properties for the CustomAttributes type.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="obj"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object obj, Attribute[] attributes)
        {
            // Starts empty, so when the context is missing or the series cannot reach its chart's
            // registry, the grid shows no child properties.
            PropertyDescriptorCollection col =
                new PropertyDescriptorCollection(null);


            Dundas.Olap.WebUIControls.CustomAttributes CustomAttributes = obj as Dundas.Olap.WebUIControls.CustomAttributes;
            if (CustomAttributes != null && context != null)
            {

                // The series is either the source itself or, for point attributes, the series
                // reached through wm; its chart provides the registry service.
                Dundas.Olap.WebUIControls.Series se = (Dundas.Olap.WebUIControls.Series)(CustomAttributes.attributeSource is Dundas.Olap.WebUIControls.Series ? CustomAttributes.attributeSource : ((Dundas.Olap.WebUIControls.DataPointAttributes)CustomAttributes.attributeSource).wm);
                if (se != null && se.chart != null && se.chart.atv != null && se.chart.atv.op != null)
                {
                    ChartAttributeRegistry iserv = (ChartAttributeRegistry)se.chart.atv.op.cps.GetService(typeof(ChartAttributeRegistry));

                    // Add Custom attributes
                    foreach (CustomAttributeInfo customAttributeInfo in iserv.Attributes)
                    {
                        // Each registered attribute is tested against the grid's current selection
                        // (context.Instance), not against the wrapper.
                        if (IsAttributeApplicable(customAttributeInfo, context.Instance))
                        {
                            // Each descriptor gets its registry entry, so its GetValue, SetValue
                            // and range checks use that entry's type, default and bounds.
                            System.Attribute[] attrs = GetPropertyAttributes(customAttributeInfo);

                            CustomAttributePropertyDescriptor simple =
                                new CustomAttributePropertyDescriptor(typeof(Dundas.Olap.WebUIControls.CustomAttributes), customAttributeInfo.Name, customAttributeInfo.ValueType, attrs, customAttributeInfo);

                            col.Add(simple);
                        }
                    }

                    // Add entire string
                    System.Attribute[] entireCustomAttrs = new System.Attribute[]
                        {
                             new NotifyParentPropertyAttribute(true),
                                new RefreshPropertiesAttribute(RefreshProperties.All),
                                new DescriptionAttribute(SR.CustomAttributesDescription)
                        };


                    // The whole-string entry is added last and has no info, so it reads and writes
                    // raw text without conversion or range checks; RefreshProperties.All makes the
                    // grid query all entries again after it changes.
                    CustomAttributePropertyDescriptor descriptor =
                                new CustomAttributePropertyDescriptor(
                            typeof(Dundas.Olap.WebUIControls.CustomAttributes),
                            Dundas.Olap.WebUIControls.CustomAttributes.CustomAttributesPropertyName, typeof(string),entireCustomAttrs, null);

                    col.Add(descriptor);
                }
            }


            return col;
        }




        /// <summary>
        /// Cheks if custom attribute applies to the series object. 
        /// Required if one series object is selected in the chart.
        /// </summary>
        /// <param name="customAttributeInfo"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool IsAttributeApplicable(CustomAttributeInfo customAttributeInfo, object obj)
        {
            // Data point or series option
            if ((IsDataPointSelection(obj) && customAttributeInfo.AppliesToDataPoint) ||
                 (!IsDataPointSelection(obj) && customAttributeInfo.AppliesToSeries))
            {
                // Chart area 3D option
                if ((IsChart3D(obj) && customAttributeInfo.AppliesTo3D) ||
                     (!IsChart3D(obj) && customAttributeInfo.AppliesTo2D))
                {

                    // Series chart type option
                    Dundas.Olap.WebUIControls.SeriesChartType[] seriesChartType = GetSelectedChartTypes(obj);
                    // All three filters must pass: point versus series, then 3D versus 2D, then at
                    // least one selected chart type found in AppliesToChartType. E.g. one Line
                    // series in a 2D area matches an attribute with AppliesToSeries, AppliesTo2D
                    // and Line in its list. An empty selection yields no chart types and always
                    // fails.
                    foreach (Dundas.Olap.WebUIControls.SeriesChartType scType in seriesChartType)
                    {
                        foreach (Dundas.Olap.WebUIControls.SeriesChartType scType2 in customAttributeInfo.AppliesToChartType)
                        {
                            if (scType2 == scType)
                            {
                                return true;
                            }
                        }
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Checks if Attribute belongs to the series or a datapoint.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool IsDataPointSelection(object obj)
        {

            // Series
            if (obj is Dundas.Olap.WebUIControls.Series)
            {
                return false;
            }

            // Series array
            if (obj is Array && ((Array)obj).Length > 0 && ((Array)obj).GetValue(0) is Dundas.Olap.WebUIControls.Series)
            {
                return false;
            }

            // Anything that is not a series, or a non-empty array whose first element is a series,
            // counts as a point selection, including an empty array.
            return true;
        }

        /// <summary>
        /// Checks is one of the selected objects are related with 3D chart area.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool IsChart3D(object obj)
        {
            // One 3D area among the selected series makes the whole selection 3D, so a mix of 2D
            // and 3D series gets only attributes with AppliesTo3D.
            Dundas.Olap.WebUIControls.Series[] seriesList = GetSelectedSeries(obj);

            foreach (Dundas.Olap.WebUIControls.Series ser in seriesList)
            {
                // The area is looked up by the series' ChartArea name in its chart's ChartAreas.
                Dundas.Olap.WebUIControls.ChartArea chartArea = ser.chart.ChartAreas[ser.ChartArea];
                if (chartArea.Area3DStyle.Enable3D)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the series objects for a selected objects in a chart
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Dundas.Olap.WebUIControls.Series[] GetSelectedSeries(object obj)
        {
            // Starts empty, so an empty or unrecognised selection yields no series rather than
            // null.
            Dundas.Olap.WebUIControls.Series[] seriesList = new Dundas.Olap.WebUIControls.Series[0];

            // Collection of series or attributes
            if (obj is Array && ((Array)obj).Length > 0)
            {
                // The type of the whole array is judged by its first element only.
                if (((Array)obj).GetValue(0) is Dundas.Olap.WebUIControls.Series)
                {
                    seriesList = new Dundas.Olap.WebUIControls.Series[((Array)obj).Length];
                    ((Array)obj).CopyTo(seriesList, 0);
                }
                else if (((Array)obj).GetValue(0) is Dundas.Olap.WebUIControls.DataPointAttributes)
                {
                    // For an array of point attributes only the first element's wm is used, so all
                    // the points are treated as belonging to that one series.
                    seriesList = new Dundas.Olap.WebUIControls.Series[] { ((Dundas.Olap.WebUIControls.DataPointAttributes)((Array)obj).GetValue(0)).wm };
                }
            }

            // Single series or attribute
            else if (obj is Dundas.Olap.WebUIControls.Series)
            {
                seriesList = new Dundas.Olap.WebUIControls.Series[] { (Dundas.Olap.WebUIControls.Series)obj };
            }
            else if (obj is Dundas.Olap.WebUIControls.DataPointAttributes)
            {
                seriesList = new Dundas.Olap.WebUIControls.Series[] { ((Dundas.Olap.WebUIControls.DataPointAttributes)obj).wm };
            }
            return seriesList;
        }

        /// <summary>
        /// Returns chart type for a selected object
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private Dundas.Olap.WebUIControls.SeriesChartType[] GetSelectedChartTypes(object obj)
        {
            Dundas.Olap.WebUIControls.Series[] seriesList = GetSelectedSeries(obj);

            int counter = 0;
            // Holds one chart type per selected series, in the same order; an empty series list
            // gives an empty array.
            Dundas.Olap.WebUIControls.SeriesChartType[] seriesTypeList = new Dundas.Olap.WebUIControls.SeriesChartType[seriesList.Length];

            foreach (Dundas.Olap.WebUIControls.Series ser in seriesList)
            {
                seriesTypeList[counter++] = ser.Type;
            }

            return seriesTypeList;
        }

        /// <summary>
        /// Returns attributes for custom attribute property. 
        /// This method is used to add additional runtime properties to the custom attribute property window.
        /// </summary>
        /// <param name="customAttributeInfo"></param>
        /// <returns></returns>
        private Attribute[] GetPropertyAttributes(CustomAttributeInfo customAttributeInfo)
        {
            DefaultValueAttribute defaultValueAttribute = null;
            // A default that already has type ValueType is used as it is. A string default is
            // converted to ValueType by the (Type, string) constructor of DefaultValueAttribute,
            // e.g. "0.8" for a float attribute. Any other default type throws.
            if (customAttributeInfo.DefaultValue.GetType() == customAttributeInfo.ValueType)
            {
                defaultValueAttribute = new DefaultValueAttribute(customAttributeInfo.DefaultValue);
            }
            else if (customAttributeInfo.DefaultValue is string)
            {
                defaultValueAttribute = new DefaultValueAttribute(customAttributeInfo.ValueType, (string)customAttributeInfo.DefaultValue);
            }
            else
            {
                throw new System.InvalidOperationException("DefaultValue of '" + this.GetType().ToString() + "' type is not supported.");
            }
            // Add other parameters


            ArrayList attrList = new ArrayList();
            // Every entry gets the same notify and refresh flags as the whole-string entry, so any
            // change refreshes the grid and the parent row; each also gets its own description and
            // default.
            attrList.Add(new NotifyParentPropertyAttribute(true));
            attrList.Add(new RefreshPropertiesAttribute(RefreshProperties.All));
            attrList.Add(new DescriptionAttribute(customAttributeInfo.Description));
            attrList.Add(defaultValueAttribute);
            int attrCounter = 0;

            // The ArrayList is copied element by element into a typed array, keeping the order
            // above.
            System.Attribute[] attributes = new System.Attribute[attrList.Count];
            foreach (System.Attribute attr in attrList)
            {
                attributes[attrCounter++] = attr;
            }
            return attributes;
        }



        #endregion
    }
}
