namespace Dundas.Olap.Manager {
    /// <summary>
    /// Information about localization param.
    /// </summary>
    public class LocalizationInfo {
        private string _text;
        private string _value;

		/// <summary>
		/// Creates a new LocalizationInfo.
		/// </summary>
        public LocalizationInfo() {
        }

        /// <summary>
        /// Creates a new LocalizationInfo for specified value.
        /// </summary>
        /// <param name="val">Value</param>
        public LocalizationInfo(string val) {
            _text = val;
            _value = val;
        }

		/// <summary>
		/// Creates a new LocalizationInfo for specified value and string.
		/// </summary>
		/// <param name="val">Value</param>
		/// <param name="text">Text</param>
		public LocalizationInfo(string val, string text) {
            _text = text;
            _value = val;
        }

        /// <summary>
        /// Gets or sets text.
        /// </summary>
        public string Text {
            get { return _text; }
            set { _text = value; }
        }

		/// <summary>
		/// Gets or sets value.
		/// </summary>
		public string Value {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Returns <see cref="Text"/>.
        /// </summary>
        public override string ToString() {
            return Text;
        }
    }
}
