// Cell padding of a grid element, in pixels, and the names of the style properties the grid
// compares against its registered defaults.
using System;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Each side is a pixel count, and 0 means "not set" to Merge. A side set on purpose to 0 can
    /// therefore still be filled in by a later Merge.
    /// </summary>
    [Serializable]
    public class OlapGridPadding
    {
        private int left;
        private int top;
        private int right;
        private int bottom;

        public int Left
        {
            get { return this.left; }
            set { this.left = value; }
        }

        public int Top
        {
            get { return this.top; }
            set { this.top = value; }
        }

        public int Right
        {
            get { return this.right; }
            set { this.right = value; }
        }

        public int Bottom
        {
            get { return this.bottom; }
            set { this.bottom = value; }
        }

        public void Reset()
        {
            // Puts every side back to 0, which Merge then treats as unset.
            this.left = this.top = this.right = this.bottom = 0;
        }

        /// <summary>Takes the sides of the given padding that are not set here.</summary>
        public void Merge(OlapGridPadding padding)
        {
            if (padding == null)
            {
                return;
            }

            // Example: this (left 0, top 5, right 0, bottom 0) merged with (2, 3, 4, 1) gives (2,
            // 5, 4, 1). Only the zero sides take the other value.
            if (this.left == 0) this.left = padding.left;
            if (this.top == 0) this.top = padding.top;
            if (this.right == 0) this.right = padding.right;
            if (this.bottom == 0) this.bottom = padding.bottom;
        }

        /// <summary>
        /// Unlike Merge, this copies all four sides, zeros included. A null argument leaves this
        /// padding unchanged.
        /// </summary>
        public void CopyFrom(OlapGridPadding padding)
        {
            if (padding == null)
            {
                return;
            }

            this.left = padding.left;
            this.top = padding.top;
            this.right = padding.right;
            this.bottom = padding.bottom;
        }

        public override bool Equals(object obj)
        {
            OlapGridPadding other = obj as OlapGridPadding;
            // Equal only to another padding whose four sides all match.
            return other != null && other.left == this.left && other.top == this.top && other.right == this.right && other.bottom == this.bottom;
        }

        public override int GetHashCode()
        {
            // Each side is shifted toward its own byte. Negative sides or sides above 255 overlap
            // neighbouring bytes and cause more collisions, but equal paddings still hash the
            // same.
            return this.left ^ (this.top << 8) ^ (this.right << 16) ^ (this.bottom << 24);
        }
    }

    internal static class WebControlAttributeNames
    {
        /// <summary>Property names of OlapGridElementStyle, looked up by reflection.</summary>
        internal static class Style
        {
            internal const string Visible = "Visible";
            internal const string Alignment = "Alignment";
            internal const string AlignmentVertical = "AlignmentVertical";
            internal const string Padding = "Padding";
            /// <summary>
            /// The font entry names the InnerFont property, not one called Font, so a lookup by
            /// this name reads InnerFont.
            /// </summary>
            internal const string Font = "InnerFont";
            internal const string BackColor = "BackColor";
            internal const string BorderColor = "BorderColor";
            internal const string BorderStyle = "BorderStyle";
            internal const string BorderWidth = "BorderWidth";
            internal const string ForeColor = "ForeColor";
        }
    }
}
