/*
 * Edits an array of chart axes in the standard collection dialog and keeps the design surface in
 * step with each edit. CreateCollectionForm stores the form and sets up its property grid: help
 * and commands are shown, two buttons found by name and any button with empty text are hidden, and
 * the handlers are hooked up. ShowHelp depends on that stored form, so it can only use the grid
 * after the dialog has been created. Each property edit, and each control added to or removed from
 * the grid, redraws the design-time HTML, but only when the static designer reference is set.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml.Schema;
using System.Drawing.Design;
using Dundas.Olap.WebUIControls;
namespace ChartCommands { internal class AxisArrayEditor:ArrayEditor {private CollectionForm collectionForm;private string helpTopicOverride=StringDecoder.Decode("");public AxisArrayEditor():base(typeof(global::Dundas.Olap.WebUIControls.Axis[])) {}protected override bool CanRemoveInstance(object value) {return false;}public override object EditValue(ITypeDescriptorContext context,IServiceProvider provider,object value) {
		// Passes straight to the base editor, which builds the dialog through
		// CreateCollectionForm; because CanRemoveInstance returns false, existing axes cannot be
		// removed in the dialog.
		return base.EditValue(context,provider,value);}
		/// <summary>
		/// ShowHelp sets the topic override for the duration of one base call, built from the
		/// selected property's component type, a separator and the property name. It clears the
		/// override afterward, so HelpTopic falls back to the base topic.
		/// </summary>
		protected override string HelpTopic {get {if (helpTopicOverride.Length!=0) {return helpTopicOverride;}return base.HelpTopic;}}protected override void ShowHelp() {helpTopicOverride=StringDecoder.Decode("");PropertyGrid propertyGrid=null;if (collectionForm!=null) {foreach (Control control in collectionForm.Controls) {if (control is PropertyGrid) {propertyGrid=(PropertyGrid)control;break;}}}if (propertyGrid!=null) {GridItem gridItem=propertyGrid.SelectedGridItem;if (gridItem!=null) {if (gridItem.GridItemType==GridItemType.Property || gridItem.GridItemType==GridItemType.ArrayValue) {helpTopicOverride=gridItem.PropertyDescriptor.ComponentType.ToString()+StringDecoder.Decode("ᒗ")+gridItem.PropertyDescriptor.Name;}}}base.ShowHelp();helpTopicOverride=StringDecoder.Decode("");}protected override CollectionForm CreateCollectionForm() {collectionForm=base.CreateCollectionForm();foreach (Control control in collectionForm.Controls) {if (control is PropertyGrid) {PropertyGrid propertyGrid=(PropertyGrid)control;propertyGrid.HelpVisible=true;propertyGrid.CommandsVisibleIfAvailable=true;propertyGrid.PropertyValueChanged+=new PropertyValueChangedEventHandler(OnPropertyValueChanged);propertyGrid.ControlAdded+=new ControlEventHandler(OnGridControlsChanged);propertyGrid.ControlRemoved+=new ControlEventHandler(OnGridControlsChanged);}if (control is Button) {if (control is Button) {if (((Button)control).Name==StringDecoder.Decode("ᓊᓍᓍᒫᓞᓝᓝᓘᓗ") || ((Button)control).Name==StringDecoder.Decode("ᓛᓎᓖᓘᓟᓎᒫᓞᓝᓝᓘᓗ") || ((Button)control).Text.Length==0) {((Button)control).Hide();}}}}return collectionForm;}private void OnGridControlsChanged(object sender,ControlEventArgs e) {if (Dundas.Charting.WebControl.Design.DundasChartDesigner.controlDesigner!=null) {Dundas.Charting.WebControl.Design.DundasChartDesigner.controlDesigner.UpdateDesignTimeHtml();}}private void OnPropertyValueChanged(object sender,PropertyValueChangedEventArgs e) {if (Dundas.Charting.WebControl.Design.DundasChartDesigner.controlDesigner!=null) {Dundas.Charting.WebControl.Design.DundasChartDesigner.controlDesigner.UpdateDesignTimeHtml();}}}}
