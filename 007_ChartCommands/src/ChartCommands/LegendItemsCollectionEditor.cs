using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Web.UI;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Ajax.ASP;

namespace ChartCommands
{
    /// <summary>
    /// Class used to edit <see cref="LegendItem"/> collection. Collection contains a collection of <see cref="LegendItem"/> elements.
    /// </summary>
    internal class LegendItemsCollectionEditor : CollectionEditorBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LegendItemsCollectionEditor"/> class.
        /// </summary>
        public LegendItemsCollectionEditor()
            : base(typeof(LegendItemsCollection))
        {
        }

        #endregion
        #region Methods

        /// <summary>
        /// Used to edit list.
        /// </summary>
        /// <param name="context">Property descriptor context.</param>
        /// <param name="provider">Property editor service.</param>
        /// <param name="value">Value to edit.</param>
        /// <returns>Edited results.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return base.EditValue(context, provider, value);
        }
        #endregion
    }

    /// <summary>
    /// Class used to edit <see cref="Legend"/> collection. Collection contains collection of legends.
    /// </summary>
    internal class LegendCollectionEditor : CollectionEditorBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LegendCollectionEditor"/> class.
        /// </summary>
        public LegendCollectionEditor()
            : base(typeof(LegendCollection))
        {
        }

        #endregion
        #region Methods

        /// <summary>
        /// Can not remove CellSet legend.
        /// </summary>
        /// <param name="value">Value to remove.</param>
        /// <returns>TRUE - element can be removed.</returns>
        protected override bool CanRemoveInstance(object value)
        {
            if (((Legend)value).Name == StringDecoder.Decode("ᒭᓎᓏᓊᓞᓕᓝ"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="itemType">Item type.</param>
        /// <returns>Crated instance of item type.</returns>
        protected override object CreateInstance(Type itemType)
        {
            if (Context != null && Context.Instance != null)
            {
                Chart chartUI = (Chart)Context.Instance;
                int counter = chartUI.Legends.Count + 1;
                string newName = StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍ") + counter.ToString(CultureInfo.InvariantCulture);
                bool found = true;
                while (found)
                {
                    found = false;
                    foreach (Legend legend in chartUI.Legends)
                    {
                        if (legend.Name == newName)
                        {
                            found = true;
                        }
                    }

                    if (found)
                    {
                        counter++;
                        newName = StringDecoder.Decode("ᒵᓎᓐᓎᓗᓍ") + counter.ToString(CultureInfo.InvariantCulture);
                    }
                }

                Legend result = new Legend(newName);
                return result;
            }

            return base.CreateInstance(itemType);
        }
        #endregion
    }

    /// <summary>
    /// Class used to edit <see cref="LegendCellColumn"/> collection. Collection contains a collection of cell columns for cellset legend.
    /// </summary>
    internal class LegendCellColumnCollectionEditor : CollectionEditorBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LegendCellColumnCollectionEditor"/> class.
        /// </summary>
        public LegendCellColumnCollectionEditor()
            : base(typeof(LegendCellColumnCollection))
        {
        }

        #endregion
        #region Methods

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="itemType">Item type.</param>
        /// <returns>Crated instance of item type.</returns>
        protected override object CreateInstance(Type itemType)
        {
            if (Context != null && Context.Instance != null)
            {
                Legend legend = (Context.Instance as Legend);
                if (legend != null && Context.Instance != null)
                {
                    int counter = legend.CellColumns.Count + 1;
                    string newName = StringDecoder.Decode("ᒬᓘᓕᓞᓖᓗ") + counter.ToString(CultureInfo.InvariantCulture);
                    bool found = true;
                    while (found)
                    {
                        found = false;
                        foreach (LegendCellColumn column in legend.CellColumns)
                        {
                            if (column.Name == newName)
                            {
                                found = true;
                            }
                        }

                        if (found)
                        {
                            counter++;
                            newName = StringDecoder.Decode("ᒬᓘᓕᓞᓖᓗ") + counter.ToString(CultureInfo.InvariantCulture);
                        }
                    }

                    LegendCellColumn result = new LegendCellColumn();
                    result.Name = newName;
                    return result;
                }
            }

            return base.CreateInstance(itemType);
        }
        #endregion
    }

    /// <summary>
    /// Class used to edit a <see cref="LegendCell"/> collection. Collection contains a collection of LegendCells.
    /// </summary>
    internal class LegendCellCollectionEditor : CollectionEditorBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LegendCellCollectionEditor"/> class.
        /// </summary>
        public LegendCellCollectionEditor()
            : base(typeof(LegendCellCollection))
        {
        }

        #endregion
        #region Methods

        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="itemType">Item type.</param>
        /// <returns>Crated instance of item type.</returns>
        protected override object CreateInstance(Type itemType)
        {
            if (Context != null && Context.Instance != null)
            {
                LegendItem legendItem = (Context.Instance as LegendItem);
                if (legendItem != null && Context.Instance != null)
                {
                    int counter = legendItem.Cells.Count + 1;
                    string newName = StringDecoder.Decode("ᒬᓎᓕᓕ") + counter.ToString(CultureInfo.InvariantCulture);
                    bool found = true;
                    while (found)
                    {
                        found = false;
                        foreach (LegendCell cell in legendItem.Cells)
                        {
                            if (cell.Name == newName)
                            {
                                found = true;
                            }
                        }

                        if (found)
                        {
                            counter++;
                            newName = StringDecoder.Decode("ᒬᓎᓕᓕ") + counter.ToString(CultureInfo.InvariantCulture);
                        }
                    }

                    LegendCell result = new LegendCell();
                    result.Name = newName;
                    return result;
                }
            }

            return base.CreateInstance(itemType);
        }
        #endregion
    }

    internal class ChartPropertiesCommand : CommandBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartPropertiesCommand"/> class.
        /// </summary>
        internal ChartPropertiesCommand()
            : base(ChartCommandType.Properties)
        {
        }

        #endregion
        #region Methods

        /// <summary>
        /// Used to get supported element types.
        /// </summary>
        /// <returns>Supported element type.</returns>
        protected internal override ContextElementType GetSupportedElements()
        {
            return ContextElementType.Any;
        }

        /// <summary>
        /// Handle the native callbacks manualy.
        /// </summary>
        /// <param name="cmd">Initialized command with context instance.</param>
        /// <param name="selectedObject">Selected object.</param>
        /// <param name="parameters">Command parameters.</param>
        private void HandleCustomCallBacks(Command cmd, object selectedObject, string parameters)
        {
            Chart chartUI = cmd.ChartUI.GetChart();
            if (parameters.CompareTo(ChartCommandType.SelectPaletteGroup.ToString()) == 0)
            {
                ChartToolbar toolbar = ChartToolbar.GetToolbar(chartUI);
                Command svgCommand = chartUI.UI.Commands.FindCommand(ChartCommandType.SelectPaletteGroup);
                using (StringHtmlWriter htmlWriter = new StringHtmlWriter())
                {
                    toolbar.RenderCommandButton((HtmlTextWriter)htmlWriter, svgCommand, chartUI.CallbackManager.GetCallbackContext().GetCallbackReference(), string.Empty);
                    chartUI.CallbackManager.AddCallbackOutput(StringDecoder.Decode("ᓖᓎᓗᓞ"), htmlWriter.ToString());
                }
            }
        }

        /// <summary>
        /// Called when command is executed.
        /// </summary>
        /// <param name="cmd">Initialized command with context instance.</param>
        /// <param name="selectedObject">Selected object.</param>
        /// <param name="parameters">Command parameters.</param>
        internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
        {
            try
            {
                Chart chartUI = cmd.ChartUI.GetChart();

                // Handle native callbacks.
                if (parameters.StartsWith(StringDecoder.Decode("ᓈᓈᒰᒮᒽᓈ")))
                {
                    this.HandleCustomCallBacks(cmd, selectedObject, parameters.Substring(6));
                    return new CommandResult();
                }

                ArrayList commandContextList = new ArrayList();
                ArrayList list = this.CollectTargets(cmd, selectedObject, parameters, ContextElementType.None);

                // Prepare context objects to pass to a property editor
                foreach (ChartHitContext element in list)
                {
                    if (element.HitElementType != ContextElementType.None)
                    {
                        object contextObject = element.GetElementObject();
                        if (element.HitElementType == ContextElementType.Axis || element.HitElementType == ContextElementType.AxisLabel)
                        {
                            if (element.HitResult is HitTestResult)
                            {
                                object objectResult = ((HitTestResult)element.HitResult).Object;
                                if (objectResult is Grid)
                                {
                                    commandContextList.Add(objectResult);
                                    continue;
                                }

                                commandContextList.Add(element.GetElementObject());
                                continue;
                            }
                        }

                        commandContextList.Add(element.GetElementObject());
                    }
                }

                if (commandContextList.Count > 0)
                {
                    if (commandContextList.Count > 1)
                    {
                        selectedObject = commandContextList;
                    }
                    else
                    {
                        selectedObject = commandContextList[0];
                    }
                }
                else
                {
                    selectedObject = null;
                }

#pragma warning disable 618
                using (PropertyPages pages = new PropertyPages())
                {
                    pages.ID = chartUI.ID + StringDecoder.Decode("ᒹᒹᒯᓘᓛᓖ");
                    chartUI.UI.GetSettings().Load();
                    pages.RightToLeft = chartUI.UI.GetSettings().RightToLeft;
                    pages.InitializeAsUserControl(null);

                    // Generate changes from chart parameters
                    if (parameters.StartsWith(StringDecoder.Decode("ᓈᓈᓊᓙᓙᓕᓢᓈᓈᒩ")))
                    {
                        pages.SetContext(chartUI, selectedObject, parameters.Replace(StringDecoder.Decode("ᓈᓈᓊᓙᓙᓕᓢᓈᓈᒩ"), ""));
                        pages.ApplyChart();
                        ((OlapChart)(object)chartUI).SaveSeriesProperties();

                        // Update chart image.
                        chartUI.CallbackManager.SetUpdateImage(true);
                        this.RenderPropertyDialog(chartUI, pages, chartUI.ID + StringDecoder.Decode("ᒹᒹᒯᓘᓛᓖᓈᒬᓘᓗᓝᓊᓒᓗᓎᓛ"), true);
                    }

                    // Preview Image.
                    else if (parameters.StartsWith(StringDecoder.Decode("ᓈᓈᓌᓘᓖᓖᓒᓝᓈᓈᒩ")))
                    {
                        pages.SetContext(chartUI, selectedObject, parameters.Replace(StringDecoder.Decode("ᓈᓈᓌᓘᓖᓖᓒᓝᓈᓈᒩ"), ""));
                        pages.ApplyChart();
                        ((OlapChart)(object)chartUI).SaveSeriesProperties();
                    }

                    // Just a a dialog without image update.
                    else
                    {
                        pages.SetContext(chartUI, selectedObject, parameters);

                        // Do not need image update
                        this.RenderPropertyDialog(chartUI, pages, string.Empty, false);
                        chartUI.CallbackManager.SetRenderImage(false);
                    }
                }
#pragma warning restore 618
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null && ex.InnerException is ArgumentException)
                {
                    return new CommandResult(false, ex.InnerException.Message);
                }

                return new CommandResult(false, ex.Message);
            }

            return new CommandResult();
        }

        /// <summary>
        /// Used to render dialog.
        /// </summary>
        /// <param name="chartUI">Chart control.</param>
        /// <param name="pages">Pages object.</param>
        /// <param name="imageCallbackArea">Image callback area.</param>
        /// <param name="callImageGeneration">Should call image generation.</param>
        private void RenderPropertyDialog(Chart chartUI, PropertyPages pages, string imageCallbackArea, bool callImageGeneration)
        {
            // Callback to show HTML results to user
            string result = callImageGeneration ? StringDecoder.Decode("ᓍᓜᓈᓙᓘᓙᓞᓙᓈᓞᓙᓍᓊᓝᓎᒩ") + imageCallbackArea + StringDecoder.Decode("ᒩ") : StringDecoder.Decode("ᓍᓜᓈᓙᓘᓙᓞᓙᒩ");

            // Render task pages to HTML stream
            using (StringHtmlWriter writer = new StringHtmlWriter())
            {
                pages.RenderControl((HtmlTextWriter)writer);

                // Callback 3 : Html of tab control
                result = result + pages.Text + StringDecoder.Decode("ᒩᒩ") + (pages.RightToLeft ? StringDecoder.Decode("ᒚ") : StringDecoder.Decode("ᒙ"));
                chartUI.CallbackManager.AddCallbackOutput(result, writer.ToString());
                pages.RegisterCloseScript();
            }
        }
        #endregion
    }
}
