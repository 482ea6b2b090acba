using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Dundas.Olap.Data
{
	#region MeasureItemBase Class
	/// <summary>
	/// Base class for all measure items.
	/// <para>Holds common measures properties.</para>
	/// </summary>
	[Serializable]
	public class MeasureItemBase
	{
		#region Fields

		private string _name = string.Empty;
		private string _caption = string.Empty;
		private bool _visible = true;
		private string _description = string.Empty;
		private string _uniqueName = string.Empty;

		#endregion // Fields

		#region Public Properties

		/// <summary>
		/// Gets or sets a flag that indicates if the measure is visible in the end user interface.
		/// </summary>
		[DefaultValue(true)]
		[Description("Gets or sets a flag that indicates if the measure is visible in the end user interface.")]
		public bool Visible
		{
			get{ return _visible; }
			set{ _visible = value; }
		}
		
		/// <summary>
		/// Gets or sets the measure name.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets the measure name.")]
		public string Name
		{	
			get{ return this._name; }
			set{ this._name = value; }
		}

		/// <summary>
		/// Gets or sets a measure caption.
		/// </summary>
        [Description("Gets or sets a measure caption.")]
		[DefaultValue("")]
		public virtual string Caption
		{
			get{ return _caption;}
			set{ _caption = value; }
		}

		/// <summary>
		/// Gets or sets the measure description.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets the measure description.")]
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// Gets or sets the measure unique name.
		/// </summary>
        [Description("Gets or sets the measure unique name.")]
		[DefaultValue("")]
		public virtual string UniqueName
		{
			get{ return _uniqueName; }
			set{ _uniqueName = value; }
		}

		#endregion
	}
	#endregion // MeasureItemBase Class

   #region Measure Class

	/// <summary>
	/// Class describing a single cube data source measure.
	/// </summary>
	[Serializable]
	public class Measure : MeasureBase
	{
		/// <summary>
		/// Name of the group of measures.
		/// </summary>
		public const string MeasuresName = "Measures";

		#region Constructor

		/// <summary>
		/// Class constructor.
		/// </summary>
		public Measure()
		{
		}

		#endregion Constructor

		#region Fields

		private string _units = string.Empty;
		private int _numericPrecision = 0;
		private int _numericScale = 0;
		private PropertyCollection _properties = null;

		#endregion // Fields

		#region Properties

		/// <summary>
		/// Gets or sets the measure unit's name.
		/// </summary>
        [Description("Gets or sets the measure unit's name.")]
        [DefaultValue("")]
		public string Units
		{
			get{ return _units; }
			set{ _units = value; }
		}

		/// <summary>
		/// Gets or sets the measure numeric precision.
		/// </summary>
        [Description("Gets or sets the measure numeric precision.")]
        [DefaultValue(0)]
		public int NumericPrecision
		{
			get{ return _numericPrecision; }
			set{ _numericPrecision = value; }
		}

		/// <summary>
		/// Gets or sets the measure numeric scale.
		/// </summary>
        [DefaultValue(0)]
		[Description("Gets or sets the measure numeric scale.")]
		public int NumericScale
		{
			get{ return _numericScale; }
			set{ _numericScale = value; }
		}

        /// <summary>
		/// Gets a measure dynamic property collection.
		/// </summary>
		[DefaultValue(null)]
		[Description("Gets a measure dynamic property collection.")]
		public PropertyCollection Properties
		{
			get
			{
				if (_properties == null)
					_properties = new PropertyCollection();

				return _properties;
			}
		}

		#endregion // Properties

		#region Dispose

		/// <summary>
		/// Override of MeasureBase.Dispose(Boolean).
		/// Dispose the class
		/// </summary>
		/// <param name="disposing">Boolean value indicating whether this method was called from Dispose (false - called from destructor).</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_properties != null)
				{
					_properties.Clear();
				}
				this.ParentCubeDataSchema = null;
			}
			base.Dispose (disposing);
		}

		#endregion
	}
	#endregion // Measure Class
}
