using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// UI Command that prints the chart.
    /// </summary>
    internal class PrintPreviewCommand : PrintCommand
    {
        /// <summary>
        /// Constructs the command
        /// </summary>
        internal PrintPreviewCommand() : base(ChartCommandType.PrintPreview)
        {
            ImageKey = StringDecoder.Decode("ᒸᓕᓊᓙᓈᒬᓑᓊᓛᓝᒹᓛᓒᓗᓝᒹᓛᓎᓟᓒᓎᓠ");
        }

        #region ICommand overrides
        /// <summary>
        /// Executes the command - sends the page with the chart inside as a responce.
        /// </summary>
        internal override CommandResult Execute(Dundas.Olap.WebUIControls.Command cmd,
                                                        object selectedObject,
                                                        string parameters)
        {
            return base.Execute(cmd, selectedObject, @"invisible=""true""");
        }
        #endregion
    } // class PrintPreviewCommand
} // namespace ChartCommands
