/*
 * Wraps chart property descriptors for design-time action panels so that reads, writes, resets and
 * editors act on a stored target object instead of the component the caller passes in. IsBrowsable
 * shows or hides each property based on the current state of that target or of the chart owned by
 * the action list, such as its area count, marker style or 3D switch. Writes go through
 * ControlDesigner.InvokeTransactedChange, so each edit is a single undoable step, and then the
 * designer is marked dirty. ChartEditorWrapper passes itself to the inner editor as the descriptor
 * context, so the editor sees this descriptor's target and the action list's services.
 * DesignerVerbActionItem turns a designer verb into a panel method item.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;

namespace ChartCommands
{
    /// <summary>
    /// Descriptor that forwards to a base descriptor but always uses the stored target, ignoring
    /// the component argument of the override methods.
    /// </summary>
    internal class ChartPropertyDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor baseDescriptor;

        /// <summary>
        /// Object whose property is read and written; this can be a sub-object such as a series or
        /// an area, not the chart itself.
        /// </summary>
        private object target;

        /// <summary>
        /// Entry that supplies the optional member text used by GetDisplayText.
        /// </summary>
        private PropertyEntry entry;

        /// <summary>
        /// Supplies the chart component, the designer, and the services used for transactions and
        /// editors.
        /// </summary>
        private Dundas.Charting.WebControl.Design.ChartActionList actionList;

        internal ChartPropertyDescriptor(object target, PropertyDescriptor basePropertyDescriptor, PropertyEntry attr, Dundas.Charting.WebControl.Design.ChartActionList actionList)
            : base(basePropertyDescriptor)
        {
            this.baseDescriptor = basePropertyDescriptor;
            this.target = target;
            this.entry = attr;
            this.actionList = actionList;
        }

        public override Type ComponentType
        {
            get
            {
                return baseDescriptor.ComponentType;
            }
        }

        public override string DisplayName
        {
            get
            {
                return baseDescriptor.DisplayName;
            }
        }

        public override bool IsBrowsable
        {
            get
            {
                // On a ChartMirror, properties with a decoded name suffix are split further by
                // prefix: one group is visible only when Title is non-empty, another follows
                // ShowLegend, and any others use the base setting.
                if (this.GetTarget() is Dundas.Charting.WebControl.Design.ChartMirror && base.Name.EndsWith(StringDecoder.Decode("ᒹᓕᓊᓌᓎᓖᓎᓗᓝ")))
                {
                    if (base.Name.StartsWith(StringDecoder.Decode("ᒽᓒᓝᓕᓎ")))
                    {
                        return !string.IsNullOrEmpty(((Dundas.Charting.WebControl.Design.ChartMirror)this.GetTarget()).Title);
                    }

                    if (base.Name.StartsWith(StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍ")))
                    {
                        // If reading ShowLegend throws, the exception is swallowed and the base
                        // descriptor decides.
                        try
                        {
                            return ((Dundas.Charting.WebControl.Design.ChartMirror)this.GetTarget()).ShowLegend;
                        }
                        catch (System.Exception)
                        {
                        }
                    }

                    return baseDescriptor.IsBrowsable;
                }

                // Case-insensitive name match; the property is offered only when the chart has
                // more than one area.
                if (System.String.Compare(base.Name, StringDecoder.Decode("ᒬᓑᓊᓛᓝᒪᓛᓎᓊ"), true) == 0)
                {
                    return (this.GetActionList().Component as Dundas.Olap.WebUIControls.Chart).ChartAreas.Count > 1;
                }

                // The property is visible only when its sibling property, found case-insensitively
                // by a decoded name, holds a non-empty area name that exists in the chart's
                // ChartAreas. If the sibling is missing, control falls through to the base result
                // at the end.
                if (System.String.Compare(base.Name, StringDecoder.Decode("ᒭᓘᓌᓔᒲᓗᓜᓒᓍᓎᒬᓑᓊᓛᓝᒪᓛᓎᓊ"), true) == 0)
                {
                    System.ComponentModel.PropertyDescriptor areaProperty = System.ComponentModel.TypeDescriptor.GetProperties(this.GetTarget()).Find(StringDecoder.Decode("ᒭᓘᓌᓔᒽᓘᒬᓑᓊᓛᓝᒪᓛᓎᓊ"), true);
                    if (areaProperty != null)
                    {
                        string areaName = areaProperty.GetValue(this.GetTarget()) as string;
                        if (string.IsNullOrEmpty(areaName))
                        {
                            return false;
                        }
                        return ((this.GetActionList().Component as Dundas.Olap.WebUIControls.Chart).ChartAreas.GetIndex(areaName) != -1);
                    }
                }
                else
                {
                    // Area properties with a decoded name prefix are only useful when at least two
                    // areas exist.
                    if (this.GetTarget() is Dundas.Olap.WebUIControls.ChartArea && base.Name.StartsWith(StringDecoder.Decode("ᒪᓕᓒᓐᓗ")))
                    {
                        return (this.GetActionList().Component as Dundas.Olap.WebUIControls.Chart).ChartAreas.Count > 1;
                    }
                    else if (this.GetTarget() is Dundas.Olap.WebUIControls.Series)
                    {
                        // For a series, text-based hiding uses the display text rather than the
                        // property name, and names with one decoded prefix are exempt from it.
                        string displayText = this.GetDisplayText();
                        if (!base.Name.StartsWith(StringDecoder.Decode("ᒼᓑᓘᓠᒵᓊᓋᓎᓕ")))
                        {
                            if (displayText.Contains(StringDecoder.Decode("ᒵᓊᓋᓎᓕ")) || displayText.StartsWith(StringDecoder.Decode("ᒯᓘᓗᓝ")))
                            {
                                return ((Dundas.Olap.WebUIControls.Series)this.GetTarget()).ShowLabelAsValue;
                            }
                        }

                        // Marker sub-properties are shown only when MarkerStyle is not None, but
                        // the name with a decoded style suffix stays under the base rule.
                        if (base.Name.StartsWith(StringDecoder.Decode("ᒶᓊᓛᓔᓎᓛ")) && !base.Name.EndsWith(StringDecoder.Decode("ᒼᓝᓢᓕᓎ")))
                        {
                            return (((Dundas.Olap.WebUIControls.Series)this.GetTarget()).MarkerStyle != Dundas.Olap.WebUIControls.MarkerStyle.None);
                        }
                        else if (base.Name.StartsWith(StringDecoder.Decode("ᒿᓊᓕᓞᓎᒶᓎᓖᓋᓎᓛ")))
                        {
                            // The converter's standard values are computed against this target.
                            // Exactly one value is treated as empty when its text contains a
                            // decoded marker, which hides the property; otherwise any value at all
                            // makes it visible.
                            System.ComponentModel.TypeConverter.StandardValuesCollection standardValues = Converter.GetStandardValues(new ContextWrapper(new Dundas.Charting.WebControl.Design.ChartActionList.TypeDescriptorContextImpl(this.actionList, this), this.GetTarget()));
                            if (standardValues.Count == 1)
                            {
                                return !standardValues[0].ToString().Contains(StringDecoder.Decode("ᒑᓗᓘᓗᓎᒒ"));
                            }
                            return standardValues.Count > 0;
                        }
                    }
                    else if (this.GetTarget() is Dundas.Olap.WebUIControls.SmartLabelsStyle)
                    {
                        Dundas.Olap.WebUIControls.SmartLabelsStyle labelsStyle = (Dundas.Olap.WebUIControls.SmartLabelsStyle)this.GetTarget();

                        // Smart-label settings follow their owning series' ShowLabelAsValue;
                        // owners of any other type fall through to the base result.
                        if (labelsStyle.Owner is Dundas.Olap.WebUIControls.Series)
                        {
                            return ((Dundas.Olap.WebUIControls.Series)labelsStyle.Owner).ShowLabelAsValue;
                        }
                    }
                    else if (this.GetTarget() is Dundas.Olap.WebUIControls.ChartArea3DStyle && !base.Name.EndsWith(StringDecoder.Decode("ᒮᓗᓊᓋᓕᓎᒜᒭ")))
                    {
                        // Every 3D sub-property except the one with the decoded suffix is hidden
                        // until Enable3D is true.
                        return (this.GetTarget() as Dundas.Olap.WebUIControls.ChartArea3DStyle).Enable3D;
                    }
                }

                return baseDescriptor.IsBrowsable;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return baseDescriptor.IsReadOnly;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return baseDescriptor.PropertyType;
            }
        }

        #region method
        internal PropertyEntry GetEntry()
        {
            return entry;
        }

        internal object GetTarget()
        {
            return target;
        }

        internal Dundas.Charting.WebControl.Design.ChartActionList GetActionList()
        {
            return actionList;
        }

        internal string GetDisplayText()
        {
            // Member text from the entry takes priority; otherwise the display name is passed
            // through ExpandNames.
            if (!string.IsNullOrEmpty(entry.MemberText))
            {
                return entry.MemberText;
            }
            return Dundas.Charting.WebControl.Design.ChartActionList.ExpandNames(this.DisplayName);
        }

        public override object GetEditor(Type editorBaseType)
        {
            object editor = base.GetEditor(editorBaseType);
            // Only editors whose type namespace starts with a decoded prefix, or is this class's own
            // (where the chart's editors are), are wrapped. Painting
            // enum editors become PaintValueEditorWrapper, ContextYValuesEditor becomes
            // ChartEditorWrapper, and all other editors are returned unchanged.
            if (editor is System.Drawing.Design.UITypeEditor && (editor.GetType().Namespace.StartsWith(StringDecoder.Decode("ᒭᓞᓗᓍᓊᓜ")) || editor.GetType().Namespace == typeof(ChartPropertyDescriptor).Namespace))
            {
                if (this.PropertyType.IsEnum && ((UITypeEditor)editor).GetPaintValueSupported())
                {
                    editor = new PaintValueEditorWrapper((UITypeEditor)editor, this);
                }
                else if (editor is ContextYValuesEditor)
                {
                    editor = new ChartEditorWrapper((UITypeEditor)editor, this);
                }
            }

            return editor;
        }

        internal object GetComponentObject()
        {
            return this.GetTarget();
        }

        public override bool CanResetValue(object component)
        {
            return baseDescriptor.CanResetValue(target);
        }

        /// <summary>
        /// Returns false only when this descriptor's name equals the decoded prefix plus id plus
        /// the decoded suffix and the matching style property is NotSet. Any other name, or a
        /// missing style property, counts as set.
        /// </summary>
        private bool IsDashStyleSet(string id)
        {
            if (this.Name.Equals(StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛ") + id + StringDecoder.Decode("ᓀᓒᓍᓝᓑ"), StringComparison.InvariantCultureIgnoreCase))
            {
                System.ComponentModel.PropertyDescriptor styleProperty = System.ComponentModel.TypeDescriptor.GetProperties(target)[StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛ") + id + StringDecoder.Decode("ᒼᓝᓢᓕᓎ")];
                if (styleProperty != null)
                {
                    Dundas.Olap.WebUIControls.ChartDashStyle dashStyle = (Dundas.Olap.WebUIControls.ChartDashStyle)styleProperty.GetValue(target);
                    if (dashStyle == Dundas.Olap.WebUIControls.ChartDashStyle.NotSet)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public override object GetValue(object component)
        {
            object value = baseDescriptor.GetValue(target);
            // The value is read first but replaced by 0 when either the plain check or the check
            // with the decoded id reports NotSet. Example: if the name matches the empty-id
            // pattern and its style is NotSet, the panel shows 0 instead of the stored number.
            if (this.IsDashStyleSet(System.String.Empty) && this.IsDashStyleSet(StringDecoder.Decode("ᒵᓒᓗᓎ")))
            {
                return value;
            }
            return 0;
        }

        public override void ResetValue(object component)
        {
            baseDescriptor.ResetValue(target);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return baseDescriptor.ShouldSerializeValue(target);
        }

        /// <summary>
        /// Counterpart to IsDashStyleSet: after a matching property is written, a NotSet style is
        /// switched to Solid, so GetValue then returns the real value instead of 0.
        /// </summary>
        private void EnsureDashStyle(string id)
        {
            if (this.Name.Equals(StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛ") + id + StringDecoder.Decode("ᓀᓒᓍᓝᓑ"), StringComparison.InvariantCultureIgnoreCase))
            {
                System.ComponentModel.PropertyDescriptor styleProperty = System.ComponentModel.TypeDescriptor.GetProperties(target)[StringDecoder.Decode("ᒫᓘᓛᓍᓎᓛ") + id + StringDecoder.Decode("ᒼᓝᓢᓕᓎ")];
                if (styleProperty != null)
                {
                    Dundas.Olap.WebUIControls.ChartDashStyle dashStyle = (Dundas.Olap.WebUIControls.ChartDashStyle)styleProperty.GetValue(target);
                    if (dashStyle == Dundas.Olap.WebUIControls.ChartDashStyle.NotSet)
                    {
                        styleProperty.SetValue(target, Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
                    }
                }
            }
        }

        /// <summary>
        /// Runs inside the transaction. The value is written before the styles are adjusted, so
        /// both changes land in the same undo step, and returning true lets the transaction commit.
        /// </summary>
        private bool ApplyValue(object value)
        {
            baseDescriptor.SetValue(target, value);
            this.EnsureDashStyle(System.String.Empty);
            this.EnsureDashStyle(StringDecoder.Decode("ᒵᓒᓗᓎ"));
            return true;
        }

        public override void SetValue(object component, object value)
        {
            // The wait cursor is restored in finally, so it also comes back when the transaction
            // throws.
            System.Windows.Forms.Cursor previousCursor = Cursor.Current;
            try
            {
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The action list serves as the service provider and the chart component as the
                // transacted object. The undo description is formatted from DisplayName, and this
                // descriptor is passed as the changed member.
                System.Web.UI.Design.ControlDesigner.InvokeTransactedChange((IServiceProvider)this.GetActionList(), this.GetActionList().Component, new System.Web.UI.Design.TransactedChangeCallback(this.ApplyValue), value, string.Format(StringDecoder.Decode("ᓤᒙᓦᒉᒬᓑᓊᓗᓐᓎ"), DisplayName), this);
                // Runs only after the transaction returns without throwing.
                this.GetActionList().GetDesigner().SetDirtyFlag(true);
            }
            finally
            {
                Cursor.Current = previousCursor;
            }
        }
        #endregion
    }

    /// <summary>
    /// Editor that delegates to an inner editor but substitutes itself as the context, so Instance
    /// resolves to the descriptor's target and services come from the action list.
    /// </summary>
    internal class ChartEditorWrapper : System.Drawing.Design.UITypeEditor, System.ComponentModel.ITypeDescriptorContext, System.IServiceProvider
    {
        private System.Drawing.Design.UITypeEditor innerEditor;
        private ChartPropertyDescriptor owner;

        public ChartEditorWrapper()
        {
        }

        public ChartEditorWrapper(System.Drawing.Design.UITypeEditor targetEditor, ChartPropertyDescriptor actionPropDesc)
            : base()
        {
            this.owner = actionPropDesc;
            this.innerEditor = targetEditor;
        }

        public override bool IsDropDownResizable
        {
            get
            {
                return this.innerEditor.IsDropDownResizable;
            }
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            // The caller's context is dropped in favour of this wrapper; the provider is passed
            // through unchanged.
            return this.innerEditor.EditValue(this, provider, value);
        }
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return this.innerEditor.GetEditStyle(this);
        }
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return this.innerEditor.GetPaintValueSupported(this);
        }
        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
        {
            // Paint arguments are rebuilt with this wrapper as the context, while value, graphics
            // and bounds are kept.
            System.Drawing.Design.PaintValueEventArgs args = new System.Drawing.Design.PaintValueEventArgs(this, e.Value, e.Graphics, e.Bounds);
            this.innerEditor.PaintValue(args);
        }

        #region Interface Implementation
        System.ComponentModel.IContainer System.ComponentModel.ITypeDescriptorContext.Container
        {
            get
            {
                // No container is exposed to the inner editor.
                return null;
            }
        }

        object System.ComponentModel.ITypeDescriptorContext.Instance
        {
            get
            {
                return this.owner.GetTarget();
            }
        }

        /// <summary>
        /// Change notifications are ignored here, and OnComponentChanging always allows the edit.
        /// </summary>
        void System.ComponentModel.ITypeDescriptorContext.OnComponentChanged()
        {
        }

        bool System.ComponentModel.ITypeDescriptorContext.OnComponentChanging()
        {
            return true;
        }

        System.ComponentModel.PropertyDescriptor System.ComponentModel.ITypeDescriptorContext.PropertyDescriptor
        {
            get
            {
                return this.owner;
            }
        }

        object System.IServiceProvider.GetService(System.Type serviceType)
        {
            // Service lookups go to the action list, not to the provider the caller supplied.
            return this.owner.GetActionList().GetService(serviceType);
        }
        #endregion
    }

    /// <summary>
    /// Panel item that runs a designer verb directly.
    /// </summary>
    internal class DesignerVerbActionItem : System.ComponentModel.Design.DesignerActionMethodItem
    {
        private System.ComponentModel.Design.DesignerVerb verb;

        internal DesignerVerbActionItem(System.ComponentModel.Design.DesignerActionList list, System.ComponentModel.Design.DesignerVerb verb, string category)
            : base(list, string.Empty, verb.Text, category)
        {
            this.verb = verb;
        }

        public override void Invoke()
        {
            verb.Invoke();
        }
    }
}
