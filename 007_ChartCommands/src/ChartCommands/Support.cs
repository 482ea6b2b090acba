/*
 * Provides two ordering helpers: PositionedName sorts by an integer position but tests equality
 * and hashes by name alone, and CustomLabelComparer orders chart custom labels by row, then by
 * their From–To span.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Imaging;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    internal class PositionedName : IComparable
    {
        public int Position;
        public string Name = String.Empty;
        private PositionedName()
        {

        }
        public PositionedName(string levelName, int position)
        {
            Name = levelName;
            Position = position;
        }

        /// <summary>
        /// Against another PositionedName, the result follows Position (2 vs 5 gives -1); against a
        /// string, it compares Name instead; any other argument, including null, yields 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is PositionedName)
            {
                PositionedName other = (PositionedName)obj;
                if (Position > other.Position)
                    return 1;
                else if (Position == other.Position)
                    return 0;
                else
                    return -1;
            }
            else if (obj is string)
                return Name.CompareTo((string)obj);
            return 0;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        /// <summary>
        /// Equality matches hashing by using Name only, so two entries with the same name but
        /// different positions are equal even though CompareTo orders them apart.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is PositionedName)
                if (((PositionedName)obj).Name == this.Name)
                    return true;
                else
                    return false;
            else if (obj is string)
                if ((string)obj == this.Name)
                    return true;
                else
                    return false;
            return base.Equals(obj);
        }
    }

    internal class CustomLabelComparer : IComparer 
    {
        public int Compare(object x, object y)
        {
            CustomLabel first = x as CustomLabel;
            CustomLabel second = y as CustomLabel;

            if (first != null && second != null)
            {
                if (first.RowIndex < second.RowIndex)
                {
                    return -1;
                }
                if (first.RowIndex > second.RowIndex)
                {
                    return 1;
                }
                // Within one row, a label ending at or before the other's start sorts first; spans
                // 0–10 and 10–20 give -1.
                if (first.To <= second.From)
                {
                    return -1;
                }
                if (first.From >= second.To)
                {
                    return 1;
                }
            }
            // Overlapping spans in one row, or a non-CustomLabel argument, count as equal.
            return 0;
        }
    }
}
