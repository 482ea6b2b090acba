namespace Dundas.Olap.WebUIControls
{
	#region NameSpaces.

	using System;

	#endregion // NameSpaces.
    
	#region Custom Events.

	/// <summary>
	/// Event argument for CustomizeLegend Event.
	/// </summary>
    public class CustomizeLegendEventArgs : EventArgs
	{
		#region Members

        private LegendItemsCollection _legendItems;
        private string _legendName = "";

		#endregion // Members

		#region Constructors.

		private CustomizeLegendEventArgs()
		{
		}

		/// <summary>
		/// Constructs the event arguments.
		/// </summary>
		/// <param name="legendItems">Legend items.</param>
        public CustomizeLegendEventArgs(LegendItemsCollection legendItems)
		{
			this._legendItems = legendItems;
		}

        /// <summary>
        /// Constructs the event arguments.
        /// </summary>
        /// <param name="legendItems">Legend items.</param>
        /// <param name="legendName">Legend name.</param>
        public CustomizeLegendEventArgs(LegendItemsCollection legendItems, string legendName)
        {
            this._legendItems = legendItems;
            this._legendName = legendName;
        }

		#endregion // Constructors.

		#region Public properties.

        /// <summary>
        /// Gets legend name.
        /// </summary>
        public string LegendName
        {
            get
            {
                return this._legendName;
            }
        }

		/// <summary>
		/// Gets legend items.
		/// </summary>
        public LegendItemsCollection LegendItems
		{
			get
			{
				return this._legendItems;
			}
		}

		#endregion // Public properties.
	}

	#endregion // Custom Events.
}
