/*
 * Models one hierarchy of a cube dimension: its names, caption, display folder, default member and
 * the ordered list of its levels. The level collection is created with this hierarchy as its owner,
 * so every level added to it points back here and takes its position as its depth.
 * GetDefaultLevel picks the level a report shows first when only the hierarchy is chosen.
 */
namespace Dundas.Olap.Data
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Class represents a dimension hierarchy, it consists of Levels.
	/// </summary>
	[Serializable]
	public class Hierarchy : IDisposable
	{
		private string m_name = String.Empty;
		private string m_uniqueName = String.Empty;
		private string m_caption = String.Empty;
		private string m_description = String.Empty;
		private string m_displayFolder = String.Empty;
		private string m_defaultMemberUniqueName = String.Empty;
		private bool m_visible = true;
		private bool m_isAggregatable;
		private bool m_isAttributeHierarchy;
		private LevelCollection m_levels;
		private Dimension m_parentDimension;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Hierarchy() : this( false )
		{
		}

		/// <summary>
		/// Creates a hierarchy.
		/// </summary>
		/// <param name="isAttributeHierarchy">True when the server built the hierarchy from a single dimension attribute.</param>
		public Hierarchy( bool isAttributeHierarchy )
		{
			m_isAttributeHierarchy = isAttributeHierarchy;
			m_levels = new LevelCollection( this );
		}

		#region Public properties

		/// <summary>
		/// Gets or sets the hierarchy name.
		/// </summary>
		[Description("Gets or sets the hierarchy name."), DefaultValue( "" )]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Gets or sets the hierarchy unique name.
		/// </summary>
		[Description("Gets or sets the hierarchy unique name."), DefaultValue( "" )]
		public string UniqueName
		{
			get { return m_uniqueName; }
			set { m_uniqueName = value; }
		}

		/// <summary>
		/// Gets or sets the hierarchy caption.
		/// </summary>
		[Description("Gets or sets the hierarchy caption."), DefaultValue( "" )]
		public string Caption
		{
			get { return m_caption; }
			set { m_caption = value; }
		}

		/// <summary>
		/// Gets or sets the hierarchy description.
		/// </summary>
		[Description("Gets or sets the hierarchy description."), DefaultValue( "" )]
		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		/// <summary>
		/// Gets or sets the display folder(s) of the hierarchy; several folders are separated by commas.
		/// </summary>
		[Description("Gets or sets the display folder of the hierarchy."), DefaultValue( "" )]
		public string DisplayFolder
		{
			get { return m_displayFolder; }
			set { m_displayFolder = value; }
		}

		/// <summary>
		/// Gets or sets the unique name of the hierarchy default member.
		/// </summary>
		[Description("Gets or sets the unique name of the hierarchy default member."), DefaultValue( "" )]
		public string DefaultMemberUniqueName
		{
			get { return m_defaultMemberUniqueName; }
			set { m_defaultMemberUniqueName = value; }
		}

		/// <summary>
		/// Gets or sets a flag that indicates if the hierarchy is visible in the end user interface.
		/// </summary>
		[Description("Gets or sets a flag that indicates if the hierarchy is visible in the end user interface."), DefaultValue( true )]
		public bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

		/// <summary>
		/// Gets or sets a flag that indicates if the hierarchy has an All level that aggregates its members.
		/// </summary>
		[Description("Gets or sets a flag that indicates if the hierarchy members can be aggregated."), DefaultValue( false )]
		public bool IsAggregatable
		{
			get { return m_isAggregatable; }
			set { m_isAggregatable = value; }
		}

		/// <summary>
		/// Gets a flag that indicates if the hierarchy was built from a single dimension attribute.
		/// </summary>
		[Description("Gets a flag that indicates if the hierarchy is an attribute hierarchy."), DefaultValue( false )]
		public bool IsAttributeHierarchy
		{
			get { return m_isAttributeHierarchy; }
		}

		/// <summary>
		/// Gets the collection of hierarchy levels, from the top level down.
		/// </summary>
		[Description("Gets the collection of hierarchy levels."), DefaultValue( null )]
		public LevelCollection Levels
		{
			get { return m_levels; }
		}

		/// <summary>
		/// Gets or sets the dimension which this hierarchy belongs to.
		/// </summary>
		[
		Description("Gets or sets the dimension which this hierarchy belongs to."),
		DefaultValue( null ),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
		Browsable( false )
		]
		public Dimension ParentDimension
		{
			get { return m_parentDimension; }
			set { m_parentDimension = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets the level shown by default: the first visible level that is not an All level,
		/// otherwise the first level.
		/// </summary>
		/// <returns>Default level, or null when the hierarchy has no levels.</returns>
		public Level GetDefaultLevel()
		{
			foreach( Level level in m_levels )
			{
				if( level.Visible && level.LevelType != LevelType.All )
				{
					return level;
				}
			}
			return m_levels.Count > 0 ? m_levels[0] : null;
		}

		/// <summary>
		/// Gets the caption of the hierarchy, or its name when no caption is set.
		/// </summary>
		public override string ToString()
		{
			return this.Caption.Length > 0 ? this.Caption : this.Name;
		}

		#endregion

		#region Dispose implementation

		/// <summary>
		/// Dispose the resources held by the Hierarchy object.
		/// </summary>
		public void Dispose()
		{
			this.Dispose( true );
			System.GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Each level drops its members and its link back to this hierarchy.
				foreach( Level level in m_levels )
				{
					level.Dispose();
				}
				m_parentDimension = null;
			}
		}

		#endregion
	}
}
