/*
 * Builds one lazily created set of six predefined grid element styles, each keyed by one of the
 * css id constants, and answers questions about them. The constructor first sets up the
 * inactive-member style, then derives the disabled, active, hot and data styles from it with
 * CopyFrom plus a few overrides. The no-data style is set up on its own. Element styles use the
 * registry in three ways: ApplyRegisteredStyle fills a style from the entry for its ID,
 * MatchesStyleProperty drives their ShouldSerialize checks, and GetInnerFont feeds their Font
 * getter.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using Dundas.Olap.WebUIControls;


namespace ChartCommands
{
    /// <summary>
    /// Holds the predefined grid element styles.
    /// </summary>
    internal partial class StyleRegistry
    {
        /// <summary>
        /// Created on the first read of Instance and then shared by every caller.
        /// </summary>
        private static StyleRegistry instance;

        #region Predefined styles
        private OlapGridElementStyle defaultStyle;
        private OlapGridElementStyle dataStyle;
        private OlapGridElementStyle memberActiveStyle;
        private OlapGridElementStyle memberHotStyle;
        private OlapGridElementStyle memberDisabledStyle;
        private OlapGridElementStyle noData;
        #endregion Predefined styles

        /// <summary>
        /// Maps each css id to its predefined style; SortedList.Add throws on a duplicate key, so
        /// the six ids must be distinct.
        /// </summary>
        private SortedList<string, OlapGridElementStyle> requiredStyles;

        private StyleRegistry()
        {
            // instanciate default style
            defaultStyle = new OlapGridElementStyle(cssGridMemberInactive);
            // The id constructor marks each of these styles to be filled by CopyFrom rather than
            // MergeWith when applied.
            memberActiveStyle = new OlapGridElementStyle(cssGridMemberActive);
            memberHotStyle = new OlapGridElementStyle(cssGridMemberHot);
            dataStyle = new OlapGridElementStyle(cssGridData);
            memberDisabledStyle = new OlapGridElementStyle(cssGridMemberDisabled);
            noData = new OlapGridElementStyle(cssGridNoData);

            defaultStyle.BorderColor = Color.FromArgb(177, 187, 201);
            defaultStyle.BorderStyle = BorderStyle.Solid;
            defaultStyle.BorderWidth = Unit.Pixel(1);

            // Set default members styles
            defaultStyle.BackColor = Color.White;
            defaultStyle.ForeColor = Color.FromArgb(38,72,123);
            defaultStyle.Alignment = OlapGridAlignment.Far;
            defaultStyle.Visible = true;
            defaultStyle.InnerFont.Bold = false;
            defaultStyle.InnerFont.Name = "Arial";
            defaultStyle.InnerFont.Size = FontUnit.Point(8);


            // NoData 
            noData.InnerFont.Bold = true;
            noData.InnerFont.Name = "Arial";
            noData.Alignment = OlapGridAlignment.Center;
            noData.InnerFont.Size = FontUnit.Point(12);
            noData.ForeColor = Color.Gray;
            
            // The derived styles must be copied after defaultStyle is fully set up, or they would
            // inherit its unset values.
            memberDisabledStyle.CopyFrom(defaultStyle);
            memberDisabledStyle.BackColor = Color.FromArgb(218, 226, 237);

            memberActiveStyle.CopyFrom(defaultStyle);
            memberActiveStyle.Alignment = OlapGridAlignment.Near;
            memberActiveStyle.AlignmentVertical = OlapGridAlignment.Center;
            memberActiveStyle.BackColor = Color.FromArgb(76, 99, 134);
            memberActiveStyle.ForeColor = Color.White;
            memberActiveStyle.BorderColor = Color.White;

            memberHotStyle.CopyFrom(defaultStyle);
            // Alpha 255 makes this opaque, the same as the three-argument form used elsewhere.
            memberHotStyle.BackColor = Color.FromArgb(255, 120, 147, 190);
            memberHotStyle.ForeColor = Color.White;
            memberHotStyle.Alignment = OlapGridAlignment.Near;
            memberHotStyle.BorderColor = Color.White;

            dataStyle.CopyFrom(defaultStyle);
            dataStyle.ForeColor = Color.FromArgb(0, 48, 79);
            dataStyle.InnerFont.Bold = true;

            requiredStyles = new SortedList<string, OlapGridElementStyle>();
            requiredStyles.Add(cssGridMemberActive, memberActiveStyle);
            requiredStyles.Add(cssGridMemberHot, memberHotStyle);
            requiredStyles.Add(cssGridData, dataStyle);
            requiredStyles.Add(cssGridMemberInactive, defaultStyle);
            requiredStyles.Add(cssGridMemberDisabled, memberDisabledStyle);
            requiredStyles.Add(cssGridNoData, noData);
        }

        /// <summary>
        /// Value comparison for the corresponding style properties
        /// </summary>
        /// <param name="id">Style ID</param>
        /// <param name="name">Style property name</param>
        /// <param name="val">Style prioperty value</param>
        /// <returns>True if the style for the ID has a value of this property equal to the one passed in "val" parameter</returns>
        internal bool MatchesStyleProperty(string id, string name, object val)
        {
            // A null value counts as a match, so the ShouldSerialize callers report false for it.
            if (val == null)
                return true;
            OlapGridElementStyle result;
            // An id with no registered style returns false, so every ShouldSerialize check on such
            // a style reports true.
            if (requiredStyles.TryGetValue(id, out result))
            {
                bool value = false;
                try
                {
                    // The name is looked up case-insensitively across public and non-public
                    // instance properties. A missing property or a null value throws inside the
                    // try, and the catch leaves the result false.
                    PropertyInfo pi = result.GetType().GetProperty(name, BindingFlags.IgnoreCase| BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    object setValue = pi.GetValue(result, null);
                    value = setValue.Equals(val);
                    
                }
                catch
                {
                }
                
                return value;
            }
            else
                return false;
        }

        /// <summary>
        /// Registers style, assigning the default values to the ones not initialized
        /// </summary>
        /// <param name="style">Style to be registered</param>
        internal void ApplyRegisteredStyle(OlapGridElementStyle style)
        {
            OlapGridElementStyle value;
            // Styles whose ID is not registered are left as they are. UseDefaultCopy true
            // overwrites with CopyFrom; false keeps the style's own set values and fills only the
            // gaps with MergeWith.
            if (requiredStyles.TryGetValue(style.ID, out value))
            {
                if (!style.UseDefaultCopy)
                    style.MergeWith(value);
                else
                    style.CopyFrom(value);
            }
        }

        /// <summary>
        /// Singleton implementation
        /// </summary>
        internal static StyleRegistry Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StyleRegistry();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the registered style's InnerFont, or null when the id has no registered style.
        /// </summary>
        internal FontInfo GetInnerFont(string id)
        {
            OlapGridElementStyle result;
            if (requiredStyles.TryGetValue(id, out result))
            {
                return result.InnerFont;
            }
            return (null);
        }
    }
}
