using System;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// One calculation of a KPI (value, goal, status or trend) and the measure that carries it.
	/// </summary>
	[Serializable]
	public class KpiExpression : MeasureItemBase
	{
		/// <summary>
		/// Name of the KPI property that holds the measure of the KPI value.
		/// </summary>
		public const string KPI_VALUE = "KPI_VALUE";

		/// <summary>
		/// Name of the KPI property that holds the measure of the KPI goal.
		/// </summary>
		public const string KPI_GOAL = "KPI_GOAL";

		/// <summary>
		/// Name of the KPI property that holds the measure of the KPI status.
		/// </summary>
		public const string KPI_STATUS = "KPI_STATUS";

		/// <summary>
		/// Name of the KPI property that holds the measure of the KPI trend.
		/// </summary>
		public const string KPI_TREND = "KPI_TREND";

		#region Fields

		private Kpi _parent;
		private string _expression = string.Empty;
		private string _measureName = string.Empty;

		#endregion // Fields

		/// <summary>
		/// Creates an expression of the specified KPI.
		/// </summary>
		/// <param name="parent">KPI the expression belongs to.</param>
		public KpiExpression(Kpi parent)
		{
			_parent = parent;
		}

		#region Properties

		/// <summary>
		/// Gets the KPI the expression belongs to.
		/// </summary>
		public Kpi Parent
		{
			get { return _parent; }
		}

		/// <summary>
		/// Gets or sets the expression text.
		/// </summary>
		public string Expression
		{
			get { return _expression; }
			set { _expression = value; }
		}

		/// <summary>
		/// Gets or sets the unique name of the measure that carries the expression value.
		/// </summary>
		public string MeasureName
		{
			get { return _measureName; }
			set { _measureName = value; }
		}

		/// <summary>
		/// Gets or sets the expression unique name; when none is set, the name qualified by the
		/// KPI unique name.
		/// </summary>
		public override string UniqueName
		{
			get
			{
				if (base.UniqueName.Length == 0 && _parent != null)
				{
					return _parent.UniqueName + ".[" + Name + "]";
				}
				return base.UniqueName;
			}
			set { base.UniqueName = value; }
		}

		#endregion // Properties

		/// <summary>
		/// Returns the MDX member that queries the expression: the measure carrying its value, or
		/// the unique name when no measure is known.
		/// </summary>
		public override string ToString()
		{
			return string.IsNullOrEmpty(MeasureName) ? UniqueName : MeasureName;
		}
	}
}
