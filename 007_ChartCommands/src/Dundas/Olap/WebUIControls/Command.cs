namespace Dundas.Olap.WebUIControls
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using ChartCommands;
		
	/// <summary>
	/// Represents the command which camn be executed on the chart.
	/// </summary>
    [TypeConverter(typeof(Command.CommandTypeConverter))]
	public class Command : CommandElement
	{
		#region Class Fields
		/// <summary>
		/// Text for the command
		/// </summary>
        [Description("Text for the command")]
		private	string				m_text = "";
        			
		/// <summary>
		/// Description for the command
		/// </summary>
        [Description("Description for the command")]
		private	string				m_description = "";
        			
		/// <summary>
		/// The command enabled flag
		/// </summary>
        [Description("The command enabled flag")]
        private bool				m_enabled = true;
			
		/// <summary>
		/// The visible enabled flag
		/// </summary>
        [Description("The visible enabled flag")]
		private	bool				m_visible = true;
			
		/// <summary>
		/// The ID of the command
		/// </summary>
        [Description("The ID of the command")]
		private	int					m_commandID;
			
		/// <summary>
		/// The GroupID of the command
		/// </summary>
        [Description("The GroupID of the command")]
		private	int					m_groupID;

		/// <summary>
		/// Image name for the command
		/// </summary>
        [Description("Image name for the command")]
		private	string				m_imageName = string.Empty;
			
		/// <summary>
		/// Image transparent color
		/// </summary>
        [Description("Image transparent color")]
		private	Color				m_transparentColor = Color.Empty;
		
		/// <summary>
		/// The shortcut key for the command
		/// </summary>
        [Description("The shortcut key for the command")]
		private	Shortcut			m_shortcut;
					
		/// <summary>
		/// The command toggled flag
		/// </summary>
        [Description("The command toggled flag")]
		private	bool				m_toggled;
	
		/// <summary>
		/// The command sub items
		/// </summary>
        [Description("The command sub items")]
		private	CommandCollection	m_subItems;
		
		/// <summary>
		/// The command type
		/// </summary>
        [Description("The command type")]
		private	ChartCommandType	m_commandType = ChartCommandType.UserDefined;
		
		/// <summary>
		/// The command parameter used to execute this command
		/// </summary>
        [Description("The command parameter used to execute this command")]
		private	string				m_parameters = string.Empty;
		      
		/// <summary>
		/// Definition object for this command type;
		/// </summary>
		internal CommandBase		commandDefinition;
		
		/// <summary>
		/// The supported elements of this command. This is flag enumeration
		/// </summary>
        [Description("The supported elements of this command. This is flag enumeration")]
		private	ContextElementType		m_supportedElements = ContextElementType.Any;
		      
		/// <summary>
		/// Determines the style of pop up object
		/// </summary>
        [Description("Determines the style of pop up object")]
		private CommandPopupStyle	m_popupStyle;

        [Description("Determines the command behavior in tool bar")]
        private ToggleStyle			m_toggleStyle = ToggleStyle.Auto;
			
		/// <summary>
		/// Determines if should use last sub command as default behavior
		/// </summary>
        [Description("Determines if should use last sub command as default behavior")]
		private bool				m_useLastSubCommand = true;
			        
		/// <summary>
		/// True if this command is reserved command
		/// </summary>
		private bool				m_isReserved = false;

		/// <summary>
		/// True if the design restriction should be skipped
		/// </summary>
		internal bool				skipDesignRestriction;

		/// <summary>
		/// True if the command uses its own definition image instead of the default sub command image
		/// </summary>
		internal bool				useParentImage;
		
		/// <summary>
		/// The index of the command
		/// </summary>
		internal	int				index = -1;
		
		/// <summary>
		/// Default index of the command
		/// </summary>
		internal	int				defaultIndex = -1;
							
		/// <summary>
		/// Default sub command executed by this command
		/// </summary>
		private Command				m_defaultSubCommand;										
		
		/// <summary>
		/// List of the user interface objects of the command
		/// </summary>
		System.Collections.ArrayList		m_commandUIList = new System.Collections.ArrayList();		
		#endregion

		#region Public Constructors
		/// <summary>
		/// Initializes a new instance of the Command class.
		/// </summary>
		public Command()
		{
			m_subItems = new CommandCollection( this );
		}
		
		/// <summary>
		/// Creates Command class with specific type
		/// </summary>
		/// <param name="commandType"></param>
		internal Command( ChartCommandType commandType ) : this()
		{	
			m_commandType = commandType;
			
			m_isReserved = true;
			OnCommandTypeChanged();
					
			RebuildSubCommands();								
		}		
		#endregion

		#region General Properties

		/// <summary>
		/// Gets or sets the command type. The command type defines the chart command definition.
		/// </summary>
		[RefreshProperties( RefreshProperties.All )]
		[Category( "Command" )]
		[Browsable( true )]
		[Description( "Gets or sets the command type." )]
		[TypeConverter(typeof(ChartCommandTypeConverter))]
		public ChartCommandType CommandType
		{
			get
			{
				return m_commandType;
			}

			set
			{
				// Check if we can change the type
				if( m_commandType != value )
				{
					if( m_isReserved )
					{
						throw new ApplicationException( Dundas.Olap.WebUIControls.ChartUI.GetResourceString( "ME_ReservedCommand", new object[] { this.CommandType.ToString(), "CommandType." } ) );					
					}
										
					// Notify the change
					ChartCommandType newType = value;
					SendCommandMessage( CommandMessage.CommandChangingType, this, value );

					// Update type related properties
					m_commandType = value;
					OnCommandTypeChanged();
					
					SendCommandMessage( CommandMessage.CommandChangedType, this, newType );
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Determines if should serialize the command type
		/// </summary>
		/// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
		public bool ShouldSerializeChartCommandType()
		{
			return HasNonDefaultState();
		}

		/// <summary>
		/// Reset the command type
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
		public void ResetCommandType()
		{
			if( !IsBuiltIn() )
				CommandType = ChartCommandType.UserDefined;
		}

		/// <summary>
		/// Gets the sub commands collection on the command. The sub commands are the
		/// items that appear on the context menu on the theird level.
		/// </summary>
		[Category( "Command" )]
		[Description( "Gets the SubCommands collection of the command." )]
		[Editor( typeof( CommandItemsEditor ), typeof( UITypeEditor ) )]
		[System.Web.UI.PersistenceModeAttribute(System.Web.UI.PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
		[Browsable( true )]
		public CommandCollection SubCommands
		{
			get
			{
				if( IsAttached() && IsInDesignMode() )
				{
					CommandCollection sc = new CommandCollection(null);
					sc.SuspendUpdateUI(true);
					foreach (Command cm in m_subItems)
						if (cm.HasNonDefaultState())
							sc.Add(cm);					
					return sc;
				}
				else
					return m_subItems;
			}
		}
			        
		/// <summary>
		/// Determines if should serialize the sub commands field
		/// </summary>
		/// <returns></returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeSubCommands()
		{
			return m_subItems.HasFlaggedCommand();
		}
		
		/// <summary>
		/// Removes the custom sub commands from the sub commands collection
		/// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCommands()
		{
			if( ShouldSerializeSubCommands() )
			{											
                m_subItems.RemoveCustomCommands();
			}
		}

		/// <summary>
		/// Gets or sets a unique identifier of the command
		/// </summary>
		[Browsable(true)]
		[Description("Gets or sets a unique identifier of the command")]
		[Category("Command")]
		[DefaultValue(0)]
		public int CommandID
		{
			get
			{
				return m_commandID;
			}
			set
			{
				if( m_commandID != value )
				{
					if( m_isReserved )
					{
						throw new ApplicationException( Dundas.Olap.WebUIControls.ChartUI.GetResourceString( "ME_ReservedCommand", new object[] { this.CommandType.ToString(), StringDecoder.Decode( "ᒬᓘᓖᓖᓊᓗᓍᒲᒭ" ) } ) );
					}

					// Check that the identifier is unique in the collection
					if( Collection != null )
					{
						Command existingCommand = ((CommandCollection)Collection).FindCommand( value );
						if( existingCommand != null )
						{
							throw new ApplicationException( Dundas.Olap.WebUIControls.ChartUI.GetResourceString( StringDecoder.Decode( "ᒬᓘᓖᓖᓊᓗᓍᒲᒭᒭᓞᓙᓕᓒᓌᓊᓝᓎᓍ" ), new object[] { m_commandType.ToString(), value } ) );
						}
					}

					int oldID = m_commandID;
					SendCommandMessage( CommandMessage.CommandIDChanging, this, value );
					m_commandID = value;
					SendCommandMessage( CommandMessage.CommandIDChanged, this, oldID );
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Determines which toggle group this command belongs to
		/// </summary>
		[Category("Command")]
		[Description("Determines which toggle group this command belongs to, if it is not automatic.")]
		[Browsable(true)]
		[DefaultValue(0)]
		public int ToggleGroupID
		{
			get
			{
				return m_groupID;
			}
			set
			{
				if( m_groupID != value )
				{
					m_groupID = value;
					Invalidate();
				}
			}
		}
							
		#endregion

		#region Appearance Properties

        /// <summary>
        /// Determines the toggle behavior of the command
        /// </summary>
        [Description("Determines the toggle behavior of the command.")]
        [Browsable(true)]
        [Category("Behavior")]
        [DefaultValue(ToggleStyle.Auto)]
        public ToggleStyle ToggleStyle
        {
            get
            {
                return m_toggleStyle;
            }

            set
            {
                m_toggleStyle = value;
                Invalidate();
            }
        }

		/// <summary>
		/// Determines if should use last sub command as default behavior
		/// </summary>
		[Category("Behavior")]
		[Description("Determines if the last sub-command executed will be set as the default behavior.")]
		[Browsable(true)]
		public bool UseLastSubCommand
		{
			get
			{
				if( AllowLastSubCommand )
					return m_useLastSubCommand;
				else
					return false;
			}
			set
			{
				if( AllowLastSubCommand )
				{
					// Set value
					m_useLastSubCommand = value;
					Invalidate();
				}
			}
		}
				
		/// <summary>
		/// Returns true if the current command supports Use Last Sub Command
		/// </summary>
		bool AllowLastSubCommand	  	
		{
			get
			{
				if( GetCommandDefinition() != null )
					if( GetCommandDefinition().CommandInterface == CommandInterfaceType.Mixed)
							return true;
				return false;

			}
			
		}
		
		/// <summary>
		/// Determines if should serialize the UseLastSubCommand field
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public bool ShouldSerializeUseLastSubCommand()
		{
			if( !AllowLastSubCommand )
				return false;
			return !UseLastSubCommand;
		}

		/// <summary>
		/// Reset the UseLastSubCommand
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void ResetUseLastSubCommand()
		{
            if (AllowLastSubCommand)
				m_useLastSubCommand = true;
		}

		/// <summary>
		/// Determines if the command can be executed
		/// </summary>
		[Category("Command")]
		[Description("The flag which determines if the command can be executed.")]
		[Browsable(true)]
		public bool Enabled
		{
			get
			{
				return m_enabled;
			}

			set
			{
				if( m_enabled != value )
				{
					m_enabled = value;
					RefreshUIPart( UpdateUIPart.State );
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Gets the default Enable state
		/// </summary>
		/// <returns></returns>
		private bool GetDefaultEnabled()
		{	
			string enabledStateValues = "|" + CommandType.ToString().Replace( "Command.", string.Empty ) + "|";
			return "|SaveZoomFactor|OpenCustomZoom|SaveScrollBar|NewChart|OpenChart|ZoomToFit|OpenProperties|CopyChartImage|CopyChartData|SaveChartImage|SaveChartData|PrintPreview|PrintChart|OpenLegend|RemoveSeries|OpenSeries|SaveChart|EditSeriesProperties|RemoveAll|ChartType|SelectionGraph|MouseTrackingMode|SeriesLabelNumberFormat|AntiAliasing|ValueOrigin|Palette|ColumnLabelTruncationDisplayMode|RowLabelTruncationDisplayMode|OpenDatabaseExplorer|ChartDataMode|SeriesLabelType|SeriesLabelValue".IndexOf( enabledStateValues ) == -1;
		}

		/// <summary>
		/// Determines if should serialize the property
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public bool ShouldSerializeEnabled()
		{
			// Check if anything chnaged
			return m_enabled != GetDefaultEnabled();
		}

		/// <summary>
		/// Reset the Enabled value based on command type
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void ResetEnabled()
		{
			// Load Enabled state
			m_enabled = GetDefaultEnabled();
		}

		/// <summary>
		/// Determines the image for the command
		/// </summary>
		[Category("Appearance")]
		[Description("The image for the command.")]
		[Browsable(true)]
		[Editor( typeof( CommandImageEditor ), typeof( UITypeEditor ) )]		
		public string Image
		{
			get
			{
                if (m_imageName == string.Empty && ChartUI != null && !IsRestrictedInDesign() && !ChartUI.GetImageImporter().LoadingForDesignTimeUse)
                    return this.GetCommandDefinition().Image;
                else
                    return m_imageName;
			}
			set
			{
				if( m_imageName != value )
				{
					if (value == null)
						value = string.Empty;
					m_imageName = value;
					RefreshUIPart( UpdateUIPart.Image );
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Determines if should serialize the ImageName
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public bool ShouldSerializeImage()
		{
            if (this.GetCommandDefinition() != null &&  this.GetCommandDefinition().Image.CompareTo(m_imageName) == 0)
				return false;
			else
				return m_imageName != string.Empty;
		}

		/// <summary>
		/// Reset the ImageName to its default value
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void ResetImage()
		{
			m_imageName = string.Empty;
		}

		/// <summary>
		/// The text of the command that appears on both the toolbar and context menu.
		/// </summary>
		[Browsable(true)]
		[Category("Appearance")]
		[Description("The text of the command that appears on both the toolbar and context menu.")]
		public string Text
		{
			get
			{
				if( m_text == string.Empty && GetCommandDefinition() != null )
					return GetCommandDefinition().GetText();
				else
					return m_text;
			}

			set
			{
				if (value == null)
					value = string.Empty;

				// Text differs from definition text
                if (m_text != value && GetCommandDefinition() != null && !GetCommandDefinition().GetText().Equals( value ) )
				{					
					m_text = value;
					RefreshUIPart( UpdateUIPart.Text );
					Invalidate();					
				}
			}
		}

		/// <summary>
		/// Determines if should serialize the Text
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public bool ShouldSerializeText()
		{
			// Chnage was not required
			if( GetCommandDefinition() != null && GetCommandDefinition().GetText().Equals( m_text ) )
				return false;
			
			if( m_text == string.Empty )
				return false;
			
			// Should be serialized
			return true;
		}

		/// <summary>
		/// Reset the Text
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void ResetText()
		{
			m_text = string.Empty;
		}
		
		/// <summary>
		/// The image transparency color of the command.
		/// </summary>
		[Category("Appearance")]
		[Description("The image transparency color of the command.")]			
		[DefaultValue(typeof(Color),""), NotifyParentProperty( true )]
		public Color ImageTranspColor
		{
			get
			{
				return m_transparentColor;
			}
			
			set
			{
				if( m_transparentColor != value )
				{
					m_transparentColor = value;

					RefreshUIPart( UpdateUIPart.Image );
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines if the command is shown or hidden on both the toolbar and context menu.
		/// </summary>
		[Category("Appearance")]
		[Description("Determines if the command is shown or hidden on both the toolbar and context menu.")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return m_visible;
			}

			set
			{
				if( m_visible != value )
				{
					m_visible = value;
					
					RefreshUIPart( UpdateUIPart.State );
					Invalidate();
				}
			}
		}	
		
		/// <summary>
		/// The description text for the command. This is displayed as a tooltip on the toolbar.
		/// </summary>
		[Category("Appearance")]		
		[Description("The description text for the command. This is displayed as a tooltip on the toolbar.")]
		[Browsable(true)]
		public string Description
		{
			get
			{								
				if( m_description == string.Empty && GetCommandDefinition() != null )
					return GetCommandDefinition().GetDescription();
				else
					return m_description;				
			}
			set
			{
				if (value == null)
					value = string.Empty;

				// Text differs from definition text
                if (m_description != value && GetCommandDefinition() != null && !GetCommandDefinition().GetDescription().Equals( value ) )
				{
					m_description = value;
					RefreshUIPart( UpdateUIPart.Description );
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Determines if should serialize the Description
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public bool ShouldSerializeDescription()
		{
			// Change was not required
			if( GetCommandDefinition() != null && GetCommandDefinition().GetDescription().CompareTo( m_description ) == 0 )
				return false;
			
			// Should be serialized
			return m_description != string.Empty;
		}

		/// <summary>
		/// Reset the Description
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void ResetDescription()
		{
			m_description = string.Empty;
		}
		
		/// <summary>
		/// Unique name of the command. Should be unique in the collection. 
		/// If not set, the name of the command type will be used.
		/// This name is used for locating the command.
		/// </summary>
		[Category("Misc")]
		[Browsable(false)]
		[ParenthesizePropertyName( true )]
		[Description("The unique name of the command used for locating.")]
		[Dundas.Charting.WebControl.Utilities.SerializationVisibilityAttribute(Dundas.Charting.WebControl.Utilities.SerializationVisibility.Hidden)]			
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[DefaultValue("")]
		public string Name
		{
			get
			{
				if( GetCommandDefinition() != null )
				{					
					if( m_commandID == 0 )
						return GetCommandDefinition().GetName();
					else
						return string.Format( "{0}WithId{1}", GetCommandDefinition().GetName(), m_commandID );
				}				
				else
					return string.Empty;
			}
		}

		#endregion

		#region Command Properties

		/// <summary>
		/// Determines the shortcut key for the command
		/// </summary>
		[Category("Behavior")]
		[Description("Determines the shortcut key for the command.")]
		[Browsable(false)]
		[DefaultValue(Shortcut.None)]
		public Shortcut Shortcut
		{
			get
			{
				if( m_shortcut == Shortcut.None && GetCommandDefinition() != null && ChartUI != null && !IsRestrictedInDesign() )
					return GetCommandDefinition().GetShortcut();
				else
					return m_shortcut;
			}

			set
			{				
			}
		}

		/// <summary>
		/// Determines if the command will maintain its checked state
		/// </summary>
		[Category("Behavior")]
		[Description("Determines the checked style appearance of the command.")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool Toggled
		{
			get
			{
				return m_toggled;
			}

			set
			{
				if( m_toggled != value )
				{
					m_toggled = value;
				}
			}
		}

		/// <summary>
		/// Determines the command parameter to execute the command
		/// </summary>
		[Browsable(true)]
		[Category("Command")]
		[Description("The command parameter used to execute this command.")]
		[DefaultValue("")]
		public string Parameters
		{
			get
			{
				return m_parameters;
			}
			set
			{
				if (value == null)
					value = string.Empty;
                 
				m_parameters = value;
			}
		}

		#endregion

		#region SupportedElement

		/// <summary>
		/// Gets/Sets what chart element is current command applied to
		/// </summary>
		[Category("Command")]
		[Description("The chart elements that are applicable to this command.  This is reflected on the context menu only.")]
		[Browsable(true)]
		[Editor( typeof( FlagsValueEditor ), typeof( UITypeEditor ) )]
		public ContextElementType SupportedElements
		{
			get
			{
				return m_supportedElements;
			}
			set
			{
				m_supportedElements = value;
				this.Invalidate ();
			}
		}
        
		/// <summary>
		/// Determines if should serialize the SupportedElements
		/// </summary>
		/// <returns></returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeSupportedElements()
		{
			return (GetCommandDefinition() != null)?(m_supportedElements != GetCommandDefinition().GetSupportedElements()):false;
		}

		/// <summary>
		/// Reset the SupportedElements to its default value
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void ResetSupportedElements()
		{
			if( ShouldSerializeSupportedElements() )
				m_supportedElements = GetCommandDefinition().GetSupportedElements();
		}
		#endregion

		#region Popup Related Functions

		/// <summary>
		/// Determines the pop-up style of the command
		/// </summary>
		[Category("Behavior")]
		[Description("Determines the pop-up style of the object.")]
		[Browsable(true)]
		public CommandPopupStyle PopupStyle
		{
			get
			{
				return m_popupStyle;
			}
			set
			{
				m_popupStyle = value;
				Invalidate();
			}
		}
	   		
		/// <summary>
		/// Determines if should serilaize the PopupStyle
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializePopupStyle()
		{
			return ( GetCommandDefinition() == null )?false:(GetCommandDefinition().GetPopupStyle() != m_popupStyle);
		}

		/// <summary>
		/// Reset the PopupStyle
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetPopupStyle()
		{
			if( ShouldSerializePopupStyle() )
				m_popupStyle = GetCommandDefinition().GetPopupStyle();
		}
		
		#endregion

        /// <summary>
        /// Gets the command definition
        /// </summary>
        /// <returns></returns>
        internal CommandBase GetCommandDefinition()
        {
		   if( commandDefinition != null && commandDefinition.GetCommandType() != m_commandType )
				commandDefinition = null;
				
		   if( commandDefinition == null )
				commandDefinition = CommandDefinitionRegistry.CreateCommandMetadata( m_commandType );

		   return commandDefinition;
		}

		/// <summary>
		/// Gets the parent command if the command is a sub command
		/// </summary>
		/// <returns></returns>
		internal Command GetParentCommand()
		{
			if( Collection != null && ((ChartElement)Collection).Parent is Command )
				return (Command)((ChartElement)Collection).Parent;
			return null;
		}

		/// <summary>
		/// Gets the default sub command
		/// </summary>
		/// <returns></returns>
		internal Command GetDefaultSubCommand()
		{
			return m_defaultSubCommand;
		}

		/// <summary>
		/// Sets the default sub command and updates the user interface
		/// </summary>
		/// <param name="command"></param>
		internal void ApplyDefaultSubCommand( Command command )
		{
			if( m_defaultSubCommand != command )
			{
				m_defaultSubCommand = command;
				RefreshAllUI();
			}
		}

		/// <summary>
		/// Gets the list of the user interface objects of the command
		/// </summary>
		/// <returns></returns>
		internal System.Collections.ArrayList GetUIItems()
		{
			return m_commandUIList;
		}

		/// <summary>
		/// Gets the image index of the command
		/// </summary>
		/// <returns></returns>
		internal int GetImageIndex()
		{
			return -1;
		}

		/// <summary>
		/// Returns true if the command is a reserved command
		/// </summary>
		/// <returns></returns>
		internal bool IsBuiltIn()
		{
			return m_isReserved;
		}

		/// <summary>
		/// Sets the reserved command flag
		/// </summary>
		/// <param name="builtIn"></param>
		internal void SetBuiltIn( bool builtIn )
		{
			m_isReserved = builtIn;
		}

		/// <summary>
		/// Returns true if the commands are loaded for design time use
		/// </summary>
		/// <returns></returns>
		internal bool IsInDesignMode()
		{
			return ChartUI != null && ChartUI.GetImageImporter() != null && ChartUI.GetImageImporter().LoadingForDesignTimeUse;
		}
	
		#region CommandMovement Functions
		
		/// <summary>
		/// Gets/Sets the index of the command in collection
		/// </summary>
		[Description("The index determines the order of the command in the collection.")]
		[Browsable(false)]		
		public int Index
		{
			get
			{
				return index;
			}

			set
			{
				if( value < 0 )
					throw new ApplicationException( "IndexMustBeGreaterThanZeroMessage" );
				if( index != value )
				{
					// Update command
					index = value;		
				
					// Update collection
					if( Collection != null )
						((CommandCollection)Collection).ReorderCommand( this );
				}
			}
		}

		/// <summary>
		/// Determines if should serialize the index
		/// </summary>
		/// <returns></returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeIndex()
		{
			return !(index == defaultIndex);
		}
		
		/// <summary>
		/// Reset the Index
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetIndex()
		{
			if( ShouldSerializeIndex() )
				Index = defaultIndex;
		}
		#endregion

		#region Command Execution
		/// <summary>
		/// Sets the default command that will be executed on the parent command
		/// </summary>
		/// <param name="command"></param>
		public void SetDefaultSubCommand( Command command )
		{
			// Check if the command is parent command and has this command as own sub command
			if( this.SubCommands.Contains( command ) )
				ApplyDefaultSubCommand( command );
		}

		/// <summary>
		/// Executes the command on the command UI objects.
		/// </summary>
		public virtual bool Execute()
		{
			return Execute( null, Parameters );
		}
		
		/// <summary>
		/// Executes the command on the selected object.
		/// </summary>
		/// <param name="selectedObject"></param>
		/// <returns></returns>
		public virtual bool Execute( object selectedObject )
		{
			return Execute( selectedObject, Parameters );
		}
		
		/// <summary>
		/// Executes the command on the command UI objects.
		/// </summary>
		/// <param name="parameters"></param>
		public virtual bool Execute( object selectedObject, string parameters )
		{			
			CommandResult result = new CommandResult();
			if( GetDefaultSubCommand() != null )
				return GetDefaultSubCommand().Execute( selectedObject, parameters );
				
			if( parameters == string.Empty )
				parameters = Parameters;
				
			if( parameters.StartsWith( "\\" ) && parameters.EndsWith( "\\\\" ) )
				parameters += Parameters;

            if (!ChartUI.GetImageImporter().IsActiveInstance())
            {
                // Create arguments
                CommandFiringArgs args = new CommandFiringArgs(this, selectedObject);

                // Fire the Execute start
                ChartUI.OnCommand(args);

                if (!args.aborted)
                {
                    bool invalidate = (ToggleStyle == ToggleStyle.Auto) ? false : true;

                    if (ToggleStyle == ToggleStyle.Toggled)
                    {
                        // Toggle
                        Toggled = !Toggled;
                    }
                    else if (ToggleStyle == ToggleStyle.Grouped)
                    {
                        // Check own state
                        SetGroupedCommandProperties();
                    }

                    result = GetCommandDefinition().Execute(this, args.Context, parameters);

                    // Fire the Execute end
                    ChartUI.OnCommand(new CommandFiredArgs(this));

                    // Should update
                    if (invalidate)
                        RefreshUIPart(UpdateUIPart.State);
                }

                if (GetParentCommand() != null && GetParentCommand().GetCommandDefinition().CommandInterface == CommandInterfaceType.Mixed &&
                    GetParentCommand().UseLastSubCommand)
                    GetParentCommand().ApplyDefaultSubCommand(this);

                // Check for errors
                if (result.HasError && result.ErrorMessage != string.Empty)
                    throw new ApplicationException(result.ErrorMessage);
            }

			return result.Success();
		}

        /// <summary>
        /// Returns true if command can be executed
        /// </summary>
        /// <returns></returns>
        public bool IsEnabled()
        {
            return IsEnabled(null, Parameters);
        }

        /// <summary>
        /// Returns true if command can be executed
        /// </summary>
        /// <returns></returns>
        public bool IsEnabled(object context)
        {
            return IsEnabled(context, Parameters);
		}

		/// <summary>
		/// Returns true if command can be executed
		/// </summary>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public bool IsEnabled( object context, string parameters )
		{			
			if( Enabled )
			{
				if( GetDefaultSubCommand() != null )
				{
					return GetDefaultSubCommand().IsEnabled( context, parameters );
				}
				else
				{
					if( GetCommandDefinition() != null )
					{
						return GetCommandDefinition().GetEnableState( this, context, parameters );
					}
				}
			}
				
			return false;
		}

        /// <summary>
        /// Returns true if the command is toggled
        /// </summary>
        /// <returns></returns>
        public bool IsToggled()
        {
            return IsToggled(null, Parameters);
        }

		/// <summary>
		/// Returns true if the command is toggled
		/// </summary>
		/// <returns></returns>
        public bool IsToggled( object context)
		{
            return IsToggled(context, Parameters);
        }

		/// <summary>
		/// Returns true if the command is toggled
		/// </summary>
		/// <returns></returns>
        public bool IsToggled(object context, string parameters)
        {
            if( ChartUI == null )
            {
                return Toggled;
            }

            if( GetDefaultSubCommand() == null )
            {
                // If in top level command, update this command
                if( ToggleStyle == ToggleStyle.Auto )
                {
                    if( GetCommandDefinition() != null )
                    {
                        return GetCommandDefinition().GetToggleState( this, context, parameters );
                    }
                }
                else
                {
                    return Toggled;
                }
            }
            else
            {
                return GetDefaultSubCommand().IsToggled( context, parameters );
            }

            return false;
        }
		
		/// <summary>
		/// Sets all commands in the toggle group, this member has toggled objects
		/// </summary>
		private void SetGroupedCommandProperties()
		{
			if (this.ToggleStyle == ToggleStyle.Grouped)
			{
				m_toggled = true;

				CommandCollection list;
				if( this.GetParentCommand() == null )
				{
					list = (CommandCollection)this.Collection;
				}
				else
				{
					list = this.GetParentCommand().SubCommands;
				}
				
				if (list != null)
				{
					int groupIndex = ToggleGroupID;

					foreach (Command cmd in list)
					{
						if (cmd.ToggleGroupID == groupIndex)
						{
							if (cmd != this)
							{
								cmd.m_toggled = false;
								cmd.RefreshUIPart( UpdateUIPart.State );
							}
						}
					}
				}
			}
		}

		#endregion

		#region Public Methods				
		/// <summary>
		/// Textual representation of the command
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Name;
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Copies the settings and sub commands from another command
		/// </summary>
		/// <param name="command"></param>
		internal void CopyFrom( Command command )
		{
			m_text = command.m_text;
			m_description = command.m_description;
			m_imageName = command.m_imageName;
			m_enabled = command.m_enabled;
			m_visible = command.m_visible;
			m_shortcut = command.m_shortcut;
			m_parameters = command.m_parameters;
			m_toggleStyle = command.m_toggleStyle;
			m_popupStyle = command.m_popupStyle;
			m_useLastSubCommand = command.UseLastSubCommand;
			m_toggled = command.m_toggled;
			m_groupID = command.m_groupID;
			m_supportedElements = command.m_supportedElements;
			if( command.Index != -1 )
				Index = command.Index;

			foreach( Command cmd in command.SubCommands )
				m_subItems.Add( cmd );
		}

		/// <summary>
		/// Returns true if the command is restricted in the active instance
		/// </summary>
		/// <returns></returns>
		internal bool IsRestrictedInDesign()
		{
			return ChartUI.GetImageImporter().IsActiveInstance() && !skipDesignRestriction;
		}

		/// <summary>
		/// Initializes the command when it is added to the collection
		/// </summary>
		internal override void OnAdded()
		{
			base.OnAdded();
			((ChartElement)m_subItems).Chart = ((ChartElement)this).Chart;
			index = Collection.IndexOf( this );
			defaultIndex = index;

			if( CommandType != ChartCommandType.Separator && CommandType != ChartCommandType.Spacer )
			{
				Command existingCommand = ((CommandCollection)Collection).FindCommand( GetLookupKey() );
				if( existingCommand != null && existingCommand != this )
					throw new ApplicationException( Dundas.Olap.WebUIControls.ChartUI.GetResourceString( StringDecoder.Decode( "ᒬᓘᓖᓖᓊᓗᓍᒲᒭᒭᓞᓙᓕᓒᓌᓊᓝᓎᓍ" ), new object[] { CommandType.ToString(), CommandID } ) );
			}
		}

		/// <summary>
		/// Determines if the command can be removed from the collection
		/// </summary>
		/// <returns></returns>
		internal override bool CanRemove()
		{
			return !IsBuiltIn();
		}

		/// <summary>
		/// Changes all member of the command to default value
		/// </summary>
		internal void ResetAllProperties()
		{
			// Reset all properties of the command
			m_text = string.Empty;
			m_description = string.Empty;
			m_imageName = string.Empty;
			m_groupID = 0;
			ResetEnabled();
			m_visible = true;
			m_toggled = false;
			m_shortcut = Shortcut.None;
			m_parameters = string.Empty;
			m_toggleStyle = ToggleStyle.Auto;
			ResetPopupStyle();
			ResetUseLastSubCommand();
				
			// Reset all children
			ResetCommands();	
	
			Invalidate();
		}

		/// <summary>
		/// Checks the flags and global settings to determine the command state
		/// </summary>
		/// <returns></returns>
		internal bool HasNonDefaultState()
		{
			if( !IsBuiltIn() )
				return true;
			if( CommandID != 0 )
				return true;
			if( ShouldSerializeIndex() )
				return true;
						
			// Try to modify any of the attributes
			if( ShouldSerializeText() )
				return true;
			if( ShouldSerializeImage() )
				return true;
            if (ShouldSerializeDescription())
                return true;
			if( m_parameters != string.Empty )
				return true;
			if( ShouldSerializeEnabled() )
				return true;
			if( !m_visible )
				return true;
			if( m_toggled )
				return true;
			if( m_shortcut != GetCommandDefinition().GetShortcut() )
				return true;
			if( ShouldSerializePopupStyle() )
				return true;
			if( ShouldSerializeSupportedElements() )
				return true;
			if( ShouldSerializeUseLastSubCommand() )
				return true;
			if( ToggleStyle != ToggleStyle.Auto )
				return true;
			if( ToggleGroupID != 0 )
				return true;
			if (m_subItems.HasFlaggedCommand())
				return true;

			return false;
		}
			
		/// <summary>
		/// Recreates the sub commands of a reserved command from its definition
		/// </summary>
		internal void RebuildSubCommands()
		{
			if( m_isReserved )
			{
				// Clear current items
				m_subItems.Clear();
						
				foreach( CommandBase md in GetCommandDefinition().GetSubCommandDefinitions() )
				{
					Command cmd = new Command( md.GetCommandType() );
							
					// Add to collection
					m_subItems.Add( cmd );
				}
			}
		}

		internal System.Drawing.Size GetGridSize(int childCommandCount)
		{
			return ComputeGridSize(childCommandCount);
		}

		internal static System.Drawing.Size ComputeGridSize(int childCommandCount)
		{
			System.Drawing.Size retSize = new System.Drawing.Size(0, 0);
			if (childCommandCount < 3)
			{
				retSize.Height = 1;
				retSize.Width = childCommandCount;
			}
			else
			{
				// find square
				int halfPoint = (int)Math.Ceiling(Math.Sqrt((double)childCommandCount));

				// if square has exact size
				int heightOfSquare = halfPoint;
				retSize.Height = heightOfSquare;
				retSize.Width = halfPoint;
				if ((heightOfSquare * halfPoint) == childCommandCount)
				{
					return retSize;
				}

				// in array "goodRetSize" we will search for best solution and store all possible solutions
				System.Collections.ArrayList	goodRetSize = new System.Collections.ArrayList();

				if(childCommandCount>14)
					halfPoint = halfPoint +  halfPoint - 1;   //we can omit half of searching for big number of childs in list 
				else
					halfPoint = halfPoint * 2;
				// searching for close sizes (for example for 14 childs sizes are: 3x5 <- (up) 14 -> 4x4 and we must find 3x5 as winer solution)
				while(halfPoint > 1)
				{
					halfPoint--;
					for(int width = heightOfSquare; width > 1; width--)
					{
						goodRetSize.Add(new System.Drawing.Rectangle(halfPoint, width, width*halfPoint, 0));
					}
				}
		            
				// sorting all possible solution
				goodRetSize.Sort(new RectangleComparer(true));

				System.Collections.ArrayList	minSolutions = new System.Collections.ArrayList();
				// collect all solutions which are good
				foreach(System.Drawing.Rectangle rect in goodRetSize)
				{
					if(rect.Width == childCommandCount)	//size of solution is equal to childCommandCount
					{
						minSolutions.Add(rect);			//collect good solution
					}
				}

				//if exact solution has been found
				if(minSolutions.Count>0)
				{
					minSolutions.Sort(new RectangleComparer(false));
					System.Drawing.Rectangle rect = (System.Drawing.Rectangle)minSolutions[0];
					return new System.Drawing.Size (rect.X, ((System.Drawing.Rectangle)minSolutions[0]).Y);
				}
				//if exact solution is not found searching for solution with size >= childCommandCount
				else
				{
					minSolutions.Clear();
					int minRetSizeWidth = -1;
					foreach(System.Drawing.Rectangle rect in goodRetSize)
					{
						if(rect.Width >= childCommandCount) //size of solution must be >= childCommandCount
						{
							if(minRetSizeWidth == -1)	
								minRetSizeWidth = rect.Width;
							if(rect.Width != minRetSizeWidth)	//it's needed rectangles with minimum number of spare squares
								break;
							minSolutions.Add(rect);			//collect solutions  
						}
					}
					if(minSolutions.Count>0)
					{
						minSolutions.Sort(new RectangleComparer(false));  //sorting solutions and choose the best one (for example: 4x4 is bigger than 3x5
						System.Drawing.Rectangle rect = (System.Drawing.Rectangle)minSolutions[0];
						return new System.Drawing.Size (rect.X, ((System.Drawing.Rectangle)minSolutions[0]).Y);
					}
				}
				return retSize;
			}
			return retSize;
		}

		#endregion

		#region Event Related Functions

		/// <summary>
		/// Update all user interface objects of the command.
		/// </summary>
		internal void RefreshAllUI()
		{
			foreach( CommandUI cui in GetUIItems() )
				cui.OnUpdateUIPartState( UpdateUIPart.Complete );
			SubCommands.UpdateUI();
		}
		
		/// <summary>
		/// Fires the UpdateUIPart event.
		/// </summary>
		/// <param name="part"></param>
		internal void RefreshUIPart( UpdateUIPart part )
		{
			if( IsAttached() )
				foreach( CommandUI cui in GetUIItems() )
					cui.OnUpdateUIPartState( part );
		}
		#endregion

		#region Private Methods
		
		/// <summary>
		/// Updates related properties whenever the command type has changed
		/// </summary>
		private void OnCommandTypeChanged()
		{
			// Recalculate related properties
			ResetUseLastSubCommand();
			ResetEnabled();
			ResetPopupStyle();
			ResetSupportedElements();
		}

		/// <summary>
		/// Gets the key used to locate the command.
		/// </summary>
		/// <returns></returns>
		internal int GetLookupKey()
		{
			if( CommandID != 0 )
				return CommandID;
			else
				return (int)m_commandType;
		}

		/// <summary>
		/// Returnes the correct image name for the command
		/// </summary>
		/// <returns></returns>
		internal string GetImageName()
		{
			if( m_imageName == string.Empty && GetCommandDefinition() != null )
			{
				if( !useParentImage && GetDefaultSubCommand() != null )
					return GetDefaultSubCommand().GetImageName();
				else
					return GetCommandDefinition().Image;
			}
			
			return m_imageName;
		}

		/// <summary>
		/// Loads image 
		/// </summary>
		/// <returns></returns>
		internal Image LoadImage( bool useTransp )
		{	   
			Image retImage = null;

			if( GetImageName() != string.Empty )
			{
               if (HasPlaceholderImage())
                   return CreateBlankImage();
				
				// Tries to laod the image
				IImageService imageService = (IImageService)ChartUI.GetImageImporter().GetService(typeof(IImageService));
				if( imageService != null )
				{
					if( GetDefaultSubCommand() != null && GetDefaultSubCommand() is IImageProvider )       
						retImage = ((IImageProvider)GetDefaultSubCommand()).GetImage();

					if( retImage == null && GetCommandDefinition() is IImageProvider )
						retImage = ((IImageProvider)GetCommandDefinition()).GetImage();

					if (retImage == null)
						retImage = imageService.LoadImage(GetImageName());
						
					//Color translation color
					Color transpColor = Color.Magenta;
					if (m_transparentColor != Color.Empty)
						transpColor = m_transparentColor;
				
					if (CommandType != ChartCommandType.Separator && CommandType != ChartCommandType.Spacer)
						if (((Bitmap)retImage).Height < 16 || ((Bitmap)retImage).Width < 16)
						{
							RectangleF  rectF = FitRectangle(new RectangleF(0, 0, 16, 16), retImage.Size, true);
							Bitmap nBMP = new Bitmap(16, 16);
							using (Graphics gra = Graphics.FromImage(nBMP))
							{
								using (SolidBrush br = new SolidBrush(transpColor))
								{
									gra.FillRectangle(br, 0, 0, 16, 16);
								}
								gra.DrawImage(retImage, rectF);
							}
							retImage = nBMP;
						}
					if (useTransp)
						((Bitmap)retImage).MakeTransparent(transpColor);
				}
			}
			
			return retImage;
		}

		public System.Drawing.Image GetImage()
		{
			return LoadImage( true );
		}

		/// <summary>
		/// Returns true if the image name is the placeholder image name
		/// </summary>
		/// <returns></returns>
        internal bool HasPlaceholderImage()
		{
            return (String.Compare(m_imageName, StringDecoder.Decode("ᒑᓗᓘᓗᓎᒒ"), true, System.Globalization.CultureInfo.InvariantCulture) == 0);
		}

		/// <summary>
		/// Creates Empty image
		/// </summary>
		/// <returns></returns>
        internal Image CreateBlankImage()
		{
			Bitmap emptyImage = new Bitmap( 16, 16 );
			using( Graphics gr = Graphics.FromImage( emptyImage ) )
			{
				using( SolidBrush br = new SolidBrush( Color.Transparent ) )
				{
					gr.FillRectangle( br, 0,0,16,16 );
				}
			}
			return emptyImage;
		}
		/// <summary>
		/// Returns element type that is current command applied to
		/// </summary>
		internal ContextElementType GetEffectiveElements()
		{
			if (this.GetCommandDefinition() != null)
			{
				if (this.GetCommandDefinition().GetSupportedElements() != ContextElementType.Any)
					return (m_supportedElements & this.GetCommandDefinition().GetSupportedElements());
				else
					return m_supportedElements;
			}
			return ContextElementType.None;
		}


		
		#endregion


		#region Command Events
			
		/// <summary>
		/// Updates the user interface when the initialization ends
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="source"></param>
		/// <param name="parameters"></param>
		internal override void OnCommandMessage( CommandMessage msg, object source, object parameters )
		{
			base.OnCommandMessage( msg, source, parameters );

			// Check message
			switch( msg )
			{
				case( CommandMessage.EndInit ):
					RefreshUIPart( UpdateUIPart.Complete );					
					break;
			}
		}

        /// <summary>
        /// Notifies the message occurred.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="source"></param>
        /// <param name="parameters"></param>
        internal void SendCommandMessage( CommandMessage msg, object source, object parameters )
        {
            if (ChartUI != null)
            {
                ChartUI.OnCommand( msg, source, parameters );
            }
        }
		
		/// <summary>
		/// Updates the command toggled and enabled states (if extrernal update required)
		/// </summary>
		internal void RefreshUIState()
		{
			if( this.commandDefinition != null )
			{
				// Check toggled state
				if( commandDefinition.IsSupportState() && this.m_commandUIList.Count > 0 )
				{
					RefreshUIPart( UpdateUIPart.State );
				}
				else if( this.ToggleGroupID != 0 )
				{
					RefreshUIPart( UpdateUIPart.State );
				}

				// Update child commands as well
				foreach( Command cmd in this.m_subItems)
				{
					cmd.RefreshUIState();
				}
			}
		}
		
		internal static RectangleF FitRectangle(RectangleF imageRect, System.Drawing.SizeF realImageSize, bool toScale)
		{
			RectangleF resRect = imageRect;
			if (toScale == true)
			{
				float   scaleRatio = (float)realImageSize.Width/(float)realImageSize.Height;
				if ((float)imageRect.Size.Width/(float)imageRect.Size.Height > scaleRatio)
				{
					resRect.Height = imageRect.Size.Height;
					resRect.Width = resRect.Height*scaleRatio;
					resRect.X = resRect.X + ( imageRect.Size.Width - resRect.Width ) / 2;
				}
				else
				{
					resRect.Width = imageRect.Size.Width;
					resRect.Height = resRect.Width/scaleRatio;
					resRect.Y = resRect.Y + ( imageRect.Size.Height - resRect.Height ) / 2;
				}
			}
			else
			{
				resRect.Width = realImageSize.Width;
				resRect.Height = realImageSize.Height;
				resRect.X = resRect.X + ( imageRect.Size.Width - resRect.Width ) / 2;
				resRect.Y = resRect.Y + ( imageRect.Size.Height - resRect.Height ) / 2;
			}

			return resRect;
		}
		#endregion	


		#region CommandTypeConverter class

		/// <summary>
		/// Type converter for getting instance description
		/// </summary>
		internal class CommandTypeConverter : TypeConverter
		{
			/// <summary>
			/// Overrides the CanConvertTo function.
			/// </summary>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				// Class description
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					// Converts to InstanceDescriptor
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}
      
			/// <summary>
			/// Overrides the ConvertTo function.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				// Class description
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && 
					value is Command)
				{
					System.Reflection.ConstructorInfo ctor = typeof( Command ).GetConstructor(Type.EmptyTypes );
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, null, false);
				}
				
				return base.ConvertTo(context, culture, value, destinationType);
			}

			/// <summary>
			/// Overrides the GetProperties function.
			/// </summary>
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				// Filter the properties based on the command type
				PropertyDescriptorCollection oldProps = TypeDescriptor.GetProperties(value, false);
			
				// Should call standard implementation
				if (value is Command )
				{
					Command command = (Command)value;
                    if ((CommandItemsEditor.m_defaultCommand == command ||
						command.ChartUI != null))
					{
                        if ((CommandItemsEditor.m_defaultCommand == command ||
							command.ChartUI.GetImageImporter().IsActiveInstance()) )
						{
							PropertyDescriptorCollection newProps = new PropertyDescriptorCollection(null);
                            for (int i = 0; i < oldProps.Count; i++)
						    {
								bool hide = false;
								string name = oldProps[i].Name.ToUpper();
								
							    if (!oldProps[i].IsBrowsable)
									hide = true;
								
                                    if ( command.CommandType == ChartCommandType.Separator ||
                                        command.CommandType == ChartCommandType.Spacer )
								{
                                    hide = hide || name != "IMAGE";  
								}
										
                                if ( !command.AllowLastSubCommand )
                                {
                                    hide = hide || name == "USELASTSUBCOMMAND";
								}

                                if (command.IsBuiltIn() && "COMMANDTYPE|SUBCOMMANDS|".IndexOf(name) != -1)
                                {
                                    hide = true;
								}								

								if (!hide)
                                    newProps.Add(new CommandPropertyDescriptor(oldProps[i]));
							}
                            return newProps;
						}
					}					
				}
                return oldProps;
			}

			/// <summary>
			/// Overrides the GetPropertiesSupported function.
			/// </summary>
			public override bool GetPropertiesSupported(ITypeDescriptorContext context)
			{
				return true;
			}
		}

		#region CommandPropertyDescriptor class

		/// <summary>
		/// Custom * describes object properties on the fly.
		/// </summary>
		internal class CommandPropertyDescriptor : PropertyDescriptor
		{
			#region Class Members

			/// <summary>
			/// Property descriptor of the main object.
			/// </summary>
			private PropertyDescriptor m_baseProperty;
        
			#endregion

			#region Constructor

			/// <summary>
			/// Default constructor.
			/// </summary>
			/// <param name="basePropertyDescriptor">Property used to create new object.</param>
			public CommandPropertyDescriptor(
				PropertyDescriptor basePropertyDescriptor)
				: base(basePropertyDescriptor)
			{
				this.m_baseProperty = basePropertyDescriptor;
			}
			#endregion

			#region PropertyDescriptor Overrides

			/// <summary>
			/// Overrides PropertyDescriptor ComponentType property.
			/// </summary>
			public override Type ComponentType
			{
				get
				{
					return this.m_baseProperty.ComponentType;
				}
			}

			/// <summary>
			/// Overrides PropertyDescriptor DisplayName property.
			/// </summary>
			public override string DisplayName
			{
				get
				{
					return this.m_baseProperty.DisplayName;
				}
			}

			/// <summary>
			/// Overrides PropertyDescriptor IsBrowsable property.
			/// </summary>
			public override bool IsBrowsable
			{
				get
				{
					return this.m_baseProperty.IsBrowsable;
				}
			}

			/// <summary>
			/// Overrides PropertyDescriptor IsReadOnly property.
			/// </summary>
			public override bool IsReadOnly
			{
				get
				{
					return this.m_baseProperty.IsReadOnly;
				}
			}

			/// <summary>
			/// Overrides PropertyDescriptor PropertyType property.
			/// </summary>
			public override Type PropertyType
			{
				get
				{
					return this.m_baseProperty.PropertyType;
				}
			}

			/// <summary>
			/// Overrides PropertyDescriptor CanResetValue function.
			/// </summary>
			public override bool CanResetValue(object component)
			{
                if (this.m_baseProperty.Name == "SUBITEMS")
					return true;
                 
				return this.m_baseProperty.CanResetValue(component);
			}

			/// <summary>
			/// Overrides PropertyDescriptor GetValue function.
			/// </summary>
			public override object GetValue(object component)
			{
				return this.m_baseProperty.GetValue(component);
			}

			/// <summary>
			/// Overrides PropertyDescriptor ResetValue function.
			/// </summary>
			public override void ResetValue(object component)
			{
				Command command = (Command)component;

                if (this.m_baseProperty.Name == "SUBITEMS")
				{
					command.SubCommands.Clear();
					command.RebuildSubCommands();
				}

                if (this.m_baseProperty.Name == "TEXT")
					command.m_text = string.Empty;
                if (this.m_baseProperty.Name == "DESCRIPTION")
					command.m_description = string.Empty;
                if (this.m_baseProperty.Name == "IMAGE")
					command.m_imageName = string.Empty;
				
                if (this.m_baseProperty.Name == "SUPPORTEDELEMENTS")
                    command.ResetSupportedElements();
                if (this.m_baseProperty.Name == "USELASTSUBCOMMAND")
                    command.ResetUseLastSubCommand();
                if (this.m_baseProperty.Name == "ENABLED")
					command.ResetEnabled();
	  			
				this.m_baseProperty.ResetValue(component);
			}

			/// <summary>
			/// Overrides PropertyDescriptor ShouldSerializeValue function.
			/// </summary>
			public override bool ShouldSerializeValue(object component)
			{
				Command command = (Command)component;

                if( this.m_baseProperty.Name == "SUBITEMS" )
                    return command.m_subItems.HasFlaggedCommand();
				 
                if (this.m_baseProperty.Name == "SUPPORTEDELEMENTS")
					return command.ShouldSerializeSupportedElements();
                if (this.m_baseProperty.Name == "TEXT")
					return command.ShouldSerializeText();
                if (this.m_baseProperty.Name == "DESCRIPTION")
					return command.ShouldSerializeDescription();
                if (this.m_baseProperty.Name == "IMAGE")
					return command.ShouldSerializeImage();
                if (this.m_baseProperty.Name == "POPUPSTYLE")
					return command.ShouldSerializePopupStyle();
                if (this.m_baseProperty.Name == "USELASTSUBCOMMAND")
					return command.ShouldSerializeUseLastSubCommand();
                if (this.m_baseProperty.Name == "ENABLED")
					return command.ShouldSerializeEnabled();	
  			
				return this.m_baseProperty.ShouldSerializeValue(component);
			}

			/// <summary>
			/// Overrides PropertyDescriptor SetValue function.
			/// </summary>
			public override void SetValue(object component, object value)
			{
				this.m_baseProperty.SetValue(component, value);
			}
			#endregion
		}

		#endregion
		#endregion

		#region ChartCommandTypeConverter class

		/// <summary>
		/// Lists the supported command types.
		/// </summary>
		internal class ChartCommandTypeConverter : EnumConverter
		{
			/// <summary>
			/// Default constructor.
			/// </summary>
			public ChartCommandTypeConverter(Type type) : base(type)
			{
			}

			/// <summary>
			/// Overrides the GetStandardValuesSupported.
			/// </summary>
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}
 			/// <summary>
			/// Overrides the GetStandardValuesExclusive.
			/// </summary>
			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return true;
			}

			/// <summary>
			/// Overrides the GetStandardValues.
			/// </summary>
			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{		
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				// Add all supported types to the list
				foreach( CommandBase md in CommandDefinitionRegistry.CreateCommandMetadata())
				{
					list.Add( md.GetCommandType() );
				}
				return new TypeConverter.StandardValuesCollection(list);
			}
		}

		#endregion

		#region CommandImageEditor class

		/// <summary>
		/// Image editor override
		/// </summary>
		internal class CommandImageEditor : ChartImageEditor
		{
			/// <summary>
			/// Paints image preview in the prop grid
			/// </summary>
			public override void PaintValue( PaintValueEventArgs e )
			{
				try
				{	
						
					if( e.Context != null && e.Context.Instance != null && e.Context.Instance is Command )
					{
						Command c1 = (Command)(e.Context.Instance);
						
						System.Drawing.Image image = c1.GetImage();

						if (image != null)
						{
							// Draw the command image
							e.Graphics.DrawImage(image, e.Bounds);
						}
					}
				}
				catch
				{
				}
			}
		}

		#endregion

		#region RectangleComparer class
		/// <summary>
		/// Rectangle comparer
		/// </summary>
		private class RectangleComparer : System.Collections.IComparer
		{
			// rule which is used for sorting and searching (true - compare width, else compare the difference of X and Y)
			private bool	boolWidth = true;

			/// <summary>
			/// Constructor with flag for sorting rule
			/// </summary>
			internal RectangleComparer( bool countWidth )
			{
				boolWidth = countWidth;
			}

			/// <summary>
			/// Comparing
			/// </summary>
			public int Compare( object x , object y )
			{
				if(boolWidth)
				{
					if(((System.Drawing.Rectangle)x).Width > ((System.Drawing.Rectangle)y).Width)
						return 1;
					else if(((System.Drawing.Rectangle)x).Width < ((System.Drawing.Rectangle)y).Width)
						return -1;
					else
						return 0;
				}
				else
				{
					int squareX = ((System.Drawing.Rectangle)x).X - ((System.Drawing.Rectangle)x).Y;
					int squareY = ((System.Drawing.Rectangle)y).X - ((System.Drawing.Rectangle)y).Y;
					if(squareX > squareY)
						return 1;
					else if (squareX < squareY)
						return -1;
					else
						return 0;
				}
			}
		}
		#endregion

	}// End of Command class
}
