using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.Design;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Page designer of the OLAP client. The client renders itself live in the designer (it
	/// rebuilds its child controls while a designer is attached); the designer registers the chart
	/// handler in web.config and keeps the DataProviderID link when the data provider is removed
	/// or renamed.
	/// </summary>
	internal class OlapClientDesigner : ControlDesigner
	{
		private IComponentChangeService changeService;

		private OlapClient Client
		{
			get { return this.Component as OlapClient; }
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			if (component.Site == null)
			{
				return;
			}
			OlapManagerSiteDesigner.ConfigureWebApplication(component.Site);
			this.changeService = component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (this.changeService != null)
			{
				this.changeService.ComponentRemoved += new ComponentEventHandler(this.OnComponentRemoved);
				this.changeService.ComponentRename += new ComponentRenameEventHandler(this.OnComponentRename);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.changeService != null)
			{
				this.changeService.ComponentRemoved -= new ComponentEventHandler(this.OnComponentRemoved);
				this.changeService.ComponentRename -= new ComponentRenameEventHandler(this.OnComponentRename);
				this.changeService = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Renders the client, or the designer's error markup when rendering fails.
		/// </summary>
		public override string GetDesignTimeHtml()
		{
			try
			{
				return base.GetDesignTimeHtml();
			}
			catch (Exception ex)
			{
				return this.GetErrorDesignTimeHtml(ex);
			}
		}

		private void OnComponentRemoved(object sender, ComponentEventArgs e)
		{
			if (this.Client != null && e.Component.Site != null && e.Component.Site.Name == this.Client.DataProviderID)
			{
				this.SetDataProviderID(string.Empty);
			}
		}

		private void OnComponentRename(object sender, ComponentRenameEventArgs e)
		{
			if (this.Client != null && e.OldName == this.Client.DataProviderID)
			{
				this.SetDataProviderID(e.NewName);
			}
		}

		/// <summary>
		/// Changes the link as an undoable change the page persists.
		/// </summary>
		private void SetDataProviderID(string id)
		{
			PropertyDescriptor property = TypeDescriptor.GetProperties(this.Component)[nameof(OlapClient.DataProviderID)];
			this.RaiseComponentChanging(property);
			string oldID = this.Client.DataProviderID;
			this.Client.DataProviderID = id;
			this.RaiseComponentChanged(property, oldID, id);
		}
	}
}
