using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;

namespace ManagerSupport
{
	#region Designer classes

	#region DataProviderNameConverter class

	/// <summary>
	/// Custom type converter for DataProviderID property of OlapManager control.
	/// </summary>
	internal class DataProviderNameConverter : StringConverter
	{
		// Methods

		/// <summary>
		/// Returns whether the collection of standard values returned from GetStandardValues is an exclusive list.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a formatting context.</param>
		/// <returns>True if the collection returned from GetStandardValues is an exhaustive list of possible values, otherwise false. 
		/// <para>If GetStandardValuesSupported) returns false, the value of this property is ignored.</para>
		/// <para>GetStandardValuesSupported indicates that GetStandardValues() should be called to find the possible values of the property.</para></returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns whether this object supports a standard set of values that can be picked from a list, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a formatting context.</param>
		/// <returns>True if GetStandardValues() should be called to find a common set of values the object supports, otherwise false.</returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns a collection of standard values for the data type this type converter is designed for when provided with a format context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to extract additional information about the environment from which this converter is invoked. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
		/// <returns>A TypeConverter.StandardValuesCollection that holds a standard set of valid values, or a null reference (Nothing) if the data type does not support a standard set of values.</returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
		{
			ArrayList values = new ArrayList();
			string interfaceName = typeof(IDataProvider).Name;
			if (context != null)
			{
				foreach (IComponent component in context.Container.Components)
				{
					if (component.GetType().GetInterface(interfaceName) != null && component.Site != null)
					{
						values.Add(component.Site.Name);
					}
				}
			}
			values.Add(DundasResSR.NotSet);

			return new StandardValuesCollection(values);
		}
	}

	#endregion // DataProviderNameConverter class

	#region OlapManagerDesigner class

	/// <summary>
	/// Designer for the OlapManager control.
	/// </summary>
	internal class OlapManagerDesigner : ControlDesigner
	{
		private IComponentChangeService changeService;

		private OlapManager OlapManager
		{
			get 
			{ 
				return this.Component as OlapManager; 
			}
		}

		/// <summary>
		/// This method is called by the design-time environment to
		/// initialise the designer.  Here, we register to receive notification
		/// of component changes with the designer host's change service.
		/// </summary>
		/// <param name="component">Component instance.</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			if (changeService != null) 
			{
				changeService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
				changeService.ComponentRename -= new ComponentRenameEventHandler(OnComponentRename);
				changeService = null;
			}

			if (component.Site != null) 
			{
				changeService = (IComponentChangeService)component.Site.GetService(typeof(IComponentChangeService));
			}

			if (changeService != null) 
			{
				changeService.ComponentRemoved += new ComponentEventHandler(OnComponentRemoved);
				changeService.ComponentRename += new ComponentRenameEventHandler(OnComponentRename);
			}

			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			if (host != null)
			{
				OlapDesignerLoaderService loaderService = (OlapDesignerLoaderService)host.GetService(typeof(OlapDesignerLoaderService));
				if (loaderService == null)
				{
					loaderService = new OlapDesignerLoaderService();
					host.AddService(typeof(OlapDesignerLoaderService), loaderService);
				}
			}
		}

		/// <summary>
		/// Releases the resources used by the OlapManager.
		/// </summary>
		/// <param name="disposing"> True if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (changeService != null) 
			{
				changeService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
				changeService.ComponentRename -= new ComponentRenameEventHandler(OnComponentRename);
				changeService = null;
			}
			base.Dispose(disposing);
		}

		#region OnComponentChange

		/// <summary>
		/// Handles OnComponentRemoved event.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">The ComponentEventArgs containing event arguments.</param>
		private void OnComponentRemoved(object sender, ComponentEventArgs e) 
		{
			if (this.Component != null && e.Component is IDataProvider)
			{
				if (e.Component.Site.Name == this.OlapManager.DataProviderID)
				{
					this.OlapManager.DataProviderID = string.Empty;

					this.IsDirty = true;
					this.RaiseComponentChanging(null);
					this.RaiseComponentChanged(null, null, null);
				}
			}
		}

		/// <summary>
		/// Handles OnComponentRename event.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">The ComponentRenameEventArgs containing event arguments.</param>
		private void OnComponentRename(object sender, ComponentRenameEventArgs e) 
		{
			if (this.Component != null)
			{
				if (e.OldName == this.OlapManager.DataProviderID)
				{
					this.OlapManager.DataProviderID = e.NewName;

					this.IsDirty = true;
					this.RaiseComponentChanging(null);
					this.RaiseComponentChanged(null, null, null);
				}
			}
		}

		#endregion // OnComponentChange

		#region GetDesignTimeHtml

        /// <summary>
        /// This method is called when the control needs some HTML to represent
        /// itself at design-time.
        /// </summary>
        /// <returns>HTML string to be displayed at design time.</returns>
		public override string GetDesignTimeHtml()
		{
   			return this.CreatePlaceHolderDesignTimeHtml();
		}

		#endregion // GetDesignTimeHtml
	}

	#endregion // OlapManagerDesigner class

	#endregion // Designer classes
}
