/*
 * Tells the ASP.NET page parser which type to build for each child tag nested in a chart control,
 * and discards literal text found between those tags.
 */
namespace ChartCommands
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Web.UI;
    using System.Globalization;
    using Dundas.Olap.WebUIControls;
    
    
    internal class ChartControlBuilder : ControlBuilder
    {
        /// <summary>
        /// Compares the tag name, case-insensitively under the invariant culture, with four names
        /// from StringDecoder.a in turn; the first match yields Series, DataPoint, Legend or
        /// ChartArea, and any other tag yields null.
        /// </summary>
        public override Type GetChildControlType(string tagName, System.Collections.IDictionary attributes)
        {
            switch (String.Compare(tagName, StringDecoder.a("ᒼᓎᓛᓒᓎᓜ"), true, CultureInfo.InvariantCulture) == 0)
            {
                case true:
                    return typeof(Series);
            }
            switch (String.Compare(tagName, StringDecoder.a("ᓍᓌᓠᓌᒣᒭᓊᓝᓊᒹᓘᓒᓗᓝ"), true, CultureInfo.InvariantCulture) == 0)
            {
                case true:
                    return typeof(DataPoint);
            }
            switch (String.Compare(tagName, StringDecoder.a("ᓍᓌᓠᓌᒣᒵᓎᓐᓎᓗᓍ"), true, CultureInfo.InvariantCulture) == 0)
            {
                case true:
                    return typeof(Legend);
            }
            switch (String.Compare(tagName, StringDecoder.a("ᓍᓌᓠᓌᒣᒬᓑᓊᓛᓝᒪᓛᓎᓊ"), true, CultureInfo.InvariantCulture) == 0)
            {
                case true:
                    return typeof(ChartArea);
            }
            return null;
        }

        /// <summary>
        /// The empty body drops literal text between child tags instead of adding it to the
        /// control.
        /// </summary>
        public override void AppendLiteralString(string s)
        {
        }
    }
}
