namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// Defines the settings for the report list that appears in saved, load and delete dialogs from the toolbar.
	/// </summary>
	[System.ComponentModel.TypeConverterAttribute(typeof(Dundas.Olap.WebUIControls.Design.NoNameExpandableObjectConverter))]
	public class OlapReportListSettings
	{
		private Dundas.Olap.Manager.IToolbarClient _owner;
		private bool _initialized;
		internal System.Web.UI.StateBag viewState = new System.Web.UI.StateBag();

		private OlapReportListSettings()
		{
		}

		/// <summary>
		/// Default constructor for the report list
		/// </summary>
		public OlapReportListSettings(Dundas.Olap.Manager.IToolbarClient owner)
		{
			viewState = new System.Web.UI.StateBag();
			this._owner = owner;
            if (GetControlOwner() != null)
            {
                GetControlOwner().Init += new System.EventHandler(OnControlInit);
            }
		}

		private void OnControlInit(object sender, System.EventArgs e)
		{
			_initialized = true;
		}

		internal System.Web.UI.Control GetControlOwner()
		{
			return this._owner as System.Web.UI.Control;
		}

		internal System.Web.UI.StateBag State
		{
			get
			{
				return this.viewState;
			}
		}

		internal Dundas.Olap.Manager.IToolbarClient Owner
		{
			get
			{
				return this._owner;
			}
		}

		/// <summary>
		/// Gets or sets a flag that indicates if you can save reports from this page or not.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets a flag that indicates if a report can be saved from the control UI.")]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.NotifyParentProperty(true)]
		public bool AllowReportSaving
		{
			get
			{
				if (State["AllowReportSaving"] == null)
				{
					return true;
				}
				return (System.Boolean)State["AllowReportSaving"];
			}

			set
			{
				State["AllowReportSaving"] = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a flag that indicates if you can load reports from this page or not.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets a flag that indicates if a report can be loaded from the control UI.")]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.NotifyParentProperty(true)]
		public bool AllowReportLoading
		{
			get
			{
				if (State["AllowReportLoading"] == null)
				{
					return true;
				}
				return (System.Boolean)State["AllowReportLoading"];
			}

			set
			{
				State["AllowReportLoading"] = value;
				this.Invalidate();
			}
		}
		
		/// <summary>
		/// Gets or sets a flag that indicates if you can create reports that have never been saved on this page.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets a flag that indicates if a report can be added from the control UI.")]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.NotifyParentProperty(true)]
		public bool AllowReportAdding
		{
			get
			{
				if (State["AllowReportAdding"] == null)
				{
					return true;
				}
				return (System.Boolean)State["AllowReportAdding"];
			}

			set
			{
				State["AllowReportAdding"] = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a flag that indicates if you can remove reports from this page or not.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets a flag that indicates if a report can be deleted from the control UI.")]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.NotifyParentProperty(true)]
		public bool AllowReportRemoving
		{
			get
			{
				if (State["AllowReportRemoving"] == null)
				{
					return true;
				}
				return (System.Boolean)State["AllowReportRemoving"];
			}

			set
			{
				State["AllowReportRemoving"] = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a flag that indicates if you can rename reports from this page or not.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets a flag that indicates if a report can be renamed from the control UI.")]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.NotifyParentProperty(true)]
		public bool AllowReportRenaming
		{
			get
			{
				if (State["AllowReportRenaming"] == null)
				{
					return true;
				}
				return (System.Boolean)State["AllowReportRenaming"];
			}

			set
			{
				State["AllowReportRenaming"] = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a flag that indicates if you can revert reports from this page or not.
		/// </summary>
		[System.ComponentModel.Description("Gets or sets a flag that indicates if a report can be reverted to original from the control UI.")]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.NotifyParentProperty(true)]
		public bool AllowReportReverting
		{
			get
			{
				if (State["AllowReportReverting"] == null)
				{
					return true;
				}
				return (System.Boolean)State["AllowReportReverting"];
			}

			set
			{
				State["AllowReportReverting"] = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets a value whether this control is initalized
		/// </summary>
		protected virtual bool IsInitalized()
		{
			return this._initialized;
		}

		/// <summary>
		/// This method updates this instance and it's children.
		/// </summary>
		public void Invalidate()
		{
			if (IsInitalized())
			{
				Owner.IsChanged = true;
			}
		}
	}
}
