using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Web.UI.Design;

namespace ChartCommands
{
	/// <summary>
	/// Web designer for the ChartToolbar Control
	/// </summary>
	internal class OlapChartDesigner : ControlDesigner
	{

		#region Private Fields

		// Change Serviecs
		IComponentChangeService changeSvc = null;
		IDesignerHost service = null;

		#endregion


		#region Private Methods

		/// <summary>
		/// Gets the current Chart property.
		/// </summary>
		/// <returns></returns>
		private string GetChartProperty()
		{
			PropertyDescriptor chartProperty = TypeDescriptor.GetProperties(this.Component).Find("Chart", true);
			if (chartProperty != null)
			{
				// The toolbar holds the chart itself; the link is the chart's name on the page.
				object chart = chartProperty.GetValue(this.Component);
				return chart is IComponent && ((IComponent)chart).Site != null ? ((IComponent)chart).Site.Name : chart as string ?? "";
			}
			return "";
		}

		/// <summary>
		/// Set the Chart property.
		/// </summary>
		/// <param name="value"></param>
		private void SetChartProperty(string value)
		{
			PropertyDescriptor chartProperty = TypeDescriptor.GetProperties(this.Component).Find("Chart", true);
			if (chartProperty != null)
			{
				chartProperty.SetValue(this.Component, chartProperty.PropertyType == typeof(string) ? value : (service != null ? service.Container.Components[value] : null));
			}
		}

		#endregion


		#region Internal Methods

		/// <summary>
		/// Gets the name of the chart type
		/// </summary>
		/// <returns></returns>
		internal static string GetChartTypeName()
		{
			return typeof(Dundas.Olap.WebUIControls.OlapChart).Name;
		}
  
		#endregion


		#region Overrides

		/// <summary>
		/// Initialize method
		/// </summary>
		/// <param name="component"></param>
		override public void Initialize(IComponent component) 
		{	
			base.Initialize(component);

			if (this.changeSvc != null)
			{
				changeSvc.ComponentRemoved -= new ComponentEventHandler(this.OnComponentRemoved);
				changeSvc.ComponentRename -= new ComponentRenameEventHandler(this.OnComponentRename);
				changeSvc.ComponentAdded -= new ComponentEventHandler(this.OnComponentAdded);
				this.changeSvc = null;
			}
			
			
			if (component.Site != null) 
			{
				changeSvc = (IComponentChangeService)component.Site.GetService(typeof(IComponentChangeService));
				service = (IDesignerHost)component.Site.GetService(typeof(IDesignerHost));
			}
		
			if (this.changeSvc != null) 
			{
				changeSvc.ComponentRemoved += new ComponentEventHandler(this.OnComponentRemoved);
				changeSvc.ComponentAdded += new ComponentEventHandler(this.OnComponentAdded);
				changeSvc.ComponentRename += new ComponentRenameEventHandler(this.OnComponentRename);

			}	
		}

		/// <summary>
		/// Dispose method
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if (this.changeSvc != null) 
			{
				changeSvc.ComponentRemoved -= new ComponentEventHandler(this.OnComponentRemoved);
				changeSvc.ComponentRename -= new ComponentRenameEventHandler(this.OnComponentRename);
				changeSvc.ComponentAdded -= new ComponentEventHandler(this.OnComponentAdded);
				this.changeSvc = null;
			}

			base.Dispose (disposing);
		}

		#endregion

		
        #region Event Handlers

		/// <summary>
		/// If a new chart control is created set the chart object
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnComponentAdded(object sender, ComponentEventArgs e) 
		{	
			if ((this.Component != null) && (service != null)&& (service.Loading))  
			{	
				String chartName = GetChartTypeName();
				if ((e.Component.GetType().Name.Equals(chartName))&& (e.Component.Site.Name == GetChartProperty()))
				{
					
					if (this.Component is Dundas.Olap.WebUIControls.ChartToolbar) 
					{
						((Dundas.Olap.WebUIControls.ChartToolbar)this.Component).Chart = e.Component as Dundas.Olap.WebUIControls.Chart;
					}
					
					
					UpdateDesignTimeHtml();
					this.Invalidate();
				}
			}
		}
		
		/// <summary>
		/// A listener for the componentEvent; if a chart is removed then removed
		/// the chart object and marks persistence
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnComponentRemoved(object sender, System.ComponentModel.Design.ComponentEventArgs e) 
		{
			if ((this.Component != null))
			{
				String chartName = GetChartTypeName();
				if ((e.Component.GetType().Name.Equals(chartName))&& (e.Component.Site.Name == GetChartProperty()))
				{
					SetChartProperty(string.Empty);
					this.IsDirty = true;
					this.RaiseComponentChanging(null);
					RaiseComponentChanged(null, null, null);
				}
			}
		}

		/// <summary>
		/// If the user changes the name of the chart control update the Chart property and marks persistence
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnComponentRename(object sender, System.ComponentModel.Design.ComponentRenameEventArgs e)
		{
			if ((this.Component != null))
			{
				if (e.OldName == GetChartProperty())
				{
					SetChartProperty(e.NewName);
					this.IsDirty = true;
					this.RaiseComponentChanging(null);
					RaiseComponentChanged(null, null, null);
				}

			}
		}

		#endregion

		
		#region Public Methods
		
		/// <summary>
		/// Set the IsDirty property persist the change
		/// </summary>
		internal void MarkDirty() 
		{
			this.IsDirty = true;
			this.RaiseComponentChanging(null);
			RaiseComponentChanged(null, null, null);
		}
					
        #endregion
        
        
    }
}
