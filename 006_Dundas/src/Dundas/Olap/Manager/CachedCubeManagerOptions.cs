using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Web.UI.Design;
using System.Web.UI;
using System.Drawing.Design;

namespace Dundas.Olap.Manager
{
	#region OlapSessionExpiredException

	/// <summary>
	/// OlapSessionExpiredException class
	/// </summary>
	[Serializable]
	public class OlapSessionExpiredException : ApplicationException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public OlapSessionExpiredException() : base(DundasResSR.OlapSessionDataExpired) {}
	}

	#endregion // OlapSessionExpiredException
    
	#region CubeBrowserSettings class

    /// <summary>
    /// CubeBrowserSettings class encapsulates settings used by control's CubeBrowser and DimensionBrowser
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(WebUIControls.Design.NoNameExpandableObjectConverter))]
    public class CubeBrowserSettings
    {
        #region Members

        private FolderUsageCondition _showMeasuresInFolders = FolderUsageCondition.WhenMoreThanOneElement;
        private FolderUsageCondition _showHierarchiesInFolders = FolderUsageCondition.WhenMoreThanOneElement;
        private bool _showAttributeHierarchies = true;
        private NamedSetPlacement _showNamedSets = NamedSetPlacement.InDimensionFolder;
        private bool _allowMultipleSlicerMemberSelection = true;
        private bool _allowMultipleHierarchiesFromSameDimensionOnAxis = false;
        private bool _showLevelCaptionInDimensionDescriptor = false;
        private bool _showSortDrillButtonsOnSlicer = false;

        #endregion // Members
    

        #region Properties

        /// <summary>
        /// Gets or sets the show sort drill buttons on slicer flag.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool ShowSortDrillButtonsOnSlicer
        {
            get { return _showSortDrillButtonsOnSlicer; }
            set { _showSortDrillButtonsOnSlicer = value; }
        }

        /// <summary>
        /// Gets or sets the flag that determines if multiple member selection from the same dimension on the slicer axis is allowed.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), DefaultValue(true), NotifyParentProperty(true), Description("Gets or sets the flag that determines if multiple member selection from the same dimension on the slicer axis is allowed.")]
        public virtual bool AllowMultipleSlicerMemberSelection
        {
            get { return _allowMultipleSlicerMemberSelection; }
            set { _allowMultipleSlicerMemberSelection = value; }
        }

        /// <summary>
        /// Gets or sets the flag that determines if multiple hierarchies from the same dimension can be placed on the same or different axes.
        /// </summary>
        [DefaultValue(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Description("Gets or sets the flag that determines if multiple hierarchies from the same dimension can be placed on the same or different axes.")]
        public virtual bool AllowMultipleHierarchiesFromSameDimensionOnAxis
        {
            get { return _allowMultipleHierarchiesFromSameDimensionOnAxis; }
            set { _allowMultipleHierarchiesFromSameDimensionOnAxis = value; }
        }

        /// <summary>
        /// Gets or sets the flag that indicates that level caption should be shown instead of the dimension caption on the axis DimensionDescriptor button.
        /// </summary>
        [DefaultValue(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Description("Gets or sets the flag that indicates that level caption should be shown instead of the dimension caption on the axis DimensionDescriptor button.")]
        public virtual bool ShowLevelCaptionInDimensionDescriptor
        {
            get { return _showLevelCaptionInDimensionDescriptor; }
            set { _showLevelCaptionInDimensionDescriptor = value; }
        }

        /// <summary>
        /// Gets or sets the NamedSetPlacement value that defines if NamedSets are shown in the CubeDimensionBrowser tree and which folder will contain them.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), DefaultValue(NamedSetPlacement.InDimensionFolder), Editor(typeof(FlagsEnumUITypeEditor), typeof(UITypeEditor)), NotifyParentProperty(true), Description("Gets or sets the NamedSetPlacement value that defines if NamedSets are shown in the CubeDimensionBrowser tree and which folder will contain them.")]
        public virtual NamedSetPlacement ShowNamedSets
        {
            get { return _showNamedSets; }
            set { _showNamedSets = value; }
        }

        /// <summary>
        /// Gets or sets the FolderUsageCondition that defines if measures are shown in folders within the CubeDimensionBrowser.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), DefaultValue(FolderUsageCondition.WhenMoreThanOneElement), NotifyParentProperty(true), Description("Gets or sets the FolderUsageCondition that defines if measures are shown in folders within the CubeDimensionBrowser.")]
        public virtual FolderUsageCondition ShowMeasuresInFolders
        {
            get { return _showMeasuresInFolders; }
            set { _showMeasuresInFolders = value; }
        }

        /// <summary>
        /// Gets or sets the FolderUsageCondition that defines if hierarchies are shown in folders inside the CubeDimensionBrowser.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), DefaultValue(FolderUsageCondition.WhenMoreThanOneElement), NotifyParentProperty(true), Description("Gets or sets the FolderUsageCondition that defines if hierarchies are shown in folders inside the CubeDimensionBrowser.")]
        public virtual FolderUsageCondition ShowHierarchiesInFolders
        {
            get { return _showHierarchiesInFolders; }
            set { _showHierarchiesInFolders = value; }
        }

        /// <summary>
        /// Gets or sets the flag that indicates if attribute hierarchies should be shown in the CubeDimensionBrowser tree.
        /// </summary>
        [PersistenceMode(PersistenceMode.Attribute), DefaultValue(true), NotifyParentProperty(true), Description("Gets or sets the flag that indicates if attribute hierarchies should be shown in the CubeDimensionBrowser tree.")]
        public virtual bool ShowAttributeHierarchies
        {
            get { return _showAttributeHierarchies; }
            set { _showAttributeHierarchies = value; }
        }

        #endregion // Properties
    }

	#endregion // CubeBrowserSettings class

    #region OlapManagerToolbarSettings class

    /// <summary>
    /// OlapToolbarSettings class. Used to define standard OlapManager toolbar functionality.
    /// </summary>
    public class OlapManagerToolbarSettings : OlapToolbarSettings
    {
        #region Members

        private OlapToolbarCommand _transpose;
        
        #endregion

        #region Constructors

        /// <summary>
        /// OlapToolbarSettings constructor.
        /// </summary>
        /// <param name="owner">OlapToolbar client implementing IToolbarClient interface.</param>
        public OlapManagerToolbarSettings(OlapManager owner) : base(owner)
		{
		}

        #endregion

        #region Properties

        /// <summary>
        /// Gets the value of the base order.
        /// </summary>
        /// <returns>order</returns>
        protected override int GetDefaultOrderBase()
        {
            return 300;
        }

        /// <summary>
        /// Gets the list of embedded commands.
        /// </summary>
        protected override IList<ICommand> GetEmbededCommands()
        {
            IList<ICommand> commands = new List<ICommand>();
            commands.Add(this.Transpose);
            
            return commands;
        }

        /// <summary>
        /// Gets or sets the transpose command which appears into OlapToolbar.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true), Description("Gets or sets the transpose command which appears into OlapToolbar."), Category("Olap")]
        public OlapToolbarCommand Transpose
        {
            get
            {
                if (_transpose == null)
                {
                    _transpose = new OlapToolbarCommand(delegate(string commandState) { ((OlapManager)this.Owner).PivotData(); }, 
                        delegate() { return GetDataManagerBaseUrl(); },
                        DundasResSR.TransposeSinglePivotData, DundasResSR.TransposeSinglePivotDataDescription, DundasResSR.TransposeSinglePivotDataTooltip);
                    _transpose.Parent = this.Owner;
                }

                return _transpose;
            }
        }
        
        /// <summary>
        /// Gets the URL of the transpose command image.
        /// </summary>
        /// <returns>URL.</returns>
        private string GetDataManagerBaseUrl()
        {
            Page p = ((OlapManager)this.Owner).Page;
            if (p != null)
                return p.ClientScript.GetWebResourceUrl(this.GetType(), DundasResPathsSR.ImagePath_OlapManagerBase);
            else
                return string.Empty;
        }

        #endregion
    }

    #endregion // OlapManagerToolbarSettings class
    
}
