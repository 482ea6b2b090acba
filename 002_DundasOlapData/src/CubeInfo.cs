namespace Dundas.Olap.Data {
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Holds cube info.
    /// </summary>
    /// <remarks>
    /// Cube caption is what should be editable by end users.
    /// </remarks>
    [Serializable]
    public class CubeInfo {
        /// <summary>Holds dynamic properties.</summary>
        private PropertyCollection _properties;
        
		/// <summary>Property "Name".</summary>
        private string _name = string.Empty;
		
		/// <summary>Property "Caption".</summary>
		private string _caption = string.Empty;

		/// <summary>Property "Description".</summary>
		private string _description = string.Empty;

		/// <summary>Property "Visible".</summary>
		private bool _visible = true;

		/// <summary>
		/// Empty constructor.
		/// </summary>
        public CubeInfo() {
        }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">Name of the cube.</param>
		/// <param name="caption">Cube caption.</param>
		/// <param name="description">Cube description.</param>
		public CubeInfo(string name, string caption, string description) {
			_name = name;
			_caption = caption;
			_description = description;
		}
        
		
		/// <summary>
		/// Gets or sets cube visibility flag.
		/// </summary>
        [DefaultValue(true)]
		[Description("Gets or sets a flag that indicates if the cube is visible in the end user interface.")]
		public bool Visible {
			get {
				return _visible;
			}
			set {
				_visible = value;
			}
		}


		/// <summary>
		/// Gets or sets cube name.
		/// </summary>
        [Description("Gets or sets a cube name.")]
        [DefaultValue("")]
        public string Name {
			get {
				return _name;
			}
			set {
				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets cube caption.
		/// </summary>
        [Description("Gets or sets a cube caption.")]
        [DefaultValue("")]
        public string Caption {
			get {
				return _caption;
			}
			set {
				_caption = value;
			}
		}

		/// <summary>
		/// Gets or sets cube description.
		/// </summary>
		[DefaultValue("")]
		[Description("Gets or sets a cube description.")]
		public string Description {
			get {
				return _description;
			}
			set {
				_description = value;
			}
		}

        /// <summary>
        /// Gets a collection of dynamic properties.
        /// </summary>
        [Description("Gets cube dynamic properties collection.")]
        [DefaultValue(null)]
        public PropertyCollection Properties {
            get {
                if (_properties == null) {
                    _properties = new PropertyCollection();
                }
                return _properties;
            }
        }

		/// <summary>
		/// Returns Caption if it exists, Name otherwise.
		/// </summary>
		/// <returns>String representing self.</returns>
		public override string ToString() {
			if (Caption.Length > 0) {
				return Caption;
			}
			return Name;
		}
    }
}
