/*
 * Extends the ASP.NET Style with an id, a css class name, horizontal and vertical alignment,
 * padding and a visibility flag, and ties each instance to the shared StyleRegistry. Assigning a
 * non-empty ID to a style whose id is still empty pulls in the registered defaults for that id.
 * Rendering goes through an attached StyleApplier delegate: the design-time applier writes inline
 * style attributes, while the run-time applier writes only the class name. ToCSSString turns two
 * parallel 13-entry arrays into a css declaration string. The ShouldSerialize methods ask the
 * registry whether each value still equals the registered default, so only differing values are
 * persisted. GetObjectData and the private constructor share one set of keys for binary
 * serialization.
 */
using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap;
using System.Runtime.Serialization;
using System.IO;
using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Marked as Serializable to support serialization in DataProvider
    /// </summary>
    [Serializable]
    public class OlapGridElementStyle : Style, ISerializable
    {
        #region Private Fields

        /// <summary>
        /// Holds the result of the last ShouldSerializeFont call.
        /// </summary>
        private bool shouldserializeFont = true;
        /// <summary>
        /// Starts empty; the ID setter accepts a value only while this is still empty.
        /// </summary>
        private string id = "";
        /// <summary>
        /// The css class name that RunTimeStyleApplier writes into the class attribute.
        /// </summary>
        private string name = string.Empty;

        private OlapGridAlignment alignment;
        private OlapGridAlignment alignmentVertical;
        private bool visible;
        /// <summary>
        /// A handler must be attached before ApplyStyle is called, since ApplyStyle invokes this
        /// without a null check.
        /// </summary>
        internal event StyleApplierDelegate styleApplier;
        private OlapGridPadding padding;
        /// <summary>
        /// When non-null, ToCSSString merges this font with the style's own font to fill empty font
        /// entries.
        /// </summary>
        internal FontInfo parentFont;
        private bool useDefaultCopy;
        private HtmlTextWriterStyle[] paddingAttr = new HtmlTextWriterStyle[] { 
													   HtmlTextWriterStyle.PaddingTop,
													   HtmlTextWriterStyle.PaddingLeft,
													   HtmlTextWriterStyle.PaddingRight,
													   HtmlTextWriterStyle.PaddingBottom
												   };

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Auto alignments act as "unset" markers that MergeWith fills from another style. Visible
        /// defaults to true, and useDefaultCopy false makes registry application merge rather than
        /// overwrite.
        /// </summary>
        public OlapGridElementStyle()
            : base()
        {
            padding = new OlapGridPadding();
            alignment = OlapGridAlignment.Auto;
            alignmentVertical = OlapGridAlignment.Auto;
            useDefaultCopy = false;
            visible = true;
        }

        /// <summary>
        /// Marks the style for overwrite by CopyFrom when ApplyRegisteredStyle runs, and looks up
        /// its class name from the id.
        /// </summary>
        internal OlapGridElementStyle(string aId)
            : this()
        {
            this.id = aId;
            name = GridStyleDefaults.LookupCssName(aId);
            useDefaultCopy = true;
        }
        #endregion Public Constructors

        #region Internal Constructors

        /// <summary>
        /// Reads back exactly the keys written by GetObjectData; Enum.Parse throws on an
        /// unrecognized name. Field initializers still run, so id stays empty and useDefaultCopy
        /// false until set again.
        /// </summary>
        private OlapGridElementStyle(SerializationInfo info, StreamingContext context)
        {
            // copy of style class properties since Style protected class constructor is called by default and thus corrupting the copy
            BorderStyle = (BorderStyle)Enum.Parse(typeof(BorderStyle), info.GetString("BorderStyle"));
            BorderWidth = Unit.Parse(info.GetString("BorderWidth"));
            alignmentVertical = ((OlapGridAlignment)(Enum.Parse(typeof(OlapGridAlignment), info.GetString("AlignmentVertical"))));
            alignment = ((OlapGridAlignment)(Enum.Parse(typeof(OlapGridAlignment), info.GetString("Alignment"))));
            visible = info.GetBoolean("Visible");
            BorderColor = GridXmlHelper.ParseHexColor(info.GetString("BorderColor"));
            ForeColor = GridXmlHelper.ParseHexColor(info.GetString("ForeColor"));
            BackColor = GridXmlHelper.ParseHexColor(info.GetString("BackColor"));
            this.Padding = (OlapGridPadding)(info.GetValue("Padding", typeof(OlapGridPadding)));
            // note: parent is not copied over
            GridXmlHelper.ReadInnerFont(this, info.GetString("FontStyle"));
            name = info.GetString("Name");
        }
        #endregion Internal Constructors

        #region Internal Properties

        internal bool UseDefaultCopy
        {
            get
            {
                return useDefaultCopy;
            }
            set
            {
                useDefaultCopy = value;
            }
        }

        internal event StyleApplierDelegate StyleApplier
        {
            add
            {
                this.styleApplier += value;
            }
            remove
            {
                this.styleApplier -= value;
            }
        }

        /// <summary>
        /// The setter ignores a repeat value and any change once id is non-empty, so an id can be
        /// set only once. For example, id "" set to "A" applies the registered style for "A" and
        /// then looks up its name; a later set to "B" does nothing.
        /// </summary>
        internal string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                if (value == this.id || String.Empty != this.id)
                {
                    return;
                }
                this.id = value;
                StyleRegistry.Instance.ApplyRegisteredStyle(this);
                name = GridStyleDefaults.LookupCssName(this.id);
            }
        }

        internal string Name
        {
            get { return name; }
            set { name = value; }
        }

        #endregion Internal Properties

        #region Public Properties

        #region Disabled

        /// <summary>
        /// Height and Width are read-only in effect: assignments are discarded and the getters
        /// return the base values.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public new Unit Height
        {
            get { return base.Height; }
            set { }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public new Unit Width
        {
            get { return base.Width; }
            set { }
        }

        #endregion Disabled

        #region Padding

        internal virtual OlapGridPadding Padding
        {
            get { return this.padding; }
            set
            {
                this.padding = value;
            }
        }

        #endregion Padding

        #region Aligns (Horizontal, Vertical)

        [NotifyParentProperty(true), Category("Appearance")]
        public virtual OlapGridAlignment Alignment
        {
            get { return this.alignment; }
            set { this.alignment = value; }
        }

        [NotifyParentProperty(true), Category("Appearance")]
        public virtual OlapGridAlignment AlignmentVertical
        {
            get { return this.alignmentVertical; }
            set { this.alignmentVertical = value; }
        }

        #endregion Aligns (Horizontal, Vertical)

        #region Fonts

        /// <summary>
        /// Compares the two fonts field by field, so two distinct FontInfo objects with the same
        /// settings compare equal.
        /// </summary>
        private bool CompareFont(FontInfo font1, FontInfo font2)
        {
            return ((font1.Bold == font2.Bold) &&
                (font1.Italic == font2.Italic) &&
                (font1.Name == font2.Name) &&
                (font1.Overline == font2.Overline) &&
                (font1.Size == font2.Size) &&
                (font1.Strikeout == font2.Strikeout) &&
                (font1.Underline == font2.Underline));
        }

        /// <summary>
        /// Besides the base reset, clears padding and returns both alignments to Auto; id, name and
        /// visible are kept.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            padding.Reset();
            alignment = OlapGridAlignment.Auto;
            alignmentVertical = OlapGridAlignment.Auto;
        }

        /// <summary>
        /// Returns null when this style's font equals the registered font for its id, so only a
        /// differing font reaches the designer. Returns the base font when no font is registered or
        /// the fonts differ. ToCSSString treats a null here as "use parentFont".
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), NotifyParentProperty(true), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new FontInfo Font
        {
            get
            {

                FontInfo parentFont = StyleRegistry.Instance.GetInnerFont(id);
                if (parentFont == null)
                {
                    return base.Font;
                }
                if (CompareFont(base.Font, parentFont))
                {
                    return null;
                }
                return base.Font;
            }
        }

        /// <summary>
        /// Always returns the underlying base font; code that needs the real font uses this instead
        /// of Font, which can be null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DisplayName("Font"), NotifyParentProperty(true)]
        public FontInfo InnerFont
        {
            get { return base.Font; }
        }
        #endregion Fonts

        #region Vizual
        public new Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        public new Color BorderColor
        {
            get { return base.BorderColor; }
            set { base.BorderColor = value; }
        }

        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new Unit BorderWidth
        {
            get { return base.BorderWidth; }
            set { base.BorderWidth = value; }
        }

        public new Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        internal bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }
        #endregion Vizual

        #endregion Public Properties

        #region Overridden Methods

        #region Style Applier

        /// <summary>
        /// Writes inline attributes: the base Style attributes, then the explicit font attributes,
        /// then the alignment attributes. Padding is not included here; ApplyPaddingAttributes
        /// writes it separately.
        /// </summary>
        internal static void DesignTimeStyleApplier(HtmlTextWriter writer, OlapGridElementStyle style)
        {
            style.AddAttributesToRender(writer);
            style.ApplyFontAttributes(writer);
            style.ApplyAlignmentAttributes(writer);
        }

        /// <summary>
        /// Emits only the class attribute; all visual settings are expected to come from css under
        /// that name.
        /// </summary>
        internal static void RunTimeStyleApplier(HtmlTextWriter writer, OlapGridElementStyle style)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, style.name);
        }

        /// <summary>
        /// The boolean passed to GetAlignmentClass is true for the horizontal mapping and false for
        /// the vertical one.
        /// </summary>
        private void ApplyAlignmentAttributes(HtmlTextWriter writer)
        {
            writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, GridStyleDefaults.GetAlignmentClass(alignment, true));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, GridStyleDefaults.GetAlignmentClass(alignmentVertical, false));
        }
        #endregion Style Applier


        internal void ApplyStyle(HtmlTextWriter writer)
        {
            styleApplier(writer, this);
        }

        /// <summary>
        /// Walks the paired arrays by index and emits "css-name:value;" for each entry. A non-empty
        /// value is used as is. An empty or null value is replaced only for the four font entries,
        /// using a font built from Font, parentFont and InnerFont; any other empty entry is
        /// skipped. Each access to StyleAttributes or AttributeValues builds a fresh array.
        /// </summary>
        internal string ToCSSString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < StyleAttributes.Length; i++)
            {
                string val = AttributeValues[i];

                if (String.Empty == AttributeValues[i] || AttributeValues[i] == null)
                {
                    FontInfo currFont = Font;

                    // When Font is null (it matches the registered font), parentFont is taken and
                    // merged with this style's font. MergeWith writes into the object it is called
                    // on, here parentFont and in the next branch this style's font.
                    if (currFont == null && parentFont != null)
                    {
                        currFont = parentFont;
                        currFont.MergeWith(InnerFont);
                    }
                    else if (parentFont != null)
                    {
                        currFont.MergeWith(parentFont);
                    }

                    if (currFont == null)
                    {
                        currFont = InnerFont;
                    }

                    switch (StyleAttributes[i])
                    {
                        case HtmlTextWriterStyle.FontFamily:
                            val = currFont.Name;
                            break;
                        case HtmlTextWriterStyle.FontSize:
                            val = currFont.Size.ToString();
                            break;
                        case HtmlTextWriterStyle.FontWeight:
                            val = (currFont.Bold ? "bold" : "normal");
                            break;
                        case HtmlTextWriterStyle.FontStyle:
                            val = (currFont.Italic ? "italic" : "normal");
                            break;
                        default:
                            // Inside the for loop this continue moves to the next attribute, so an
                            // empty non-font value is left out of the string.
                            continue;
                    }
                }

                // StyleHelper maps the enum value to its css property name, for example FontFamily
                // to font-family.
                sb.AppendFormat("{0}:{1};", new StyleHelper().GetStyleName(StyleAttributes[i]), val);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Uses css shorthand order top, right, bottom, left; padding 1,2,3,4 becomes "1px 2px 3px
        /// 4px".
        /// </summary>
        internal void ApplyPaddingAttributes(HtmlTextWriter writer)
        {
            string attr = string.Format("{0}px {1}px {2}px {3}px", new object[] { padding.Top.ToString(),
																					  padding.Right.ToString() , 
																					  padding.Bottom.ToString() , 
																					  padding.Left.ToString() });
            writer.AddStyleAttribute(HtmlTextWriterStyle.Padding, attr);
        }

        /// <summary>
        /// The family is lowercased and written only if set, and the size only if not empty. Weight
        /// and style are always written. Text-decoration is written only for underline or
        /// strikeout; when both are set, underline wins.
        /// </summary>
        internal void ApplyFontAttributes(HtmlTextWriter writer)
        {
            if (base.Font.Name != String.Empty)
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, base.Font.Name.ToLower());
            if (base.Font.Size != FontUnit.Empty)
                writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, base.Font.Size.ToString());
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, base.Font.Bold ? "bold" : "normal");
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontStyle, base.Font.Italic ? "italic" : "normal");


            if (base.Font.Underline || base.Font.Strikeout)
                writer.AddStyleAttribute(HtmlTextWriterStyle.TextDecoration, base.Font.Underline ? "underline" : (base.Font.Strikeout ? "line-through" : "none"));
        }

        /// <summary>
        /// Each ShouldSerialize method returns true when the value differs from the registered
        /// style's property of the same name, or when the id is not registered. It returns false
        /// only when the values are equal or the value is null.
        /// </summary>
        internal bool ShouldSerializeVisible()
        {
            return !StyleRegistry.Instance.MatchesStyleProperty(id, WebControlAttributeNames.Style.Visible, visible);
        }

        internal bool ShouldSerializeAlignment()
        {
            return !StyleRegistry.Instance.MatchesStyleProperty(id, WebControlAttributeNames.Style.Alignment, alignment);
        }

        internal bool ShouldSerializeAlignmentVertical()
        {
            return !StyleRegistry.Instance.MatchesStyleProperty(id, WebControlAttributeNames.Style.AlignmentVertical, alignmentVertical);
        }

        internal bool ShouldSerializePadding()
        {
            return !StyleRegistry.Instance.MatchesStyleProperty(id, WebControlAttributeNames.Style.Padding, Padding);
        }

        /// <summary>
        /// Compares InnerFont rather than Font, since Font may be null and a null value always
        /// counts as a match.
        /// </summary>
        internal bool ShouldSerializeFont()
        {
            shouldserializeFont = true;
            shouldserializeFont = !StyleRegistry.Instance.MatchesStyleProperty(id, WebControlAttributeNames.Style.Font, InnerFont);
            return shouldserializeFont;
        }

        internal bool ShouldSerializeBackColor()
        {
            return !StyleRegistry.Instance.MatchesStyleProperty(id, WebControlAttributeNames.Style.BackColor, BackColor);
        }

        internal bool ShouldSerializeBorderColor()
        {
            return !StyleRegistry.Instance.MatchesStyleProperty(id, WebControlAttributeNames.Style.BorderColor, BorderColor);
        }

        internal bool ShouldSerializeBorderStyle()
        {
            return !StyleRegistry.Instance.MatchesStyleProperty(id, WebControlAttributeNames.Style.BorderStyle, BorderStyle);
        }

        internal bool ShouldSerializeBorderWidth()
        {
            return !StyleRegistry.Instance.MatchesStyleProperty(id, WebControlAttributeNames.Style.BorderWidth, BorderWidth);
        }

        internal bool ShouldSerializeForeColor()
        {
            return !StyleRegistry.Instance.MatchesStyleProperty(id, WebControlAttributeNames.Style.ForeColor, ForeColor);
        }

        #region Internal Properties

        /// <summary>
        /// The order here must match AttributeValues index for index, because ToCSSString pairs the
        /// two arrays by position.
        /// </summary>
        private HtmlTextWriterStyle[] StyleAttributes
        {
            get
            {
                HtmlTextWriterStyle[] attribs = new HtmlTextWriterStyle[13];

                attribs[0] = HtmlTextWriterStyle.Color;
                attribs[1] = HtmlTextWriterStyle.BackgroundColor;
                attribs[2] = HtmlTextWriterStyle.TextAlign;
                attribs[3] = HtmlTextWriterStyle.VerticalAlign;
                attribs[4] = HtmlTextWriterStyle.BorderStyle;
                attribs[5] = HtmlTextWriterStyle.BorderColor;
                attribs[6] = HtmlTextWriterStyle.FontFamily;
                attribs[7] = HtmlTextWriterStyle.FontSize;
                attribs[8] = HtmlTextWriterStyle.FontWeight;
                attribs[9] = HtmlTextWriterStyle.FontStyle;
                attribs[10] = HtmlTextWriterStyle.TextDecoration;
                attribs[11] = HtmlTextWriterStyle.Padding;
                attribs[12] = HtmlTextWriterStyle.BorderWidth;

                return attribs;
            }
        }

        /// <summary>
        /// Border style NotSet becomes "none"; other styles use their lowercased enum name, such as
        /// Solid to "solid". Text decoration favours underline over line-through, and padding uses
        /// the same shorthand as ApplyPaddingAttributes.
        /// </summary>
        protected string[] AttributeValues
        {
            get
            {
                string[] attribVals = new string[13];

                attribVals[0] = GridXmlHelper.ToHexColor(this.ForeColor);
                attribVals[1] = GridXmlHelper.ToHexColor(this.BackColor);
                attribVals[2] = GridStyleDefaults.GetAlignmentClass(this.alignment, true);
                attribVals[3] = GridStyleDefaults.GetAlignmentClass(this.alignmentVertical, false);
                attribVals[4] = this.BorderStyle != BorderStyle.NotSet ? this.BorderStyle.ToString().ToLower() : "none";
                attribVals[5] = GridXmlHelper.ToHexColor(this.BorderColor);
                attribVals[6] = this.InnerFont.Name;
                attribVals[7] = this.InnerFont.Size.ToString();
                attribVals[8] = this.InnerFont.Bold ? "bold" : "normal";
                attribVals[9] = this.InnerFont.Italic ? "italic" : "normal";
                attribVals[10] = this.InnerFont.Underline ? "underline" : (this.InnerFont.Strikeout ? "line-through" : "none");
                attribVals[11] = string.Format("{0}px {1}px {2}px {3}px", new object[] { this.Padding.Top.ToString(),
																							 this.Padding.Right.ToString() , 
																							 this.Padding.Bottom.ToString() , 
																							 this.Padding.Left.ToString() });
                attribVals[12] = this.BorderWidth.ToString();

                return attribVals;
            }
        }

        #endregion Internal Properties

        /// <summary>
        /// Sets defaults  NOTE: parent style bound properties set
        /// </summary>
        /// <param name="style"></param>
        public override void MergeWith(Style style)
        {
            // After the base merge, fills only the grid fields still at their unset markers:
            // padding via Merge, a null name, Auto alignments, and visible. Visible false counts
            // as unset, so merging from a visible style makes this one visible.
            base.MergeWith(style);
            OlapGridElementStyle gridStyle = style as OlapGridElementStyle;
            if (gridStyle == null)
                return;
            this.padding.Merge(gridStyle.padding);

            if (this.name == null)
                name = gridStyle.Name;
            if (this.alignment == OlapGridAlignment.Auto)
                this.alignment = gridStyle.alignment;
            if (this.alignmentVertical == OlapGridAlignment.Auto)
                this.alignmentVertical = gridStyle.alignmentVertical;
            if (!this.visible)
                this.visible = gridStyle.visible;
        }

        /// <summary>
        /// Sets the style needed      
        /// </summary>
        /// <param name="style"></param>
        public override void CopyFrom(Style style)
        {
            // Unlike MergeWith, this overwrites padding, both alignments and visible
            // unconditionally; id and name are not copied.
            base.CopyFrom(style);
            OlapGridElementStyle gridStyle = style as OlapGridElementStyle;
            if (gridStyle == null)
                return;

            this.Padding.CopyFrom(gridStyle.Padding);
            this.alignment = gridStyle.alignment;
            this.alignmentVertical = gridStyle.alignmentVertical;
            this.visible = gridStyle.visible;
        }

        private class StyleHelper : HtmlTextWriter
        {
            // helper class for accessing protected member in HtmlTextWriter

            internal StyleHelper(): base((TextWriter)null)
            {
            }

            /// <summary>
            /// The writer is built over a null TextWriter and is used only for this name lookup.
            /// </summary>
            internal string GetStyleName(HtmlTextWriterStyle style)
            {
                return base.GetStyleName(style);
            }
        }

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        /// <param name="disposing">A value indicating whether the method has been called directly or indirectly by a user's code. If disposing equals true, the method has been called directly or indirectly by a user's code. Managed and unmanaged resources can be disposed. If disposing equals false, the method has been called by the runtime from inside the finalizer and only unmanaged resources can be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // When disposing, drops all attached appliers so ApplyStyle no longer reaches them.
            base.Dispose(disposing);
            if (disposing)
            {
                styleApplier = null;
            }
        }

        #endregion Overridden Methods

        #region ISerializable interface implementation

        /// <summary>
        /// The id is not written, so a deserialized style has an empty id and no registry link
        /// until ID is set. Visible is stored as a string and read back with GetBoolean, which
        /// converts it.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FontStyle", GridXmlHelper.FormatInnerFont(this));
            info.AddValue("Padding", Padding);
            info.AddValue("BorderStyle", BorderStyle.ToString());
            info.AddValue("BorderWidth", BorderWidth.ToString());
            info.AddValue("BorderColor", GridXmlHelper.FormatColor(this.BorderColor));
            info.AddValue("BackColor", GridXmlHelper.FormatColor(this.BackColor));
            info.AddValue("ForeColor", GridXmlHelper.FormatColor(this.ForeColor));
            info.AddValue("AlignmentVertical", alignmentVertical.ToString());
            info.AddValue("Alignment", alignment.ToString());
            info.AddValue("Visible", visible.ToString());
            info.AddValue("Name", name);
        }

        #endregion
    }
}
