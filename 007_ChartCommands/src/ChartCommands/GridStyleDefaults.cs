using System;
using System.Collections;
using System.Web;
using System.Collections.Generic;

namespace ChartCommands
{
    /// <summary>
    /// Utility class that provides support for resoursing OlapGrid.
    /// </summary>
    internal class GridStyleDefaults
    {
        /// <summary>
        /// Maps grid element names to style class names.
        /// </summary>
        private static Dictionary<string, string> styleClassNames;

        /// <summary>
        /// Data that provides resource of default grid.
        /// </summary>
        public static DefaultStyleSheet DefaultStyles;

        /// <summary>
        /// Data that provides resource of default tabular style.
        /// </summary>
        public static PrintStyleSheet PrintStyles;

        /// <summary>
        /// Alignment values explicitly specified in style definitions.
        /// </summary>
        private static Dictionary<Dundas.Olap.WebUIControls.OlapGridAlignment, AlignmentCssPair> alignmentClasses;

        /// <summary>
        /// Initializes the <see cref="GridStyleDefaults"/> class.
        /// </summary>
        static GridStyleDefaults()
        {
            alignmentClasses = new Dictionary<Dundas.Olap.WebUIControls.OlapGridAlignment, AlignmentCssPair>();
            alignmentClasses.Add(Dundas.Olap.WebUIControls.OlapGridAlignment.Near, new AlignmentCssPair(StringDecoder.a("ᓕᓎᓏᓝ"), StringDecoder.a("ᓝᓘᓙ")));
            alignmentClasses.Add(Dundas.Olap.WebUIControls.OlapGridAlignment.Center, new AlignmentCssPair(StringDecoder.a("ᓌᓎᓗᓝᓎᓛ"), StringDecoder.a("ᓖᓒᓍᓍᓕᓎ")));
            alignmentClasses.Add(Dundas.Olap.WebUIControls.OlapGridAlignment.Far, new AlignmentCssPair(StringDecoder.a("ᓛᓒᓐᓑᓝ"), StringDecoder.a("ᓋᓘᓝᓝᓘᓖ")));
            alignmentClasses.Add(Dundas.Olap.WebUIControls.OlapGridAlignment.Auto, new AlignmentCssPair(StringDecoder.a(""), StringDecoder.a("")));

            styleClassNames = new Dictionary<string, string>();
            styleClassNames.Add(StringDecoder.a("ᒽᓘᓝᓊᓕ"), StringDecoder.a("ᓝ"));
            styleClassNames.Add(StringDecoder.a("ᒲᓗᓝᓎᓛᓕᓊᓌᓎᓍ"), StringDecoder.a("ᓒᓍᓊ"));
            styleClassNames.Add(StringDecoder.a("ᒻᓎᓐᓞᓕᓊᓛ"), StringDecoder.a("ᓛᓍᓊ"));
            styleClassNames.Add(StringDecoder.a("ᒬᓘᓕᓞᓖᓗᒱᓎᓊᓍᓎᓛ"), StringDecoder.a("ᓌᓑ"));
            styleClassNames.Add(StringDecoder.a("ᒻᓘᓠᒱᓎᓊᓍᓎᓛ"), StringDecoder.a("ᓛᓑ"));
            styleClassNames.Add(StringDecoder.a("ᒽᓒᓝᓕᓎ"), StringDecoder.a("ᓍᓜᓈᓝᓒᓝᓕᓎ"));

            DefaultStyles = new DefaultStyleSheet();
            PrintStyles = new PrintStyleSheet();
        }

        /// <summary>
        /// Define name for default style.
        /// </summary>
        /// <returns></returns>
        public static string PrimaryStyleName()
        {
            return StringDecoder.a("ᓖᓒᓗᓞᓜᒗᓙᓗᓐ");
        }
        /// <summary>
        /// Define name for default tabular style.
        /// </summary>
        /// <returns></returns>
        public static string SecondaryStyleName()
        {
            return StringDecoder.a("ᓙᓕᓞᓜᒗᓙᓗᓐ");
        }

        /// <summary>
        /// Define name for default grid style.
        /// </summary>
        /// <returns></returns>
        public static string HeaderCssClass()
        {
            return StringDecoder.a("ᓘᓕᓊᓙᓐᓛᓒᓍᒗᓌᓜᓜ");
        }

