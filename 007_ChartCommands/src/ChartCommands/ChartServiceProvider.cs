namespace ChartCommands
{
	using System;
	using System.ComponentModel.Design;
	using Dundas.Olap.WebUIControls;

    /// <summary>
    /// Chart control service provider to raise events.
    /// </summary>
    /// <remarks>
    /// This class implements the IServiceProvider interface in 
    /// order to allow access to the chart control from its service container.
    /// </remarks>
    internal class ChartServiceProvider : IServiceProvider
    {
        internal IServiceContainer ServiceContainer;
        private Dundas.Olap.WebUIControls.Chart chartControl = null;

        /// <summary>
        /// The no-arg constructor should not be called.
        /// </summary>
        private  ChartServiceProvider()
        {
        }

        /// <summary>
        /// Constructor with the container for this service provider.
        /// </summary>
        /// <param name="container">Service container.</param>
        public ChartServiceProvider(IServiceContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(StringDecoder.a("ᒿᓊᓕᓒᓍᒉᒼᓎᓛᓟᓒᓌᓎᒉᒬᓘᓗᓝᓊᓒᓗᓎᓛᒉᓘᓋᓓᓎᓌᓝᒉᓖᓞᓜᓝᒉᓋᓎᒉᓙᓛᓘᓟᓒᓍᓎᓍ"));
            }
            ServiceContainer = container;
        }

        /// <summary>
        /// Gets a service of the given type, or null if one can't
        /// be found.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <returns>An instance of the actual service used for GetService.</returns>
        public object GetService(System.Type serviceType)
        {
            if (serviceType == typeof(ChartServiceProvider))
            {
                return this;
            }
            throw new ArgumentException(StringDecoder.a("ᒮᓟᓎᓗᓝᓜᒉᒶᓊᓗᓊᓐᓎᓛᒉᓍᓘᒉᓗᓘᓝᒉᓙᓛᓘᓟᓒᓍᓎᒉᓜᓎᓛᓟᓒᓌᓎᒉᓘᓏᒉᓝᓢᓙᓎᒣᒉ") +
                serviceType.ToString());
		}


        internal void PaintChart(object sender, ChartPaintEventArgs e)
        {
            if (chartControl == null)
            {
                chartControl = (Dundas.Olap.WebUIControls.Chart)ServiceContainer.GetService(typeof(Dundas.Olap.WebUIControls.Chart));
            }
            if (chartControl != null)
            {
                chartControl.a(sender, e);
            }
        }

        internal void PostPaintChart(object sender, ChartPaintEventArgs e)
        {
            if (chartControl == null)
            {
                chartControl = (Dundas.Olap.WebUIControls.Chart)ServiceContainer.GetService(typeof(Dundas.Olap.WebUIControls.Chart));
            }
            if (chartControl != null)
            {
                chartControl.b(sender, e);
            }
        }

        internal void RefreshChart()
        {
            if (chartControl == null)
            {
                chartControl = (Dundas.Olap.WebUIControls.Chart)ServiceContainer.GetService(typeof(Dundas.Olap.WebUIControls.Chart));
            }
            if (chartControl != null)
            {
                chartControl.b();
            }
        }

        internal void CustomizeLegend(Dundas.Olap.WebUIControls.LegendItemsCollection legendItems, string legendName)
        {
            if (chartControl == null)
            {
                chartControl = (Dundas.Olap.WebUIControls.Chart)ServiceContainer.GetService(typeof(Dundas.Olap.WebUIControls.Chart));
            }
            if (chartControl != null)
            {
                chartControl.a(legendItems, legendName);
            }
        }

        internal void CustomizeMapAreas(Dundas.Olap.WebUIControls.MapAreasCollection mapAreaItems)
        {
            if (chartControl == null)
            {
                chartControl = (Dundas.Olap.WebUIControls.Chart)ServiceContainer.GetService(typeof(Dundas.Olap.WebUIControls.Chart));
            }
            if (chartControl != null)
            {
                chartControl.a(mapAreaItems);
            }
        }


	}
}
