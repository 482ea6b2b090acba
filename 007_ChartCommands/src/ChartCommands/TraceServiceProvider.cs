namespace ChartCommands
{
	using System;
	using System.Web;
	using System.ComponentModel.Design;
	using System.Security.Permissions;
	using System.Security.Principal;
	using System.Windows.Forms.Layout;
	using System.Windows.Forms.Design;
	using System.Windows.Forms;

	/// <summary>
	/// Provides access to the web page trace context of the chart.
	/// </summary>
    internal class TraceServiceProvider : IServiceProvider
    {
		//Service container
        internal IServiceContainer		serviceContainer;
		private TraceContext		_trace;

        #region Constructors

        /// <summary>
		/// The no-arg constructor should not be called.
		/// </summary>
        private  TraceServiceProvider()
        {
        }

		/// <summary>
		/// Constructor with the container for this service provider.
		/// </summary>
		/// <param name="container">Service container.</param>
        public TraceServiceProvider(IServiceContainer container)
        {
            if (container == null)
            {
					throw new ArgumentNullException(StringDecoder.a("ᒿᓊᓕᓒᓍᒉᒼᓎᓛᓟᓒᓌᓎᒉᒬᓘᓗᓝᓊᓒᓗᓎᓛᒉᓘᓋᓓᓎᓌᓝᒉᓖᓞᓜᓝᒉᓋᓎᒉᓙᓛᓘᓟᓒᓍᓎᓍ"));
            }
            serviceContainer = container;
        }

        #endregion

		#region Methods - Public

		/// <summary>
		/// Gets a service of the given type, or null if one can't
		/// be found.
		/// </summary>
		/// <param name="serviceType">The service type.</param>
		/// <returns>This provider if the requested type matches.</returns>
        public object GetService(System.Type serviceType)
        {
            if (serviceType == typeof(TraceServiceProvider))
            {
                return this;
            }
            throw new ArgumentException(StringDecoder.a("ᒽᓛᓊᓌᓎᒉᒶᓊᓗᓊᓐᓎᓛᒉᓍᓘᒉᓗᓘᓝᒉᓙᓛᓘᓟᓒᓍᓎᒉᓜᓎᓛᓟᓒᓌᓎᒉᓘᓏᒉᓝᓢᓙᓎᒣᒉ") +
            				serviceType.ToString());
		}

		#endregion

		#region Methods - Private

		/// <summary>
		/// Gets the web trace context.
		/// </summary>
		/// <value>HTTP trace context.</value>
        private TraceContext Trace
        {
			get
			{
				if (_trace == null)
				{
					try
					{
						// Get reference to Chart
						Dundas.Olap.WebUIControls.Chart	  chartControl = (Dundas.Olap.WebUIControls.Chart)serviceContainer.GetService(typeof(Dundas.Olap.WebUIControls.Chart));
                        if (!chartControl.ddf() && chartControl.Page != null)
						{
							// Get page trace
							_trace = chartControl.Page.Trace;
						}
					}
					catch (Exception)
					{
					}
				}
				return _trace;
			}
		}

		/// <summary>
		/// Indicates whether web Trace is enabled or not.
		/// </summary>
		/// <value><b>True</b> if Trace is enabled, <b>False</b> otherwise.</value>
		public bool IsTraceEnabled
		{
			get
			{
				if(this.Trace == null)
					return false;	
				return this.Trace.IsEnabled;
			}
		}

		/// <summary>
		/// Passes trace messages.
		/// </summary>
		/// <param name="category">Message category.</param>
		/// <param name="message">Message text.</param>
		public void WriteTrace(string category, string message)
		{
			if(this.Trace != null)
				this.Trace.Write(category, message);
		}

		#endregion

	}
}
