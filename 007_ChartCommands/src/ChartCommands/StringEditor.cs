/*
 * Supplies a modal design-time editor for a string property. EditValue gets the Windows Forms
 * editor service from the provider, shows a FormatterForm seeded with the current value, and
 * returns what the form holds once it closes. GetEditStyle reports Modal whenever an instance is
 * being edited.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace ChartCommands
{
	#region StringEditor class

	internal class StringEditor : UITypeEditor
	{
        /// <summary>
        /// Set by each EditValue call that has a context, an instance and a provider, and used only
        /// within that call.
        /// </summary>
        IWindowsFormsEditorService	_editorService;

        /// <summary>
        /// Edits the value of the property
        /// </summary>
        /// <param name="context">Context data</param>
        /// <param name="provider">Service provider</param>
        /// <param name="value">Value to edit</param>
        /// <returns>Returns value</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, an instance or a provider, the value is returned unchanged.
            if (context != null && context.Instance != null && provider != null)
            {
                _editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (_editorService != null)
                {
                    // Create form containing the text editor
                    FormatterForm editorForm = new FormatterForm();
                    // The cast throws InvalidCastException when the value is not a string, while
                    // null passes through.
                    editorForm.SelectedFormat = (string)value;

                    // Show the editor
                    _editorService.ShowDialog(editorForm);
                    // The ShowDialog result is ignored, so the returned value is whatever
                    // SelectedFormat holds when the dialog closes.
                    value = editorForm.SelectedFormat;
                }
            }
		
            return value;
        }

        /// <summary>
        /// This function controls the form appearance
        /// </summary>
        /// <param name="context">Context data</param>
        /// <returns>Custom styled edit form.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Mirrors the instance check in EditValue. Otherwise the base UITypeEditor style,
            // None, applies.
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            else
		        return base.GetEditStyle (context);
        }
	}

	#endregion
}
