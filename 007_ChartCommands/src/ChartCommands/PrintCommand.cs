using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.IO;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// UI Command that prints the chart.
    /// </summary>
    internal class PrintCommand : CommandBase, ICommandSupport, PostbackCommand
    {
        /// <summary>
        /// Constructs the command
        /// </summary>
        internal PrintCommand() : this(ChartCommandType.Print) {}

        /// <summary>
        /// Constructs the command
        /// </summary>
        /// <param name="type">Type of the command</param>
        internal PrintCommand(ChartCommandType type) : base(type) 
        {
            ImageKey = StringDecoder.Decode("ᒸᓕᓊᓙᓈᒬᓑᓊᓛᓝᒹᓛᓒᓗᓝ");
        }

        /// <summary>
        /// Builds the print page around the given HTML element.
        /// </summary>
        internal static string GetResource(string htmlElement)
        {
            return GetResource(htmlElement, true);
        }

        /// <summary>
        /// Builds the page around the given HTML element; it opens the print dialog when loaded only if print is set (a preview does not).
        /// </summary>
        internal static string GetResource(string htmlElement, bool print)
        {
            if (!print)
            {
                return "<html><head><title></title></head><body>" + htmlElement + "</body></html>";
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(StringDecoder.Decode("ᒥᒊᒭᒸᒬᒽᓂᒹᒮᒉᓑᓝᓖᓕᒉᒹᒾᒫᒵᒲᒬᒉᒋᒖᒘᒘᓀᒜᒬᒘᒘᒭᒽᒭᒉᓁᒱᒽᒶᒵᒉᒚᒗᒙᒉᒽᓛᓊᓗᓜᓒᓝᓒᓘᓗᓊᓕᒘᒘᒮᒷᒋᒉᒋᓑᓝᓝᓙᒣᒘᒘᓠᓠᓠᒗᓠᒜᒗᓘᓛᓐᒘᒽᒻᒘᓡᓑᓝᓖᓕᒚᒘᒭᒽᒭᒘᓡᓑᓝᓖᓕᒚᒖᓝᓛᓊᓗᓜᓒᓝᓒᓘᓗᓊᓕᒗᓍᓝᓍᒋᒧ"));
            sb.Append(StringDecoder.Decode("ᒥᓑᓝᓖᓕᒉᓡᓖᓕᓗᓜᒦᒋᓑᓝᓝᓙᒣᒘᒘᓠᓠᓠᒗᓠᒜᒗᓘᓛᓐᒘᒚᒢᒢᒢᒘᓡᓑᓝᓖᓕᒋᒉᒧ"));
            sb.Append(StringDecoder.Decode("ᒥᓑᓎᓊᓍᒧᒥᓝᓒᓝᓕᓎᒧᒥᒘᓝᓒᓝᓕᓎᒧᒥᒘᓑᓎᓊᓍᒧᒥᓋᓘᓍᓢᒉᓘᓗᓕᓘᓊᓍᒦᒋᓕᓘᓊᓍᓋᓘᓍᓢᒑᒒᒋᒧ"));
            sb.Append(htmlElement);
            sb.Append(StringDecoder.Decode("ᒥᓜᓌᓛᓒᓙᓝᒉᓝᓢᓙᓎᒦᒋᓝᓎᓡᓝᒘᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧ"));
            sb.Append(StringDecoder.Decode("ᓏᓞᓗᓌᓝᓒᓘᓗᒉᓕᓘᓊᓍᓋᓘᓍᓢᒑᒒᓤᓒᓏᒉᒑᒉᓝᓑᓒᓜᒗᓏᓛᓊᓖᓎᒮᓕᓎᓖᓎᓗᓝᒉᒒᓤᒉᓝᓑᓒᓜᒗᓏᓛᓊᓖᓎᒮᓕᓎᓖᓎᓗᓝᒗᓌᓘᓗᓝᓎᓗᓝᓀᓒᓗᓍᓘᓠᒗᓏᓘᓌᓞᓜᒑᒒᒤᒉᓝᓑᓒᓜᒗᓏᓛᓊᓖᓎᒮᓕᓎᓖᓎᓗᓝᒗᓌᓘᓗᓝᓎᓗᓝᓀᓒᓗᓍᓘᓠᒗᓙᓛᓒᓗᓝᒑᒒᒤᒉᓦᓦ"));
            sb.Append(StringDecoder.Decode("ᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));
            sb.Append(StringDecoder.Decode("ᒥᒘᓋᓘᓍᓢᒧᒥᒘᓑᓝᓖᓕᒧ"));

            return sb.ToString();
        }

        #region ICommand overrides
        /// <summary>
        /// Executes the command - sends the page with the chart inside as a responce.
        /// </summary>
        internal override CommandResult Execute(Dundas.Olap.WebUIControls.Command cmd,
                                                        object selectedObject,
                                                        string parameters)
        {
            if(cmd.ChartUI == null)
            {
                return new CommandResult(false, SR.ExceptionUiCommandChartUINotSpecified);
            }

            Chart chart = cmd.ChartUI.ChartInternal;

            string publicImageURL;

            using(MemoryStream stream = new MemoryStream())
            {
                chart.Save(stream);
                publicImageURL = chart.ResolveUrl(ChartHttpHandler.SaveChartImage(chart, 
                    stream, chart.ImageType, String.Empty));
            }

            HtmlImage image = new HtmlImage();
            image.Alt = "";
            image.Width = (int)chart.Width.Value;
            image.Height = (int)chart.Height.Value;
            image.Src = publicImageURL;

            string output = ScriptRegistry.RenderControlToString(image);

            HttpContext context = HttpContext.Current;
            if (context != null)
            {
                context.Response.Clear();

                context.Response.Write(GetResource(output, parameters == null || parameters.IndexOf("invisible", StringComparison.Ordinal) < 0));

                context.Response.End();
            }

            return new CommandResult(); // Return results (actually will not be executed due to Response.End)
        }
        #endregion
    } // class PrintCommand
} // namespace ChartCommands
