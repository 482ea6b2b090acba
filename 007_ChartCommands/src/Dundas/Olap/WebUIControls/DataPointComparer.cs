using System;
using System.Globalization;
using System.Collections;
using System.ComponentModel;

namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// This comparer sorts data points by x or y values.
	/// </summary>
	[Description("Data points comparer class.")]
	public class DataPointComparer : IComparer 
	{
        private Series m_series;
		private PointsSortOrder m_sortOrder;
		private int m_YComponent = 1;

		/// <summary>
		/// Creates a new instance of DataPointComparer.
		/// </summary>
		/// <param name="series">Series to be sorted</param>
		/// <param name="order">Order of sort.</param>
		/// <param name="sortBy">Which X or Y should be sorted by. Possible values for sortBy parameter are:
		/// "X", "Y", "AXISLABEL", "YN", where N is the zero-based number of the Y value.</param>
		public DataPointComparer( Series series, PointsSortOrder order, string sortBy )
		{
			sortBy = sortBy.ToUpper(CultureInfo.InvariantCulture);
			if (String.Compare(sortBy, "X", true, CultureInfo.InvariantCulture) == 0)
			{
				m_YComponent = -1;
			}
			else if (String.Compare(sortBy, "Y", true, CultureInfo.InvariantCulture) == 0)
			{
				m_YComponent = 0;
			}
			else if (String.Compare(sortBy, "AXISLABEL", true, CultureInfo.InvariantCulture) == 0)
			{
				m_YComponent = -2;
			}
			else if (sortBy.Length == 2 && sortBy.StartsWith("Y") && Char.IsDigit(sortBy[1]))
			{
				m_YComponent = Int32.Parse(sortBy.Substring(1), CultureInfo.InvariantCulture);
			}
			else
			{
				throw(new ArgumentException("Possible values for sortBy parameter are: \"X\", \"Y\", \"AXISLABEL\", \"YN\", where N is the 0-based number of the Y value.  Ex. Y0, Y1, Y2, Y3...", "sortBy"));
			}

			if(m_YComponent > 0 && m_YComponent >= series.YValuesPerPoint)
			{
				throw(new ArgumentException("You have requested sorting points by the " + sortBy + ", but you have specified only "+series.YValuesPerPoint.ToString(CultureInfo.InvariantCulture)+" Y values per point for the Series.", "sortBy"));

			}
			m_sortOrder = order;
            m_series = series;
		}

		/// <summary>
		/// Private constructor.
		/// </summary>
		private DataPointComparer()
		{}

		/// <summary>
		/// IComparer interface implementation. 
		/// Compares two data point objects for sorting.
		/// </summary>
		/// <param name="point1">First data point.</param>
		/// <param name="point2">Second data point.</param>
		/// <returns>Compare result:
		/// -1 - point1 is less then poit2
		///  0 - point1 is equal to poit2
		///  1 - point1 is greater then poit2</returns>
		public int Compare( object point1, object point2 )
		{
			int compareResult = -1;
			if ( (point1 is DataPoint) && (point2 is DataPoint) )
			{
				if ( m_YComponent == -1 )
				{
					compareResult = ((IComparable)((DataPoint)point1).XValue).CompareTo(((DataPoint)point2).XValue);
				}
				else if ( m_YComponent == -2 )
				{
					compareResult = ((DataPoint)point1).AxisLabel.CompareTo(((DataPoint)point2).AxisLabel);
				}
				else
				{
					//Y axis
					compareResult = ((DataPoint)point1).YValues[m_YComponent].CompareTo(((DataPoint)point2).YValues[m_YComponent]);
				}

			}
			else
			{
				throw(new ArgumentException("Data points comparer can only compare DataPoint objects."));
			}

			if( m_sortOrder == PointsSortOrder.Descending)
			{
				compareResult = -compareResult; // Invert sign for descending order
			}

			return compareResult;
		}
	}
}
