/*
 * Converts an OlapGrid's appearance settings to and from an XML string. SaveGridXml builds an
 * XmlDocument whose root element carries grid-level properties as attributes and has one child
 * element per element style. LoadGridXml walks the same text with a forward-only XmlReader and
 * assigns the values back. The two sides mirror each other by position: six styles are written and
 * read in the same fixed order, and the reader never checks a style element's name, so changing
 * the order or count in one method needs the same change in the other. Colors pass through
 * ToHexColor and ParseHexColor, fonts through FormatInnerFont and ReadInnerFont, and every
 * attribute value is produced by CreateAttribute.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Security.Policy;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// Utility methods that can used to serialize and deserialize OlapGrid styles.
    /// </summary>
    internal class GridXmlHelper
    {
        /// <summary>
        /// Deserializes entire grid form specified XML string.
        /// </summary>
        /// <param name="gridData">The grid.</param>
        /// <param name="gridXml">The grid XML.</param>
        /// <param name="restoreComplexProperties">if set to <c>true</c> [restore complex properties].</param>
        internal static void LoadGridXml(OlapGrid _gridData, string _gridXml, bool _restoreComplexProperties)
        {
            // Null or empty input leaves the grid unchanged rather than throwing.
            if (string.IsNullOrEmpty(_gridXml))
            {
                return;
            }

            // Create XmlReader form XML string
            using (TextReader sr = new StringReader(_gridXml))
            {
                // The reader uses default settings, so whitespace nodes are not skipped; the
                // positional Read calls below rely on the unindented text that SaveGridXml
                // produces.
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create(sr);
                // The first Read lands on the node ahead of the root element and the second on the
                // root itself, so the text must have exactly one node before the root or the
                // GetAttribute calls below read from the wrong node.
                reader.Read();
                reader.Read();

                // ParseHexColor maps a missing attribute to Color.Empty, so an absent color clears
                // the grid's color instead of keeping the current one.
                _gridData.ForeColor = ParseHexColor(reader.GetAttribute(StringDecoder.a("ᒯᓘᓛᓎᒬᓘᓕᓘᓛ")));
                _gridData.BackColor = ParseHexColor(reader.GetAttribute(StringDecoder.a("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ")));
                _gridData.BorderColor = ParseHexColor(reader.GetAttribute(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ")));
                _gridData.BorderWidth = System.Web.UI.WebControls.Unit.Parse(reader.GetAttribute(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ")));
                _gridData.BorderStyle = ParseBorderStyle(reader.GetAttribute(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ")));
                // bool.Parse has no null guard here, so this attribute must be present; the
                // Visible attribute next to it is optional and keeps the current value when
                // absent.
                _gridData.InterlacedRows = bool.Parse(reader.GetAttribute(StringDecoder.a("ᒲᓗᓝᓎᓛᓕᓊᓌᓎᓍᒻᓘᓠᓜ")));
                string _visible = reader.GetAttribute(StringDecoder.a("ᒿᓒᓜᓒᓋᓕᓎ"));
                if (_visible != null) _gridData.Visible = bool.Parse(_visible);

                // These attributes are written only when SaveGridXml runs with _fullSerialization;
                // EnableMemberDrillDown and Orientation are parsed without null checks, so loading
                // text saved without it throws here.
                if (_restoreComplexProperties)
                {
                    _gridData.EnableMemberDrillDown = bool.Parse(reader.GetAttribute(StringDecoder.a("ᒮᓗᓊᓋᓕᓎᒶᓎᓖᓋᓎᓛᒭᓛᓒᓕᓕᒭᓘᓠᓗ")));
                    _gridData.Orientation = (OlapGridOrientation)Enum.Parse(typeof(OlapGridOrientation), reader.GetAttribute(StringDecoder.a("ᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ")));
                    // EmptyCellValue and TitleText are assigned directly, so a missing attribute
                    // sets them to null.
                    _gridData.EmptyCellValue = reader.GetAttribute(StringDecoder.a("ᒮᓖᓙᓝᓢᒬᓎᓕᓕᒿᓊᓕᓞᓎ"));
                    _gridData.TitleText = reader.GetAttribute(StringDecoder.a("ᒽᓒᓝᓕᓎᒽᓎᓡᓝ"));
                    // From here on each attribute is checked before use, so an absent value keeps
                    // the grid's current setting.
                    string value = reader.GetAttribute(StringDecoder.a("ᓌᓝᓖ"));
                    if (value != null)
                    {
                        _gridData.AddContextMenu = bool.Parse(value);
                    }
                    value = reader.GetAttribute(StringDecoder.a("ᒼᓞᓋᒽᓘᓝᓊᓕᓜ"));
                    if (value != null)
                    {
                        _gridData.SubTotalsVisible = bool.Parse(value);
                    }

                    // The same local is reused for four different attributes; empty and missing
                    // values are both skipped, so an empty value saved from GetScriptBlockEnd
                    // leaves the current one in place.
                    string sErrorMessageFormat = reader.GetAttribute(StringDecoder.a("ᒮᓖᓙᓝᓢᒻᓘᓠᓜ"));
                    if (!string.IsNullOrEmpty(sErrorMessageFormat))
                    {
                        _gridData.SetScriptBlockEnd(sErrorMessageFormat);
                    }

                    // The value for SetScriptBlockStart follows the same empty-or-missing rule.
                    sErrorMessageFormat = reader.GetAttribute(StringDecoder.a("ᒮᓖᓙᓝᓢᒬᓘᓕᓞᓖᓗᓜ"));
                    if (!string.IsNullOrEmpty(sErrorMessageFormat))
                    {
                        _gridData.SetScriptBlockStart(sErrorMessageFormat);
                    }

                    // ErrorTooltipText
                    sErrorMessageFormat = reader.GetAttribute(StringDecoder.a("ᒮᓛᓛᓘᓛᒽᓎᓡᓝ"));
                    if (!string.IsNullOrEmpty(sErrorMessageFormat))
                    {
                        _gridData.ErrorTooltipText = sErrorMessageFormat;
                    }
                    // TotalsCaption likewise keeps its current value when the attribute is missing
                    // or empty.
                    sErrorMessageFormat = reader.GetAttribute(StringDecoder.a("ᒽᓘᓝᓊᓕᓜᒬᓊᓙᓝᓒᓘᓗ"));
                    if (!string.IsNullOrEmpty(sErrorMessageFormat))
                    {
                        _gridData.TotalsCaption = sErrorMessageFormat;
                    }
                }

                // Set ErrorBackColor
                string sErrorBackColor = reader.GetAttribute(StringDecoder.a("ᒮᓛᓛᓘᓛᒫᓊᓌᓔᒬᓘᓕᓘᓛ"));
                // Read whether or not complex properties are restored, matching SaveGridXml, which
                // writes this attribute outside its full-serialization block.
                if (!string.IsNullOrEmpty(sErrorBackColor))
                {
                    _gridData.ErrorBackColor = ParseHexColor(sErrorBackColor);
                }

                // Moves from the root to its first child, the first style element, which is where
                // ReadElementStyle expects the reader to be.
                reader.Read();

                // Each call consumes one style element and leaves the reader on the next, so this
                // order must match the WriteElementStyle calls in SaveGridXml.
                ReadElementStyle(_gridData.ColumnsHeaderStyle, reader);
                ReadElementStyle(_gridData.DataAreaStyle, reader);
                ReadElementStyle(_gridData.InterlacedRowsStyle, reader);
                ReadElementStyle(_gridData.RowsHeaderStyle, reader);
                ReadElementStyle(_gridData.TotalsStyle, reader);
                ReadElementStyle(_gridData.GetTitleStyle(), reader);
            }
        }

        /// <summary>
        /// Serializes the specified _gridData.
        /// </summary>
        /// <param name="gridData">The _gridData.</param>
        /// <returns></returns>
        internal static string SaveGridXml(OlapGrid _gridData, bool _fullSerialization)
        {
            // create XML documnet
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // The document gets a declaration node ahead of the root; LoadGridXml's first Read
            // steps over one such leading node.
            doc.AppendChild(doc.AppendChild(doc.CreateNode(System.Xml.XmlNodeType.XmlDeclaration, StringDecoder.a(""), StringDecoder.a(""))));

            // create root node
            System.Xml.XmlElement root = doc.CreateElement(StringDecoder.a("ᒸᓕᓊᓙᒰᓛᓒᓍ"));
            doc.AppendChild(root);

            // Colors are stored through ToHexColor, the counterpart of ParseHexColor used on load.
            root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒯᓘᓛᓎᒬᓘᓕᓘᓛ"), ToHexColor(_gridData.ForeColor)));
            root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ"), ToHexColor(_gridData.BackColor)));
            root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ"), ToHexColor(_gridData.BorderColor)));
            // BorderWidth and BorderStyle are turned into text by CreateAttribute, and LoadGridXml
            // reads them back with Unit.Parse and Enum.Parse, so that text must parse back to the
            // same values.
            root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ"), _gridData.BorderWidth));
            root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ"), _gridData.BorderStyle));
            root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒲᓗᓝᓎᓛᓕᓊᓌᓎᓍᒻᓘᓠᓜ"), _gridData.InterlacedRows));
            root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒿᓒᓜᓒᓋᓕᓎ"), _gridData.Visible));

            // Only this block depends on _fullSerialization; text written without it has to be
            // loaded with _restoreComplexProperties false.
            if (_fullSerialization)
            {
                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒲᒭ"), _gridData.ID));

                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒮᓗᓊᓋᓕᓎᒶᓎᓖᓋᓎᓛᒭᓛᓒᓕᓕᒭᓘᓠᓗ"), _gridData.EnableMemberDrillDown));
                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ"), _gridData.Orientation));
                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒮᓖᓙᓝᓢᒬᓎᓕᓕᒿᓊᓕᓞᓎ"), _gridData.EmptyCellValue));
                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒽᓒᓝᓕᓎᒽᓎᓡᓝ"), _gridData.TitleText));
                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᓌᓝᓖ"), _gridData.AddContextMenu));
                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒼᓞᓋᒽᓘᓝᓊᓕᓜ"), _gridData.SubTotalsVisible));

                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒮᓖᓙᓝᓢᒻᓘᓠᓜ"), _gridData.GetScriptBlockEnd()));
                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒮᓖᓙᓝᓢᒬᓘᓕᓞᓖᓗᓜ"), _gridData.GetScriptBlockStart()));
                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒮᓛᓛᓘᓛᒽᓎᓡᓝ"), _gridData.ErrorTooltipText));
                root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒽᓘᓝᓊᓕᓜᒬᓊᓙᓝᓒᓘᓗ"), _gridData.TotalsCaption));
            }
            // Written unconditionally after the optional block; attribute order does not matter to
            // the reader, which looks attributes up by name.
            root.Attributes.Append(CreateAttribute(doc, StringDecoder.a("ᒮᓛᓛᓘᓛᒫᓊᓌᓔᒬᓘᓕᓘᓛ"), ToHexColor(_gridData.ErrorBackColor)));

            // The six styles appear in the same order as the ReadElementStyle calls in
            // LoadGridXml, and each becomes a child of root.
            WriteElementStyle(_gridData.ColumnsHeaderStyle, doc, root);
            WriteElementStyle(_gridData.DataAreaStyle, doc, root);
            WriteElementStyle(_gridData.InterlacedRowsStyle, doc, root);
            WriteElementStyle(_gridData.RowsHeaderStyle, doc, root);
            WriteElementStyle(_gridData.TotalsStyle, doc, root);
            WriteElementStyle(_gridData.GetTitleStyle(), doc, root);

            // Return XML as string
            StringBuilder sb = new StringBuilder();
            // WriteContentTo writes the document's children into the StringBuilder; Close flushes
            // the writer so sb holds the complete text before ToString.
            XmlWriter writer = System.Xml.XmlWriter.Create(sb);
            doc.WriteContentTo(writer);
            writer.Close();

            return sb.ToString();
        }
        /// <summary>
        /// Deserializes OlapGridElementStyle form specified reader
        /// </summary>
        /// <param name="styleData">Style being deserialized</param>
        /// <param name="reader">XML reader</param>
        internal static void ReadElementStyle(OlapGridElementStyle _styleData, XmlReader _reader)
        {
            // Creaet _temp element to be used as source of data
            OlapGridElementStyle temp = new OlapGridElementStyle();
            // The style is overwritten through CopyFrom with a fresh instance that carries only
            // its ID, before the saved values are applied; this pairs with WriteElementStyle,
            // which omits values whose ShouldSerialize check is false.
            temp.ID = _styleData.ID;
            _styleData.CopyFrom(temp);

            // Restore Style ViewStateData element 
            if (_reader.GetAttribute(StringDecoder.a("ᓊᓕᓒᓐᓗ")) != null)
            {
                // Each attribute is optional; an absent one leaves the value set by the reset
                // above.
                _styleData.Alignment = ParseAlignment(_reader.GetAttribute(StringDecoder.a("ᓊᓕᓒᓐᓗ")));
            }
            if (_reader.GetAttribute(StringDecoder.a("ᓟᓎᓛᓝᒪᓕᓒᓐᓗ")) != null)
            {
                _styleData.AlignmentVertical = ParseAlignment(_reader.GetAttribute(StringDecoder.a("ᓟᓎᓛᓝᒪᓕᓒᓐᓗ")));
            }
            if (_reader.GetAttribute(StringDecoder.a("ᓋᓊᓌᓔᒬᓘᓕᓘᓛ")) != null)
            {
                _styleData.BackColor = ParseHexColor(_reader.GetAttribute(StringDecoder.a("ᓋᓊᓌᓔᒬᓘᓕᓘᓛ")));
            }
            if (_reader.GetAttribute(StringDecoder.a("ᓏᓘᓛᓎᒬᓘᓕᓘᓛ")) != null)
            {
                _styleData.ForeColor = ParseHexColor(_reader.GetAttribute(StringDecoder.a("ᓏᓘᓛᓎᒬᓘᓕᓘᓛ")));
            }
            if (_reader.GetAttribute(StringDecoder.a("ᓋᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ")) != null)
            {
                _styleData.BorderColor = ParseHexColor(_reader.GetAttribute(StringDecoder.a("ᓋᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ")));
            }
            if (_reader.GetAttribute(StringDecoder.a("ᓋᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ")) != null)
            {
                _styleData.BorderStyle = ParseBorderStyle(_reader.GetAttribute(StringDecoder.a("ᓋᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ")));
            }
            if (_reader.GetAttribute(StringDecoder.a("ᓋᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ")) != null)
            {
                _styleData.BorderWidth = System.Web.UI.WebControls.Unit.Parse(_reader.GetAttribute(StringDecoder.a("ᓋᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ")));
            }
            string temp_Visible = _reader.GetAttribute(StringDecoder.a("ᓟᓒᓜᓒᓋᓕᓎ"));
            if (temp_Visible != null)
            {
                _styleData.Visible = bool.Parse(temp_Visible);
            }


            // Read next elemet    
            _reader.Read();
            // The loop consumes the child read by ReadInnerFont and the child that sets Padding,
            // in either order, and stops at the first other node. For a self-closing style element
            // the node reached is already the next style's start tag, which is left for the next
            // ReadElementStyle call.
            bool bEnded = false;
            do
            {
                string name = _reader.Name;
                if (name == StringDecoder.a("ᓏᓘᓗᓝ"))
                {
                    ReadInnerFont(_styleData, _reader.GetAttribute(StringDecoder.a("ᓟᓊᓕᓞᓎ")));
                    _reader.Read();
                }
                else if (name == StringDecoder.a("ᓙᓊᓍ"))
                {
                    // All four sides are required, since int.Parse throws on a missing attribute;
                    // WriteElementStyle always writes the four together.
                    _styleData.Padding.Left = int.Parse(_reader.GetAttribute(StringDecoder.a("ᓕᓎᓏᓝ")));
                    _styleData.Padding.Top = int.Parse(_reader.GetAttribute(StringDecoder.a("ᓝᓘᓙ")));
                    _styleData.Padding.Right = int.Parse(_reader.GetAttribute(StringDecoder.a("ᓛᓒᓐᓑᓝ")));
                    _styleData.Padding.Bottom = int.Parse(_reader.GetAttribute(StringDecoder.a("ᓋᓘᓝᓝᓘᓖ")));
                    _reader.Read();
                }
                else
                {
                    // Any other name ends the loop, including this style's end tag or the next
                    // style element.
                    bEnded = true;
                }

            }
            while (!bEnded);
            // If the style had children the reader now sits on its end tag, and this Read moves
            // past it to the next style or the root's end tag; after a self-closing element this
            // check is false and nothing is skipped.
            if (_reader.NodeType == System.Xml.XmlNodeType.EndElement)
                _reader.Read();
        }       
        
        /// <summary>
        /// Serializes style to XML element 
        /// </summary>
        /// <param name="element">XML elements styles are serialized to</param>
        /// <param name="style">Style being serialized</param>
        /// <param name="doc">XML doc</param>
        internal static void WriteElementStyle(OlapGridElementStyle _styleData, XmlDocument _doc, XmlElement _element)
        {
            // The element is named by the style ID; the reader does not check this name and
            // matches styles by position instead.
            XmlElement element = _doc.CreateElement(_styleData.ID);

            // The padding child is written only when ShouldSerializePadding is true, and then
            // always with all four sides.
            if (_styleData.ShouldSerializePadding())
            {
                // Add padding to style element
                XmlElement paddingElement = _doc.CreateElement(StringDecoder.a("ᓙᓊᓍ"));
                paddingElement.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓕᓎᓏᓝ"), _styleData.Padding.Left));
                paddingElement.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓛᓒᓐᓑᓝ"), _styleData.Padding.Right));
                paddingElement.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓝᓘᓙ"), _styleData.Padding.Top));
                paddingElement.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓋᓘᓝᓝᓘᓖ"), _styleData.Padding.Bottom));
                element.AppendChild(paddingElement);
            }

            //
            // Add Alignment only if changes from deafult value
            //

            if (_styleData.ShouldSerializeAlignment())
            {
                // Formatted through a shared format string; ParseAlignment reads the text back
                // with Enum.Parse, so the result has to be the enum member's name.
                XmlAttribute attr = _doc.CreateAttribute(StringDecoder.a("ᓊᓕᓒᓐᓗ"));
                attr.Value = string.Format(StringDecoder.a("ᓤᒙᓦ"), _styleData.Alignment);
                element.Attributes.Append(attr);
            }

            //
            // Add vertical alignment only if changes from deafult value
            //
            if (_styleData.ShouldSerializeAlignmentVertical())
            {
                XmlAttribute attr = _doc.CreateAttribute(StringDecoder.a("ᓟᓎᓛᓝᒪᓕᓒᓐᓗ"));
                attr.Value = string.Format(StringDecoder.a("ᓤᒙᓦ"), _styleData.AlignmentVertical);
                element.Attributes.Append(attr);
            }

            // Add font element only if font is present
            if (_styleData.Font != null)
            {
                // The font is written whenever Font is non-null, as one attribute holding the
                // positional fields that ReadInnerFont splits on ';'.
                XmlElement fontElement = _doc.CreateElement(StringDecoder.a("ᓏᓘᓗᓝ"));
                fontElement.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓟᓊᓕᓞᓎ"), FormatInnerFont(_styleData)));
                element.AppendChild(fontElement);
            }


            //
            // Add Background color only if changes from deafult value
            //
            if (_styleData.ShouldSerializeBackColor())
            {
                // Each of these attributes is written only when its ShouldSerialize check is true;
                // omitted ones come back from the reset at the start of ReadElementStyle.
                element.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓋᓊᓌᓔᒬᓘᓕᓘᓛ"), ToHexColor(_styleData.BackColor)));
            }

            //
            // Add Foreground color only if changes from deafult value
            //
            if (_styleData.ShouldSerializeForeColor())
            {
                element.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓏᓘᓛᓎᒬᓘᓕᓘᓛ"), ToHexColor(_styleData.ForeColor)));
            }

            //
            // Add Border color only if changes from deafult balue
            //
            if (_styleData.ShouldSerializeBorderColor())
            {
                element.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓋᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ"), ToHexColor(_styleData.BorderColor)));
            }

            //
            // Add Border width only if changes from deafult value
            //
            if (_styleData.ShouldSerializeBorderWidth())
            {
                element.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓋᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ"), _styleData.BorderWidth));
            }

            //
            // Add Border style only if changes from deafult value
            //
            if (_styleData.ShouldSerializeBorderStyle())
            {
                element.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓋᓘᓛᓍᓎᓛᒼᓝᓢᓕᓎ"), _styleData.BorderStyle));
            }
            if (_styleData.ShouldSerializeVisible())
            {
                element.Attributes.Append(CreateAttribute(_doc, StringDecoder.a("ᓟᓒᓜᓒᓋᓕᓎ"), _styleData.Visible));
            }
            // The finished element is attached to the parent last, after its attributes and
            // children are in place.
            _element.AppendChild(element);
        }

        /// <summary>
        /// Converts string to BorderStyle
        /// </summary>
        /// <param name="sBorderStyle">String to be converted</param>
        /// <returns>BorderStyle if string is valid, BorderStyle.None - otherwise</returns>
        internal static BorderStyle ParseBorderStyle(string id)
        {
            // Null or empty yields BorderStyle.None; otherwise Enum.Parse needs an exact,
            // case-sensitive member name and throws ArgumentException for anything else.
            if (id == null || string.Empty == id)
            {
                return BorderStyle.None;
            }
            return (BorderStyle)Enum.Parse(typeof(BorderStyle), id);
        }

        /// <summary>
        /// Converts the setting text alignment to OlapGridAlignment
        /// </summary>
        /// <param name="sAlignment">string representing alignment</param>
        /// <returns>Converted value - OlapGridAlignment.Auto if sAlignment is null or empty</returns>
        private static OlapGridAlignment ParseAlignment(string id)
        {
            // Same rule as ParseBorderStyle, but the fallback for null or empty is
            // OlapGridAlignment.Auto.
            if (id == null || string.Empty == id)
            {
                return OlapGridAlignment.Auto;
            }
            return (OlapGridAlignment)Enum.Parse(typeof(OlapGridAlignment), id);
        }

        /// <summary>
        /// Reads color from string form
        /// </summary>
        /// <param name="sColor">String to be converted</param>
        /// <param name="c">Target color. If sColor is null or empty the value is not changed </param>
        internal static void ApplyColorString(string id, Color @if)
        {
            if (id == null || string.Empty == id)
            {
                return;
            }
            @if = ParseHexColor(id);
        }

        /// <summary>
        /// Reads color from string form
        /// </summary>
        /// <param name="sColor">String to be converted</param>
        internal static Color ParseHexColor(string id)
        {
            // Null or empty becomes Color.Empty, the same value that ToHexColor treats separately
            // when writing.
            if (id == null || string.Empty == id)
            {
                return Color.Empty;
            }

            // The loop starts at index 1, skipping the first character, and takes two characters
            // per component: a seven-character input runs with i = 1, 3 and 5, filling slots 0, 1
            // and 2 from the pairs at positions 1 and 2, 3 and 4, and 5 and 6.
            string[] sRGB = new string[3];
            // A longer input reaches slot 3 at i = 7 and throws IndexOutOfRangeException; a
            // six-character input fails in Substring at i = 5.
            for (int i = 1; i < id.Length; i = i + 2)
            {
                sRGB[(i - 1) / 2] = StringDecoder.a("ᒙᓡ") + id.Substring(i, 2);
            }
            // Each slot holds a two-character pair behind a fixed prefix and is parsed as base 16;
            // no alpha is read, so the result of this overload of FromArgb is always opaque.
            return Color.FromArgb(Convert.ToInt32(sRGB[0], 16), Convert.ToInt32(sRGB[1], 16), Convert.ToInt32(sRGB[2], 16));
        }

        /// <summary>
        /// Writes color in hexadecimal notation.
        /// </summary>
        /// <param name="c">Color to be written</param>
        /// <returns>Empty string if specified color is Color.Empty; otherwise in hexadecimal notation</returns>
        internal static string FormatColor(Color id)
        {
            // Delegates to ToHexColor.
            return ToHexColor(id);
        }

        /// <summary>
        /// Writes color in hexadecimal notation.
        /// </summary>
        /// <param name="c">Color to be written</param>
        /// <returns>Empty string if specified color is Color.Empty; otherwise in hexadecimal notation</returns>
        internal static string ToHexColor(Color id)
        {
            // Color.Empty is handled before formatting, since its R, G and B are all zero and
            // would otherwise be written like black.
            if (Color.Empty == id)
            {
                return StringDecoder.a("");
            }

            // The red component uses a different format string from green and blue; the components
            // are appended in the R, G, B order that ParseHexColor reads back.
            StringBuilder sbResult = new StringBuilder();
            sbResult.AppendFormat(StringDecoder.a("ᒌᓤᒙᒣᓁᒛᓦ"), id.R);
            sbResult.AppendFormat(StringDecoder.a("ᓤᒙᒣᓁᒛᓦ"), id.G);
            sbResult.AppendFormat(StringDecoder.a("ᓤᒙᒣᓁᒛᓦ"), id.B);

            return sbResult.ToString();
        }
        /// <summary>
        /// Deserializes font specified serialized form.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <param name="font">The font.</param>
        internal static void ReadInnerFont(OlapGridElementStyle _style, string _font)
        {
            // A missing font attribute leaves InnerFont as it was after the reset in
            // ReadElementStyle.
            if (_font == null) return;

            // Fields are positional and must match the argument order in FormatInnerFont; fewer
            // than seven throws IndexOutOfRangeException, and a font Name must not contain ';' or
            // every later field shifts.
            string[] fields = _font.Split(';');

            _style.InnerFont.Bold = bool.Parse(fields[0]);
            _style.InnerFont.Italic = bool.Parse(fields[1]);
            _style.InnerFont.Name = fields[2];
            _style.InnerFont.Overline = bool.Parse(fields[3]);
            // Size goes through FontUnit.Parse, so the text written for InnerFont.Size must be a
            // form FontUnit accepts.
            _style.InnerFont.Size = FontUnit.Parse(fields[4]);
            _style.InnerFont.Strikeout = bool.Parse(fields[5]);
            _style.InnerFont.Underline = bool.Parse(fields[6]);
        }

        /// <summary>
        /// Serializes OlapGridElementStyle.Font
        /// </summary>
        /// <param name="style">Style</param>
        /// <returns>Serialized font, semicolon separated</returns>
        internal static string FormatInnerFont(OlapGridElementStyle _style)
        {
            // The argument order here defines the field order ReadInnerFont expects: Bold, Italic,
            // Name, Overline, Size, Strikeout, Underline.
            return string.Format(
                StringDecoder.a("ᓤᒙᓦᒤᓤᒚᓦᒤᓤᒛᓦᒤᓤᒜᓦᒤᓤᒝᓦᒤᓤᒞᓦᒤᓤᒟᓦ"),
                _style.InnerFont.Bold,
                _style.InnerFont.Italic,
                _style.InnerFont.Name,
                _style.InnerFont.Overline,
                _style.InnerFont.Size,
                _style.InnerFont.Strikeout,
                _style.InnerFont.Underline);
        }

        /// <summary>
        /// Creates new xml attribute and assigns it value.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <param name="sName">Name of the s.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        internal static System.Xml.XmlAttribute CreateAttribute(XmlDocument _doc, string _name, object _value)
        {
            // Every attribute value in this class passes through here, so each type's text form is
            // whatever string.Format gives it with the shared format string, and the matching
            // reader must parse exactly that text.
            System.Xml.XmlAttribute attr = _doc.CreateAttribute(_name);
            attr.Value = string.Format(StringDecoder.a("ᓤᒙᓦ"), _value);
            return attr;
        }
    }
}
