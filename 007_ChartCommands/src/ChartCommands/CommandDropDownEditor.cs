/*
 * Supplies a drop-down editor for the Command property of a CommandUIItem. EditValue first checks
 * that the value is a Command and that the instance being edited is a CommandUIItem attached to a
 * ChartUI. It then shows a CommandPickerControl through the Windows Forms editor service. The
 * picked name is turned back into a Command through the ChartUI's command list. If any check
 * fails, or no editor service is available, the original value is returned unchanged.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;

using Dundas.Olap.WebUIControls;


namespace ChartCommands
{
	/// <summary>
	/// Drop-down editor that selects a command of the ChartUI for a CommandUIItem.
	/// </summary>
	internal class CommandDropDownEditor : UITypeEditor
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="T:CommandDropDownEditor"/> class.
        /// </summary>
		public CommandDropDownEditor()
		{
		}
		#region Public Methods

		[PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
    	public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			// The drop-down style makes the property grid show an arrow button that opens
			// EditValue.
			return UITypeEditorEditStyle.DropDown;
		}

		[PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			// Editing needs a Command value and a context with both an instance and a property
			// descriptor, because the picker is given that context.
			if( (!(value is Command) ||
				(context == null || context.Instance ==  null || context.PropertyDescriptor == null )))
                    return value;

            if (!(context.Instance is CommandUIItem))
            {
                return value;
            }

            // The ChartUI is required because both the picker and the final lookup go through its
            // commands.
            if (((CommandUIItem)context.Instance).ChartUI == null)
            {
                return value;
            }

            Dundas.Olap.WebUIControls.ChartUI chartUIParent = ((CommandUIItem)context.Instance).ChartUI;

			//Get the editor service.
			//
            IWindowsFormsEditorService editorService =
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			// The editor service is absent outside a designer host, so the value passes through
			// unedited.
			if (editorService != null) 
			{
                string oldCommandName = ((Command)value).Name;

                // DropDownControl blocks until the drop-down closes, so the picker is still alive
                // when its selection is read and is disposed only after that.
                using (CommandPickerControl commandEditorWin = 
                           new CommandPickerControl(oldCommandName, context, editorService, chartUIParent))
                {
                    // show the dropdown    
                    editorService.DropDownControl(commandEditorWin);

                    // get new selected object based on the command name
                    return chartUIParent.Commands.FindCommand(commandEditorWin.getSelectedCommand());
                }
			}
            return value;
		}

        [PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
    	public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			// No thumbnail of the value is painted in the grid.
			return false;
		}

		#endregion Public Methods
	}   
}
