using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Dundas.Olap.Data;
using ManagerSupport;

namespace Dundas.Olap.Manager
{
	#region FlagsEnumUITypeEditor class

	/// <summary>
	/// FlagsEnumUITypeEditor class
	/// </summary>
	public class FlagsEnumUITypeEditor : UITypeEditor
	{
		#region Members

		private Type _enumType;
		private IWindowsFormsEditorService edSvc;

		#endregion // Members

		#region UITypeEditor methods

		/// <summary>
		/// Edits the specified object's value using the editor style indicated by the System.Drawing.Design.FlagsEnumUITypeEditor.GetEditStyle() method.
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <param name="provider">An System.IServiceProvider that this editor can use to obtain services.</param>
		/// <param name="value">The object to be edited.</param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			if (context != null && context.Instance != null && provider != null) 
			{
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null) 
				{
					if(value != null)
						_enumType = value.GetType();
					else if(context != null && context.PropertyDescriptor != null)
						_enumType = context.PropertyDescriptor.PropertyType;

					if(_enumType != null)
					{
						EnumFlagsListBox enumControl = new EnumFlagsListBox(value, _enumType);
						edSvc.DropDownControl(enumControl);
						value = enumControl.GetCheckedValue();
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Gets the editor style used by the System.Drawing.Design.FlagsEnumUITypeEditor.EditValue() method.
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that can be used to gain additional context information.</param>
		/// <returns></returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			if (context != null && context.Instance != null) 
				return UITypeEditorEditStyle.DropDown;
			
			return base.GetEditStyle(context);	
		}

		#endregion // UITypeEditor methods
	}

	#endregion // FlagsEnumUITypeEditor class
}
