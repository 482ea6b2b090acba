namespace ChartCommands
{
	using System;
	using System.Data;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Dundas.Charting.WebControl;
	using Dundas.Charting.WebControl.Design;
	using System.Windows.Forms;
	using System.ComponentModel.Design;
	using System.Windows.Forms.Design;

	/// <summary>
	/// Chart designer that keeps the linked OLAP manager reference up to date.
	/// </summary>
    internal class OlapManagerLinkDesigner : DundasChartDesigner
	{
		#region Private Members

		private IComponentChangeService m_service = null;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or Sets ChartID
		/// </summary>
		private string ChartID
		{
			//Get
			get
			{
				//Initialize internal variables
				PropertyDescriptor property = TypeDescriptor.GetProperties(this.Component).Find(StringDecoder.a("ᒸᓕᓊᓙᒶᓊᓗᓊᓐᓎᓛᒲᒭ"), true);

				//return value if property found in collection
				if (property != null)
					return (string)property.GetValue(this.Component);
				else
					return StringDecoder.a("");
			}

			//Set
			set
			{
				//Initialize internal variables
				PropertyDescriptor property = TypeDescriptor.GetProperties(this.Component).Find(StringDecoder.a("ᒸᓕᓊᓙᒶᓊᓗᓊᓐᓎᓛᒲᒭ"), true);

				//If property has been found in collection, set it's value
				if (property != null)
					property.SetValue(this.Component, value);
			}
		}

		#endregion

		#region Designer Overrides

		/// <summary>
		/// Iinitialize chart designer control.
		/// </summary>
		/// <param name="component">The component.</param>
		public override void Initialize(IComponent component)
		{
			//Calls parent method
			base.Initialize(component);

			//Removes chart handler
			if (m_service != null)
			{
				m_service.ComponentRemoved -= new ComponentEventHandler(this.OnComponentRemoved);
				m_service.ComponentRename -= new ComponentRenameEventHandler(this.OnComponentRename);
				m_service = null;
			}

			//Check if the site is set and get the component change service
			if (component.Site != null)
				m_service = (IComponentChangeService)component.Site.GetService(typeof(IComponentChangeService));

			//Sets component handler
			if (m_service != null)
			{
				m_service.ComponentRemoved += new ComponentEventHandler(this.OnComponentRemoved);
				m_service.ComponentRename += new ComponentRenameEventHandler(this.OnComponentRename);
			}

			//Reset chart value
			Application.Idle += new EventHandler(this.OnIdle);
		}

        /// <summary>
        /// OnIdle event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event parameters.</param>
        private void OnIdle(object sender, EventArgs e)
        {
			string previousChartID = this.ChartID;
			this.ChartID = string.Empty;
			this.ChartID = previousChartID;

			Application.Idle -= new EventHandler(this.OnIdle);
		}

		/// <summary>
		/// Designer dispose method.
		/// </summary>
		/// <param name="disposing">The disposing.</param>
		protected override void Dispose(bool disposing)
		{
			//Remove handlers created at initialize and dispose of object
			if (m_service != null)
			{
				m_service.ComponentRemoved -= new ComponentEventHandler(this.OnComponentRemoved);
				m_service.ComponentRename -= new ComponentRenameEventHandler(this.OnComponentRename);
				m_service = null;
			}
			base.Dispose (disposing);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Event handler on component removal.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="ce">Component event arguments.</param>
		protected virtual void OnComponentRemoved(object sender, ComponentEventArgs ce)
		{
			// Get the manager type name
			if (this.Component != null)
			{
				string chart = typeof(Dundas.Olap.Manager.OlapManager).Name;

				// Check to see if the component is the linked OLAP manager
				if (ce.Component.GetType().Name.Equals(chart) && ce.Component.Site.Name == this.ChartID)
				{
					// Sets chart ID and dirty flag
					this.ChartID = string.Empty;
					this.IsDirty = true;

					// Refreshes component
					RaiseComponentChanging(null);
					RaiseComponentChanged(null, null, null);
				}
			}
		}

		/// <summary>
		/// Event handler on component rename.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="ce">Component renamed arguments.</param>
		/// <remarks>
		/// When a component is renamed, the designer will renamed thre appropriate
		/// references.
		/// </remarks>
		protected virtual void OnComponentRename(object sender, ComponentRenameEventArgs ce)
		{
			// Check to see if the renamed component is the linked one
			if (this.Component != null && ce.OldName == this.ChartID)
			{
				this.ChartID = ce.NewName;
				
				// Sets the dirty flag
				this.IsDirty = true;

				// Refreshes the component
				RaiseComponentChanging(null);
				RaiseComponentChanged(null, null, null);
			}
		}

		#endregion
	}
}
