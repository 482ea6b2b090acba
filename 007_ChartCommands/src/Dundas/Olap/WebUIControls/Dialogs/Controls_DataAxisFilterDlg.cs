/*
 * A popup dialog control that edits sorting and filtering for one data axis of the current report.
 * Page_Load reads the axis from the dialog's parameter string, fills the measure and condition
 * lists and shows the current settings. Render attaches client script to the OK button and the
 * three group checkboxes. On OK, BtnOKClick loads the posted form values into the child controls
 * and checks the numeric fields. It then writes the top/bottom, condition and sorting groups to
 * that axis's MemberSortingAndFiltering, reloads the data and registers a client script expression
 * with the manager.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using System.Collections;
using ChartCommands;

namespace Dundas.Olap.WebUIControls.Dialogs
{
	/// <summary>
	/// Hidden from the designer toolbox.
	/// </summary>
	[ToolboxItem(false)]
	public class Controls_DataAxisFilterDlg : Dundas.Olap.WebUIControls.Dialogs.ASP.Controls_DataAxisFilterDlg_Ascx, IOlapPopupDialog
	{
		/// <summary>
		/// Raw parameter string, set through IOlapPopupDialog.Parameters and parsed as a query
		/// string in Page_Load.
		/// </summary>
		private string									   m_strParameters = string.Empty;
		private OlapManager                                m_olapManager;

		/// <summary>
		/// Used as the index into the report's AxisDescriptors; its setter also drops the cached
		/// settings object.
		/// </summary>
		private DataAxisType                               m_daDataAxisType;
		private MemberSortingAndFiltering                  m_msfSortingAndFiltering;
		private string									   m_strTitle = StringDecoder.a("ᒼᓘᓛᓝᓒᓗᓐᒉᓊᓗᓍᒉᒯᓒᓕᓝᓎᓛᓒᓗᓐ");
		private bool									   m_bDialogPostBack;

		#region Event Handlers
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Parameters is an explicit interface member, hence the read through PopupDialog.
			QueryStringCollection parameters = QueryStringCollection.Parse( PopupDialog.Parameters );
			// When the axis key is missing, DataAxisType keeps its current value; Enum.Parse
			// throws if the text names no DataAxisType member.
			if (parameters[StringDecoder.a("ᒪᓡᓒᓜᒽᓢᓙᓎ")]!=null)
			{
				//Initialize.
				this.DataAxisType = (DataAxisType)Enum.Parse(typeof(DataAxisType), parameters[StringDecoder.a("ᒪᓡᓒᓜᒽᓢᓙᓎ")]);
			}
			// Runs after the axis is set, so the settings shown belong to that axis.
			InitializeDialog();
		}
		/// <summary>
		/// Initializes the component tree.
		/// </summary>
		protected override void FrameworkInitialize()
		{
			// The base call builds the child controls, so handlers and CSS classes are applied
			// after it.
			base.FrameworkInitialize();
			InitializeComponent();

			ChartWebHelpers.ApplyDefaultCssClassRecursive(this);
		}

		private void InitializeComponent()
		{
			this.btnOK.Click += new System.EventHandler(BtnOKClick);
			this.DivDialog.Style[StringDecoder.a("ᓠᓒᓍᓝᓑ")] = StringDecoder.a("ᒝᒙᒙᓙᓡ");
		}
		#endregion

		#region IOlapPopupDialog Members
		/// <summary>
		/// Gets this object as a popup dialog.
		/// </summary>
		private IOlapPopupDialog PopupDialog
		{
			// Returns this, so explicitly implemented members such as Parameters can be read
			// without a cast.
			get{ return this; }
		}

		/// <summary>
		/// Gets/sets reference to OlapManager object.
		/// </summary>
		OlapManager IOlapPopupDialog.OlapManager
		{
			get{ return m_olapManager; }
			set{ m_olapManager = value; }
		}

		/// <summary>
		/// Gets/sets Parameters for the Dialog. Will be serialized within Dialog object.
		/// </summary>
		string IOlapPopupDialog.Parameters
		{
			get{ return m_strParameters; }
			set{ m_strParameters = value; }
		}

		/// <summary>
		/// Gets/sets title of the Dialog.
		/// </summary>
		public string Caption
		{
			get{ return m_strTitle; }
			set{ m_strTitle = value;}
		}

		/// <summary>
		/// Gets/sets flag whether this dialog is performing post-back and hence
		/// need to prerform post-back data handling.
		/// </summary>
		bool IOlapPopupDialog.DialogPostBack
		{
			get{ return m_bDialogPostBack;}
			set{ m_bDialogPostBack = value;}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets reference to the OlapManager.
		/// </summary>
		internal OlapManager OlapManager
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{ return this.m_olapManager;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set{ this.m_olapManager = value;}
		}

		/// <summary>
		/// Gets/sets the data axis type for the filtering and sorting.
		/// </summary>
		internal DataAxisType DataAxisType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get{ return this.m_daDataAxisType;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{ 
				m_daDataAxisType = value;
				// Forces SortingAndFiltering to look up the descriptor for the new axis.
				m_msfSortingAndFiltering = null;
			}
		}

		/// <summary>
		/// Gets the current sorting and filtering object.
		/// </summary>
		internal MemberSortingAndFiltering SortingAndFiltering
		{
			get
			{
				// Reads the report's descriptor on each access without storing it; example: axis
				// value 1 reads AxisDescriptors[1]. With no current report it falls back to the
				// field, which can be null.
				if(m_msfSortingAndFiltering == null && this.OlapManager.CurrentOlapReport != null)
					return this.OlapManager.CurrentOlapReport.AxisDescriptors[(int)this.DataAxisType].SortingAndFiltering;
				else
					return m_msfSortingAndFiltering;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Sets four fixed inline style entries; Render applies them to each of the three group
		/// checkboxes.
		/// </summary>
		private void InitializeCheckBox(CheckBox c)
		{
			c.Attributes.CssStyle[StringDecoder.a("ᓙᓘᓜᓒᓝᓒᓘᓗ")] = StringDecoder.a("ᓛᓎᓕᓊᓝᓒᓟᓎ");
			c.Attributes.CssStyle[StringDecoder.a("ᓝᓘᓙ")] = StringDecoder.a("ᒖᒚᒝᓙᓡ");
			c.Attributes.CssStyle[StringDecoder.a("ᓣᒖᓒᓗᓍᓎᓡ")] = StringDecoder.a("ᒚᒙᒙ");
			c.Attributes.CssStyle[StringDecoder.a("ᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒖᓌᓘᓕᓘᓛ")] = StringDecoder.a("ᓠᓑᓒᓝᓎ");
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// The attribute gets the manager's callback reference for btnOK plus a fixed script
			// suffix, and the server Click handler attached in InitializeComponent is removed.
			btnOK.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] = OlapManager.GetCallbackEventReference(btnOK, string.Empty, string.Empty) + StringDecoder.a("ᒤᒉᓛᓎᓝᓞᓛᓗᒉᓏᓊᓕᓜᓎᒤ");
			btnOK.Click -= new System.EventHandler(this.BtnOKClick);

			// The script strings embed this control's ClientID, and for the filter checkbox also
			// the condition list's ClientID, so each rendered instance refers to its own element
			// ids.
			string strClientID = this.ClientID;
			this.checkBoxFilter.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] =
				StringDecoder.a("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓍᓒᓜᓊᓋᓕᓎᒮᓕᓖᒑᒐ") + strClientID + StringDecoder.a("ᓈᓝᓊᓋᓕᓎᒚᒐᒕᒉᒊᓝᓑᓒᓜᒗᓌᓑᓎᓌᓔᓎᓍᒒᒤ") + 
					comboBoxFilterCondition.ClientID + StringDecoder.a("ᒗᓘᓗᓌᓑᓊᓗᓐᓎᒑᒒ");

			this.checkBoxFiltertopBottom.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] =
				StringDecoder.a("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓍᓒᓜᓊᓋᓕᓎᒮᓕᓖᒑᒐ") + strClientID + StringDecoder.a("ᓈᓝᓊᓋᓕᓎᒛᒐᒕᒉᒊᓝᓑᓒᓜᒗᓌᓑᓎᓌᓔᓎᓍᒒᒤ");

			this.checkBoxSorting.Attributes[StringDecoder.a("ᓘᓗᓌᓕᓒᓌᓔ")] =
				StringDecoder.a("ᒭᓞᓗᓍᓊᓜᓈᒹᒹᒗᓍᓒᓜᓊᓋᓕᓎᒮᓕᓖᒑᒐ") + strClientID + StringDecoder.a("ᓈᓝᓊᓋᓕᓎᒜᒐᒕᒉᒊᓝᓑᓒᓜᒗᓌᓑᓎᓌᓔᓎᓍᒒᒤ");

			this.comboBoxFilterCondition.Attributes[StringDecoder.a("ᓘᓗᓌᓑᓊᓗᓐᓎ")] =
				strClientID + StringDecoder.a("ᓈᓝᓎᓡᓝᒫᓘᓡᒯᓒᓕᓝᓎᓛᒿᓊᓕᓞᓎᒛᒗᓍᓒᓜᓊᓋᓕᓎᓍᒉᒦᒉᓝᓑᓒᓜᒗᓟᓊᓕᓞᓎᒗᓒᓗᓍᓎᓡᒸᓏᒑᒐᒫᓎᓝᓠᓎᓎᓗᒐᒒᒉᒦᒦᒉᒖᒚᒤ");

			this.InitializeCheckBox(this.checkBoxFilter);
			this.InitializeCheckBox(this.checkBoxFiltertopBottom);
			this.InitializeCheckBox(this.checkBoxSorting);

			base.Render (writer);
		}
		#endregion

		#region DoPostBackLoad

		/// <summary>
		/// Depth-first walk that adds a control before its descendants and also searches inside
		/// matching controls. The result may be empty but is never null. Example: a Panel holding a
		/// TextBox yields just that TextBox for typeof(TextBox).
		/// </summary>
		protected System.Collections.IList GetElementsByType( ControlCollection controls, Type type )
		{
			ArrayList list_controls = new ArrayList();

			foreach( Control c in controls )
			{
				if( type.IsInstanceOfType( c ) )
				{
					list_controls.Add( c );
				}

				if( c.Controls.Count > 0 )
				{
					list_controls.AddRange( GetElementsByType( c.Controls, type ) );
				}
			}

			return list_controls;
		}

		/// <summary>
		/// Loads posted data for one control when it handles post-back data.
		/// </summary>
		private void DoPostbackLoad( Control c )
		{
			if( c is IPostBackDataHandler )
				( c as IPostBackDataHandler ).LoadPostData( c.UniqueID, Request.Form );
		}

		/// <summary>
		/// Pushes the submitted form values into every CheckBox, TextBox and DropDownList in the
		/// tree, keyed by each control's UniqueID, so BtnOKClick reads what was entered.
		/// </summary>
		private void DoPostbackLoad()
		{
			ArrayList ctrls_to_process = new ArrayList();

			ctrls_to_process.AddRange( GetElementsByType( this.Controls, typeof( CheckBox ) ) );
			ctrls_to_process.AddRange( GetElementsByType( this.Controls, typeof( TextBox ) ) );
			ctrls_to_process.AddRange( GetElementsByType( this.Controls, typeof( DropDownList ) ) );
    
			foreach( Control c in ctrls_to_process)
			{
				if(c is IPostBackDataHandler)
					(c as IPostBackDataHandler ).LoadPostData(c.UniqueID,Request.Form);
			}
		}
		#endregion

		#region Event Handlers
		private void BtnOKClick(object sender, System.EventArgs e)
		{
			// The self-assignment is there for the setter's side effect: it clears the cached
			// settings, so SortingAndFiltering reads the current report's descriptor.
			this.DataAxisType = this.DataAxisType;
			DoPostbackLoad();
			// On invalid input nothing is written; NumbersValid has already queued the client
			// message.
			if (!NumbersValid())
				return;
			// Filter and Sorting Settings

			// Top/Bottom Explicit Selection for Atom Setting
			if(this.checkBoxFiltertopBottom.Checked)
			{
				// The list index is offset by one from the enum value, the inverse of
				// InitializeDialog's -1: index 0 gives value 1, index 2 gives value 3.
				SortingAndFiltering.FilterTopBottomType = (FilterTopBottomType)(comboBoxTopBottomFilterType.SelectedIndex + 1);
				SortingAndFiltering.FilterTopBottomBreaksHierarchy = checkBoxTopFilterBreakHirarchy.Checked;
				// NumbersValid checked this text with TryParse under the same current culture, so
				// the parse succeeds.
				SortingAndFiltering.FilterTopBottomValue = double.Parse(numericUpDownTopBottomValue.Text);
				// The value-type list maps index to enum value directly, with no offset.
				SortingAndFiltering.FilterTopBottomValueType = (FilterTopBottomValueType)(comboBoxTopBottomValueType.SelectedIndex);
				
				if(comboBoxTopBottomFilterMeasure.SelectedItem != null)
					SortingAndFiltering.FilterTopBottomMeasure = comboBoxTopBottomFilterMeasure.SelectedItem.Value ;
				else
					SortingAndFiltering.FilterTopBottomMeasure = string.Empty;
			}
			else
			{
				SortingAndFiltering.FilterTopBottomType = FilterTopBottomType.None;
			}

			// Condition Filtering Setting
			if(this.checkBoxFilter.Checked)
			{

				if(comboBoxFilterMeasure.SelectedItem != null)
					SortingAndFiltering.FilterMeasure = comboBoxFilterMeasure.SelectedItem.Value ;
				else
					SortingAndFiltering.FilterMeasure = string.Empty;

				// The items are enum names added by InitializeDialog, so parsing the selected
				// value gives back a FilterCondition.
				SortingAndFiltering.FilterCondition = (FilterCondition)Enum.Parse(typeof(FilterCondition), comboBoxFilterCondition.SelectedItem.Value);
				
				// The first value was validated. If the second text does not parse, the exception
				// is swallowed: FilterValue is already updated and FilterValue2 keeps its old
				// value.
				try
				{
					SortingAndFiltering.FilterValue = double.Parse(textBoxFilterValue.Text);
					SortingAndFiltering.FilterValue2 = double.Parse(textBoxFilterValue2.Text);
				}
				catch{}
			}
			else
			{
				SortingAndFiltering.FilterCondition = FilterCondition.None;
			}

			// Sorting Setting
			if(this.checkBoxSorting.Checked)
			{
				// Same +1 offset as the top/bottom type.
				SortingAndFiltering.SortOrder = (MemberSortOrder)(comboBoxSortOrder.SelectedIndex + 1);
				SortingAndFiltering.SortBreaksHierarchy = checkBoxSortBreakHirarchy.Checked;

				if(comboBoxSortingMeasure.SelectedItem != null)
					SortingAndFiltering.SortMeasure = comboBoxSortingMeasure.SelectedItem.Value ;
				else
					SortingAndFiltering.SortMeasure = string.Empty;
			}
			else
			{
				SortingAndFiltering.SortOrder = MemberSortOrder.None;
			}

			// Update the DataAxis
			OlapManager.OnDataAxisDimensionsChanged(this.DataAxisType, false);

			// Data is reloaded after the axis change notification, so it reflects the updated
			// sorting and filtering.
			this.OlapManager.LoadData();

			// Registers a fixed client script expression with the manager under a fixed key.
			OlapManager.RegisterCallbackScriptExpression( StringDecoder.a("ᓔᓎᓢᒖᒖᒖ"), StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒬᓑᓊᓛᓝᒗᓝᓘᓙᒭᓒᓊᓕᓘᓐᒑᒒᒗᓌᓕᓘᓜᓎᒑᒒᒤ") ); 
		}
		#endregion

		/// <summary>
		/// Refuses the settings when a field of a checked group that must hold a number does not;
		/// the dialog stays open and tells which field it is.
		/// </summary>
		private bool NumbersValid()
		{
			// Checks the top/bottom value, then the first and second filter values, and reports
			// only the first failure. A group's fields are checked only while its checkbox is set,
			// and the second filter value only while it is enabled.
			TextBox wrong = null;
			double number;
			if (checkBoxFiltertopBottom.Checked && !double.TryParse(numericUpDownTopBottomValue.Text, out number))
				wrong = numericUpDownTopBottomValue;
			else if (checkBoxFilter.Checked && !double.TryParse(textBoxFilterValue.Text, out number))
				wrong = textBoxFilterValue;
			else if (checkBoxFilter.Checked && textBoxFilterValue2.Enabled && !double.TryParse(textBoxFilterValue2.Text, out number))
				wrong = textBoxFilterValue2;
			if (wrong == null)
				return true;
			// The refusal is sent as a client script expression naming the bad field's ClientID;
			// returning false leaves the settings unchanged.
			OlapManager.RegisterCallbackScriptExpression("numberRefused", "DundasOlap.refuseField('" + wrong.ClientID + "', 'Please enter a number.');");
			return false;
		}

		/// <summary>
		/// Enables each group's inputs only while its checkbox is checked. comboBoxFilterCondition
		/// needs a selected item, which holds after InitializeDialog fills it.
		/// </summary>
		private void EnableControls()
		{
			comboBoxFilterCondition.Enabled = checkBoxFilter.Checked;
			textBoxFilterValue.Enabled = this.checkBoxFilter.Checked;
			// The second value box is enabled only for conditions whose value contains a fixed
			// substring; otherwise it stays disabled even with filtering on.
			textBoxFilterValue2.Enabled = this.checkBoxFilter.Checked && comboBoxFilterCondition.SelectedItem.Value.IndexOf(StringDecoder.a("ᒫᓎᓝᓠᓎᓎᓗ"))!=-1;
			comboBoxFilterMeasure.Enabled = this.checkBoxFilter.Checked;

			comboBoxTopBottomFilterType.Enabled = this.checkBoxFiltertopBottom.Checked;
			numericUpDownTopBottomValue.Enabled = this.checkBoxFiltertopBottom.Checked;
			comboBoxTopBottomFilterMeasure.Enabled = this.checkBoxFiltertopBottom.Checked;
			checkBoxTopFilterBreakHirarchy.Enabled = this.checkBoxFiltertopBottom.Checked;
			comboBoxTopBottomValueType.Enabled = this.checkBoxFiltertopBottom.Checked;

			comboBoxSortOrder.Enabled = this.checkBoxSorting.Checked;
			comboBoxSortingMeasure.Enabled = this.checkBoxSorting.Checked;
			checkBoxSortBreakHirarchy.Enabled = this.checkBoxSorting.Checked;
		}

		/// <summary>
		/// Selects the item whose Value matches; an unmatched value leaves the selection as it was.
		/// </summary>
		private void SelectListItem( DropDownList list, string strValue )
		{
			ListItem item = list.Items.FindByValue( strValue );
			if( item != null )
				item.Selected = true;
		}
		#region InitializeDialog

		/// <summary>
		/// Rebuilds every list from scratch, so repeated loads do not duplicate items, then copies
		/// the current settings into the controls and sets the enabled states.
		/// </summary>
		private void InitializeDialog()
		{
			// fill-in the comboboxes
			this.comboBoxTopBottomFilterMeasure.Items.Clear();
			this.comboBoxFilterMeasure.Items.Clear();
			this.comboBoxSortingMeasure.Items.Clear();

			if( this.OlapManager != null )
			{
				// Each measure is listed by caption, with its unique name as the value, which is
				// the form the settings store.
				foreach( Measure m in this.OlapManager.GetDataSchema().Measures )
				{
					comboBoxTopBottomFilterMeasure.Items.Add( new ListItem( m.Caption, m.UniqueName ) );
					comboBoxFilterMeasure.Items.Add( new ListItem( m.Caption, m.UniqueName ) );
					comboBoxSortingMeasure.Items.Add( new ListItem( m.Caption, m.UniqueName ) );
				}
			}

			comboBoxFilterCondition.Items.Clear();

			// Enum.GetNames lists names in order of value, and the first, lowest-valued name is
			// left out of the list.
			bool first = true;
			foreach (string str in Enum.GetNames(typeof(FilterCondition)) )
			{
				if (!first)
					comboBoxFilterCondition.Items.Add(str);
				first = false;
			}

			// Load Sorting and Filtering settings
			if(this.SortingAndFiltering != null)
			{
				// AtomFiltering
				checkBoxFiltertopBottom.Checked = this.SortingAndFiltering.FilterTopBottomType != FilterTopBottomType.None;
				// Offset by one, matching the +1 in BtnOKClick.
				comboBoxTopBottomFilterType.SelectedIndex = (int)this.SortingAndFiltering.FilterTopBottomType - 1 ;
				checkBoxTopFilterBreakHirarchy.Checked = this.SortingAndFiltering.FilterTopBottomBreaksHierarchy;
				// A stored value outside 0 to 100 is not shown, and the text box keeps what it
				// held.
				if(this.SortingAndFiltering.FilterTopBottomValue >=0 && this.SortingAndFiltering.FilterTopBottomValue<=100)
					numericUpDownTopBottomValue.Text = this.SortingAndFiltering.FilterTopBottomValue.ToString();
				comboBoxTopBottomValueType.SelectedIndex = (int)this.SortingAndFiltering.FilterTopBottomValueType;

				SelectListItem( this.comboBoxTopBottomFilterMeasure, this.SortingAndFiltering.FilterTopBottomMeasure );

				// Condition Filtering
				checkBoxFilter.Checked = this.SortingAndFiltering.FilterCondition != FilterCondition.None;
				// With no stored measure the first measure is selected, which needs at least one
				// listed measure.
				if(this.SortingAndFiltering.FilterMeasure.Length >0)
					SelectListItem( this.comboBoxFilterMeasure, this.SortingAndFiltering.FilterMeasure );
				else
					comboBoxFilterMeasure.SelectedIndex = 0;

				SelectListItem(this.comboBoxFilterCondition, this.SortingAndFiltering.FilterCondition.ToString());

				textBoxFilterValue.Text = this.SortingAndFiltering.FilterValue.ToString();
				textBoxFilterValue2.Text = this.SortingAndFiltering.FilterValue2.ToString();

				// Sorting
				checkBoxSorting.Checked = this.SortingAndFiltering.SortOrder != MemberSortOrder.None;				
				comboBoxSortOrder.SelectedIndex = (int)this.SortingAndFiltering.SortOrder - 1;
				checkBoxSortBreakHirarchy.Checked = this.SortingAndFiltering.SortBreaksHierarchy;

				if(this.SortingAndFiltering.SortMeasure.Length >0)
					SelectListItem( this.comboBoxSortingMeasure, this.SortingAndFiltering.SortMeasure );
				else
					comboBoxSortingMeasure.SelectedIndex = 0;
			}

			// Called after the lists and selections are set, because it reads the selected
			// condition.
			EnableControls();

			// Localize the controls
			if (this.OlapManager != null )
				OlapManager.LocalizationManager.LoadControl(this);
		}
		#endregion
	}
}
