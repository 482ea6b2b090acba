using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Represents type editor for string properties such as DataYMember, DataGroupYMember, etc.
	/// It shows a checked drop-down list of data fields when <b>YValuesPerPoint</b> is more then 1.
	/// </summary>
	internal class YValuesEditor : UITypeEditor
	{
		#region UITypeEditor methods

		/// <summary>
		/// Creates the drop-down list.
		/// </summary>
		/// <param name="chart">Chart control.</param>
		/// <param name="context">The formatting context.</param>
		/// <param name="value">The currently visible value within the Property Grid.</param>
		/// <param name="flag">Flag.</param>
		/// <returns>The <see cref="CheckedMemberListBox"/> object.</returns>
		internal virtual CheckedMemberListBox GetDropDownControl(
			Chart chart,
			ITypeDescriptorContext context, 
			object value, 
			bool flag)
		{
			return new CheckedMemberListBox(
				chart,
				context.Instance,
				value,
				flag);
		}

		/// <summary>
		/// Shows a drop-down list.
		/// </summary>
		/// <param name="context">The formatting context.</param>
		/// <param name="provider">The service provider; typically this is to identify who the editor is.</param>
		/// <param name="value">The currently visible value within the Property Grid.</param>
		/// <returns>What the drop-down list has selected.</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				//  Get visual shell service
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				
				if (edSvc != null) 
				{
					// Get service container
					IServiceContainer serviceContainer = null;

					// Single series
					if( context.Instance is Series && ((Series)context.Instance).ServiceContainer != null)
					{					
						serviceContainer = ((Series)context.Instance).ServiceContainer;
					}
					// Several selected series
					if( serviceContainer == null && context.Instance is System.Array )
					{
						System.Array dataPoints = (System.Array)context.Instance;
						if( dataPoints.Length > 0 && dataPoints.GetValue(0) is Series )
						{
							serviceContainer = ((Series)dataPoints.GetValue(0)).ServiceContainer;
						}
					}
					// Chart control
					if( serviceContainer == null && context.Instance is Chart)
					{
						serviceContainer = ((Chart)context.Instance).serviceContainer;
					}

					// Get service container from parent chart control.
					if( serviceContainer != null )
					{
						// Get chart image service
						ChartImage chartImage = (ChartImage)serviceContainer.GetService(typeof(ChartImage));
						if(chartImage != null)
						{
							CheckedMemberListBox ctl = GetDropDownControl(chartImage.Common.Chart, context, value, true);

							edSvc.DropDownControl(ctl);
					
							value = ctl.GetCheckedText();
						}
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Gets the editor style
		/// </summary>
		/// <param name="context">The formatting context.</param>
		/// <returns> <see cref="System.Drawing.Design.UITypeEditorEditStyle.None"/> if not drop-down list is needed, <see cref="System.Drawing.Design.UITypeEditorEditStyle.DropDown"/> otherwise.</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Can be used for Y values collection.
			if (context != null && context.Instance != null)
			{
				int YValuesPerPoint = 1;
				if(context.Instance is Series)
				{
					YValuesPerPoint = ((Series)context.Instance).YValuesPerPoint;
				}
				else if(context.Instance is System.Array)
				{
					System.Array dataPoints = (System.Array)context.Instance;
					if(dataPoints.Length > 0 && dataPoints.GetValue(0) is Series)
					{
						YValuesPerPoint = Math.Max(YValuesPerPoint, ((Series)dataPoints.GetValue(0)).YValuesPerPoint);
					}
				}
				
				// Check that series uses Y values collection.
				return (YValuesPerPoint != 1) ? 
					UITypeEditorEditStyle.DropDown : 
					UITypeEditorEditStyle.None;
			}

			return base.GetEditStyle(context);
		}
		#endregion
	}
}
