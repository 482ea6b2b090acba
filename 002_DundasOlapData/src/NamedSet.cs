using System;
using System.ComponentModel;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Class describing a named set of a cube: a set expression stored on the server under a name.
	/// </summary>
	[Serializable]
	public class NamedSet
	{
		#region Fields

		private string _name = string.Empty;
		private string _expression = string.Empty;
		private string _caption = string.Empty;
		private string _description = string.Empty;
		private string _displayFolder = string.Empty;
		private string _dimensions = string.Empty;
		private bool _visible = true;
		private PropertyCollection _properties = null;
		private CubeDataSchema _parentCubeDataSchema = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Class constructor.
		/// </summary>
		public NamedSet()
		{
		}

		/// <summary>
		/// Creates a named set with the specified name.
		/// </summary>
		public NamedSet(string name)
		{
			_name = name;
		}

		/// <summary>
		/// Creates a named set with the specified name and set expression.
		/// </summary>
		public NamedSet(string name, string expression)
		{
			_name = name;
			_expression = expression;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the named set name.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets the named set name.")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Gets or sets the MDX set expression of the named set.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets the MDX set expression of the named set.")]
		public string Expression
		{
			get { return _expression; }
			set { _expression = value; }
		}

		/// <summary>
		/// Gets or sets the named set caption.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets the named set caption.")]
		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}

		/// <summary>
		/// Gets or sets the named set description.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets the named set description.")]
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// Gets or sets the display folder of the named set.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets the display folder of the named set.")]
		public string DisplayFolder
		{
			get { return _displayFolder; }
			set { _displayFolder = value; }
		}

		/// <summary>
		/// Gets or sets the unique names of the hierarchies the set spans, separated by commas.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets the hierarchies the named set spans.")]
		public string Dimensions
		{
			get { return _dimensions; }
			set { _dimensions = value; }
		}

		/// <summary>
		/// Gets or sets a flag that indicates if the named set is visible in the end user interface.
		/// </summary>
		[DefaultValue(true)]
		[Description("Gets or sets a flag that indicates if the named set is visible in the end user interface.")]
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		/// <summary>
		/// Gets the named set dynamic property collection.
		/// </summary>
		[DefaultValue(null)]
		[Description("Gets the named set dynamic property collection.")]
		public PropertyCollection Properties
		{
			get
			{
				if (_properties == null)
					_properties = new PropertyCollection();
				return _properties;
			}
		}

		/// <summary>
		/// Gets or sets the cube data schema which this named set belongs to.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CubeDataSchema ParentCubeDataSchema
		{
			get { return _parentCubeDataSchema; }
			set { _parentCubeDataSchema = value; }
		}

		#endregion

		/// <summary>
		/// Returns the caption of the named set, or its name when no caption is set.
		/// </summary>
		public override string ToString()
		{
			return Caption.Length > 0 ? Caption : Name;
		}
	}
}
