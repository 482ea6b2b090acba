namespace Dundas.Olap.Manager{
	/// <summary>
    /// Holds messages information
    /// </summary>
    public class MessageStrings : LocalizableStrings {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public override string ID {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the delete report message.
        /// </summary>
        /// <value>The delete report message.</value>
        public string DeleteReportMessage {
            get { return _deleteReportMessage; }
            set { _deleteReportMessage = value; }
        }

        public string OneReportErrorMessage {
            get { return _oneReportErrorMessage; }
            set { _oneReportErrorMessage = value; }
        }

        /// <summary>
        /// Gets or sets the message box title.
        /// </summary>
        /// <value>The message box title.</value>
        public string MessageBoxTitle {
            get { return _messageBoxTitle; }
            set { _messageBoxTitle = value; }
        }

        /// <summary>
        /// Gets or sets the session expired.
        /// </summary>
        /// <value>The session expired.</value>
        public string SessionExpired {
            get { return _sessionExpired; }
            set { _sessionExpired = value; }
        }

        string _id              = ManagerSupport.ResourceStrings.a("ᒶᓎᓜᓜᓊᓐᓎᓜ");
        string _deleteReportMessage = ManagerSupport.ResourceStrings.a("ᒪᓛᓎᒉᓢᓘᓞᒉᓜᓞᓛᓎᒉᓢᓘᓞᒉᓠᓊᓗᓝᒉᓝᓘᒉᓍᓎᓕᓎᓝᓎᒉᒐᒌᒻᒮᒹᒸᒻᒽᒷᒪᒶᒮᒐᒉᒨ");
        string _oneReportErrorMessage = ManagerSupport.ResourceStrings.a("ᒪᒉᓛᓎᓙᓘᓛᓝᒉᓕᓒᓜᓝᒉᓖᓞᓜᓝᒉᓌᓘᓗᓝᓊᓒᓗᒉᓊᓝᒉᓕᓎᓊᓜᓝᒉᓘᓗᓎᒉᓛᓎᓙᓘᓛᓝᒗᑶᑳᑶᑳᒽᓘᒉᓍᓎᓕᓎᓝᓎᒉᒐᒌᒻᒮᒹᒸᒻᒽᒷᒪᒶᒮᒐᒕᒉᓢᓘᓞᒉᓖᓞᓜᓝᒉᓏᓒᓛᓜᓝᒉᓒᓗᓜᓎᓛᓝᒉᓊᒉᓗᓎᓠᒉᓛᓎᓙᓘᓛᓝᒗ");
        string _messageBoxTitle = ManagerSupport.ResourceStrings.a("ᒭᓞᓗᓍᓊᓜᒉᒸᒵᒪᒹᒉᒼᓎᓛᓟᓒᓌᓎᓜ");
        string _sessionExpired = ManagerSupport.ResourceStrings.a("ᓂᓘᓞᓛᒉᓜᓎᓜᓜᓒᓘᓗᒉᓑᓊᓜᒉᓎᓡᓙᓒᓛᓎᓍᒗᒉᓂᓘᓞᒉᓖᓊᓢᒉᓑᓊᓟᓎᒉᓋᓎᓎᓗᒉᓒᓗᓊᓌᓝᓒᓟᓎᒉᓏᓘᓛᒉᓤᒙᓦᒉᓖᓒᓗᓞᓝᓎᓜᒉᓘᓛᒉᓖᓘᓛᓎᒗᒉᒽᓑᓎᒉᓛᓎᓙᓘᓛᓝᒉᓕᓒᓜᓝᒉᓑᓊᓜᒉᓋᓎᓎᓗᒉᓛᓎᓜᓎᓝᒗ");
        #region ctor
        /// <summary>
        /// Creates a new MessageStrings.
        /// </summary>
        public MessageStrings() { }
        #endregion ctor
    }
}
