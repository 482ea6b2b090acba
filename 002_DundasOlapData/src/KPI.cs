using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Dundas.Olap.Data
{
	#region Kpi Class

	/// <summary>
	/// Class describing a single cube data source KPI.
	/// </summary>
	[Serializable]
	public class Kpi : MeasureBase
	{
		/// <summary>
		/// Name of the group of KPIs.
		/// </summary>
		public const string KpiName = "KPIs";

		#region Constructor

		/// <summary>
		/// Class constructor.
		/// </summary>
		public Kpi()
		{
			this._methods = new List<KpiExpression>();
		}
		#endregion Constructor

		#region Fields

		private string _statusGraphic = string.Empty;
		private string _trendGraphic = string.Empty;
		private Kpi _parent;
		private List<KpiExpression> _methods;

		#endregion // Fields

		#region Properties

		/// <summary>
		/// Parent KPI
		/// </summary>
		public Kpi Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}
		
		/// <summary>
		/// Status graphic
		/// </summary>
		public string StatusGraphic
		{
			get
			{
				return _statusGraphic;	
			}
			set
			{
				_statusGraphic = value;
			}
		}
		
		/// <summary>
		/// Trend graphic 
		/// </summary>
		public string TrendGraphic
		{
			get
			{
				return _trendGraphic;
			}
			set
			{
				_trendGraphic = value;
			}
		}

		/// <summary>
		/// List of methods
		/// </summary>
		public List<KpiExpression> Methods
		{
			get
			{
				return _methods;
			}
		}

		#endregion // Properties

		#region Other Methods

		/// <summary>
		/// Returns inner list member parent name: group name or parent member name for child member.
		/// </summary>
		/// <returns>
		/// Parent name.
		/// </returns>
		public override string GetParentName()
		{
            if (_parent == null)
            {
                return GroupName;
            }

            return _parent.GetParentName() + TextResolver.Resolve("ᓅ") + _parent.Name;
        }

		#endregion 

	}
	#endregion // Kpi Class
}
