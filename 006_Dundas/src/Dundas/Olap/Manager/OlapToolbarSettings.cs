using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;

namespace Dundas.Olap.Manager
{
	/// <summary>
	/// Toolbar settings of a control: the commands the control offers to the OLAP toolbar, their
	/// place among the commands of other controls, and how the toolbar shows them. Derived settings
	/// supply the commands and the default order.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class OlapToolbarSettings : IToolbarClient
	{
		#region Members

		private Control owner;
		private bool autoShowToolbars = true;
		private bool visible = true;
		private OlapToolbarOrientation orientation = OlapToolbarOrientation.Horizontal;
		private string layout = string.Empty;
		private int top;
		private int left;
		private int groupPriority = -1;
		private bool isChanged = true;
		private ToolbarSeparatorPlacement separatorPlacement = ToolbarSeparatorPlacement.BeforeGroup;

		#endregion // Members

		/// <summary>
		/// Initializes the settings of the given control.
		/// </summary>
		/// <param name="owner">The control that offers the commands.</param>
		public OlapToolbarSettings(Control owner)
		{
			this.owner = owner;
		}

		#region Properties

		/// <summary>
		/// Gets the control that offers the commands.
		/// </summary>
		[Browsable(false)]
		public Control Owner
		{
			get { return this.owner; }
		}

		/// <summary>
		/// Gets or sets a flag that indicates if the toolbar is shown when the control gets the focus.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(true)]
		public bool AutoShowToolbars
		{
			get { return this.autoShowToolbars; }
			set { this.autoShowToolbars = value; }
		}

		/// <summary>
		/// Gets or sets a flag that indicates if the commands are shown.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(true)]
		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; this.Invalidate(); }
		}

		/// <summary>
		/// Gets or sets the orientation of the toolbar.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(OlapToolbarOrientation.Horizontal)]
		public OlapToolbarOrientation Orientation
		{
			get { return this.orientation; }
			set { this.orientation = value; this.Invalidate(); }
		}

		/// <summary>
		/// Gets or sets the name of the layout the toolbar position belongs to.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue("")]
		public string Layout
		{
			get { return this.layout; }
			set { this.layout = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// Gets or sets the top position of a floating toolbar, in pixels.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(0)]
		public int Top
		{
			get { return this.top; }
			set { this.top = value; }
		}

		/// <summary>
		/// Gets or sets the left position of a floating toolbar, in pixels.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(0)]
		public int Left
		{
			get { return this.left; }
			set { this.left = value; }
		}

		/// <summary>
		/// Gets or sets the order of this control's commands among the commands of other controls;
		/// by default the order base of the settings.
		/// </summary>
		[NotifyParentProperty(true)]
		public int GroupPriority
		{
			get { return this.groupPriority < 0 ? this.GetDefaultOrderBase() : this.groupPriority; }
			set { this.groupPriority = value; }
		}

		/// <summary>
		/// Gets or sets where separators are placed around this control's commands.
		/// </summary>
		[NotifyParentProperty(true), DefaultValue(ToolbarSeparatorPlacement.BeforeGroup)]
		public virtual ToolbarSeparatorPlacement SeparatorPlacement
		{
			get { return this.separatorPlacement; }
			set { this.separatorPlacement = value; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Gets the order base of this control's commands.
		/// </summary>
		protected virtual int GetDefaultOrderBase()
		{
			return 0;
		}

		/// <summary>
		/// Gets the commands the control offers.
		/// </summary>
		protected virtual IList<ICommand> GetEmbededCommands()
		{
			return new List<ICommand>();
		}

		/// <summary>
		/// Marks the commands as changed, so the toolbar shows them anew.
		/// </summary>
		public void Invalidate()
		{
			this.isChanged = true;
		}

		/// <summary>
		/// Returns the settings as one string of name=value pairs separated by semicolons.
		/// </summary>
		public string SaveState()
		{
			return string.Format(CultureInfo.InvariantCulture, "Visible={0};Orientation={1};Layout={2};Top={3};Left={4};AutoShow={5};Separators={6}",
				this.visible, this.orientation, this.layout, this.top, this.left, this.autoShowToolbars, this.separatorPlacement);
		}

		#endregion // Methods

		#region IToolbarClient Members

		string IToolbarClient.ToolbarClientID
		{
			get { return this.owner == null ? string.Empty : this.owner.ClientID; }
		}

		IEnumerable<ICommand> IToolbarClient.Commands
		{
			get { return this.visible ? this.GetEmbededCommands() : new List<ICommand>(); }
		}

		int IToolbarClient.GroupOrderBase
		{
			get { return this.GroupPriority; }
		}

		bool IToolbarClient.IsChanged
		{
			get { return this.isChanged; }
			set { this.isChanged = value; }
		}

		#endregion // IToolbarClient Members
	}
}
