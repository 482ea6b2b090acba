/*
 * Provides a modal design-time editor for chart text properties that can hold keywords. The
 * property-grid editor finds the series and chart behind the edited element, works out the highest
 * Y-value index and opens a dialog form with the current string. The form narrows the keyword
 * registry to the entries that apply to the element's type and property. Whenever the text or
 * caret changes, it rebuilds the rich-text content: each keyword occurrence is tagged with control
 * characters, which are then turned into RTF colour and underline groups. The same pass records
 * the keyword under the caret in shared fields that the Insert, Update and Delete handlers rely
 * on, and a reentrancy flag stops assignments to Rtf from looping back through the event handlers.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using Dundas.Charting.WebControl.Utilities;

namespace ChartCommands
{
	#region OlapExpessionEditor

	/// <summary>
	/// Summary description for ExpressionStringEditor.
	/// </summary>
	internal class KeywordEditorForm : System.Windows.Forms.Form
	{
		private string m_initialString = string.Empty;
		private string m_classTypeName = string.Empty;
		private string m_propertyName = string.Empty;
		/// <summary>
		/// Starts as the initial string and is replaced only in the OK handler, so the caller reads
		/// the original text back when the dialog is cancelled.
		/// </summary>
		public string ResultText = string.Empty;
		/// <summary>
		/// Default used by the parameterless constructor; it is handed to KeywordFormatDialog when
		/// a keyword is inserted or updated.
		/// </summary>
		private int m_maximumYValuesIndex = 9;
        /// <summary>
        /// Filled on Load with the KeywordInfo entries that match this type and property.
        /// MarkKeywords scans them in list order.
        /// </summary>
        internal System.Collections.ArrayList Keywords = new System.Collections.ArrayList();
		private System.Windows.Forms.RichTextBox richTextBox;
        /// <summary>
        /// Read only when the form loads, so it has to be assigned after construction and before
        /// the dialog is shown. If it is null, the keyword list stays empty and both keyword
        /// buttons are disabled.
        /// </summary>
        public Dundas.Charting.WebControl.Utilities.KeywordsRegistry Registry;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button insertButton;
		private System.Windows.Forms.Button updateButton;
		private System.Windows.Forms.Label label_helpMessage;
		private System.ComponentModel.Container components = null;
        // Specifies if the rich text box content is being converted to new format
		private bool m_convertingContent = false;
		/// <summary>
		/// State of the keyword under the caret, written by each MarkKeywords pass. The name
		/// carries the match position, so two occurrences of one keyword count as different. The
		/// start is a plain-text index, and a start of -1 with a length of 0 means the caret is in
		/// no keyword.
		/// </summary>
		private string m_keywordName = string.Empty;
		private int m_keywordStart = -1;
		private int m_keywordLength = -1;


		#region Constructors

		public KeywordEditorForm()
		{
            InitializeComponent();
		}

        /// <summary>
        /// The class type name and property name select the applicable keywords on Load. If either
        /// is empty, no keywords are offered.
        /// </summary>
        public KeywordEditorForm(string initialString, string classTypeName, string propertyName, int maxYValueIndex)
        {
            InitializeComponent();
            m_classTypeName = classTypeName;
            m_propertyName = propertyName;
            m_maximumYValuesIndex = maxYValueIndex;
			m_initialString = initialString;
			this.ResultText = initialString;
        }
		#endregion 

		#region Disposing
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Initialization
		private void InitializeComponent()
		{
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.updateButton = new System.Windows.Forms.Button();
            this.insertButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.label_helpMessage = new System.Windows.Forms.Label();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTextBox
            // 
            this.richTextBox.Location = new System.Drawing.Point(16, 24);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.Size = new System.Drawing.Size(320, 72);
            this.richTextBox.TabIndex = 0;
            this.richTextBox.Text = "richTextBox1";
            this.richTextBox.WordWrap = false;
            this.richTextBox.SelectionChanged += new System.EventHandler(this.richTextBox_SelectionChanged);
            this.richTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.richTextBox_KeyDown);
            this.richTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.richTextBox_KeyPress);
            this.richTextBox.TextChanged += new System.EventHandler(this.richTextBox_TextChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.updateButton);
            this.groupBox3.Controls.Add(this.insertButton);
            this.groupBox3.Controls.Add(this.richTextBox);
            this.groupBox3.Location = new System.Drawing.Point(8, 64);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(520, 104);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Title text: \"#PROPERTYNAME - #VALY on #VALX\"";
            // 
            // updateButton
            // 
            this.updateButton.Enabled = false;
            this.updateButton.Location = new System.Drawing.Point(352, 64);
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new System.Drawing.Size(152, 23);
            this.updateButton.TabIndex = 2;
            this.updateButton.Text = "Update Keyword...";
            this.updateButton.Click += new System.EventHandler(this.updateButton_Click);
            // 
            // insertButton
            // 
            this.insertButton.Location = new System.Drawing.Point(352, 32);
            this.insertButton.Name = "insertButton";
            this.insertButton.Size = new System.Drawing.Size(152, 23);
            this.insertButton.TabIndex = 1;
            this.insertButton.Text = "Insert Keyword...";
            this.insertButton.Click += new System.EventHandler(this.insertButton_Click);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(176, 180);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(288, 180);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            // 
            // label_helpMessage
            // 
            this.label_helpMessage.Location = new System.Drawing.Point(8, 8);
            this.label_helpMessage.Name = "label_helpMessage";
            this.label_helpMessage.Size = new System.Drawing.Size(528, 48);
            this.label_helpMessage.TabIndex = 0;
            this.label_helpMessage.Text = "Chart title text supports two formatting options: keywords and formatting charact" +
                "ers. Type the title text and optionally insert keywords or formatting characters" +
                " into the text to customize the title.  Use the quotation symbol to input forma" +
                "tting characters.";
            // 
            // ExpressionStringEditor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(538, 215);
            this.Controls.Add(this.label_helpMessage);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.groupBox3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExpressionStringEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Chart Title Editor";
            this.Load += new System.EventHandler(this.ExpressionStringEditor_Load);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion 

		#region OlapExpression editor events
		/// <summary>
		/// Quotation marks in the help text are shown as apostrophes. With no applicable keywords,
		/// both keyword buttons stay disabled for the life of the dialog.
		/// </summary>
		private void ExpressionStringEditor_Load(object sender, System.EventArgs e)
		{
            label_helpMessage.Text = label_helpMessage.Text.Replace( "\"", "'" );
            Keywords = GetKeywordList();
			if(Keywords.Count == 0)
			{
				this.insertButton.Enabled = false;
				this.updateButton.Enabled = false;
			}

            // This first markup pass also runs MarkKeywords, so the caret-keyword fields hold 0 or
            // a real length before any button can be clicked.
            this.richTextBox.Rtf = RtfFromExpression(m_initialString);
		}

		private void insertButton_Click(object sender, System.EventArgs e)
		{
            KeywordFormatDialog keywordEditor = new KeywordFormatDialog( Keywords, string.Empty, m_maximumYValuesIndex );
            if (keywordEditor.ShowDialog() == DialogResult.OK)
            {
                // When the caret is inside a keyword, the new one goes right after it with a
                // separating space, so the two do not run together into one unrecognised token.
                if (m_keywordLength > 0)
                {
                    richTextBox.SelectionStart = m_keywordStart + m_keywordLength;
                    richTextBox.SelectionLength = 0;
                    richTextBox.SelectedText = " " + keywordEditor.keyword;
                }
                else
                {
                    // This branch is reached only with a length of 0 left by the last markup pass,
                    // so the selection collapses and the keyword is inserted at the caret.
                    richTextBox.SelectionLength = m_keywordLength;
                    richTextBox.SelectedText = keywordEditor.keyword;

                }

            }
            richTextBox.Focus();
		}

		private void updateButton_Click(object sender, System.EventArgs e)
		{
            // The Update button is enabled only while a keyword is under the caret, so start and
            // length point at a real keyword in the plain text.
            string oldKeyword = richTextBox.Text.Substring( m_keywordStart, m_keywordLength );
            KeywordFormatDialog keywordEditor = new KeywordFormatDialog( Keywords, oldKeyword, m_maximumYValuesIndex );
            if (keywordEditor.ShowDialog() == DialogResult.OK)
            {
                int start = m_keywordStart;
                int length = m_keywordLength;
                // Replacing the plain text drops all formatting, but the TextChanged handler
                // immediately rebuilds the markup.
                richTextBox.Text = richTextBox.Text.Substring( 0, start ) + keywordEditor.keyword + richTextBox.Text.Substring( start + length );
                // The caret moves past the new keyword, whose length may differ from the old one.
                richTextBox.SelectionStart = start + keywordEditor.keyword.Length;
            }
            richTextBox.Focus();
		}

        /// <summary>
        /// Called when text content in rich text control has changed.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void richTextBox_TextChanged(object sender, System.EventArgs e)
        {
            // Assigning Rtf raises TextChanged and SelectionChanged again; the flag makes those
            // nested events do nothing.
            if(!m_convertingContent)
            {
                m_convertingContent = true;

                // Check if there is a recognized keyword and paint it with proper color
                int selectionStart = richTextBox.SelectionStart;
                // Assigning Rtf resets the caret, so the selection is saved first and restored
                // afterwards.
                int selectionLength = richTextBox.SelectionLength;
                // Markup is rebuilt from the plain text, so keywords typed or pasted by the user
                // get coloured at once.
                richTextBox.Rtf = RtfFromExpression(richTextBox.Text);

                // Restore selection
                richTextBox.SelectionStart = selectionStart;
                richTextBox.SelectionLength = selectionLength;

                m_convertingContent = false;
            }
        }

        /// <summary>
        /// Selection changed event handler.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
		private void richTextBox_SelectionChanged(object sender, System.EventArgs e)
		{
            // While Shift is held, the user is extending a selection, and re-rendering would
            // collapse it.
            if (!((Control.ModifierKeys & Keys.Shift) == Keys.Shift) && // UI updates are not made when shift key is pressed
                !m_convertingContent)
            {
                m_convertingContent = true;
                string oldKeyword = m_keywordName;
                // Building the RTF re-runs MarkKeywords with the current caret, which overwrites
                // m_keywordName. Comparing it with the saved name tells whether the caret has
                // entered, left or moved between keywords.
                string oldString = RtfFromExpression(richTextBox.Text);

                // The content is reloaded only when the keyword under the caret changes, so the
                // underline follows the caret without a reload on every move.
                if (oldKeyword != m_keywordName)
                {
                    int selectionStart = richTextBox.SelectionStart;
                    richTextBox.Rtf = oldString;
                    richTextBox.SelectionStart = selectionStart;
                    richTextBox.SelectionLength = 0;
                }

                m_convertingContent = false;
            }
		}

        /// <summary>
        /// Processes key press event.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void richTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Handle { and } symbols manualy (protect them from some other formatting)
            if( e.KeyChar =='{' &&
                richTextBox.SelectionColor == System.Drawing.Color.Blue)
            {
                // Typing a brace in text coloured Blue inserts a matched pair and steps the caret
                // back one place, leaving it between the braces.
                e.Handled = true;
                richTextBox.SelectedText = "{}";
                richTextBox.SelectionStart = richTextBox.SelectionStart - 1;
            }
        }

        /// <summary>
        /// Processes key press event.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void richTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Handle delete and backspace with keyword as a whole word
			if( e.KeyCode == Keys.Delete &&
				m_keywordStart >= 0 &&
				m_keywordLength > 0)
			{
				// Delete with the caret inside a keyword removes the whole keyword, not one
				// character. Setting Text then re-renders through TextChanged.
				int selectionStart = m_keywordStart;
				string newText = richTextBox.Text.Substring( 0, m_keywordStart );
				newText += richTextBox.Text.Substring( m_keywordStart + m_keywordLength );
				richTextBox.Text = newText;
				richTextBox.SelectionStart = selectionStart;
                e.Handled = true;
			}
        }


        /// <summary>
        /// Click event handler for the OK button
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			// The paragraph mark that closes the RTF is not part of the title
			ResultText = richTextBox.Text.TrimEnd( '\r', '\n' );
		}

        #endregion

        #region Methods

        /// <summary>
        /// Converts title string with keywords and differentiates keywords of different color.
        /// </summary>
        /// <param name="str">Title string to calculate.</param>
        /// <returns>String converted to rich text format.</returns>
        private string RtfFromExpression(string str)
        {
            // The marked keyword text is wrapped between decoded leading and trailing pieces to
            // make the complete RTF document assigned to the control.
            string rtfString = string.Empty;
            rtfString = StringDecoder.Decode("ᓤᓅᓛᓝᓏᒚᓅᓊᓗᓜᓒᓅᓊᓗᓜᓒᓌᓙᓐᒚᒛᒞᒛᓅᓍᓎᓏᓏᒙᓅᓍᓎᓏᓕᓊᓗᓐᒚᒙᒜᒜᓤᓅᓏᓘᓗᓝᓝᓋᓕᓤᓅᓏᒙᓅᓏᓗᓒᓕᓅᓏᓌᓑᓊᓛᓜᓎᓝᒙᒉᒶᓒᓌᓛᓘᓜᓘᓏᓝᒉᒼᓊᓗᓜᒉᒼᓎᓛᓒᓏᒤᓦᓦᓅᓛᓅᓗ");
            rtfString += StringDecoder.Decode("ᓤᓅᓌᓘᓕᓘᓛᓝᓋᓕᒉᒤᓅᓛᓎᓍᒙᓅᓐᓛᓎᓎᓗᒙᓅᓋᓕᓞᓎᒛᒞᒞᒤᓦᓅᓛᓅᓗ");
            rtfString += StringDecoder.Decode("ᓅᓟᓒᓎᓠᓔᓒᓗᓍᒝᓅᓞᓌᒚᓅᓙᓊᓛᓍᓅᓏᒙᓅᓏᓜᒚᒠᒉ");
            rtfString += MarkKeywords(str);
            rtfString += StringDecoder.Decode("ᓅᓙᓊᓛᓅᓛᓅᓗᓦ");
            return rtfString;
        }

        /// <summary>
        /// Marks the recognized keywords in the title string and finds the keyword at the cursor.
        /// </summary>
        /// <param name="str">Title string to calculate.</param>
        /// <returns>Marked up string.</returns>
        private string MarkKeywords(string str)
        {
            // The caret position read below must match the text passed in; both callers pass the
            // control's current text.
            string calcString = str;

            // Find current keyword
            m_keywordName = string.Empty;
            m_keywordStart = -1;
            m_keywordLength = 0;

            // Kept in the coordinates of the text being rewritten; it is shifted each time a
            // tagged run before it changes length.
            int position = richTextBox.SelectionStart;

            // Backslashes are held as one marker character until the text is escaped for RTF,
            // so text positions do not move
            calcString = calcString.Replace( "\\", "\u0004" );

			string[] keywords;

            // Replace keywords with tagged keyword names for retrieval in the second pass
            foreach(KeywordInfo ki in Keywords )
            {
                // A single KeywordInfo can supply several keyword strings, and each one is
                // searched for separately.
                keywords = ki.GetKeywords();
                foreach(string keyword in keywords)
                {
                    // Find all occurences of keyword
                    int position2 = 0;
                    string calcKeyword = keyword.Trim();
                    // Blank keywords are skipped, because an empty string matches at every
                    // position.
                    if( calcKeyword.Length > 0)
                    {
                        // Each match is replaced in place. The search resumes after the inserted
                        // run, and the tagged run no longer holds the keyword's first character,
                        // so it cannot match again.
                        while( (position2 = calcString.IndexOf( calcKeyword, position2 )) >= 0)
                        {
                            // Keep track of keyword length for optional YN specifiers
                            int calcKeywordLength = calcKeyword.Length;
                            // Keywords with Y values can take one 'Y' and at most one digit after
                            // them. For example, "#VAL" followed by "Y2" gives a length of 6.
                            if (ki.SupportsValueIndex && // Keyword has Y values
                                calcString.Length > position2 + calcKeywordLength && // Character follows
                                calcString[position2 + calcKeywordLength] == 'Y') // Y follows keyword
                            {
                                // Y specifier found
                                calcKeywordLength++;
                                if (calcString.Length > position2 + calcKeywordLength) 
                                {
                                    if(char.IsDigit( calcString[position2 + calcKeywordLength]))
                                    {
                                        // Digit found, example: "#VALY2"
                                        calcKeywordLength++;
                                    }
                                }
                            }
                            // Add a subformat to keyword length
                            if (ki.SupportsFormatting &&
                                calcString.Length > position2 + calcKeywordLength && // Character follows
                                calcString[position2 + calcKeywordLength] == '{') // Bracket follows
                            {
                                // The opening brace is counted. If a closing brace follows, the
                                // length then reaches through it; otherwise only the brace is
                                // added.
                                calcKeywordLength++;
                                int subformatEnd = calcString.IndexOf( "}", position2 + calcKeywordLength );
                                if( subformatEnd >= 0 )
                                {
                                    // Example: "#VAL{N2}" at position2 0 reaches here with length
                                    // 5 and subformatEnd 7, giving (7 - 0 - 5) + 1 + 5 = 8, the
                                    // whole run including "}".
                                    calcKeywordLength = (subformatEnd - position2 - calcKeywordLength) + 1 + calcKeywordLength;
                                }
                            }

                            // Check if alias is at this location
                            bool foundPosition = ( position > position2) && !(position > (position2 + calcKeywordLength));
                            string newStr = calcString.Substring(0, position2 );
                            string newInsert = string.Empty;

                            // Marker characters stand in for the RTF group opening, the underline
                            // and the group closing, so that escaping the text later cannot touch
                            // them.
                            newInsert += "\u0001";
                            if( foundPosition)
                            {
                                // Name of the keyword
                                m_keywordName = ki.Name;
                                m_keywordName = m_keywordName + "<<CHART_" + position2.ToString();
                                m_keywordStart = position2;
                                // Each earlier tagged run made position larger than SelectionStart
                                // by the growth of that run. Subtracting the difference gives the
                                // plain-text index, for example one 5-character keyword that
                                // became 6 characters.
                                m_keywordStart -= position - richTextBox.SelectionStart;
                                m_keywordLength = calcKeywordLength;
                                newInsert += "\u0002";
                            }

                            // The first character of the keyword is dropped here; the second pass
                            // puts back a '#' in its place.
                            newInsert += calcString.Substring( position2 + 1, calcKeywordLength -1 );
                            newInsert += "\u0003";

                            newStr += newInsert;
                            newStr += calcString.Substring( position2 + calcKeywordLength );
                            calcString = newStr;

                            // Adjust current text cursor  position
                            if (position2 < position)
                            {
                                position += newInsert.Length - calcKeywordLength;
                            }

                            // Adjust next possible position
                            position2 += newInsert.Length;
                        }
                    }
                }
            }

			// Enable or disable update button
            if (m_keywordName.Length > 0)
            {
                // Update is offered only when the caret is inside a recognised keyword, because
                // its handler needs the recorded start and length.
                updateButton.Enabled = true;
            }
            else
            {
                updateButton.Enabled = false;
            }

            // Second pass. Escape the text for RTF, then turn the markers into RTF styling: keywords
            // in the first colour of the table, the keyword at the cursor also underlined
            calcString = calcString.Replace( "{", "\\{" ).Replace( "}", "\\}" ).Replace( "\u0004", "\\\\" );
            calcString = calcString.Replace( "\u0001", "{\\cf1 #" ).Replace( "\u0002", "\\ul " ).Replace( "\u0003", "}" );

            return calcString.Replace( StringDecoder.Decode("ᒌᓈ"), StringDecoder.Decode("ᒌ") );
        }

        /// <summary>
        /// Gets list of keywords from metadata
        /// </summary>
        /// <returns>list of keywords from metadata</returns>
        private ArrayList GetKeywordList()
        {
            ArrayList keywordList = new ArrayList();

            // Without a registry, property name or class type name, the result is an empty list
            // and no keywords are offered.
            if (Registry != null && m_propertyName.Length > 0 && m_classTypeName.Length > 0)
            {
                // Loop through all keywords in metadata
                foreach (KeywordInfo keywordData in Registry.Keywords)
                {
                    bool isApplicableToType = false;
                    // AppliesToTypes is a comma-separated list. Entries are trimmed and compared
                    // case-sensitively with the edited element's type name.
                    string[] appliesToTypes = keywordData.AppliesToTypes.Split(',');
                    foreach (string appliesToType in appliesToTypes)
                    {
                        if(m_classTypeName == appliesToType.Trim())
                        {
                            isApplicableToType = true;
                            break;
                        }
                    }

                    // Check if class type and property name match
                    if(isApplicableToType)
                    {
                        // Only keywords that match the type are checked against the
                        // comma-separated property list.
                        string[] appliesToProperties = keywordData.AppliesToProperties.Split(',');
                        foreach (string appliesToProperty in appliesToProperties)
                        {
                            if(m_propertyName == appliesToProperty.Trim())
                            {
                                // Add keyword to a list.
                                keywordList.Add(keywordData);
                                // The break adds each matching keyword at most once, even if its
                                // property is listed twice.
                                break;
                            }
                        }					
                    }
                }
            }

            return keywordList;
        }

		#endregion
    }
    #endregion

    #region DataPointXValueEditor
    /// <summary>
	/// Editor for chart element text properties that support keywords.
	/// </summary>
	internal class KeywordValueEditor : UITypeEditor
	{
		#region DataPointXValueEditor events
		/// <summary>
		/// If the context, instance, provider, property descriptor or editor service is missing,
		/// the value comes back unchanged without showing a dialog.
		/// </summary>
		public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			// Check that the object instance exists
			if(context != null && context.Instance != null && provider != null && context.PropertyDescriptor != null )
			{
				m_editorService = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
				if (m_editorService != null)
				{
                    Dundas.Olap.WebUIControls.Series series = null;
                    Dundas.Olap.WebUIControls.Chart chart = null;
                    object instance = context.Instance;

                    // Get referenced instance from ChartActionList
                    if(instance is Dundas.Charting.WebControl.Design.ChartActionList)
                    {
                        // The action list stands in for its chart; the object selected through it
                        // is what is actually being edited.
                        Dundas.Charting.WebControl.Design.ChartActionList chartActionList = (Dundas.Charting.WebControl.Design.ChartActionList)instance;
                        chart = chartActionList.Chart;
                        Dundas.Charting.WebControl.Design.ChartActionList.SelectedItemInfo selectedItem = chartActionList.GetSelectedItemInfo();
                        if(selectedItem != null)
                        {
                            instance = selectedItem.SelectedObject;
                        }
                    }

                    // Check context that graph element appears in
                    if(instance is Dundas.Olap.WebUIControls.Series )
                    {
                        series = (Dundas.Olap.WebUIControls.Series)instance;
                    }
                    else if(instance is Dundas.Olap.WebUIControls.DataPoint )
                    {
                        Dundas.Olap.WebUIControls.DataPoint dataPoint = (Dundas.Olap.WebUIControls.DataPoint)instance;
                        series = dataPoint.Series;
                    }
                    else if(instance is Dundas.Olap.WebUIControls.LegendItem )
                    {
                        Dundas.Olap.WebUIControls.LegendItem legendItem = (Dundas.Olap.WebUIControls.LegendItem)instance;
                        if(legendItem.Legend != null)
                        {
                            chart = legendItem.Legend.Chart;
                            // The index check avoids looking up a series name that is no longer in
                            // the legend's collection.
                            if (legendItem.Legend.GetSeries().IndexOf( legendItem.SeriesName ) >= 0)
                            {
                                series = legendItem.Legend.GetSeries()[legendItem.SeriesName];
                            }
                        }
                    }
                    else if(instance is Dundas.Olap.WebUIControls.LegendCellColumn )
                    {
                        Dundas.Olap.WebUIControls.LegendCellColumn legendCell = (Dundas.Olap.WebUIControls.LegendCellColumn)instance;
                        if(legendCell.GetLegend() != null)
                        {
                            chart = legendCell.GetLegend().Chart;
                        }
                    }
                    else if(instance is Dundas.Olap.WebUIControls.Annotation )
                    {
                        Dundas.Olap.WebUIControls.Annotation annotation = (Dundas.Olap.WebUIControls.Annotation)instance;
                        chart = annotation.Chart;
                        // An anchored annotation uses its anchor's series; otherwise the first
                        // series of the chart is used.
                        if(annotation.AnchorDataPoint != null)
                        {
                            series = annotation.AnchorDataPoint.Series;
                        }
                        else if(chart != null && chart.Series.Count > 0)
                        {
                            // Get first series
                            series = chart.Series[0];
                        }
                    }

                    // Elements resolved only to a series still get a chart, which is needed later
                    // for the keyword registry.
                    if(chart == null && series != null)
                    {
                        chart = series.Chart;
                    }

                    // Get maximum YValues index
                    int maximumYValueIndex = 9;
                    // A series with 3 Y values per point gives index 2. With only a chart, the
                    // largest index over its series is used, or 0 if it has none; with neither,
                    // the index stays 9.
                    if(series != null)
                    {
                        // Ge maximum Y values index
                        maximumYValueIndex = series.YValuesPerPoint - 1;
                    }
                    else if (chart != null)
                    {
                        // Looop thru all series
                        maximumYValueIndex = 0;
                        foreach(Dundas.Olap.WebUIControls.Series chartSeries in chart.Series)
                        {
                            maximumYValueIndex = Math.Max( maximumYValueIndex, chartSeries.YValuesPerPoint - 1 );
                        }
                    }

                    // The type name comes from the unwrapped instance, so keywords are filtered
                    // for the selected element and not for the action list.
                    KeywordEditorForm editForm = new KeywordEditorForm((string)value, instance.GetType().Name, context.PropertyDescriptor.Name, maximumYValueIndex);

                    // Get data service if possible.
                    if( chart != null)
                    {
                        // The registry is fetched from the chart's services before the dialog is
                        // shown, because the form reads it on Load.
                        editForm.Registry = (Dundas.Charting.WebControl.Utilities.KeywordsRegistry)chart.GetService( typeof(Dundas.Charting.WebControl.Utilities.KeywordsRegistry));
                    }
                    m_editorService.ShowDialog( editForm );
                    // ResultText changes only when OK is clicked, so cancelling writes back the
                    // initial string.
                    value = editForm.ResultText;
				}
			}
			
			return value;
		}

		/// <summary>
		/// Returning Modal when there is an instance makes the property grid offer an ellipsis
		/// button that calls EditValue.
		/// </summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if( context != null && context.Instance != null )
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
		#endregion
		#region DataPointXValueEditor fields
		/// <summary>
		/// Fetched again on each EditValue call from the provider passed to it.
		/// </summary>
		System.Windows.Forms.Design.IWindowsFormsEditorService m_editorService = null;
		#endregion
	}
	#endregion
}
