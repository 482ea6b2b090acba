/*
 * Holds the data for one interactive chart region: its outline path, bounding rectangle,
 * visibility, referenced object, index, label, extra tag and element kind. Each value is exposed
 * as an internal read-write property with no checks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;


namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// HotRegion class. Used for testing Hot Regions on a chart.
	/// </summary>
	public class HotRegion
	{
		#region Fields

		// Private data members, which store properties values
		private GraphicsPath				graphPath = null;
		/// <summary>
		/// New regions count as visible until Visible is set to false.
		/// </summary>
		private bool						visible = true;
		/// <summary>
		/// Bounds start as an empty rectangle, so a region whose bounds are never set covers no
		/// area.
		/// </summary>
		private RectangleF					rectangle = RectangleF.Empty;
		private Object						reference = null;
		/// <summary>
		/// Backs Index. It starts at -1, below any valid list position, until a caller assigns a
		/// value.
		/// </summary>
		private	int							subReference = -1;
		/// <summary>
		/// Backs Label. It starts as an empty string, so it is not null unless a caller assigns
		/// null.
		/// </summary>
		private string						parameters = "";
		/// <summary>
		/// Backs ElementType. It keeps the enum's default value until it is set.
		/// </summary>
		private ChartElementType			type;
		/// <summary>
		/// Backs Tag and holds any object a caller attaches.
		/// </summary>
		private object stream; 

		#endregion
		#region Properties

		/// <summary>
		/// Region graphicsPath.
		/// </summary>
		internal GraphicsPath Path
		{
			get
			{
				return graphPath;
			}
			set
			{
				graphPath = value;
			}
		}

		/// <summary>
		/// Visible property
		/// </summary>
		internal bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		/// <summary>
		/// Rectangular region represented by the hot region.
		/// </summary>
		internal RectangleF Bounds
		{
			get
			{
				return rectangle;
			}
			set
			{
				rectangle = value;
			}
		}

		/// <summary>
		/// Object referenced by the hot region.
		/// </summary>
		internal Object Payload
		{
			get
			{
				return reference;
			}
			set
			{
				reference = value;
			}
		}

		/// <summary>
		/// Additional object attached to the hot region.
		/// </summary>
		internal object Tag
		{
			get
			{
				return stream;
			}
			set
			{
				stream = value;
			}
		}

		/// <summary>
		/// Index of the referenced item.
		/// </summary>
		internal int Index
		{
			get
			{
				return subReference;
			}
			set
			{
				subReference = value;
			}
		}

		/// <summary>
		/// Label string of the hot region.
		/// </summary>
		internal string Label
		{
			get
			{
				return parameters;
			}
			set
			{
				parameters = value;
			}
		}

		/// <summary>
		/// Typy of element.
		/// </summary>
		internal ChartElementType ElementType
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		#endregion
	}
}
