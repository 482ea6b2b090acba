/*
 * Provides two design-time editors. KeywordFormatDialog breaks an existing keyword string into its
 * parts on load: a keyword ID, an optional "Y" plus one digit value index, and an optional
 * "{format}". It loads these into its list, spinner and format controls, keeps a read-only preview
 * current as the format controls change, and on OK rebuilds the string into its keyword field.
 * FlagsValueEditor shows a FlagsCheckedListBox in a property-grid drop-down. That box lists the
 * nonzero members of an int-based enum and ORs the checked ones back into a single enum value when
 * the drop-down closes.
 */
#region Namespace

using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Dundas.Charting.WebControl.Utilities;

#endregion

namespace ChartCommands
{
    #region KeywordFormatDialog Class
    /// <summary>
    /// KeywordFormatDialog class provides an UI for selecting a keyword together with its value index and format.
    /// </summary>
    internal class KeywordFormatDialog : System.Windows.Forms.Form
    {
        #region Fields

	// Stored applicable keywords
	private ArrayList m_applicableKeywords = null;
	private System.Windows.Forms.GroupBox m_keywordGroostBox;
	private System.Windows.Forms.ListBox m_keywordList;
	private System.Windows.Forms.GroupBox m_descriptionGroupBox;
	private System.Windows.Forms.Label m_descriptionLabel;
	private System.Windows.Forms.Button m_cancelButton;
	private System.Windows.Forms.Button m_OKButton;
	private System.Windows.Forms.GroupBox m_formattingGroupBox;
	private System.Windows.Forms.Label m_keywordLabel;
	private System.Windows.Forms.NumericUpDown m_valueIndexNumericUpDown;
	private System.Windows.Forms.Label m_valueIndexCB;
	private System.Windows.Forms.ComboBox m_formatFormDropDown;
	private System.Windows.Forms.Label m_formatForm;
	private System.Windows.Forms.TextBox m_customDataFormatTextbox;
	private System.Windows.Forms.Label m_customDataFormatLabel;
	private System.Windows.Forms.Label m_decimalPlacesLabel;
	private System.Windows.Forms.TextBox m_formatStringTextBox;
	private System.Windows.Forms.TextBox m_decimalPlacesTextBox;
	private System.Windows.Forms.ToolTip toolTip;
	private System.ComponentModel.IContainer components;
	/// <summary>
	/// Holds the keyword passed to the constructor until OK is clicked, then the rebuilt string. It
	/// is internal so the result can be read after the dialog closes.
	/// </summary>
	internal string keyword = string.Empty;
	/// <summary>
	/// Stays 9 with the parameterless constructor. OnFormLoad copies it into the spinner's Maximum
	/// only when it lies in 0..9, and zero or below disables the spinner.
	/// </summary>
	private int m_maximumYValueIndex = 9;

	#endregion

	#region Constructor

	/// <summary>
	/// Public constructor
	/// </summary>
	public KeywordFormatDialog()
	{
	    // This path leaves m_applicableKeywords null and keyword empty, so OnFormLoad adds no list
	    // items and takes its no-keyword branch.
	    InitializeComponent();
	}

	/// <summary>
	/// Public constructor
	/// </summary>
	/// <param name="applicableKeywords">Keywords that can be selected.</param>
	/// <param name="keyword">Currently selected keyword string.</param>
	/// <param name="maxYValueIndex">Maximum value index.</param>
	public KeywordFormatDialog(ArrayList applicableKeywords, string keyword, int maxYValueIndex)
	{
	    // The controls are built first, but they are only filled from these fields in OnFormLoad,
	    // so the order of these assignments relative to InitializeComponent does not matter.
	    InitializeComponent();
	    m_applicableKeywords = applicableKeywords;
	    this.keyword = keyword;
	    this.m_maximumYValueIndex = maxYValueIndex;
	}

	#endregion // Constructor

