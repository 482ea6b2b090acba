/*
 * Supplies the dropdown lists that a design-time property grid shows for chart properties, one
 * StringConverter per kind of name. Most converters find an IServiceContainer from the edited
 * object, which may be a Series, a smart-tag ChartActionList, or an array when several objects are
 * selected. They then ask that container for the ChartImage and copy names out of its collections.
 * The component converter instead reads the designer container directly. Any lookup that finds
 * nothing leaves the list empty rather than failing.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Globalization;
using System.Collections;
using Dundas.Olap.WebUIControls;


namespace ChartCommands{
    /// <summary>
    /// Lists the names of the chart areas in the ChartImage reached through the edited series or
    /// smart-tag chart.
    /// </summary>
    internal class ChartAreaNameConverter : StringConverter
    {
        /// <summary>
        /// Returning true is what makes the property grid offer a dropdown instead of a plain text
        /// box.
        /// </summary>
        public override bool GetStandardValuesSupported(
			ITypeDescriptorContext context)
		{
            return true;
        }//End of method GetStandardValuesSupported

        /// <summary>
        /// False lets the user type an area name that is not in the list, such as one not yet
        /// created.
        /// </summary>
        public override bool GetStandardValuesExclusive(
			ITypeDescriptorContext context)
		{
            return false;
        }//End of method GetStandardValuesExclusive

        /// <summary>
        /// Builds a fresh list on every call; a null context or instance gives an empty collection.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(
			ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();

            if (context != null && context.Instance != null)
            {
                System.ComponentModel.Design.IServiceContainer serviceContainer = null;

                // The series is edited directly, so its own service container leads to the chart.
                if (context.Instance is Dundas.Olap.WebUIControls.Series &&
                    ((Dundas.Olap.WebUIControls.Series)context.Instance).ServiceContainer != null)
                {
                    serviceContainer = ((Dundas.Olap.WebUIControls.Series)context.Instance).ServiceContainer;
                }

                // In the smart-tag panel the component is cast with 'as', so a component that is
                // not a Chart leaves serviceContainer as it was.
                if (context.Instance is Dundas.Charting.WebControl.Design.ChartActionList)
                {
                    Dundas.Olap.WebUIControls.Chart chart = ((Dundas.Charting.WebControl.Design.ChartActionList)context.Instance).Component as Dundas.Olap.WebUIControls.Chart;
                    if(chart != null)
                        serviceContainer = chart.Service;
                }

                // With a multi-selection the grid passes an array; only its first element is
                // inspected, and only when no container was found above.
                if (serviceContainer == null && context.Instance is Array)
                {
                    Array serCon = (Array)context.Instance;
                    if (serCon.Length > 0 &&
                        serCon.GetValue(0) is Dundas.Olap.WebUIControls.Series)
                    {
                        serviceContainer = ((Dundas.Olap.WebUIControls.Series)serCon.GetValue(0)).ServiceContainer;
                    }
                }

                // Try to get the chart and retrieve its chart areas
                if (serviceContainer != null)
                {
                    // GetService may return null when no ChartImage is registered, in which case
                    // no names are added.
                    ChartImage chartImage = (ChartImage)serviceContainer.GetService(typeof(ChartImage));
                    if (chartImage != null)
                    {
                        foreach (ChartArea ca in chartImage.ChartAreas)
                        {
                            list.Add(ca.Name);
                        }
                    }
                }
            }

			// The names come out in ChartAreas collection order.
			return new StandardValuesCollection(list);

        }//End of method GetStandardValues
    }//End of class ChartAreaNameConverter

}

namespace ChartCommands{

    /// <summary>
    /// Lists the sub-axis names of the axis a series is plotted on; which axis depends on the
    /// property being edited and on the series axis type.
    /// </summary>
    internal class SubAxisNameConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(
			ITypeDescriptorContext context)
		{
            return true;
        }//End of method GetStandardValuesSupported

        public override bool GetStandardValuesExclusive(
			ITypeDescriptorContext context)
		{
            return false;
        }//End of method GetStandardValuesExclusive

        public override StandardValuesCollection GetStandardValues(
			ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();

            if (context != null && context.Instance != null)
            {
                System.ComponentModel.Design.IServiceContainer serviceContainer = null;

                if (context.Instance is Dundas.Olap.WebUIControls.Series && 
                    ((Dundas.Olap.WebUIControls.Series)context.Instance).ServiceContainer != null)
                {
                    serviceContainer = ((Dundas.Olap.WebUIControls.Series)context.Instance).ServiceContainer;
                }

                if (context.Instance is Dundas.Charting.WebControl.Design.ChartActionList)
                {
                    Dundas.Olap.WebUIControls.Chart chart = ((Dundas.Charting.WebControl.Design.ChartActionList)context.Instance).Component as Dundas.Olap.WebUIControls.Chart;
                    if (chart != null)
                        serviceContainer = chart.Service;
                }

                if (serviceContainer == null && context.Instance is Array)
                {
                    Array serCon = (Array)context.Instance;
                    if (serCon.Length > 0 &&
                        serCon.GetValue(0) is Dundas.Olap.WebUIControls.Series)
                    {
                        serviceContainer = ((Dundas.Olap.WebUIControls.Series)serCon.GetValue(0)).ServiceContainer;
                    }
                }

                // Try to get the chart and retrieve its sub-axes
                if (serviceContainer != null)
                {
                    ChartImage chartImage = (ChartImage)serviceContainer.GetService(typeof(ChartImage));
                    // The series comes from EditedSeries rather than the container, so in the
                    // smart-tag case it is the selected object, not the chart component.
                    Series series = EditedSeries(context.Instance);
                    if (chartImage != null && series != null)
                    {

                        // The series' ChartArea name picks the area whose axes are read below.
                        string areaName = series.ChartArea;
                        // Stays null when the property is neither XAxisSubAxisName nor
                        // YAxisSubAxisName, and then the list is returned empty.
                        Axis axis = null;

                        // Check X axis
                        if (string.Compare(context.PropertyDescriptor.Name, "XAxisSubAxisName", true, CultureInfo.CurrentCulture) == 0)
                        {
                            // X axis
                            if (series.XAxisType == Dundas.Olap.WebUIControls.AxisType.Primary)
                            {
                                // For XAxisSubAxisName, a series with XAxisType Primary reads
                                // AxisX; any other type, for example Secondary, reads AxisX2.
                                axis = chartImage.ChartAreas[areaName].AxisX;
                            }
                            else
                            {
                                axis = chartImage.ChartAreas[areaName].AxisX2;
                            }
                        }

                        // Check Y axis
                        if (string.Compare(context.PropertyDescriptor.Name, "YAxisSubAxisName", true, CultureInfo.CurrentCulture) == 0)
                        {
                            // Y axis
                            if (series.YAxisType == Dundas.Olap.WebUIControls.AxisType.Primary)
                            {
                                // The Y case mirrors X: Primary gives AxisY, anything else AxisY2.
                                axis = chartImage.ChartAreas[areaName].AxisY;
                            }
                            else
                            {
                                axis = chartImage.ChartAreas[areaName].AxisY2;
                            }
                        }

                        // Check Axis
                        if (axis != null)
                        {
                            // Names are added in the order the axis holds its sub-axes.
                            foreach (SubAxis sa in axis.SubAxes)
                            {
                                list.Add(sa.Name);
                            }
                        }
                    }
                }
            }

			return new StandardValuesCollection(list);

        }//End of method GetStandardValues

        /// <summary>
        /// Gets the series whose sub-axes are listed: the edited series, the first of several, or
        /// the series selected in the smart-tag panel.
        /// </summary>
        private static Series EditedSeries(object instance)
        {
            // An empty array becomes null, so the caller gets no series and adds nothing.
            if (instance is Array)
            {
                instance = ((Array)instance).Length > 0 ? ((Array)instance).GetValue(0) : null;
            }
            if (instance is Dundas.Charting.WebControl.Design.ChartActionList)
            {
                // In the smart-tag panel the series is whatever object is currently selected
                // there.
                instance = ((Dundas.Charting.WebControl.Design.ChartActionList)instance).GetSelectedObject();
            }
            // Any instance that is not a Series yields null.
            return instance as Series;
        }
    }//End of class SubAxisNameConverter

}

namespace ChartCommands{

    /// <summary>
    /// Lists the site names of the designer container's components that ChartImage accepts as a
    /// data source, followed by "(none)".
    /// </summary>
    internal class ComponentNameConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(
			ITypeDescriptorContext context)
		{
            return true;
        }//End of method GetStandardValuesSupported

        public override bool GetStandardValuesExclusive(
			ITypeDescriptorContext context)
		{
            // True here, unlike the other converters, so only a listed component or "(none)" can
            // be chosen.
            return true;
        }//End of method GetStandardValuesExclusive

        public override StandardValuesCollection GetStandardValues(
			ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();

            // Reads context.Container instead of the edited instance, since data sources are
            // sibling components on the design surface.
            if (context != null && context.Container != null)
            {
                foreach (System.ComponentModel.IComponent component in context.Container.Components)
                {
                    if (ChartImage.IsDataSourceCompatible(component))
                    {
                        // Each matching component contributes its site name.
                        list.Add(component.Site.Name);
                    }
                }
            }

            // "(none)" is appended last even when there is no container, so the list holds at
            // least that one entry.
            list.Add("(none)");

			return new StandardValuesCollection(list);

        }//End of method GetStandardValues
    }//End of class ComponentNameConverter

}

namespace ChartCommands{

    /// <summary>
    /// Lists the member names of the data source currently bound in the chart designer, for
    /// field-name properties.
    /// </summary>
    internal class DataSourceFieldConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(
			ITypeDescriptorContext context)
		{
            return true;
        }//End of method GetStandardValuesSupported

        public override bool GetStandardValuesExclusive(
			ITypeDescriptorContext context)
		{
            return false;
        }//End of method GetStandardValuesExclusive

        public override StandardValuesCollection GetStandardValues(
			ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();

            if (context != null && context.Instance != null)
            {
                System.ComponentModel.Design.IServiceContainer serviceContainer = null;

                if (context.Instance is Dundas.Olap.WebUIControls.Series && 
                    ((Dundas.Olap.WebUIControls.Series)context.Instance).ServiceContainer != null)
                {
                    serviceContainer = ((Dundas.Olap.WebUIControls.Series)context.Instance).ServiceContainer;
                }

                // Each later lookup runs only while nothing has been found, giving priority
                // Series, array, Chart, then smart-tag chart.
                if (serviceContainer == null && context.Instance is Array)
                {
                    Array serCon = (Array)context.Instance;
                    if (serCon.Length > 0 &&
                        serCon.GetValue(0) is Dundas.Olap.WebUIControls.Series)
                    {
                        serviceContainer = ((Dundas.Olap.WebUIControls.Series)serCon.GetValue(0)).ServiceContainer;
                    }
                }

                // Unlike the other converters, a Chart edited directly is accepted here.
                if (serviceContainer == null && context.Instance is Dundas.Olap.WebUIControls.Chart)
                {
                    serviceContainer = ((Dundas.Olap.WebUIControls.Chart)context.Instance).Service;
                }

                if (serviceContainer == null && context.Instance is Dundas.Charting.WebControl.Design.ChartActionList)
                {
                    serviceContainer = ((Dundas.Olap.WebUIControls.Chart)((Dundas.Charting.WebControl.Design.ChartActionList)context.Instance).Component).Service;                    
                }

                // Try to get the chart and retrieve its fields
                if (serviceContainer != null)
                {
                    ChartImage chartImage = (ChartImage)serviceContainer.GetService(typeof(ChartImage));
                    if (chartImage != null)
                    {
                        object dataSource = null;
                        // The data source comes from the static designer field, not from the
                        // edited object; when that field is null, null is passed on.
                        if (Dundas.Charting.WebControl.Design.DundasChartDesigner.controlDesigner != null)
                        {
                            dataSource = Dundas.Charting.WebControl.Design.DundasChartDesigner.controlDesigner.GetDataSource();
                        }

                        // Check if the property may point to indexed data member properties only
                        bool allowOnlyIndexProperties = false;
                        // Only XValueMember is restricted to indexed data member properties; every
                        // other property gets all members.
                        if (context.PropertyDescriptor != null &&
                            context.PropertyDescriptor.Name == "XValueMember")
                        {
                            allowOnlyIndexProperties = true;
                        }

                        // GetDataSourceMemberNames decides which names qualify, given the data
                        // source and the index-only flag.
                        ArrayList priperties = ChartImage.GetDataSourceMemberNames(dataSource, allowOnlyIndexProperties);
                        foreach (string s in priperties)
                        {
                            list.Add(s);
                        }

                        // "(none)" is added only when absent, so a member list that already
                        // contains it gets no duplicate; it is not added when no ChartImage was
                        // found.
                        if (!list.Contains("(none)")) list.Add("(none)");
                    }
                }
            }

			return new StandardValuesCollection(list);

        }//End of method GetStandardValues
    }//End of class DataSourceFieldConverter

}

namespace ChartCommands{

    /// <summary>
    /// Lists the legend names of the ChartImage reached through the edited series or series array.
    /// </summary>
    internal class LegendNameConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(
			ITypeDescriptorContext context)
		{
            return true;
        }//End of method GetStandardValuesSupported

        public override bool GetStandardValuesExclusive(
			ITypeDescriptorContext context)
		{
            return false;
        }//End of method GetStandardValuesExclusive

        public override StandardValuesCollection GetStandardValues(
			ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();

            // Unlike the area and sub-axis converters, there is no smart-tag branch here, so a
            // ChartActionList instance yields an empty list.
            if (context != null && context.Instance != null)
            {
                System.ComponentModel.Design.IServiceContainer serviceContainer = null;

                if (context.Instance is Dundas.Olap.WebUIControls.Series && 
                    ((Dundas.Olap.WebUIControls.Series)context.Instance).ServiceContainer != null)
                {
                    serviceContainer = ((Dundas.Olap.WebUIControls.Series)context.Instance).ServiceContainer;
                }

                // As in the other converters, only the first selected object is used for a
                // multi-selection.
                if (serviceContainer == null && context.Instance is Array)
                {
                    Array serCon = (Array)context.Instance;
                    if (serCon.Length > 0 &&
                        serCon.GetValue(0) is Dundas.Olap.WebUIControls.Series)
                    {
                        serviceContainer = ((Dundas.Olap.WebUIControls.Series)serCon.GetValue(0)).ServiceContainer;
                    }
                }

                // Try to get the chart and retrieve its legends
                if (serviceContainer != null)
                {
                    ChartImage chartImage = (ChartImage)serviceContainer.GetService(typeof(ChartImage));
                    if (chartImage != null)
                    {
                        // Names are added in the order of the Legends collection.
                        foreach (Dundas.Olap.WebUIControls.Legend legend in chartImage.Legends)
                        {
                            list.Add(legend.Name);
                        }
                    }
                }
            }

			// An empty collection still lets the user type a legend name, because the list is not
			// exclusive.
			return new StandardValuesCollection(list);

        }//End of method GetStandardValues
    }//End of class LegendNameConverter

}
