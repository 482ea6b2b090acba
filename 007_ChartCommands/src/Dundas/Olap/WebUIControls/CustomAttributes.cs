/*
 * Splits the custom attribute string of a series or data point into name=value pairs and sorts
 * them against the chart's registry of predefined attributes. GetFilteredCustomAttributes returns
 * either the user-defined pairs or the predefined ones. AddCustomAttributes keeps the predefined
 * pairs, appends a new user string and writes the result back to the wrapped source. Together the
 * two methods replace only the user part of the string.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using Dundas.Charting.WebControl.Utilities;
using ChartCommands;
namespace Dundas.Olap.WebUIControls {
    [TypeConverter(typeof(CustomAttributesConverter))]
    public class CustomAttributes {
        // Name under which the whole custom attributes string shows in the property grid.
        internal const string CustomAttributesPropertyName = "CustomAttributes";
        /// <summary>
        /// Every read, and the write-back in AddCustomAttributes, goes through this object's
        /// CustomAttributes string.
        /// </summary>
        internal DataPointAttributes attributeSource;
        public CustomAttributes(DataPointAttributes attributes) {
            attributeSource = attributes;
        }
        internal string GetCustomAttributeText() {
            return GetFilteredCustomAttributes(true);
        }
        /// <summary>
        /// With rightAttrib true it keeps names that are not in the predefined registry, and with
        /// false it keeps names that are. Two token substitutions run before the split on ',' and
        /// '=', and each kept value has them undone afterwards. A pair without exactly one '=', or
        /// with a blank name, throws FormatException. Example: if the registry holds only
        /// PointWidth, the text "PointWidth=0.5, MyTag=x" yields only the MyTag pair for true and
        /// only the PointWidth pair for false.
        /// </summary>
        internal string GetFilteredCustomAttributes(bool rightAttrib) {
            string customAttributes = attributeSource.CustomAttributes;
            string returnAttrib = string.Empty;
            Series series = (attributeSource is Series) ? ((Series)attributeSource) : attributeSource .wm;
            ChartAttributeRegistry predefAttr = (ChartAttributeRegistry)series.chart.atv.op.cps.GetService(typeof(ChartAttributeRegistry));
            customAttributes = customAttributes.Replace(StringDecoder.Decode("ᓅᒕ"), StringDecoder.Decode("ᓅᓡᒝᒞ"));
            customAttributes = customAttributes.Replace(StringDecoder.Decode("ᓅᒦ"), StringDecoder.Decode("ᓅᓡᒝᒟ"));
            if (customAttributes.Length > 0) {
                string[] attribsArray = customAttributes.Split(',');
                foreach (string nvPair in attribsArray) {
                    string[] pair = nvPair.Split('=');
                    if (pair.Length != 2) {
                        throw new FormatException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓌᓞᓜᓝᓘᓖᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᓜᒉᓏᓘᓛᓖᓊᓝᒗᒉᒬᓘᓛᓛᓎᓌᓝᒉᓎᓡᓊᓖᓙᓕᓎᒣᒉᒋᒪᓝᓝᓛᒷᓊᓖᓎᒚᒦᒿᓊᓕᓞᓎᒚᒕᒉᒪᓝᓝᓛᒷᓊᓖᓎᒛᒦᒿᓊᓕᓞᓎᒛᒋᒗ"));
                    }
                    pair[0] = pair[0].Trim();
                    pair[1] = pair[1].Trim();
                    if (pair[0].Length == 0) {
                        throw new FormatException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓌᓞᓜᓝᓘᓖᒉᓊᓝᓝᓛᓒᓋᓞᓝᓎᓜᒉᓏᓘᓛᓖᓊᓝᒗᒉᒬᓘᓛᓛᓎᓌᓝᒉᓎᓡᓊᓖᓙᓕᓎᒣᒉᒋᒪᓝᓝᓛᒷᓊᓖᓎᒚᒦᒿᓊᓕᓞᓎᒚᒕᒉᒪᓝᓝᓛᒷᓊᓖᓎᒛᒦᒿᓊᓕᓞᓎᒛᒋᒗ"));
                    }

                    bool userAttr = true;
                    // Names are compared case-insensitively. The loop keeps going after a match,
                    // which does not change the result.
                    foreach (CustomAttributeInfo ci in predefAttr.Attributes) {
                        if (string.Compare(ci.Name, pair[0], true) == 0) {
                            userAttr = false;
                        }
                    }
                    if (userAttr == rightAttrib) {
                        if (returnAttrib.Length > 0) {
                            returnAttrib += StringDecoder.Decode("ᒕᒉ");
                        }
                        string tempStr = pair[1].Replace(StringDecoder.Decode("ᓅᓡᒝᒞ"), StringDecoder.Decode("ᒕ"));
                        tempStr = tempStr.Replace(StringDecoder.Decode("ᓅᓡᒝᒟ"), StringDecoder.Decode("ᒦ"));
                        returnAttrib = returnAttrib + pair[0] + StringDecoder.Decode("ᒦ") + tempStr;
                    }
                }
            }
            return returnAttrib;
        }
        /// <summary>
        /// Drops every earlier user-defined pair, keeps the predefined ones and appends newAttrib.
        /// An empty newAttrib leaves only the predefined pairs.
        /// </summary>
        internal void AddCustomAttributes(string newAttrib) {

            string returnAttrib = GetFilteredCustomAttributes(false);
            if (newAttrib.Length > 0) {
                if (returnAttrib.Length > 0) {
                    returnAttrib += StringDecoder.Decode("ᒕᒉ");
                }
                returnAttrib += newAttrib;
            }
            attributeSource.CustomAttributes = returnAttrib;
        }
        /// <summary>
        /// Reports every instance as unequal to everything, itself included, while the hash code
        /// stays identity-based.
        /// </summary>
        public override bool Equals(object obj) {
            return false;
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
