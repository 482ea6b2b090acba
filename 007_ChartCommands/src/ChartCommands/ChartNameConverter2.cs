namespace ChartCommands
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    /// <summary>
	/// The converter class used to populate chart ID property drop-down list.  This converter
	/// prevents populating multiple chart IDs since only one chart can be associated with
	/// the chart picture designer.
	/// </summary>
    internal class ChartNameConverter2 : StringConverter
    {
        /// <summary>
        /// Returns whether or not this object supports a standard set of values that can be
        /// selected from a list.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>True if this object supports a standard set of values that can be
        /// picked from a list.</returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns whether this converter supports a standard set of values that can be
        /// coverted from a list.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>True if the standard values can be coverted.</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns a collection of values that are supported by this converter.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>A collection of values that are supported.</returns>
        /// <remarks>This collection will be limited by the number of charts on the designer.</remarks>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            //check for previously placed charts and perform appropriate populate code
            ArrayList values = new ArrayList();

            string chart = typeof(Dundas.Olap.WebUIControls.OlapChart).Name;

            // Populate array list with all componets that are charts
            if (context != null)
                foreach (IComponent comp in context.Container.Components)
                    // Make sure the component is a chart
                    if (comp.GetType().Name.Equals(chart) && comp.Site != null)
                        // Add chart ID to the collection of chart values
                        values.Add(comp.Site.Name);

            // Add the default option
            values.Add(StringDecoder.a("ᒷᓘᓝᒼᓎᓝ"));

            return new StandardValuesCollection(values);
        }
    }
}
