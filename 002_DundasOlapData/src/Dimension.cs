/*
 * Models one cube dimension. It owns a HierarchyCollection created with this dimension as its
 * owner, a lazily created set of dynamic properties, and a reference to the CubeDataSchema that
 * holds it. GetDefaultHierarchy chooses a hierarchy through three fallback searches, and
 * GetDefaultLevel passes the choice on to that hierarchy's own GetDefaultLevel. Dispose releases
 * every hierarchy, clears the properties and drops the schema reference, so the dimension should
 * not be used after that.
 */
namespace Dundas.Olap.Data
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Class represents a Cube dimension, it consists of Hierarchies
	/// </summary>
	[Serializable]
	public class Dimension : IDisposable
	{
		private DimensionType m_type = DimensionType.Unknown;
		private string m_name = String.Empty;
		private string m_uniquename = String.Empty;
		private string m_caption = String.Empty;
		private string m_description = String.Empty;
		/// <summary>
		/// An empty value means there is no preferred hierarchy, and GetDefaultHierarchy goes
		/// straight to its fallback searches.
		/// </summary>
		private string m_defaultHierarchyName = String.Empty;
		private HierarchyCollection m_hierarchies;
		private bool m_visible = true;

		/// <summary>
		/// This reference is set from outside the class. Dispose sets it to null so the dimension
		/// no longer points at its schema.
		/// </summary>
		private CubeDataSchema m_parentCubeDataSchema;
		private PropertyCollection m_properties;

		/// <summary>
		/// Default constructor
		/// </summary>
		public Dimension()
		{
			// The collection receives this dimension as its owner. It is created only once,
			// because Hierarchies has no setter.
			m_hierarchies = new HierarchyCollection( this );
		}

		#region Public properties

		///<summary>
		/// Gets or sets a flag that indicates if the Dimension is visible in the end user interface.
		/// </summary> 
		[
		Description("Gets or sets a flag that indicates if the Dimension is visible in the end user interface."),
		DefaultValue( true )
		]
		public bool Visible
		{
			get
			{
				return m_visible;
			}
			set
			{
				m_visible = value;
			}
		}

		///<summary>
		/// Gets or sets dimension type
		/// </summary> 
		[
		Description("Gets or sets dimension type."),
		DefaultValue( DimensionType.Unknown )
		]
		public DimensionType DimensionType
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		///<summary>
		/// Gets or sets dimension default hierarchy name
		/// </summary> 
		[
		Description("Gets or sets dimension default hierarchy name."),
		DefaultValue( "" )
		]
		public string DefaultHierarchyName
		{
			get
			{
				return m_defaultHierarchyName;
			}
			set
			{
				m_defaultHierarchyName = value;
			}
		}

		///<summary>
		/// Gets or sets dimension name
		/// </summary> 
		[
		Description("Gets or sets dimension name."),
		DefaultValue( "" )
		]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		///<summary>
		/// Gets or sets dimension unique name
		/// </summary> 
		[
		Description("Gets or sets dimension unique name."),
		DefaultValue( "" )
		]
		public string UniqueName
		{
			get
			{
				return m_uniquename;
			}
			set
			{
				m_uniquename = value;
			}
		}

		///<summary>
		/// Gets or sets the dimension caption.
		/// </summary> 
		[
		Description("Gets or sets the dimension caption."),
		DefaultValue( "" )
		]
		public string Caption
		{
			get
			{
				return m_caption;
			}
			set
			{
				m_caption = value;
			}
		}

		///<summary>
		/// Gets or sets dimension description
		/// </summary> 
		[
		Description("Gets or sets dimension description."),
		DefaultValue( "" )
		]
		public string Description
		{
			get
			{
				return m_description;
			}
			set
			{
				m_description = value;
			}
		}

		/// <summary>
		/// Gets or sets the cube data schema which this dimension belongs to.
		/// </summary>
		[
		Description("Gets or sets the cube data schema which this dimension belongs to."),
		DefaultValue( null ),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
		Browsable( false )
		]
		public CubeDataSchema ParentCubeDataSchema
		{
			get
			{
				return m_parentCubeDataSchema;
			}
			set
			{
				m_parentCubeDataSchema = value;
			}
		}

		/// <summary>
		/// Gets a collection of dimension hierarchies.
		/// </summary>
		[
		Description("Gets a collection of dimension hierarchies."),
		DefaultValue( null )
		]
		public HierarchyCollection Hierarchies
		{
			get
			{
				return m_hierarchies;
			}
		}

		/// <summary>
		/// Gets dimension collection of dynamic properties.
		/// </summary>
		[
		Description("Gets dimension collection of dynamic properties."),
		DefaultValue( null )
		]
		public PropertyCollection Properties
		{
			get
			{
				// The collection is created on first read, so Properties never returns null.
				// Dispose clears it only if it was ever created.
				if( m_properties == null )
				{
					m_properties = new PropertyCollection();
				}
				return m_properties;
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Gets defaut hierarchy for the dimension
		/// </summary>
		/// <returns>Default hierarchy for the dimension</returns>
		public Hierarchy GetDefaultHierarchy()
		{
			// find hierarchies with the same name as specified in the dimension default hierarchy name
			if( this.Hierarchies.Count > 0 )
			{
				
				// Example: with DefaultHierarchyName "Calendar", the first visible hierarchy whose
				// Name or UniqueName equals "Calendar" is returned. A hidden match is skipped, and
				// the later loops decide instead.
				if( this.DefaultHierarchyName.Length > 0 )
				{
					foreach (Hierarchy hierarchy in this.Hierarchies)
					{
						if (!hierarchy.Visible)
						{
							continue;
						}
						if (hierarchy.Name == DefaultHierarchyName || hierarchy.UniqueName == DefaultHierarchyName)
						{
							return hierarchy;
						}
					}
				}

				// get a visible hierarchy
				foreach (Hierarchy hierarchy in this.Hierarchies)
				{
					// The second choice is the first visible hierarchy that is not an attribute
					// hierarchy.
					if( hierarchy.Visible && (hierarchy.IsAttributeHierarchy == false))
					{
						return hierarchy;
					}
				}

				// get a visible hierachy (less restrictive as the one above)
				foreach( Hierarchy hierarchy in this.Hierarchies )
				{
					// As a last resort a visible attribute hierarchy is accepted. If every
					// hierarchy is hidden, the method falls through to null.
					if( hierarchy.Visible )
					{
						return hierarchy;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets default level for the dimension
		/// </summary>
		/// <returns>Default level for the dimension</returns>
		public Level GetDefaultLevel()
		{
			Hierarchy hierarchy = this.GetDefaultHierarchy();
			if( hierarchy != null )
			{
				// The result is null when no visible hierarchy exists, so callers must check it
				// before using the level.
				return hierarchy.GetDefaultLevel();
			}
			return null;
		}

		/// <summary>
		/// Gets the name (or caption) of the dimension (as a string)
		/// </summary>
		/// <returns>Caption if set or name.</returns>
		public override string ToString()
		{
			// An empty Caption falls back to Name, so a dimension with default values prints as an
			// empty string.
			if( this.Caption.Length > 0 )
			{
				return this.Caption;
			}
			else
			{
				return this.Name;
			}
		}

		#endregion

		#region Dispose implementation

		/// <summary>
		/// Dispose the resources held by the Dimension object
		/// </summary>
		public void Dispose()
		{
			this.Dispose( true );
			// Dispose(true) has already released everything, so there is no need for a finalizer
			// to run.
			System.GC.SuppressFinalize( this );
		}
		protected virtual void Dispose( bool disposing )
		{
			// The object graph is released only when disposing is true. With false, nothing is
			// released.
			if( disposing )
			{
				// Each hierarchy is disposed but stays in the collection.
				foreach( Hierarchy hierarchy in m_hierarchies )
				{
					hierarchy.Dispose();
				}

				if( m_properties != null )
				{
					m_properties.Clear();
				}

				m_parentCubeDataSchema = null;
			}
		}

		#endregion
	}
}