	#region Form Clean UP

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The disposing flag is true only on an explicit Dispose call. The components
			// container owns the tooltip created in InitializeComponent.
			if( disposing )
			{
                if (components != null) 
                {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    this.components = new System.ComponentModel.Container();
		    this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		    this.m_keywordGroostBox = new System.Windows.Forms.GroupBox();
		    this.m_keywordList = new System.Windows.Forms.ListBox();
		    this.m_descriptionGroupBox = new System.Windows.Forms.GroupBox();
		    this.m_descriptionLabel = new System.Windows.Forms.Label();
		    this.m_cancelButton = new System.Windows.Forms.Button();
		    this.m_OKButton = new System.Windows.Forms.Button();
		    this.m_formattingGroupBox = new System.Windows.Forms.GroupBox();
		    this.m_decimalPlacesTextBox = new System.Windows.Forms.TextBox();
		    this.m_decimalPlacesLabel = new System.Windows.Forms.Label();
		    this.m_formatStringTextBox = new System.Windows.Forms.TextBox();
		    this.m_valueIndexNumericUpDown = new System.Windows.Forms.NumericUpDown();
		    this.m_valueIndexCB = new System.Windows.Forms.Label();
		    this.m_formatFormDropDown = new System.Windows.Forms.ComboBox();
		    this.m_formatForm = new System.Windows.Forms.Label();
		    this.m_keywordLabel = new System.Windows.Forms.Label();
		    this.m_customDataFormatLabel = new System.Windows.Forms.Label();
		    this.m_customDataFormatTextbox = new System.Windows.Forms.TextBox();
		    this.m_keywordGroostBox.SuspendLayout();
		    this.m_descriptionGroupBox.SuspendLayout();
		    this.m_formattingGroupBox.SuspendLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.m_valueIndexNumericUpDown)).BeginInit();
		    this.SuspendLayout();
		    // 
		    // keywordGroostBox
		    // 
		    this.m_keywordGroostBox.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_keywordList});
		    this.m_keywordGroostBox.Location = new System.Drawing.Point(8, 16);
		    this.m_keywordGroostBox.Name = "m_keywordGroostBox";
		    this.m_keywordGroostBox.Size = new System.Drawing.Size(216, 232);
		    this.m_keywordGroostBox.TabIndex = 0;
		    this.m_keywordGroostBox.TabStop = false;
		    this.m_keywordGroostBox.Text = "Attributes";
		    // 
		    // keywordList
		    // 
		    this.m_keywordList.Location = new System.Drawing.Point(8, 24);
		    this.m_keywordList.Name = "m_keywordList";
		    this.m_keywordList.Size = new System.Drawing.Size(200, 199);
		    this.m_keywordList.TabIndex = 0;
		    this.m_keywordList.DoubleClick += new System.EventHandler(this.OnListBoxDoubleClick);
		    this.m_keywordList.SelectedIndexChanged += new System.EventHandler(this.OnListBoxChanged);
		    // 
		    // descriptionGroupBox
		    // 
		    this.m_descriptionGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_descriptionLabel});
		    this.m_descriptionGroupBox.Location = new System.Drawing.Point(240, 16);
		    this.m_descriptionGroupBox.Name = "m_descriptionGroupBox";
		    this.m_descriptionGroupBox.Size = new System.Drawing.Size(328, 88);
		    this.m_descriptionGroupBox.TabIndex = 1;
		    this.m_descriptionGroupBox.TabStop = false;
		    this.m_descriptionGroupBox.Text = "Attribute Description";
		    // 
		    // descriptionLabel
		    // 
		    this.m_descriptionLabel.Location = new System.Drawing.Point(16, 24);
		    this.m_descriptionLabel.Name = "m_descriptionLabel";
		    this.m_descriptionLabel.Size = new System.Drawing.Size(304, 56);
		    this.m_descriptionLabel.TabIndex = 0;
		    this.m_descriptionLabel.Text = "Description";
		    // 
		    // cancelButton
		    // 
		    this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		    this.m_cancelButton.Location = new System.Drawing.Point(308, 260);
		    this.m_cancelButton.Name = "m_cancelButton";
		    this.m_cancelButton.Size = new System.Drawing.Size(75, 23);
		    this.m_cancelButton.TabIndex = 4;
		    this.m_cancelButton.Text = "Cancel";
		    // 
		    // okButton
		    // 
		    this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		    this.m_OKButton.Location = new System.Drawing.Point(196, 260);
		    this.m_OKButton.Name = "m_OKButton";
		    this.m_OKButton.Size = new System.Drawing.Size(75, 23);
		    this.m_OKButton.TabIndex = 3;
		    this.m_OKButton.Text = "OK";
		    this.m_OKButton.Click += new System.EventHandler(this.OnSaveClicked);
		    // 
		    // formattingGroupBox
		    // 
		    this.m_formattingGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_decimalPlacesTextBox,
            this.m_decimalPlacesLabel,
            this.m_formatStringTextBox,
            this.m_valueIndexNumericUpDown,
            this.m_valueIndexCB,
            this.m_formatFormDropDown,
            this.m_formatForm,
            this.m_keywordLabel,
            this.m_customDataFormatLabel,
            this.m_customDataFormatTextbox});
		    this.m_formattingGroupBox.Location = new System.Drawing.Point(240, 112);
		    this.m_formattingGroupBox.Name = "m_formattingGroupBox";
		    this.m_formattingGroupBox.Size = new System.Drawing.Size(328, 136);
		    this.m_formattingGroupBox.TabIndex = 2;
		    this.m_formattingGroupBox.TabStop = false;
		    this.m_formattingGroupBox.Text = "Formatting";
		    // 
		    // decimalPlacesTextBox
		    // 
		    this.m_decimalPlacesTextBox.Location = new System.Drawing.Point(112, 48);
		    this.m_decimalPlacesTextBox.Name = "m_decimalPlacesTextBox";
		    this.m_decimalPlacesTextBox.Size = new System.Drawing.Size(64, 20);
		    this.m_decimalPlacesTextBox.TabIndex = 3;
		    this.m_decimalPlacesTextBox.TextChanged += new System.EventHandler(this.OnPlaceChanged);
		    // 
		    // decimalPlacesLabel
		    // 
		    this.m_decimalPlacesLabel.Location = new System.Drawing.Point(8, 72);
		    this.m_decimalPlacesLabel.Name = "m_decimalPlacesLabel";
		    this.m_decimalPlacesLabel.Size = new System.Drawing.Size(96, 23);
		    this.m_decimalPlacesLabel.TabIndex = 7;
		    this.m_decimalPlacesLabel.Text = "Decimal places:";
		    this.m_decimalPlacesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		    // 
		    // formatStringTextBox
		    // 
		    this.m_formatStringTextBox.Location = new System.Drawing.Point(112, 72);
		    this.m_formatStringTextBox.Name = "m_formatStringTextBox";
		    this.m_formatStringTextBox.ReadOnly = true;
		    this.m_formatStringTextBox.Size = new System.Drawing.Size(192, 20);
		    this.m_formatStringTextBox.TabIndex = 8;
		    // 
		    // valueIndexNumericUpDown
		    // 
		    this.m_valueIndexNumericUpDown.CausesValidation = false;
		    this.m_valueIndexNumericUpDown.Location = new System.Drawing.Point(112, 104);
		    this.m_valueIndexNumericUpDown.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
		    this.m_valueIndexNumericUpDown.Name = "m_valueIndexNumericUpDown";
		    this.m_valueIndexNumericUpDown.Size = new System.Drawing.Size(64, 20);
		    this.m_valueIndexNumericUpDown.TabIndex = 10;
		    this.m_valueIndexNumericUpDown.ValueChanged += new System.EventHandler(this.OnValueIndexChanged);
		    // 
		    // valueIndexCB
		    // 
		    this.m_valueIndexCB.Location = new System.Drawing.Point(8, 104);
		    this.m_valueIndexCB.Name = "m_valueIndexCB";
		    this.m_valueIndexCB.Size = new System.Drawing.Size(96, 23);
		    this.m_valueIndexCB.TabIndex = 9;
		    this.m_valueIndexCB.Text = "Value index:";
		    this.m_valueIndexCB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		    // 
		    // formatFormDropDown
		    // 
		    this.m_formatFormDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    this.m_formatFormDropDown.Items.AddRange(new object[] {
            "Default",
            "Currency",
            "Integer",
            "Exponential",
            "Fixed-point",
            "General",
            "Number",
            "Percent",
            "Custom"});
		    this.m_formatFormDropDown.Location = new System.Drawing.Point(112, 24);
		    this.m_formatFormDropDown.MaxDropDownItems = 10;
		    this.m_formatFormDropDown.Name = "m_formatFormDropDown";
		    this.m_formatFormDropDown.Size = new System.Drawing.Size(192, 21);
		    this.m_formatFormDropDown.TabIndex = 1;
		    this.m_formatFormDropDown.SelectedIndexChanged += new System.EventHandler(this.OnFormatFormChanged);
		    // 
		    // formatForm
		    // 
		    this.m_formatForm.Location = new System.Drawing.Point(8, 48);
		    this.m_formatForm.Name = "m_formatForm";
		    this.m_formatForm.Size = new System.Drawing.Size(96, 23);
		    this.m_formatForm.TabIndex = 2;
		    this.m_formatForm.Text = "Format form:";
		    this.m_formatForm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		    // 
		    // keywordLabel
		    // 
		    this.m_keywordLabel.Location = new System.Drawing.Point(8, 24);
		    this.m_keywordLabel.Name = "m_keywordLabel";
		    this.m_keywordLabel.Size = new System.Drawing.Size(96, 23);
		    this.m_keywordLabel.TabIndex = 0;
		    this.m_keywordLabel.Text = "Keyword:";
		    this.m_keywordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		    // 
		    // customDataFormatLabel
		    // 
		    this.m_customDataFormatLabel.Location = new System.Drawing.Point(8, 48);
		    this.m_customDataFormatLabel.Name = "m_customDataFormatLabel";
		    this.m_customDataFormatLabel.Size = new System.Drawing.Size(96, 23);
		    this.m_customDataFormatLabel.TabIndex = 4;
		    this.m_customDataFormatLabel.Text = "Custom format:";
		    this.m_customDataFormatLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		    this.m_customDataFormatLabel.Visible = false;
		    // 
		    // customDataFormatTextbox
		    // 
		    this.m_customDataFormatTextbox.Location = new System.Drawing.Point(112, 48);
		    this.m_customDataFormatTextbox.Name = "m_customDataFormatTextbox";
		    this.m_customDataFormatTextbox.Size = new System.Drawing.Size(192, 20);
		    this.m_customDataFormatTextbox.TabIndex = 5;
		    this.m_customDataFormatTextbox.Visible = false;
		    this.m_customDataFormatTextbox.TextChanged += new System.EventHandler(this.OnCustomDataFormatChanged);
		    // 
		    // KeywordFormatDialog
		    // 
		    this.AcceptButton = this.m_OKButton;
		    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		    this.CancelButton = this.m_cancelButton;
		    this.ClientSize = new System.Drawing.Size(578, 295);
		    this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_formattingGroupBox,
            this.m_cancelButton,
            this.m_OKButton,
            this.m_descriptionGroupBox,
            this.m_keywordGroostBox});
		    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		    this.MaximizeBox = false;
		    this.MinimizeBox = false;
		    this.Name = "ConfigurationAttributesKeywordsEditorForm";
		    this.ShowInTaskbar = false;
		    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		    this.Text = "Configuration Attribute Editor";
		    this.Load += new System.EventHandler(this.OnFormLoad);
		    this.m_keywordGroostBox.ResumeLayout(false);
		    this.m_descriptionGroupBox.ResumeLayout(false);
		    this.m_formattingGroupBox.ResumeLayout(false);
		    this.m_formattingGroupBox.PerformLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.m_valueIndexNumericUpDown)).EndInit();
		    this.ResumeLayout(false);

		}
		#endregion
    
		#region Event Handlers

		/// <summary>
		/// Called when form load
		/// </summary>
		private void OnFormLoad(object sender, System.EventArgs e)
		{
		    // Disable "Value Index" if not supported
		    if(this.m_maximumYValueIndex >= 0 && this.m_maximumYValueIndex < 10)
		    {
		        // Values outside 0..9 keep the designer maximum of 9. For example, maxYValueIndex
		        // 3 limits the spinner to 0..3.
		        this.m_valueIndexNumericUpDown.Maximum = (decimal)this.m_maximumYValueIndex;
		    }
		    // A maximum of zero or below leaves index 0 as the only choice, so the spinner and its
		    // label are disabled.
		    this.m_valueIndexNumericUpDown.Enabled = (this.m_maximumYValueIndex > 0);
		    this.m_valueIndexCB.Enabled = (this.m_maximumYValueIndex > 0);

		    // The tooltip shows on the custom format box, which is only visible when the "Custom"
		    // form is chosen.
		    toolTip.SetToolTip(this.m_customDataFormatTextbox, @"You can use standard number (N1, N2, P, C) or date-time (D,G, d, g, t, T, m, M, y, Y) formatting. You can also use custom number or date-time formatting.

Examples:
  N1
  N3
  #,0.#
  yyyy.MM.dd HH:mm");

		    // Select default format
		    this.m_formatFormDropDown.SelectedIndex = 0;

		    // The list shows each KeywordInfo directly, so the text shown is whatever that type
		    // returns as its display string.
		    if(this.m_applicableKeywords != null)
		    {
		        foreach(Dundas.Charting.WebControl.Utilities.KeywordInfo keywordInfo in this.m_applicableKeywords)
		        {
		            this.m_keywordList.Items.Add(keywordInfo);
		        }
		    }

		    // With no incoming keyword, the first attribute and the "Default" format are selected
		    // and the parsing below is skipped.
		    if(this.keyword.Length == 0)
		    {
		        // No attribute is selected - switch to default
		        this.m_keywordList.SelectedIndex = 0;
		        this.m_formatFormDropDown.SelectedIndex = 0;
		        return;
		    }
			
		    // Set on the first match so that the outer loop stops too. Only the first matching ID
		    // among all entries is applied.
		    bool found = false;
		    foreach(Dundas.Charting.WebControl.Utilities.KeywordInfo keywordInfo in this.m_applicableKeywords)
		    {
		        string[] IDs = keywordInfo.GetKeywords();
		        foreach(string keywordID in IDs)
		        {
		            // A prefix match alone is not enough. For "#VALY2{N2}", an ID "#VAL" passes
		            // because the rest starts with 'Y' and that entry supports a value index,
		            // while a rest starting with another letter would be rejected.
		            if(keyword.StartsWith(keywordID) && this.IsWholeKeyword(keywordInfo, keywordID))
		            {
		                // Select attribute form list
		                this.m_keywordList.SelectedItem = keywordInfo;

		                // Walks a position through the string: first past the ID, then past "Y"
		                // and its digit, and finally onto the '{'.
		                int keywordEndIndex = keywordID.Length;
			            
		                // Process value index
		                if(keywordInfo.SupportsValueIndex && keyword.Length > keywordEndIndex && this.keyword[keywordEndIndex] == 'Y')
		                {
		                    // Move POP to next symbole
		                    ++keywordEndIndex;

		                    // Get value index (optional)
		                    if(keyword.Length > keywordEndIndex && Char.IsDigit(this.keyword[keywordEndIndex]))
		                    {
		                        // Only one digit is read. "Y12" yields index 1 and leaves '2'
		                        // where a '{' is expected, so no format is parsed for that string.
		                        string yValueIndexStr = this.keyword.Substring(keywordEndIndex, 1);

		                        int yValueIndex = int.Parse(yValueIndexStr);
		                        // An index above the allowed maximum falls back to 0. For example,
		                        // "Y7" with a maximum of 3 selects 0.
		                        if(yValueIndex < 0 || yValueIndex > this.m_maximumYValueIndex)
		                        {
		                            yValueIndex = 0;
		                        }
		                        // Assigning Value raises OnValueIndexChanged, which checks the
		                        // range again.
		                        this.m_valueIndexNumericUpDown.Value = yValueIndex;

		                        // Move POP to next symbole
		                        ++keywordEndIndex;
		                    }
		                }

		                // Process format
		                if(keywordInfo.SupportsFormatting && keyword.Length > keywordEndIndex && this.keyword[keywordEndIndex] == '{' && this.keyword.EndsWith("}"))
		                {
				            // Takes the text between the braces. For "#VALY2{N2}" the position is
				            // 6, so the start is 7 and the length is 10-6-2=2, giving "N2".
				            string formatString = this.keyword.Substring(keywordEndIndex + 1, this.keyword.Length - keywordEndIndex - 2);
		                    // "{}" yields an empty string and selects "Default". Strings of length
		                    // 1 to 3 ending in a digit, or of length 1, are read as a standard
		                    // letter plus decimal places; the length-2 and length-3 cases only
		                    // test the last character.
		                    if(formatString.Length == 0)
		                    {
		                        this.m_formatFormDropDown.SelectedIndex = 0;
		                    }
		                    else if(formatString.Length == 1 ||
		                        formatString.Length == 2 && Char.IsDigit(formatString[1]) ||
		                        formatString.Length == 3 && Char.IsDigit(formatString[2]))
		                    {
		                        // Set the N,D,E,F,G,C,P format digit and type
		                        if(formatString[0] == 'C')
		                        {
		                            // The letters C, D, E, F, G, N and P map to drop-down items 1
		                            // to 7, in the same order that GetFormatString turns them back
		                            // into letters.
		                            this.m_formatFormDropDown.SelectedIndex = 1;
		                        }
		                        else if(formatString[0] == 'D')
		                        {
		                            this.m_formatFormDropDown.SelectedIndex = 2;
		                        }
		                        else if(formatString[0] == 'E')
		                        {
		                            this.m_formatFormDropDown.SelectedIndex = 3;
		                        }
		                        else if(formatString[0] == 'F')
		                        {
		                            this.m_formatFormDropDown.SelectedIndex = 4;
		                        }
		                        else if(formatString[0] == 'G')
		                        {
		                            this.m_formatFormDropDown.SelectedIndex = 5;
		                        }
		                        else if(formatString[0] == 'N')
		                        {
		                            this.m_formatFormDropDown.SelectedIndex = 6;
		                        }
		                        else if(formatString[0] == 'P')
		                        {
		                            this.m_formatFormDropDown.SelectedIndex = 7;
		                        }
		                        else
		                        {
		                            // Custom format form
		                            this.m_formatFormDropDown.SelectedIndex = 8;
		                            // A short form starting with any other letter, such as "d" or
		                            // "y", is kept whole as a custom format.
		                            this.m_customDataFormatTextbox.Text = formatString;
		                        }
		                        // For standard forms the characters after the letter become the
		                        // decimal places. "N2" gives "2", "C" gives "", and "F10" gives
		                        // "10". Setting the text raises OnPlaceChanged, which validates it
		                        // and refreshes the preview.
		                        if(this.m_formatFormDropDown.SelectedIndex != 8)
		                        {
		                            if(formatString.Length > 0)
		                            {
		                                // Set the digit after the N,D,E,F,G,C,P
		                                this.m_decimalPlacesTextBox.Text = formatString.Substring(1);
		                            }
		                        }
		                    }
		                    else
		                    {
		                        // Custom format form
		                        this.m_formatFormDropDown.SelectedIndex = 8;
		                        // Longer strings, such as "#,0.#" or "yyyy.MM.dd", go to the
		                        // custom box unchanged.
		                        this.m_customDataFormatTextbox.Text = formatString;
		                    }
		                }
		                found = true;
		                break;
		            }
		        }
		        if(found)
		        {
		            break;
		        }
		    }
		}

		/// <summary>
		/// True when the edited keyword, which starts with the keyword ID, ends there or goes on
		/// with a value index or a format the keyword supports; "#VALX{yyyy}" is then not taken
		/// for "#VAL".
		/// </summary>
		private bool IsWholeKeyword(Dundas.Charting.WebControl.Utilities.KeywordInfo keywordInfo, string keywordID)
		{
		    // The caller has already checked that keyword starts with keywordID, so this Substring
		    // stays within the string. For the exact ID it returns an empty rest.
		    string rest = this.keyword.Substring(keywordID.Length);
		    return rest.Length == 0 ||
		        keywordInfo.SupportsValueIndex && rest[0] == 'Y' ||
		        keywordInfo.SupportsFormatting && rest[0] == '{';
		}

		/// <summary>
		/// Called when formating is changed
		/// </summary>
		private void OnFormatFormChanged(object sender, System.EventArgs e)
		{
		    // Index 0 is "Default", which takes no decimal places or custom text, so the related
		    // controls are disabled.
		    this.m_customDataFormatLabel.Enabled = (this.m_formatFormDropDown.SelectedIndex > 0);
		    this.m_customDataFormatTextbox.Enabled = (this.m_formatFormDropDown.SelectedIndex > 0);

		    this.m_formatForm.Enabled = (this.m_formatFormDropDown.SelectedIndex > 0);
		    this.m_decimalPlacesTextBox.Enabled = (this.m_formatFormDropDown.SelectedIndex > 0);
		    this.m_decimalPlacesLabel.Enabled = (this.m_formatFormDropDown.SelectedIndex > 0);
		    this.m_formatStringTextBox.Enabled = (this.m_formatFormDropDown.SelectedIndex > 0);

		    // Matches by item text, and "Custom" is item 8, the index that GetFormatString and
		    // SetFormatString test.
		    bool isCustomDataFormat = (this.m_formatFormDropDown.SelectedItem as string) == "Custom";
		    this.m_customDataFormatLabel.Visible = isCustomDataFormat;
		    this.m_customDataFormatTextbox.Visible = isCustomDataFormat;

		    // The custom label and box sit at the same positions as the "Format form:" label and
		    // the decimal places box, so each pair is shown in turn rather than both at once.
		    this.m_formatForm.Visible = !isCustomDataFormat;
		    this.m_decimalPlacesTextBox.Visible = !isCustomDataFormat;
		    // Changing the form changes the letter, so the preview is rebuilt.
		    this.SetFormatString();
		}

		/// <summary>
		/// Called when selection is changed in the listbox
		/// </summary>
		private void OnListBoxChanged(object sender, System.EventArgs e)
		{
		    // SelectedItem is null when nothing is selected, and in that case the controls keep
		    // their previous state.
		    KeywordInfo keywordInfo = this.m_keywordList.SelectedItem as KeywordInfo;
		    if(keywordInfo != null)
		    {
		        // Line breaks are reduced to LF before being shown in the description label.
		        this.m_descriptionLabel.Text = keywordInfo.Description.Replace("\r\n", "\n");
		        this.m_formattingGroupBox.Enabled = keywordInfo.SupportsFormatting;
		        this.m_valueIndexCB.Enabled = keywordInfo.SupportsValueIndex;
		        // The spinner needs both a keyword that takes a value index and a maximum above
		        // zero.
		        this.m_valueIndexNumericUpDown.Enabled = (keywordInfo.SupportsValueIndex && this. m_maximumYValueIndex > 0);
		        this.m_valueIndexCB.Enabled = (keywordInfo.SupportsValueIndex && this.m_maximumYValueIndex > 0);
		    }
		}

		/// <summary>
		/// Called when item is double clicked
		/// </summary>
		private void OnListBoxDoubleClick(object sender, System.EventArgs e)
		{
		    // AcceptButton is m_OKButton, so a double-click runs OnSaveClicked, and the OK
		    // DialogResult of that button closes the dialog.
		    this.AcceptButton.PerformClick();
		}

		/// <summary>
		/// Called when decimal places is changed
		/// </summary>
		private void OnPlaceChanged(object sender, System.EventArgs e)
		{
		    // Accepts empty text, one digit, or two digits. For example, "7" and "12" pass, while
		    // "a", "1a" and "123" are rejected.
		    if(this.m_decimalPlacesTextBox.Text.Length >= 1 && !Char.IsDigit(this.m_decimalPlacesTextBox.Text[0]) ||
		        this.m_decimalPlacesTextBox.Text.Length >= 2 && (!Char.IsDigit(this.m_decimalPlacesTextBox.Text[0]) || !Char.IsDigit(this.m_decimalPlacesTextBox.Text[1])) ||
		        this.m_decimalPlacesTextBox.Text.Length > 2)
		    {
		        System.Windows.Forms.MessageBox.Show(this, "The decimal place value string is invalid.\nIt should be between 0 and 9.", "Validation");
		        // Clearing the text raises TextChanged again. The nested call sees empty text,
		        // which passes, so SetFormatString runs for both calls.
		        this.m_decimalPlacesTextBox.Text = "";
		    }
		    this.SetFormatString();

		}

		/// <summary>
		/// Called when custom data format is changed
		/// </summary>
		private void OnCustomDataFormatChanged(object sender, System.EventArgs e)
		{
		    // Each edit of the custom format refreshes the preview, including the invalid-format
		    // marker.
		    this.SetFormatString();
		}

		/// <summary>
		/// Called when OK button clicked and stores the new attribute string
		/// </summary>
		private void OnSaveClicked(object sender, System.EventArgs e)
		{
		    // Cleared first, so OK with no list item selected leaves an empty keyword.
		    this.keyword = string.Empty;
		    Dundas.Charting.WebControl.Utilities.KeywordInfo keywordInfo = this.m_keywordList.SelectedItem as Dundas.Charting.WebControl.Utilities.KeywordInfo;
		    // Rebuilds the same shape that OnFormLoad parses. For example, Keyword "#VAL", index
		    // 2, "Number" and places "2" give "#VALY2{N2}". Index 0 is left out because a missing
		    // "Y" loads as the spinner's default of 0.
		    if(keywordInfo != null)
		    {
		        // Set attribute
		        this.keyword = keywordInfo.Keyword;

		        // Add value index
		        if(keywordInfo.SupportsValueIndex && (int)this.m_valueIndexNumericUpDown.Value > 0)
		        {
		            // No need to put value index == 0
		            this.keyword += "Y" + ((int)this.m_valueIndexNumericUpDown.Value).ToString();
		        }

		        // Add format string
		        if(keywordInfo.SupportsFormatting && this.m_formatFormDropDown.SelectedIndex > 0 && this.GetFormatString().Length > 0)
		        {
		            // Add other format
		            this.keyword += "{" + this.GetFormatString() + "}";
		        }
		    }
		}

		/// <summary>
		/// Called when value index is changed - validates the value
		/// </summary>
		private void OnValueIndexChanged(object sender, System.EventArgs e)
		{
		    // Check value range
		    if(this.m_valueIndexNumericUpDown.Value > this.m_maximumYValueIndex || this.m_valueIndexNumericUpDown.Value < 0)
		    {
		        // The spinner's own Maximum is only lowered for maxima in 0..9, so this check also
		        // covers larger or negative maxima.
		        System.Windows.Forms.MessageBox.Show(this, "The value index should be in the range between zero (0) and " + this.m_maximumYValueIndex.ToString(), "Validation");
		        // Resetting to 0 raises ValueChanged again, and that nested call passes the range
		        // check.
		        this.m_valueIndexNumericUpDown.Value = 0;
		    }
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Builds the format string from the selected format form.
		/// </summary>
		private string GetFormatString()
		{
		    // Maps the drop-down index to a .NET standard numeric format letter plus the decimal
		    // places text. For example, index 6 with "3" gives "N3". Index 0 gives an empty string
		    // and index 8 gives the custom text unchanged.
		    string formatString = string.Empty;
		    if(m_formatFormDropDown.Enabled && m_formatFormDropDown.SelectedIndex == 1)
		    {
		        formatString = "C" + m_decimalPlacesTextBox.Text;
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 2)
		    {
		        formatString = "D" + m_decimalPlacesTextBox.Text;
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 3)
		    {
		        formatString = "E" + m_decimalPlacesTextBox.Text;
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 4)
		    {
		        formatString = "F" + m_decimalPlacesTextBox.Text;
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 5)
		    {
		        formatString = "G" + m_decimalPlacesTextBox.Text;
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 6)
		    {
		        formatString = "N" + m_decimalPlacesTextBox.Text;
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 7)
		    {
		        formatString = "P" + m_decimalPlacesTextBox.Text;
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 8)
		    {
		        formatString = this.m_customDataFormatTextbox.Text;
		    }
		    return formatString;
		}

		/// <summary>
		/// Set format string UI
		/// </summary>
		private void SetFormatString()
		{
		    // Formats a fixed sample value with the built string for the read-only preview box.
		    // "D" uses the integer 12345 because that format accepts only integral types, and "P"
		    // uses 0.126 so the percent scaling is visible.
		    string format = this.GetFormatString();

		    if(m_formatFormDropDown.SelectedIndex == 0)
		    {
		        m_formatStringTextBox.Text = string.Empty;
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 1)
		    {
		        m_formatStringTextBox.Text = string.Format(@"{0:" + format + "}", 12345.6789);
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 2)
		    {
		        m_formatStringTextBox.Text = string.Format(@"{0:" + format + "}", 12345);
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 3)
		    {
		        m_formatStringTextBox.Text = string.Format(@"{0:" + format + "}", 12345.6789);
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 4)
		    {
		        m_formatStringTextBox.Text = string.Format(@"{0:" + format + "}", 12345.6789);
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 5)
		    {
		        m_formatStringTextBox.Text = string.Format(@"{0:" + format + "}", 12345.6789);
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 6)
		    {
		        m_formatStringTextBox.Text = string.Format(@"{0:" + format + "}", 12345.6789);
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 7)
		    {
		        m_formatStringTextBox.Text = string.Format(@"{0:" + format + "}", 0.126);
		    }
		    else if(m_formatFormDropDown.SelectedIndex == 8)
		    {
		        // A custom format is first tried on a double, then on an integer. If both throw, a
		        // marker replaces the preview instead of letting the exception escape the event
		        // handler.
		        bool done = false;
		        try
		        {
		            m_formatStringTextBox.Text = string.Format(@"{0:" + format + "}", 12345.6789);
		            done = true;
		        }
		        catch(Exception)
		        {
		            // Invalid format 
		        }
		        if(!done)
		        {
		            try
		            {
		                m_formatStringTextBox.Text = string.Format(@"{0:" + format + "}", 12345);
		                done = true;
		            }
		            catch(Exception)
		            {
		                // Invalid format 
		            }
		        }
		        if(!done)
		        {
		            m_formatStringTextBox.Text = "<invalid data format>";
		        }
		    }
		}

	#endregion

	}
	#endregion

    #region FlagsValueEditor Class
    /// <summary>
    /// FlagsValueEditor class provides a drop-down type editor for flag enumeration values.
    /// </summary>
    internal class FlagsValueEditor : System.Drawing.Design.UITypeEditor
    {
        #region "Type Editor Methods"

        /// <summary>
        /// Taken from the value or from the property type on each edit and kept on the editor
        /// instance between edits.
        /// </summary>
        private System.Type storedType = null;
        private IWindowsFormsEditorService editorService = null;

        /// <summary>
        /// EditValue method.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if(context != null && context.Instance != null && provider != null)
            {
                // Without the Windows Forms editor service no drop-down can be shown, so the value
                // comes back unchanged.
                editorService = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
                if(editorService != null)
                {
                    // A null value gives no runtime type, so the declared property type is used
                    // instead.
                    if(value != null)
                        this.storedType = value.GetType();
                    else if(context != null && context.PropertyDescriptor != null)
                        this.storedType = context.PropertyDescriptor.PropertyType;

                    if(this.storedType != null)
                    {
                        // The constructor throws ArgumentException for types that are not
                        // int-based enums, and that exception leaves EditValue.
                        FlagsCheckedListBox box = new FlagsCheckedListBox(value, this.storedType);
                        // DropDownControl returns only after the drop-down closes, so the checked
                        // items read next are final.
                        editorService.DropDownControl(box);

                        value = box.GetFlagsValue();
                    }
                }
            }
            // Returns the original value whenever the context, the instance, the provider or the
            // service is missing.
            return value;
        }
        
        /// <summary>
        /// GetEditStyle method.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The drop-down style is offered only when a component instance is being edited.
            // Otherwise the base style is used.
            if(context != null && context.Instance != null)
                return UITypeEditorEditStyle.DropDown;
            else
                return base.GetEditStyle(context);
        }
        #endregion
    }

    /// <summary>
    /// FlagsCheckedListBox class is the drop-down list used by the FlagsValueEditor.
    /// </summary>
    internal class FlagsCheckedListBox : System.Windows.Forms.CheckedListBox
    {
        #region Fields

        /// <summary>
        /// The enum value being edited. It is null when the editor had only a property type.
        /// </summary>
        private object editValue = null;
        private System.Type storeType = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="editValue"></param>
        /// <param name="editType"></param>
        public FlagsCheckedListBox(object editValue, System.Type editType)
        {
            // Construction
            this.editValue = editValue;
            // Must be an enum whose underlying type is int; FillItems checks this and throws
            // otherwise.
            this.storeType = editType;
            // No border, so the list fits the drop-down frame.
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;

            // Checking and type checking
            this.FillItems();
        }
        #endregion 

        #region Internal Methods

        /// <summary>
        /// FillItems method.
        /// </summary>
        private void FillItems()
        {
            // Throw exception if the this.storeType is not a enum type
            if(!this.storeType.IsEnum)
                throw new ArgumentException("Value must be an enumeration type.");

            // Throw exception if the storeType's base type is not int
            if(Enum.GetUnderlyingType(storeType) != typeof(int))
                throw new ArgumentException("The base type of the enum must be integral type 'int'.");

            // get orginal value
            int originalValue = 0;

            // default value
            if(this.editValue != null)
                originalValue = (int)this.editValue;

            // init the list
            foreach(object value in Enum.GetValues(this.storeType))
            {
                // set element's name
                int eachValue = (int)value;
                // A zero member is skipped because any value ANDed with 0 equals 0, so it would
                // always appear checked.
                if(eachValue != 0)
                {
                    // Checked only when all of the member's bits are set. For value 5 (101),
                    // member 4 is checked, but member 6 (110) is not, because 5&6 is 4.
                    bool select = (originalValue & eachValue) == eachValue;

                    // add into the list
                    Items.Add(Enum.GetName(this.storeType, value), select);
                }
            }
        }


        /// <summary>
        /// GetFlagsValue method.
        /// </summary>
        /// <returns></returns>
        public object GetFlagsValue()
        {
            // Starts from zero, so unchecking every item yields the zero enum value.
            int originalValue = 0;
            
            foreach(object eachValue in this.CheckedItems)
            {
                // get enum value
                int baseValue = (int)Enum.Parse(storeType, (string)eachValue);
                // Items hold member names, so each is parsed back to its value and ORed in.
                // Checking 1 and 4 gives 5.
                originalValue |= baseValue;
            }

            // Converts the combined int back to the enum type, so the property receives a typed
            // value even when the bits match no single member.
            return Enum.ToObject(storeType, originalValue);
        }
        #endregion        
    }
    #endregion
}
