/*
 * Supplies the design-time smart-tag panel for a chart control. GetSortedActionItems finds the
 * ControlSchema matching the element the designer reports as hit, or the chart itself, and turns
 * its entries into property items and method items. The class is its own ICustomTypeDescriptor, so
 * the properties those items name come from GetPropertiesEx. GetPropertiesEx wraps properties of
 * the selected element, of a nested object, or of the ChartMirror in ChartPropertyDescriptor
 * objects. Method items such as adding or deleting series and chart areas run through
 * InvokeMethodTransaction, and SelectedItemInfo, rebuilt on each GetSortedActionItems call, tells
 * InvokeProperties which collection property and index to open in the editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using Microsoft.CSharp;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Security.Permissions;
using Dundas.Olap.WebUIControls;
using Dundas.UICompositionLibrary.Properties;
using ChartCommands;
using Cursor = System.Windows.Forms.Cursor;

namespace Dundas.Charting.WebControl.Design
{
    /// <summary>
    /// Class that constructs context menus and property browser during design-time.
    /// </summary>
    internal class ChartActionList : DesignerActionList, IServiceProvider, IWindowsFormsEditorService, ICustomTypeDescriptor
    {
        #region Fields

        private DundasChartDesigner chartDesigner;
        /// <summary>
        /// When true, GetSortedActionItems returns an empty collection without refreshing the
        /// selection snapshot; toggled by EnableActionList and DisableActionList.
        /// </summary>
        private bool suppresList = false;

        /// <summary>
        /// Snapshot of the current selection, replaced on every non-suppressed GetSortedActionItems
        /// call; InvokeProperties and its callback read whatever the last call stored.
        /// </summary>
        private SelectedItemInfo selectedItemInfo = new SelectedItemInfo();
        /// <summary>
        /// Target object for schema entries flagged IsActionListTarget in GetPropertiesEx; it is
        /// built with a reference back to this list.
        /// </summary>
        private ChartMirror chartMirror;

        /// <summary>
        /// Searched in order by GetSelectedActionType, which takes the first schema whose
        /// ControlType equals or is a base of the selected type, so order matters when a base type
        /// precedes a derived one.
        /// </summary>
        List<ControlSchema> ChartActList = ControlSchema.BuildSchemas();

        #endregion

        #region Constructors

        /// <summary>
        /// Public constructor.
        /// Instantiates a new property browser CE.
        /// </summary>
        /// <param name="chartDesigner">Parent chart designer.</param>
        public ChartActionList( DundasChartDesigner chartDesigner )
            : base( chartDesigner.Component )
        {
            this.chartDesigner = chartDesigner;
            this.chartMirror = new ChartMirror(this);
        }

        #endregion

        #region Context menus methods

        /// <summary>
        /// Items are added in a fixed order: the properties command for a non-chart selection, then
        /// every schema entry group by group, then the chart designer's verbs when the chart itself
        /// is selected.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection items = new DesignerActionItemCollection();

            // Suppression skips the selection refresh too, so selectedItemInfo keeps its previous
            // value.
            if ( this.suppresList )
            {
                return items;
            }

            // Get selected action list and list of properties related to component.
            this.selectedItemInfo = SelectedItemInfo.GetSelectedItemInfo(this);

            // The snapshot stored just above must be current here because ObjectName and IsChart
            // are read from it below.
            ControlSchema actionType = this.GetSelectedActionType();

            // No schema matches the selected type, so the panel is empty and even the properties
            // command is left out.
            if (actionType == null)
                return items;

            string objectName = this.selectedItemInfo.ObjectName;

            if (!this.selectedItemInfo.IsChart)
			{
				// The method is found by name on this object, so renaming InvokeProperties would
				// silently drop this item.
				items.Add(new DesignerActionMethodItem(
					this,
					"InvokeProperties", 
					string.Format("{0} '{1}' ICON", ChartLocalization.CE_SHOW_PROPERTIES, objectName), 
					ChartLocalization.CE_CATEGORY_DUNDAS_ICON,
					ChartLocalization.CE_CATEGORY_DUNDAS_ICON_DESCRIPTION
				));
			}

            // Refresh Properties
            TypeDescriptor.Refresh(this);
            // Refresh drops cached descriptors, so this call re-enters
            // ICustomTypeDescriptor.GetProperties and rebuilds the descriptors for the current
            // selection.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this);

            // Add properties
            foreach (PropertyGroup list in actionType.Groups)
            {
                foreach (PropertyEntry action in list.Properties)
                {
                    string name = action.MemberName;
                    // Lookup ignores case; the result may be one of this class's own properties
                    // rather than a ChartPropertyDescriptor.
                    PropertyDescriptor descriptor = properties.Find(name, true);

                    ChartPropertyDescriptor aDescriptor = descriptor as ChartPropertyDescriptor;
                    // Only schema properties wrapped by GetPropertiesEx and marked browsable
                    // become property items; anything else falls through to the method check.
                    if (aDescriptor != null && aDescriptor.IsBrowsable)
                    {
                        DesignerActionPropertyItem item = new DesignerActionPropertyItem(
                            aDescriptor.Name,
                            aDescriptor.DisplayName,
                            list.GroupName,
                            aDescriptor.Description
                        );
                        items.Add(item);
                    }
                    else if (action.IsActionListTarget)
                    {
                        // Type.GetMethod with only a name finds public methods, which is why
                        // ChartAddArea, SeriesDeleteSeries and the rest are public.
                        MethodInfo mInfo = this.GetType().GetMethod(action.MemberName);
                        if (mInfo != null)
                        {
                            bool show = true;
                            // Visibility convention: a bool property named MemberName plus
                            // "IsBrowsable", for example SeriesDeleteSeriesIsBrowsable, decides
                            // whether the method item appears; without one it always appears.
                            PropertyDescriptor pCondition = System.ComponentModel.TypeDescriptor.GetProperties(this).Find(action.MemberName + "IsBrowsable", true);
                            if (pCondition != null)
                            {
                                show = (bool)pCondition.GetValue(this);
                            }
                            if (show)
                            {
                                DesignerActionMethodItem item = new DesignerActionMethodItem(this, mInfo.Name, action.MemberText, list.GroupName);
                                items.Add(item);
                            }
                        }
                    }
                }
            }

            // Designer verbs are offered only when the chart itself is the selection, grouped
            // under the utilities category.
            if (this.selectedItemInfo.IsChart)
            {
                foreach (DesignerVerb docVerb in chartDesigner.Verbs)
                {
                    items.Add(new DesignerVerbActionItem(this, docVerb, ChartLocalization.CE_UTILITIES_CATEGORY));
                }
            }

            return items;
        }

        /// <summary>
        /// Gets action type for currently selected object.
        /// </summary>
        /// <returns>Action list.</returns>
        private ControlSchema GetSelectedActionType()
        {
            // Uses the hit element's type, or the component's type when nothing is hit; subclasses
            // match their base type's schema.
            Type t = this.GetSelectedObject().GetType();

            foreach (ControlSchema actType in this.ChartActList)
            {
                if ((actType.ControlType == t) || (t.IsSubclassOf(actType.ControlType)))
                    return actType;
            }

            return null;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Returns designer object's properties.
        /// </summary>
        /// <returns>Designer object's properties.</returns>
        internal ChartHitContext GetObjectInfo()
        {
            // The designer's hit context; it may be null, which IsObjectSelected treats as no
            // selection.
            return this.chartDesigner.ObjectInfo;
        }

        /// <summary>
        /// Includes action list in context menus.
        /// </summary>
        internal void EnableActionList()
        {
            this.suppresList = false;
        }

        /// <summary>
        /// Suppress action list.
        /// </summary>
        internal void DisableActionList()
        {
            this.suppresList = true;
        }

        /// <summary>
        /// Is processing action list.
        /// </summary>
        /// <returns></returns>
        internal bool IsEnabled()
        {
            return !this.suppresList;
        }

        /// <summary>
        /// Instance of chart designer.
        /// </summary>
        /// <returns>Chart designer</returns>
        internal DundasChartDesigner GetDesigner()
        {
            return this.chartDesigner;
        }

        /// <summary>
        /// Returns current selection's reference object.
        /// </summary>
        /// <returns>Reference object.</returns>
        internal object GetSelectedObject()
        {
            // Falls back to the chart component when there is no hit context or the hit type is
            // None.
            if (this.IsObjectSelected())
            {
                ChartHitContext cp = this.GetObjectInfo();
                return cp.GetElementObject();
            } 
            return this.Component;
        }

        internal SelectedItemInfo GetSelectedItemInfo()
        {
            return this.selectedItemInfo;
        }

        /// <summary>
        /// Returns the collection that owns the selected element, or null when nothing is hit, the
        /// component is not a Chart, or the element type has no case below.
        /// </summary>
        internal IList GetSelectedCollection()
        {
            if ( this.IsObjectSelected() )
            {
                Dundas.Olap.WebUIControls.Chart chart = this.Component as Dundas.Olap.WebUIControls.Chart;
                if ( chart != null )
                {
                    ChartHitContext cMetadata = this.GetObjectInfo();

                    object selectedObject = cMetadata.GetElementObject();
                    ContextElementType selectedElementType = cMetadata.HitElementType;

                    switch( selectedElementType )
                    {
                        case ContextElementType.ChartArea:
                            return chart.ChartAreas; 
                        case ContextElementType.Series:
                            return chart.Series;
                        case ContextElementType.Axis:
                            // Axis and axis label hits both resolve to the parent area's Axes
                            // array, relying on the hit object being an Axis.
                            return ( selectedObject as Axis ).ParentChartArea.Axes;
                        case ContextElementType.AxisLabel:
                            return ( selectedObject as Axis ).ParentChartArea.Axes;
                        case ContextElementType.Title:
                            return chart.Titles;
                        case ContextElementType.Legend:
                            return chart.Legends;
                        case ContextElementType.Annotation:
                            return chart.Annotations;
                        default:
                            break;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Gets if object is selected.
        /// </summary>
        /// <returns>True if exists selected object.</returns>
        internal bool IsObjectSelected()
        {
            // A selection exists only when a hit context is present and names an element type
            // other than None.
            return ( this.GetObjectInfo() != null && ( this.GetObjectInfo().HitElementType != ContextElementType.None ) );
        }

        /// <summary>
        /// Action list is always shown automatically.
        /// </summary>
        public override bool AutoShow
        {
            // Always true, and the setter ignores assignments, so the panel opens automatically.
            get { return true; }
            set { }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Expands property name adding spaces.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <returns>Expanded property name.</returns>
        internal static string ExpandNames(string name)
        {
            // Inserts a space before each uppercase letter except the first character; "ChartArea"
            // becomes "Chart Area" and "XAxis" becomes "X Axis", consecutive capitals such as
            // "ABC" become "A B C", and an empty name returns an empty string.
            StringBuilder formatted = new StringBuilder();
            char c;
            foreach (char c2 in name)
            {
                c = c2;
                // The length check keeps a leading capital from producing a leading space.
                if ((char.IsUpper(c) && (formatted.Length > 0)))
                {
                    formatted.Append(' ');
                }
                formatted.Append(c);
            }
            return formatted.ToString();
        }

        #endregion

    #region Chart Designer Action List

    #region IServiceProvider Members

    /// <summary>
    /// Editors asking for IWindowsFormsEditorService receive this list; every other request goes to
    /// the base DesignerActionList.GetService.
    /// </summary>
    object IServiceProvider.GetService( Type serviceType )
    {
        if ( serviceType == typeof( System.Windows.Forms.Design.IWindowsFormsEditorService ) )
            return this;
        else
            return this.GetService( serviceType );
    }

    #endregion

    #region IWindowsFormsEditorService Members

    void IWindowsFormsEditorService.CloseDropDown()
    {
        // Drop-down editors are not supported here, so only modal dialog editors work through this
        // service.
        throw new NotSupportedException();
    }

    void IWindowsFormsEditorService.DropDownControl( Control control )
    {
        throw new NotSupportedException();
    }

    DialogResult IWindowsFormsEditorService.ShowDialog( Form dialog )
    {
        // The dialog is shown without an owner window.
        return dialog.ShowDialog();
    }

    #endregion

    #region ICustomTypeDescriptor Members

    #region ICustomTypeDescriptor methods

    #region Entry point for ChartActionList action items

    /// <summary>
    /// Builds the schema-driven descriptors for the current selection. Each entry targets the
    /// selected element, or chartMirror when IsActionListTarget is set. With no TargetPropertyName,
    /// MemberName is looked up on that target. Otherwise the target's TargetPropertyName value is
    /// read and MemberName is looked up on that nested object, and the descriptor is bound to the
    /// nested object so edits land there.
    /// </summary>
    private PropertyDescriptorCollection GetPropertiesEx()
    {
        object obj = this.GetSelectedObject();
        ControlSchema list = this.GetSelectedActionType();

        // With no selected object or no matching schema, only this class's own properties remain
        // after the merge in GetProperties.
        if ( obj == null || list == null )
        {
            return new PropertyDescriptorCollection( null );
        }

        // Created with null rather than as a read-only collection, so the Add calls here, the
        // merge and FilterMembers can change it.
        PropertyDescriptorCollection properties = new PropertyDescriptorCollection( null );

        // Iterate through action lists and create property items
        foreach ( PropertyGroup actionList in list.Groups )
        {
            foreach ( PropertyEntry action in actionList.Properties )
            {
                object aObj = obj;
                if ( action.IsActionListTarget )
                {
                    aObj = this.chartMirror;
                }

                // Passing true bypasses the target's own custom type descriptor and uses its
                // reflected properties.
                PropertyDescriptorCollection l = TypeDescriptor.GetProperties( aObj, true );

                if ( String.IsNullOrEmpty( action.TargetPropertyName ) )
                {
                    PropertyDescriptor p = l.Find( action.MemberName, true );
                    if ( p != null )
                    {
                        properties.Add( new ChartPropertyDescriptor( aObj, p, action, this ) );
                    }
                }
                else
                {
                    PropertyDescriptor pDescriptor = l.Find( action.TargetPropertyName, true );
                    if ( pDescriptor != null )
                    {
                        object catObject = pDescriptor.GetValue( aObj );

                        pDescriptor = TypeDescriptor.GetProperties( catObject ).Find( action.MemberName, true );

                        if ( pDescriptor != null )
                        {
                            // The wrapper is bound to the nested object, not to the selected
                            // element, so reads and writes go to the nested object.
                            properties.Add( new ChartPropertyDescriptor( catObject, pDescriptor, action, this ) );
                        }
                    }
                }
            }
        }

        return properties;
    }

    // This is custom type descriptor for designer class.
    [EditorBrowsable( EditorBrowsableState.Never )]
    PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
    {
        // Passing true skips this ICustomTypeDescriptor implementation, which avoids recursing
        // back into this method.
        PropertyDescriptorCollection typeDescriptionProperties = TypeDescriptor.GetProperties( this, true );

        // Schema descriptors come first and this class's own properties are appended after them;
        // because Find returns the first name match, a schema property hides a same-named property
        // of this class.
        PropertyDescriptorCollection properties = GetPropertiesEx();
        for ( int i = 0; i < typeDescriptionProperties.Count; i++ )
        {
            properties.Add( typeDescriptionProperties[i] );
        }

        return properties;
    }

    /// <summary>
    /// Iterates backwards so RemoveAt does not shift unvisited members; a member is removed as soon
    /// as any one attribute hides it.
    /// </summary>
    private void FilterMembers( IList members, Attribute[] attributes )
    {
        for ( int i = members.Count - 1; i >= 0; i-- )
        {
            for ( int j = 0; j < attributes.Length; j++ )
            {
                if ( this.ShouldHideMember( (MemberDescriptor)members[i], attributes[j] ) )
                {
                    members.RemoveAt( i );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A member missing the attribute counts as having its default value: filtering with a default
    /// attribute keeps such members, a non-default one hides them. A present attribute hides the
    /// member when Match fails. Null members or attributes are hidden.
    /// </summary>
    private bool ShouldHideMember( MemberDescriptor member, Attribute attribute )
    {
        if ( member == null || attribute == null )
        {
            return true;
        }

        Attribute memberAttribute = member.Attributes[attribute.GetType()];

        if ( memberAttribute == null )
        {
            return !attribute.IsDefaultAttribute();
        }

        return !attribute.Match( memberAttribute );
    }

    [EditorBrowsable( EditorBrowsableState.Never )]
    PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties( Attribute[] attributes )
    {
        // Filtering is applied to the merged collection, so schema and own properties are filtered
        // alike.
        PropertyDescriptorCollection properties = ((ICustomTypeDescriptor)this).GetProperties();
        if ( attributes != null )
        {
            this.FilterMembers( properties, attributes );
        }
        return properties;
    }

    [EditorBrowsable( EditorBrowsableState.Never )]
    string ICustomTypeDescriptor.GetClassName()
    {
        // Like the other pass-through members below, this passes true so the type's reflected
        // metadata is used instead of recursing into this implementation.
        return TypeDescriptor.GetClassName( this, true );
    }

    [EditorBrowsable( EditorBrowsableState.Never )]
    AttributeCollection ICustomTypeDescriptor.GetAttributes()
    {
        return TypeDescriptor.GetAttributes( this, true );
    }

    [EditorBrowsable( EditorBrowsableState.Never )]
    string ICustomTypeDescriptor.GetComponentName()
    {
        return TypeDescriptor.GetComponentName( this, true );
    }

    [EditorBrowsable( EditorBrowsableState.Never )]
    TypeConverter ICustomTypeDescriptor.GetConverter()
    {
        return TypeDescriptor.GetConverter( this, true );
    }

    [EditorBrowsable( EditorBrowsableState.Never )]
    EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
    {
        return TypeDescriptor.GetDefaultEvent( this, true );
    }


    [EditorBrowsable( EditorBrowsableState.Never )]
    PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
    {
        return TypeDescriptor.GetDefaultProperty( this, true );
    }

    [EditorBrowsable( EditorBrowsableState.Never )]
    object ICustomTypeDescriptor.GetEditor( Type editorBaseType )
    {
        return TypeDescriptor.GetEditor( this, editorBaseType, true );
    }

    [EditorBrowsable( EditorBrowsableState.Never )]
    EventDescriptorCollection ICustomTypeDescriptor.GetEvents( Attribute[] attributes )
    {
        return TypeDescriptor.GetEvents( this, attributes, true );
    }

    [EditorBrowsable( EditorBrowsableState.Never )]
    EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
    {
        return TypeDescriptor.GetEvents( this, true );
    }

    [EditorBrowsable( EditorBrowsableState.Never )]
    object ICustomTypeDescriptor.GetPropertyOwner( PropertyDescriptor pd )
    {
        // Lets the caller read and write a ChartPropertyDescriptor's value on its bound target
        // (element, nested object or mirror) instead of on this list.
        if ( pd is ChartPropertyDescriptor )
            return ( (ChartPropertyDescriptor)pd ).GetTarget();

        return this;
    }

    #endregion

    #endregion

    #region Properties/Status

    /// <summary>
    /// Null when the component is not a Chart; the callbacks below dereference it directly.
    /// </summary>
    internal Chart Chart
    {
        get { return this.Component as Chart; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Runs the callback inside a designer transaction on the component, under a wait cursor that
    /// the finally block always restores. The designer's HTML is refreshed only after the
    /// transaction returns without an exception. If the callback returns false, the transaction is
    /// cancelled.
    /// </summary>
    internal void InvokeMethodTransaction( TransactedChangeCallback callback, object context, string transactionName )
    {
        Cursor oldCursor = Cursor.Current;
        try
        {
            Cursor.Current = Cursors.WaitCursor;

            System.Web.UI.Design.ControlDesigner.InvokeTransactedChange( this.Component, callback, context, transactionName, null );

            this.GetDesigner().UpdateHtmlWithMessageLoop();
        }
        finally
        {
            Cursor.Current = oldCursor;
        }
    }

    private bool ChartAreaAddSeriesCallBack( object context )
    {
        if ( context is ChartArea )
        {
            try
            {
                // The template series is created for the area's name and added to the chart's
                // series.
                Series series = SeriesFactory.GetTemplateSeries( this.Chart, ( context as ChartArea ).Name );
                this.Chart.Series.Add( series );

                return true;
            }
            catch ( Exception e )
            {
                // The error is shown to the user, then rethrown so the transaction does not
                // complete.
                MessageBox.Show( e.Message );
                throw e;
            }
        }

        // A non-area context returns false, which cancels the transaction.
        return false;
    }

    /// <summary>
    /// Public so GetSortedActionItems can find it by reflection from a schema entry's MemberName.
    /// </summary>
    public void ChartAreaAddSeries()
    {
        this.InvokeMethodTransaction( ChartAreaAddSeriesCallBack, this.GetSelectedObject(), ChartLocalization.CE_MENU_ADD_SERIES_TEXT );
    }

    private bool ChartAddAreaCallBack( object context )
    {
        if ( context is Chart )
        {
            // Adds an area with default settings; no name is assigned here.
            this.Chart.ChartAreas.Add( new ChartArea() );
            return true;
        }

        return false;
    }

    public void ChartAddArea()
    {
        this.InvokeMethodTransaction( ChartAddAreaCallBack, this.GetSelectedObject(), ChartLocalization.CE_MENU_ADD_CHARTAREA_TEXT );
    }

    private bool InvokePropertiesCallBack( object context )
    {
        // Reads the snapshot from the last GetSortedActionItems call: the chart's collection
        // property (ChartAreas, Series, Legends, Annotations, Titles) or the owning area's Axes,
        // plus the element's index.
        PropertyDescriptor pDescriptor = this.selectedItemInfo.Descriptor;
        ObjectEditor cce = new ObjectEditor();

        // Preselects the clicked element in the editor; -1 means it was not found.
        cce.SetSelectedIndex( this.selectedItemInfo.Index );
        object propertyValue = pDescriptor.GetValue( this.selectedItemInfo.EditableObject );

        // The editor gets the chart's site only for non-array values, so editing the Axes array
        // runs without one.
        if ( !( propertyValue is Array ) )
            cce.SetSite( this.Chart.Site );

        // The context reports the chart as Instance and this list as provider, so the editor's
        // dialog request reaches IWindowsFormsEditorService.ShowDialog here.
        cce.EditValue( new ChartActionList.TypeDescriptorContextImpl( this, pDescriptor ), this, pDescriptor.GetValue( this.selectedItemInfo.EditableObject ) );

        return true;
    }

    public void InvokeProperties()
    {
        if ( this.selectedItemInfo != null )
        {
            this.InvokeMethodTransaction( InvokePropertiesCallBack, this.GetSelectedObject(), ChartLocalization.CE_SHOW_PROPERTIES + " " + this.selectedItemInfo.ObjectName );
        }
    }

    private bool SeriesDeleteSeriesCallBack( object context )
    {
        if ( context is Series )
        {
            this.Chart.Series.Remove( context as Series );
            // Resets the designer selection so it does not keep pointing at the removed series.
            this.GetDesigner().Selector.EnsureValidSelection();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Asks for confirmation first. DoEvents then lets pending window messages, such as repainting
    /// after the message box closes, run before the transaction starts.
    /// </summary>
    public void SeriesDeleteSeries()
    {
        Series series = this.GetSelectedObject() as Series;
        if ( series != null &&
             MessageBox.Show( ChartLocalization.CE_MESSAGE_SERIES_PART_1 + series.Name + ChartLocalization.CE_MESSAGE_SERIES_PART_2, 
                              ChartLocalization.CE_CAPTION_CONFIRM_SERIAL_REMOVING , 
                              MessageBoxButtons.OKCancel, 
                              MessageBoxIcon.Warning ) == DialogResult.OK )
        {
            // Process all window messages in the loop
            Application.DoEvents();

            // Uses the series captured before the dialog, not a fresh GetSelectedObject, as the
            // callback context.
            this.InvokeMethodTransaction( SeriesDeleteSeriesCallBack, series, ChartLocalization.CE_MENU_DELETE_SERIES_TEXT );
        }
    }

    /// <summary>
    /// Picked up through the IsBrowsable naming convention. Delete appears only when the series'
    /// area exists and holds more than one series; an area with two series shows it, an area with
    /// one hides it.
    /// </summary>
    public bool SeriesDeleteSeriesIsBrowsable
    {
        get
        {
            Series s = this.GetSelectedObject() as Series;

            return s != null
                && this.Chart.ChartAreas.GetIndex( s.ChartArea ) != -1
                && ( (ChartAreaAxes)( this.Chart.ChartAreas[s.ChartArea] ) ).UsedSeries.Count > 1;
        }
    }

    /// <summary>
    /// Reassigns the removed area's series to a fallback area, then clears alignment references and
    /// removes the area. The fallback is index 0 unless the removed area sits at index 0, then
    /// index 1. With areas A, B, C, removing B moves its series to A, and removing A moves them to
    /// B. ChartDeleteArea has already ensured that at least two areas exist.
    /// </summary>
    private bool ChartDeleteAreaCallBack( object context )
    {
        if ( context is ChartArea )
        {
            ChartArea chartArea = context as ChartArea;

            if ( this.Chart.ChartAreas.Count > 0 )
            {
                // Get index of the chart area that takes over the series of the removed one
                int chartAreaIndex = this.Chart.ChartAreas.IndexOf( chartArea );
                if ( chartAreaIndex != 0 )
                {
                    chartAreaIndex = 0;
                }
                else
                {
                    chartAreaIndex = 1;
                }
                string firstChartAreaName = this.Chart.ChartAreas[chartAreaIndex].Name;

                // Each series drawn in the removed area is moved by name to the fallback area.
                foreach ( string seriesName in ( (ChartAreaAxes)( chartArea ) ).UsedSeries )
                {
                    this.Chart.Series[seriesName].ChartArea = firstChartAreaName;
                }

                foreach ( ChartArea ca in this.Chart.ChartAreas )
                {
                    // Areas aligned with the removed one lose that alignment, with names compared
                    // case-insensitively.
                    if ( string.Equals( ca.AlignWithChartArea, chartArea.Name, StringComparison.InvariantCultureIgnoreCase ) )
                    {
                        ca.AlignWithChartArea = String.Empty;
                    }
                }

                // Remove the ChartArea
                this.Chart.ChartAreas.Remove( chartArea );
                // Resets the designer selection so it does not keep pointing at the removed area.
                this.GetDesigner().Selector.EnsureValidSelection();

                return true;
            }

            // An empty area collection returns false, which cancels the transaction.
            return false;
        }

        return false;
    }

    public void ChartDeleteArea()
    {
        // Refuses to remove the last area, matching ChartDeleteAreaIsBrowsable.
        if ( this.Chart.ChartAreas.Count < 2 )
        {
            MessageBox.Show( ChartLocalization.CE_MESSAGE_REG_CHARTAREA_PART_1, ChartLocalization.CE_CAPTION_INVALID_OPERATION, MessageBoxButtons.OK, MessageBoxIcon.Stop );
            return;
        }

        ChartArea chartArea = this.GetSelectedObject() as ChartArea;
        if ( chartArea != null &&
             MessageBox.Show( ChartLocalization.CE_MESSAGE_REG_CHARTAREA_PART_2 + chartArea.Name + ChartLocalization.CE_MESSAGE_REG_CHARTAREA_PART_3,
                              ChartLocalization.CE_CAPTION_CONFIRM_SERIAL_REMOVING,
                              MessageBoxButtons.OKCancel,
                              MessageBoxIcon.Warning ) == DialogResult.OK )
        {
            // Process all window messages in the loop
            Application.DoEvents();

            // The transaction name includes the area's name.
            this.InvokeMethodTransaction( ChartDeleteAreaCallBack, chartArea, ChartLocalization.CE_MENU_DELETE_CHARTAREA_TEXT + " " + chartArea.Name );
        }
    }

    /// <summary>
    /// Hides the delete item when only one area is left.
    /// </summary>
    public bool ChartDeleteAreaIsBrowsable
    {
        get
        {
            return this.Chart.ChartAreas.Count > 1;
        }
    }
    #endregion

    #endregion

    #region Internal classes

    /// <summary>
    /// Integration class that provides all necessary services to property editors.
    /// </summary>
    internal class TypeDescriptorContextImpl : ITypeDescriptorContext, IServiceProvider
    {
        #region Fields

        /// <summary>
        /// Source of services, component and container for the editor.
        /// </summary>
        private ChartActionList designer;
        private PropertyDescriptor propDescriptor;

        #endregion

        #region Constructors

        public TypeDescriptorContextImpl( ChartActionList designer, PropertyDescriptor propDescriptor )
        {
            this.designer = designer;
            this.propDescriptor = propDescriptor;
        }

        #endregion

        #region Helpers

        private IComponentChangeService ComponentChangeService
        {
            get
            {
                // Resolved through the action list on each access and may be null.
                return (IComponentChangeService)GetService( typeof( IComponentChangeService ) );
            }
        }

        #endregion

        #region Implementation

        public object GetService( Type serviceType )
        {
            // Routes through the list's explicit IServiceProvider, so the editor service request
            // is answered by the list itself.
            return ( (IServiceProvider)this.designer ).GetService( serviceType );
        }

        IContainer ITypeDescriptorContext.Container
        {
            get
            {
                // Reads the container through the component's site, so the chart must be sited.
                return this.designer.Component.Site.Container;
            }
        }

        public object Instance
        {
            get
            {
                // Always the chart component, not the selected element, so change notifications
                // name the chart.
                return this.designer.Component;
            }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return this.propDescriptor;
            }
        }

        void ITypeDescriptorContext.OnComponentChanged()
        {
            if ( ComponentChangeService != null )
            {
                // Old and new values are passed as null, so listeners learn only which property
                // changed.
                ComponentChangeService.OnComponentChanged( Instance, PropertyDescriptor, null, null );
            }
        }

        bool ITypeDescriptorContext.OnComponentChanging()
        {
            if ( ComponentChangeService != null )
            {
                try
                {
                    ComponentChangeService.OnComponentChanging( Instance, PropertyDescriptor );
                }
                catch ( CheckoutException checkoutException )
                {
                    // A cancelled checkout returns false so the editor abandons the edit; any
                    // other checkout failure propagates.
                    if ( checkoutException == CheckoutException.Canceled )
                    {
                        return false;
                    }
                    throw;
                }
            }
            return true;
        }

        #endregion

    }

    /// <summary>
    /// Contains information about currently selected item in property browser.
    /// </summary>
    internal class SelectedItemInfo
    {
        #region Fields

        /// <summary>
        /// A null descriptor or an index of -1 makes IsEmpty true.
        /// </summary>
        private PropertyDescriptor descriptor = null;
        private object editableObject = null;
        private object selectedObject = null;
        private int index = -1;
        private string objectName = String.Empty;

        #endregion

        #region Constructors

        internal SelectedItemInfo()
        {

        }

        #endregion

        #region Static methods

        /// <summary>
        /// Four outcomes are possible. A non-Chart component gives an empty snapshot. A hit element
        /// fills in its owner's collection descriptor, index and editable owner. A hit context with
        /// nothing hit selects the chart itself under the chart caption. No hit context at all
        /// gives an empty snapshot.
        /// </summary>
        internal static SelectedItemInfo GetSelectedItemInfo( ChartActionList list )
        {
            SelectedItemInfo info = new SelectedItemInfo();

            Chart chart = list.Component as Chart;
            if ( chart != null )
            {
                if ( list.IsObjectSelected() )
                {
                    ChartHitContext contextProperties = list.GetObjectInfo();

                    object selectedObject = list.GetSelectedObject();
                    info.selectedObject = selectedObject;

                    // An axis label hit is handled as its axis.
                    ContextElementType selectedElementType = ( contextProperties.HitElementType == ContextElementType.AxisLabel ) ? ContextElementType.Axis : contextProperties.HitElementType;

                    // Element types without a case leave the descriptor null, so the snapshot is
                    // empty and no name is built.
                    switch ( selectedElementType )
                    {
                        case ContextElementType.ChartArea:
                            info.descriptor = TypeDescriptor.GetProperties( chart )["ChartAreas"];
                            // IndexOf gives -1 when the element is not found, which makes a
                            // collection snapshot empty.
                            info.index = chart.ChartAreas.IndexOf( selectedObject );
                            info.editableObject = chart;
                            break;

                        case ContextElementType.Series:
                            info.descriptor = TypeDescriptor.GetProperties( chart )["Series"];
                            info.index = chart.Series.IndexOf( selectedObject );
                            info.editableObject = chart;
                            break;

                        case ContextElementType.Axis:
                            // Reference selecte axis
                            Axis selectedAxis = selectedObject as Axis;
                            // Reference chart area containing the selected axis
                            ChartArea selectedChartArea = selectedAxis.ParentChartArea;

                            // Axes belong to the chart area, so the area becomes the editable
                            // object instead of the chart.
                            info.descriptor = TypeDescriptor.GetProperties(selectedChartArea)["Axes"];
                            info.editableObject = selectedChartArea;

                            // Find index of selected axis
                            for (int idx = 0; idx < selectedChartArea.Axes.Length; idx++)
                            {
                                if (selectedChartArea.Axes[idx] == selectedAxis)
                                {
                                    info.index = idx;
                                    break;
                                }
                            }

                            break;

                        case ContextElementType.Legend:
                            info.descriptor = TypeDescriptor.GetProperties(chart)["Legends"];
                            info.index = chart.Legends.IndexOf(selectedObject);
                            info.editableObject = chart;
                            break;

                        case ContextElementType.Annotation:
                            info.descriptor = TypeDescriptor.GetProperties(chart)["Annotations"];
                            // Instead of using chart.Annotations.IndexOf() we use simple search

                            for (int idx = 0; idx < chart.Annotations.Count; idx++)
							{
								if (chart.Annotations[idx] == selectedObject) 
								{ 
									info.index = idx;
									break; 
								}
							}
                            
							info.editableObject = chart;
                            break;

                        case ContextElementType.Title:
                            info.descriptor = TypeDescriptor.GetProperties(chart)["Titles"];
                            
							// Instead of using chart.Titles.IndexOf() we use simple search
                            for (int idx = 0; idx < chart.Titles.Count; idx++)
                            {
                                if (chart.Titles[idx] == selectedObject)
                                {
                                    info.index = idx;
                                    break;
                                }
                            }

                            info.editableObject = chart;
                            break;
                    }


                    // The name is built only for a non-empty snapshot whose object has a Name
                    // property, for example "Series 'Series1'".
                    if ( !info.IsEmpty )
                    {
                        PropertyDescriptor nameProperty = TypeDescriptor.GetProperties( selectedObject ).Find( "Name", true );
                        if ( nameProperty != null )
                        {
                            info.objectName = String.Format( "{0} '{1}'", selectedObject.GetType().Name, nameProperty.GetValue( selectedObject ) );
                        }
                    }
                }
                else if ( list.GetObjectInfo() != null )
                {
                    // With a null descriptor IsEmpty is true, yet IsChart is true, which is how
                    // GetSortedActionItems tells the chart-itself case apart.
                    info.descriptor = null;
                    info.editableObject = chart;
                    info.selectedObject = chart;
                    info.objectName = ChartLocalization.CE_CAPTION_CHART;
                }
            }

            return info;
        }

        #endregion

        #region Properties

        internal PropertyDescriptor Descriptor
        {
            get { return this.descriptor; }
            set { this.descriptor = value; }
        }


        internal int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        public string ObjectName
        {
            get { return this.objectName; }
            set { this.objectName = value; }
        }

        internal object EditableObject
        {
            get { return editableObject; }
            set { editableObject = value; }
        }


        internal object SelectedObject
        {
            get { return selectedObject; }
            set { selectedObject = value; }
        }

        #endregion

        #region Status

        /// <summary>
        /// Empty means no descriptor, or an array or list property whose element index was not
        /// found (-1).
        /// </summary>
        internal bool IsEmpty
        {
            get { return ( this.descriptor == null || ( ( this.IsArray || this.IsCollection ) && this.index == -1 ) ); }
        }

        internal bool IsArray
        {
            get { return ( ( this.descriptor != null ) && this.descriptor.PropertyType.IsArray ); }
        }

        internal bool IsCollection
        {
            // Looks up the interface by its simple name "IList", ignoring case.
            get { return ( ( this.descriptor != null ) && ( this.descriptor.PropertyType.GetInterface( "IList", true ) != null ) ); }
        }

        /// <summary>
        /// True when the selected object is a Chart, as set in the branch where nothing is hit.
        /// </summary>
        internal bool IsChart
        {
            get { return this.selectedObject is Chart; }
        }

        #endregion
    }

    #endregion

    #endregion
    }
}
