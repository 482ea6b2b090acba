namespace Dundas.Olap.Data {
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Dynamic property used in several classes.
    /// </summary>
    [Serializable]
    public class Property {

        /// <summary>Property value.</summary>
        private object _value;

        /// <summary> Property name.</summary>
        private string _name = string.Empty;

        /// <summary>
        /// Initializes a new instance of Property class.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <param name="value">Property value.</param>
        public Property(string name, object value) {
            _name = name;
            _value = value;
        }

        /// <summary>
        /// Initializes a new instance to allow for serialization.
        /// </summary>
        private Property() {
        }

        /// <summary>
        /// Gets property name.
        /// </summary>
        [Description("Gets a property name.")]
        [DefaultValue("")]
        public string Name {
            get {
                return _name;
            }
        }

        /// <summary>
        /// Gets property value.
        /// </summary>
        [Description("Gets a property value.")]
        [DefaultValue("")]
        public object Value {
            get {
                return _value;
            }
        }
    }
}