        /// <summary>
        /// Define name for default grid style.
        /// </summary>
        /// <returns></returns>
        public static string HeaderStyleName()
        {
            return StringDecoder.a("ᓘᓕᓊᓙᓐᓛᓒᓍᒗᓌᓜᓜ");
        }

        /// <summary>
        /// Define name for default grid style.
        /// </summary>
        /// <returns></returns>
        public static string FooterCssClass()
        {
            return StringDecoder.a("ᓘᓕᓊᓙᓐᓛᓒᓍᒗᓓᓜ");
        }

        /// <summary>
        /// Define name for default grid style.
        /// </summary>
        /// <returns></returns>
        public static string FooterStyleName()
        {
            return StringDecoder.a("ᓘᓕᓊᓙᓐᓛᓒᓍᒗᓓᓜ");
        }

        /// <summary>
        /// Define name for default grid style.
        /// </summary>
        /// <returns></returns>
        public static string CaptionCssClass()
        {
            return StringDecoder.a("ᓒᓎᒗᓓᓜ");
        }

        /// <summary>
        /// Converts specified alignment to name that can be used to locate element data.
        /// </summary>
        /// <param name="alignment">The alignment.</param>
        /// <param name="horizontal">if set to <c>true</c> [horizontal].</param>
        /// <returns></returns>
        internal static string GetAlignmentClass(Dundas.Olap.WebUIControls.OlapGridAlignment _alignment, bool _horizontal)
        {
            AlignmentCssPair result;
            result = new AlignmentCssPair();
            alignmentClasses.TryGetValue(_alignment, out result);

            if (_horizontal)
            {
                return result.Horizontal == null ? StringDecoder.a("") : result.Horizontal;
            }
            else
            {
                return result.Vertical == null ? StringDecoder.a("") : result.Vertical;
            }

        }

        /// <summary>
        /// Returns style class name for specified element name.
        /// </summary>
        /// <param name="name">The name to be resoursed.</param>
        /// <returns></returns>
        public static string LookupCssName(string name)
        {
            string result;
            if (styleClassNames.TryGetValue(name, out result))
            {
                return result;
            }
            return string.Empty;
        }

        #region Set of class designated to store sue in resources

        /// <summary>
        /// Base class for custom style data.
        /// </summary>
        internal class StyleSheetBase
        {
            /// <summary>
            /// Assigns string values to specified Hashtable..
            /// </summary>
            /// <param name="h">The h.
            /// </param>
            internal void RegisterRules(Dictionary<string, string> _h)
            {
                _h.Add(StringDecoder.a("ᓛᓍᓊ"), BaseRule);
                _h.Add(StringDecoder.a("ᓒᓍᓊ"), BaseRule);
                _h.Add(StringDecoder.a("ᓝ"), this.TableRule);
                _h.Add(StringDecoder.a("ᓛᓑ"), this.HeaderRule);
                _h.Add(StringDecoder.a("ᓌᓑ"), this.FooterRule);
                _h.Add(StringDecoder.a("ᓎᓖᓙᓝᓢᓌᓎᓕᓕ"), this.CellRule);
                _h.Add(StringDecoder.a("ᓍᓜᓈᓝᓒᓝᓕᓎ"), this.CaptionRule);
            }

            protected string BaseRule = StringDecoder.a("");
            protected string TableRule = StringDecoder.a("");
            protected string HeaderRule = StringDecoder.a("");
            protected string FooterRule = StringDecoder.a("");
            protected string CaptionRule = StringDecoder.a("");
            protected string CellRule = StringDecoder.a("");
        }

