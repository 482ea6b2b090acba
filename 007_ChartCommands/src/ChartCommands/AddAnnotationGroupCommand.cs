/*
 * Builds the display text, title, description, image name and submenu for annotation-related "add"
 * commands. For the AddAnnotationGroup kind the command becomes a mixed menu item whose
 * sub-commands are ChartCommandType members whose names end with "Annotation". For the other kinds
 * the text is derived from the enum name with spaces inserted. That text is kept in chs, built in
 * the constructor and rebuilt in SetDefaultItems before resource format strings are filled with
 * it. The command always reports that it supports state, but GetEnableState returns false for
 * every input.
 */
using System;
using System.Collections;
using System.Text;
using System.ComponentModel;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// When a command is not implemented directly, this class provides a work
    /// around to wrap the command directly into the chart.
    /// </summary>
    internal class AddAnnotationGroupCommand : CommandBase, IChartCommandState
    {
        /// <summary>
        /// Holds the text built by InitializeCommandText; it starts empty and is overwritten on
        /// each call, so it follows the current CommandKind.
        /// </summary>
        private string chs = string.Empty;
        #region Constructors and Finalizers

        internal AddAnnotationGroupCommand(ChartCommandType commandType): base(commandType)
        {
            this.InitializeCommandText();
        }

        private void InitializeCommandText()
        {
            // Non-group kinds get text derived from their enum name; the group kind gets a fixed
            // value from StringDecoder.a instead.
            if (this.CommandKind != ChartCommandType.AddAnnotationGroup)
            {
                // Create command text
                string commandText = this.CommandKind.ToString().Replace(StringDecoder.a("ᒪᓗᓗᓘᓝᓊᓝᓒᓘᓗ"), "").Replace("Add", "");

                // Format text
                StringBuilder buff = new StringBuilder();
                // Puts a space before each uppercase letter or digit, so a remaining text of
                // "TextBox" becomes "Text Box".
                foreach (char character in commandText)
                {
                    if (char.IsUpper(character) || char.IsDigit(character))
                    {
                        // Checking the buffer length stops a leading space from being added before
                        // the first character.
                        if (buff.Length > 0)
                        {
                            buff.Append(' ');
                        }
                    }
                    buff.Append(character);
                }
                this.chs = buff.ToString().Replace(StringDecoder.a("ᒜᒉᒭ"), StringDecoder.a("ᒜᒭ"));
            }
            else
            {
                this.chs = StringDecoder.a("ᒪᓗᓗᓘᓝᓊᓝᓒᓘᓗ");
            }
        }

        #endregion // Constructors and Finalizers

        #region Methods

        /// <include file='CommandsDoc.xml' path='CommandsDoc/IsSupportState[@name="All"]/*' />
        internal override bool IsSupportState()
        {
            return true;
        }

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetEnableState[@name="All"]/*' />
        internal override bool GetEnableState(Command cmd, object context, string parameters)
        {
            // Returns false whatever cmd, context or parameters are, so this command is reported
            // as disabled while IsSupportState still returns true.
            return false;
        }

        #endregion // Methods

        #region Command Properties Methods

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetCommandIType[@name="Mixed"]/*' />
        protected internal override CommandInterfaceType GetCommandIType()
        {
            // Only when UpdateDisplayName yields AddAnnotationGroup does the item become Mixed;
            // otherwise the base class decides, and the two methods below branch on the same test.
            if (this.UpdateDisplayName() == ChartCommandType.AddAnnotationGroup)
            {
                return CommandInterfaceType.Mixed;
            }
            return base.GetCommandIType();
        }

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetCommandPopupStyle[@name="Menu"]/*' />
        protected internal override CommandPopupStyle GetCommandPopupStyle()
        {
            if (this.UpdateDisplayName() == ChartCommandType.AddAnnotationGroup)
            {
                return CommandPopupStyle.Menu;
            }
            return base.GetCommandPopupStyle();
        }

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetSubCommandTypes[@name="Menu"]/*' />
        protected internal override ChartCommandType[] GetSubCommandTypes()
        {
            if (this.UpdateDisplayName() == ChartCommandType.AddAnnotationGroup)
            {
                ArrayList subCommadTypes = new ArrayList();
                // Scans every name of ChartCommandType and keeps those ending with "Annotation",
                // parsing each back into its enum value in the order Enum.GetNames returns them.
                string[] list = Enum.GetNames(typeof(ChartCommandType));

                foreach (string listItem in list)
                {
                    if (listItem.EndsWith("Annotation") &&
                        listItem.CompareTo("AddAnnotationGroup") != 0)
                    {
                        subCommadTypes.Add((ChartCommandType)Enum.Parse(typeof(ChartCommandType), listItem));
                    }
                }

                // Passing the element type to ToArray yields a typed array, so the cast succeeds;
                // if no name matches, an empty array is returned.
                return (ChartCommandType[])subCommadTypes.ToArray(typeof(ChartCommandType));
            }
            return base.GetSubCommandTypes();
        }

        /// <summary>
        /// Sets the default title and description of the command.
        /// </summary>
        protected override void SetDefaultItems()
        {
            // Rebuilds chs first so the text matches the current kind, then lets the base set its
            // defaults; only a Title or Description still empty afterwards is filled.
            this.InitializeCommandText();
            base.SetDefaultItems();

            string comingSoon = string.Empty;

            if (this.Title == string.Empty)
            {
                comingSoon = ChartUI.GetResourceString(StringDecoder.a("ᒪᓍᓍᒪᓗᓗᓘᓝᓊᓝᓒᓘᓗᒭᓎᓏᓊᓞᓕᓝᒗᒽᓎᓡᓝ"));
                // The resource string is used as a format string with chs as its only argument,
                // and then one StringDecoder.a value is replaced by another in the result.
                this.Title = string.Format(comingSoon, this.chs).Replace(StringDecoder.a("ᒉᒉ"), StringDecoder.a("ᒉ"));
            }

            if (this.Description == string.Empty)
            {
                comingSoon = ChartUI.GetResourceString(StringDecoder.a("ᒪᓍᓍᒪᓗᓗᓘᓝᓊᓝᓒᓘᓗᒭᓎᓏᓊᓞᓕᓝᒗᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗ"));
                this.Description = string.Format(comingSoon, this.chs).Replace(StringDecoder.a("ᒉᒉ"), StringDecoder.a("ᒉ"));
            }
        }

        /// <include file='CommandsDoc.xml' path='CommandsDoc/GetImageName[@name="Add"]/*' />
        protected override string GetImageName()
        {
            // The image name strips "Annotation" and "Add" from the kind name and inserts what
            // remains, along with the ChartUI namespace and a fixed value, into a format string.
            string commandText = this.CommandKind.ToString().Replace("Annotation", "").Replace("Add", "");

            string result = string.Format(StringDecoder.a("ᓤᒙᓦᒗᓤᒚᓦᒣᒣᒪᓗᓗᓘᓝᓊᓝᓒᓘᓗᓤᒛᓦ"), typeof(ChartUI).Namespace, StringDecoder.a("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒬᓘᓖᓖᓊᓗᓍᓜᒗᒲᓖᓊᓐᓎᓜ"), commandText);
            return result;
        }

        #endregion // Command Properties Methods
    }
}
