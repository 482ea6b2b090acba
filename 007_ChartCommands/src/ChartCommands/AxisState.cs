/*
 * Takes a snapshot of a chart axis's settings and puts them back later. IntervalSettings holds the
 * interval, interval type, offset and offset type of one label style, grid or tick mark. It can
 * copy these to and from that element, or parse them from text of four semicolon-separated parts.
 * AxisState keeps one IntervalSettings for the labels, for each of the two grids and for each of
 * the two tick marks, plus other axis properties. It saves these when constructed, and Restore
 * writes them back to undo later edits.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Web;
using Dundas.Olap;
using Dundas.Olap.WebUIControls;
using Label = Dundas.Charting.WebControl.Label;

namespace ChartCommands
{
    /// <summary>
    /// Interval starts at 1.0. The Get methods turn unset stored values into usable ones without
    /// changing the stored fields.
    /// </summary>
    [Serializable]
    internal class IntervalSettings
    {
        internal double Interval = 1.0;
        internal DateTimeIntervalType IntervalType;
        internal double Offset;
        internal DateTimeIntervalType OffsetType;
        internal bool IsEnabled;

        internal IntervalSettings()
        {
        }

        internal double GetInterval()
        {
            return this.Interval;
        }

        internal DateTimeIntervalType GetIntervalType()
        {
            // NotSet and Auto both read as Number.
            if (((this.IntervalType == DateTimeIntervalType.NotSet) || (this.IntervalType == DateTimeIntervalType.Auto)))
            {
                return DateTimeIntervalType.Number;
            }
            return this.IntervalType;
        }

        internal double GetOffset()
        {
            // A NaN offset reads as 0.
            if (!double.IsNaN(this.Offset))
            {
                return this.Offset;
            }
            return 0.0;
        }

        /// <summary>
        /// NotSet reads as Auto, and Auto reads as the interval type. For example, OffsetType Auto
        /// with IntervalType NotSet gives Number.
        /// </summary>
        internal DateTimeIntervalType GetOffsetType()
        {
            if (this.OffsetType == DateTimeIntervalType.NotSet)
            {
                return DateTimeIntervalType.Auto;
            }
            if (this.OffsetType == DateTimeIntervalType.Auto)
            {
                return this.GetIntervalType();
            }
            return this.OffsetType;
        }

        internal bool HasInterval()
        {
            // Zero, negative and NaN intervals all return false, because NaN > 0 is false.
            return (this.Interval > 0.0);
        }

        /// <summary>
        /// Reads bhr into Interval, bhs into IntervalType and bhq into Offset. WriteToGrid copies
        /// the same pairs back, so a read followed by a write leaves the grid unchanged.
        /// </summary>
        internal void ReadFromGrid(Grid grid)
        {
            this.Interval = grid.bhr;
            this.IntervalType = grid.bhs;
            this.OffsetType = grid.IntervalOffsetType;
            this.Offset = grid.bhq;
        }

        internal void ReadFromLabel(Label label)
        {
            this.Interval = label.bwv;
            this.IntervalType = label.bww;
            this.OffsetType = label.IntervalOffsetType;
            this.Offset = label.bwu;
        }

        internal void WriteToGrid(Grid grid)
        {
            grid.bhr = this.Interval;
            grid.bhs = this.IntervalType;
            grid.IntervalOffsetType = this.OffsetType;
            grid.bhq = this.Offset;
        }

        internal void WriteToLabel(Label label)
        {
            label.bwv = this.Interval;
            label.bww = this.IntervalType;
            label.IntervalOffsetType = this.OffsetType;
            label.bwu = this.Offset;
        }

        /// <summary>
        /// Null throws FormatException. Otherwise the text must split on ';' into exactly four
        /// parts: a number, an enum name, a number and an enum name. For example,
        /// "2;Number;0.5;Auto" gives Interval 2 and Offset 0.5. A fifth part, such as one from a
        /// trailing semicolon, throws. A bad enum name throws ArgumentException from Enum.Parse,
        /// and the numbers parse with the current culture.
        /// </summary>
        internal static IntervalSettings Parse(string text)
        {
            if (text == null)
            {
                throw new FormatException(StringDecoder.a("ᒬᓊᓗᓗᓘᓝᒉᓌᓘᓗᓟᓎᓛᓝᒉᒐᓗᓞᓕᓕᒐᒉᓝᓘᒉᓃᓘᓘᓖᒲᓗᓝᓎᓛᓟᓊᓕᒭᓊᓝᓊᒗ"));
            }
            IntervalSettings settings = new IntervalSettings();
            string[] parts = text.Split(new char[] { ';' });
            if (parts.Length == 4)
            {
                settings.Interval = double.Parse(parts[0]);
                settings.IntervalType = (DateTimeIntervalType)Enum.Parse(typeof(DateTimeIntervalType), parts[1]);
                settings.Offset = double.Parse(parts[2]);
                settings.OffsetType = (DateTimeIntervalType)Enum.Parse(typeof(DateTimeIntervalType), parts[3]);
            }
            else
            {
                throw new FormatException(StringDecoder.a("ᒬᓊᓗᓗᓘᓝᒉᓌᓘᓗᓟᓎᓛᓝᒉᒐ") + text + StringDecoder.a("ᒐᒉᓝᓘᒉᓃᓘᓘᓖᒲᓗᓝᓎᓛᓟᓊᓕᒭᓊᓝᓊᒗ"));
            }
            return settings;
        }

        /// <summary>
        /// Parsing finishes before anything is written, so a null value, a non-string value (which
        /// becomes null through as) or bad text leaves the label untouched, and the error is
        /// swallowed.
        /// </summary>
        internal static void ApplyToLabel(Label label, object value)
        {
            try
            {
                if (value == null)
                {
                    return;
                }
                IntervalSettings settings = IntervalSettings.Parse(value as string);
                settings.WriteToLabel(label);
            }
            catch
            {
            }
        }

        internal static void ApplyToGrid(Grid grid, object value)
        {
            try
            {
                if (value == null)
                {
                    return;
                }
                IntervalSettings settings = IntervalSettings.Parse(value as string);
                settings.WriteToGrid(grid);
            }
            catch
            {
            }
        }

        public override string ToString()
        {
            // Formats Interval, IntervalType, Offset and OffsetType, in that order, through a
            // decoded format string.
            return string.Format(StringDecoder.a("ᓤᒙᓦᒤᓤᒚᓦᒤᓤᒛᓦᒤᓤᒜᓦ"), this.Interval, this.IntervalType, this.Offset, this.OffsetType);
        }
    }

    internal class AxisState
    {
        private IntervalSettings labelInterval = new IntervalSettings();
        private IntervalSettings majorGridInterval = new IntervalSettings();
        private IntervalSettings minorGridInterval = new IntervalSettings();
        private IntervalSettings majorTickMarkInterval = new IntervalSettings();
        private IntervalSettings minorTickMarkInterval = new IntervalSettings();
        private Dundas.Olap.WebUIControls.Axis axis;
        /// <summary>
        /// Save in the constructor overwrites this default font with the axis's own font.
        /// </summary>
        private System.Drawing.Font labelFont = new System.Drawing.Font(Dundas.Olap.WebUIControls.ChartPicture.cwp(), 8.25f);
        private bool margin;
        private bool labelsAutoFit;
        private LabelsAutoFitStyle labelsAutoFitStyle;
        private int labelFontAngle;
        private bool offsetLabels;
        private double minimum = double.NaN;
        private double maximum = double.NaN;
        private AxisEnabled enabled;
        private System.Drawing.Color lineColor = System.Drawing.Color.Empty;

        internal AxisState(Dundas.Olap.WebUIControls.Axis axis)
        {
            this.axis = axis;
            // Saving here makes the snapshot reflect the axis as it was at construction.
            this.Save();
        }

        internal void Save()
        {
            this.CaptureStates();
            this.labelsAutoFit = this.axis.LabelsAutoFit;
            this.labelsAutoFitStyle = this.axis.LabelsAutoFitStyle;
            this.labelFont = this.axis.LabelStyle.Font;
            this.offsetLabels = this.axis.LabelStyle.OffsetLabels;
            this.labelFontAngle = this.axis.LabelStyle.FontAngle;
            this.margin = this.axis.Margin;
            this.maximum = this.axis.Maximum;
            this.minimum = this.axis.Minimum;
            this.enabled = this.axis.Enabled;
            this.lineColor = this.axis.LineColor;
        }

        /// <summary>
        /// Writes back exactly what Save read, including a NaN minimum or maximum.
        /// </summary>
        internal void Restore()
        {
            this.ApplyStates();
            this.axis.LabelsAutoFitStyle = this.labelsAutoFitStyle;
            this.axis.LabelStyle.Font = this.labelFont;
            this.axis.LabelStyle.OffsetLabels = this.offsetLabels;
            this.axis.LabelStyle.FontAngle = this.labelFontAngle;
            this.axis.LabelsAutoFit = this.labelsAutoFit;
            this.axis.Margin = this.margin;
            this.axis.Maximum = this.maximum;
            this.axis.Minimum = this.minimum;
            this.axis.Enabled = this.enabled;
            this.axis.LineColor = this.lineColor;
        }

        /// <summary>
        /// Tick marks go through the Grid methods just as the grids do. This method can also be
        /// called on its own to put back only the intervals.
        /// </summary>
        internal void ApplyStates()
        {
            this.labelInterval.WriteToLabel(this.axis.LabelStyle);
            this.majorGridInterval.WriteToGrid(this.axis.MajorGrid);
            this.minorGridInterval.WriteToGrid(this.axis.MinorGrid);
            this.majorTickMarkInterval.WriteToGrid(this.axis.MajorTickMark);
            this.minorTickMarkInterval.WriteToGrid(this.axis.MinorTickMark);
        }

        internal void CaptureStates()
        {
            this.labelInterval.ReadFromLabel(this.axis.LabelStyle);
            this.majorGridInterval.ReadFromGrid(this.axis.MajorGrid);
            this.minorGridInterval.ReadFromGrid(this.axis.MinorGrid);
            this.majorTickMarkInterval.ReadFromGrid(this.axis.MajorTickMark);
            this.minorTickMarkInterval.ReadFromGrid(this.axis.MinorTickMark);
        }
    }
}