        /// <summary>
        /// Data that defines default grid style.
        /// </summary>
        internal class DefaultStyleSheet : StyleSheetBase
        {
            internal DefaultStyleSheet()
            {
                this.BaseRule = StringDecoder.a("ᒌᓤᒛᓦᒉᓝᓍᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓝᓍᒗᓤᒙᓦ") + Environment.NewLine + StringDecoder.a("ᓤᓤ")
                          + Environment.NewLine + StringDecoder.a("ᓤᒚᓦ") + Environment.NewLine + StringDecoder.a("ᓦᓦ") + Environment.NewLine;
                this.TableRule = StringDecoder.a("ᒌᓤᒛᓦᒉᓝᓍᒗᓤᒙᓦᒉᓍᓒᓟᒕᒉᒌᓤᒛᓦᒉᓝᓑᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᒉᓝᓍᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓝᓍᒗᓤᒙᓦᒉᓍᓒᓟᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓝᓑᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓝᓍᒗᓤᒙᓦᒉ")
                    + Environment.NewLine + StringDecoder.a("ᓤᓤ") + Environment.NewLine + StringDecoder.a("ᓤᒚᓦ") + Environment.NewLine + StringDecoder.a("ᓦᓦ") + Environment.NewLine;
                this.HeaderRule = StringDecoder.a("ᒌᓤᒛᓦᒉᓝᓑᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓝᓑᒗᓤᒙᓦ")
                      + Environment.NewLine + StringDecoder.a("ᓤᓤ") + Environment.NewLine + StringDecoder.a("ᓤᒚᓦ") + Environment.NewLine + StringDecoder.a("ᓦᓦ") + Environment.NewLine;
                this.FooterRule = StringDecoder.a("ᒌᓤᒛᓦᒉᓝᓍᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓝᓍᒗᓤᒙᓦ")
                      + Environment.NewLine + StringDecoder.a("ᓤᓤ") + Environment.NewLine + StringDecoder.a("ᓤᒚᓦ") + Environment.NewLine + StringDecoder.a("ᓦᓦ") + Environment.NewLine;
                this.CaptionRule = StringDecoder.a("ᒌᓤᒛᓦᒉᓍᓒᓟᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓍᓒᓟᒗᓤᒙᓦᒉᒉᓤᓤ")
                      + Environment.NewLine + StringDecoder.a("ᓤᒚᓦ") + Environment.NewLine + StringDecoder.a("ᓦᓦ") + Environment.NewLine;
            }
        }

        /// <summary>
        /// Data that defines tabular grid style.
        /// </summary>
        internal class PrintStyleSheet : StyleSheetBase
        {
            internal PrintStyleSheet()
            {
                this.BaseRule = StringDecoder.a("ᒌᓤᒛᓦᒉᓝᓍᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓝᓍᒗᓤᒙᓦᒉ")
                    + Environment.NewLine + StringDecoder.a("ᓤᓤ") + Environment.NewLine + StringDecoder.a("ᓤᒚᓦ") + Environment.NewLine + StringDecoder.a("ᓦᓦ") + Environment.NewLine;
                this.TableRule = StringDecoder.a("ᒌᓤᒛᓦᒉᓝᓍᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᒉᓝᓑᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓝᓍᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓝᓑᒗᓤᒙᓦᒉ")
                        + Environment.NewLine + StringDecoder.a("ᓤᓤ") + Environment.NewLine + StringDecoder.a("ᓤᒚᓦ") + Environment.NewLine + StringDecoder.a("ᓦᓦ") + Environment.NewLine;
                this.HeaderRule = StringDecoder.a("ᒌᓤᒛᓦᒉᓝᓑᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓝᓑᒗᓤᒙᓦᒉ")
                        + Environment.NewLine + StringDecoder.a("ᓤᓤ") + Environment.NewLine + StringDecoder.a("ᓤᒚᓦ") + Environment.NewLine + StringDecoder.a("ᓦᓦ") + Environment.NewLine;
                this.FooterRule = BaseRule;
                this.CaptionRule = StringDecoder.a("ᒌᓤᒛᓦᒉᓍᓒᓟᒗᓤᒙᓦᒕᒉᒌᓤᒛᓦᓈᓘᓈᒉᓍᓒᓟᒗᓤᒙᓦᒉᓤᓤ")
                      + Environment.NewLine + StringDecoder.a("ᓤᒚᓦ") + Environment.NewLine + StringDecoder.a("ᓦᓦ") + Environment.NewLine;
                this.CellRule = BaseRule;
            }
        }
        /// <summary>
        /// Data for alignment naming conventions.
        /// </summary>
        private struct AlignmentCssPair
        {
            public string Horizontal;
            public string Vertical;

            public AlignmentCssPair(string hor, string vert)
            {
                Horizontal = hor;
                Vertical = vert;
            }
        }
        #endregion
    }
}
