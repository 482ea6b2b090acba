/*
 * Gives chart settings design-time support in the property grid: a converter that turns an element
 * position into text and back, and an editor that paints a small preview of a color palette. The
 * converter writes either a decoded keyword for an automatic position or four invariant-culture
 * numbers separated by commas, and it reads those same two forms back. The editor splits the
 * preview box into at most six colored blocks, sampled evenly from the palette's colors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;

namespace ChartCommands
{
    internal class ElementPositionConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(String)) return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(String)) return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(String))
            {
                Dundas.Olap.WebUIControls.ElementPosition position = (Dundas.Olap.WebUIControls.ElementPosition)value;
                // An automatic position becomes the keyword. Any other position becomes X, Y,
                // Width and Height, such as "10,20,30,40", written in invariant culture so the
                // text reads back the same in any locale.
                return position.Auto ? StringDecoder.a("ᒪᓞᓝᓘ") : string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", position.X, position.Y, position.Width, position.Height);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string v = (string)value;
                // This is a case-insensitive match against the keyword ConvertTo writes, and it
                // yields a position made with the parameterless constructor.
                if (string.Compare(v, StringDecoder.a("ᒪᓞᓝᓘ"), true, CultureInfo.InvariantCulture) == 0)
                {
                    return new Dundas.Olap.WebUIControls.ElementPosition();
                }
                string[] values = ((string)value).Split(',');
                // Any other count, such as "1,2,3", falls through to the exception, and a part
                // that is not a number makes float.Parse throw instead.
                if (values.Length == 4)
                {
                    return new Dundas.Olap.WebUIControls.ElementPosition(
                        float.Parse(values[0], CultureInfo.InvariantCulture),
                        float.Parse(values[1], CultureInfo.InvariantCulture),
                        float.Parse(values[2], CultureInfo.InvariantCulture),
                        float.Parse(values[3], CultureInfo.InvariantCulture));
                }
                throw new ArgumentException(StringDecoder.a("ᒮᓕᓎᓖᓎᓗᓝᒹᓘᓜᓒᓝᓒᓘᓗᒬᓘᓗᓟᓎᓛᓝᓎᓛᒉᒖᒉᒲᓗᓌᓘᓛᓛᓎᓌᓝᒉᓜᓝᓛᓒᓗᓐᒉᓏᓘᓛᓖᓊᓝᒗᒉᒽᓑᓎᒉᓁᒕᒉᓂᒕᒉᓀᓒᓍᓝᓑᒉᓊᓗᓍᒉᒱᓎᓒᓐᓑᓝᒉᓘᓏᒉᓝᓑᓎᒉᓛᓎᓌᓝᓊᓗᓐᓕᓎᒉᓖᓞᓜᓝᒉᓋᓎᒉᓜᓙᓎᓌᓒᓏᓒᓎᓍᒉᓎᒗᓐᒗᒉᒉᒋᒙᒕᒙᒕᒚᒙᒙᒕᒚᒙᒙᒋ"));
            }
            // Values that are not strings are passed to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }

    internal class ChartPaletteEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            Dundas.Olap.WebUIControls.ChartColorPalette pal = (Dundas.Olap.WebUIControls.ChartColorPalette)e.Value;
            // None takes the default painting instead of a palette preview.
            if (pal == Dundas.Olap.WebUIControls.ChartColorPalette.None)
            {
                base.PaintValue(e);
                return;
            }

            Color[] col = Dundas.Charting.WebControl.Utilities.ChartPaletteColors.GetPaletteColors(pal);
            
            int blocks = col.Length;
            if (blocks > 6)
            {
                blocks = 6;
            }
            // This is the sampling stride. With 12 colors, blocks is 6 and step is 2, so colors 0,
            // 2, 4, 6, 8 and 10 are drawn; with 4 colors, step is 1.
            int step = col.Length / blocks;

            RectangleF r = e.Bounds;
            r.Width = (float)e.Bounds.Width / (float)blocks;
            for (int i = 0; i < blocks; i++)
            {
                // The last block is stretched to the right edge so float rounding leaves no
                // unpainted strip.
                if (i == blocks - 1)
                {
                    r.Width = e.Bounds.Right - r.X;
                }
                SolidBrush b = new SolidBrush(col[i * step]);
                try
                {
                    e.Graphics.FillRectangle(b, r);
                }
                finally
                {
                    if (b != null)
                    {
                        b.Dispose();
                    }
                }
                // The next block starts where this one ends, and the width is reset because the
                // last-block branch changes it.
                r.X = r.Right;
                r.Width = (float)e.Bounds.Width / (float)blocks;
            }
        }
    }
}
