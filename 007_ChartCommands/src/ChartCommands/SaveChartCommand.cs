using System;
using System.Collections.Specialized;
using System.Web;
using System.IO;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>
    /// UI Command that saves the chart in an image, settings or all.
    /// </summary>
    internal class SaveChartCommand : CommandBase, ICommandSupport, PostbackCommand
    {
        /// <summary>
        /// Constructs the command
        /// </summary>
        /// <param name="type">Type of the command</param>
        internal SaveChartCommand(ChartCommandType type)
            : base(type)
        {
        }

        /// <summary>
        /// Gets interface type - overridden to return Container when appropriate.
        /// </summary>
        /// <returns>Command interface type</returns>
        protected internal override CommandInterfaceType GetCommandIType()
        {
            if (UpdateDisplayName() == ChartCommandType.SaveGroup)
                return CommandInterfaceType.Container;

            return base.GetCommandIType();
        }

        /// <summary>
        /// Gets types of sub-commands - overridden to return Members when appropriate.
        /// </summary>
        /// <returns>Dundas.Olap.WebUIControls.ChartCommandype[]</returns>
        protected internal override ChartCommandType[] GetSubCommandTypes()
        {
            if (UpdateDisplayName() == ChartCommandType.SaveGroup)
            {
                return new ChartCommandType[] {
										ChartCommandType.SaveImage , 			
										ChartCommandType.SaveAppearance , 	
										ChartCommandType.SaveAll 
									};
            }

            return base.GetSubCommandTypes();
        }

        /// <summary>
        /// Save chart to a stream.
        /// </summary>
        private void Save(Chart c, string extension, MemoryStream stream)
        {
            if(this.CommandKind == ChartCommandType.SaveImage)
            {
                ChartImageFormat format;

                format = ChartImageFormat.Png;
                if(Array.IndexOf(new string[] { "jpg", "jpeg", "jpe", "jfif" }, extension) != -1)
                {
                    format = ChartImageFormat.Jpeg;
                }
                else if(("bmp") == extension)
                {
                    format = ChartImageFormat.Bmp;
                }
                else if(("tiff") == extension)
                {
                    format = ChartImageFormat.Tiff;
                }
                else if(("gif") == extension)
                {
                    format = ChartImageFormat.Gif;
                }
                else if(("svg") == extension)
                {
                    format = ChartImageFormat.Svg;
                }
                else if(("png") == extension)
                {
                    format = ChartImageFormat.Png;
                }
                else if(("emf") == extension)
                {
                    format = ChartImageFormat.EmfPlus;
                }

                c.Save(stream, format);
            }
            else
            {
                // Save the chart content
                string sc = c.Serializer.SerializableContent;
                string nsc = c.Serializer.NonSerializableContent;

                if(this.CommandKind == ChartCommandType.SaveAll)
                {
                    c.Serializer.Content = SerializationContent.All;
                }
                else
                {
                    c.Serializer.Content = SerializationContent.Appearance;
                    c.Serializer.TemplateMode = true;
                }

                c.Serializer.NonSerializableContent = String.Empty;

                // If no other elements are mentioned
                // Serialize chart with series and area
                if(c.Serializer.SerializableContent.Length == 0)
                {
                    c.Serializer.SerializableContent = "ChartArea,Series";
                }

                // Serialize the chart
                c.Serializer.Save(stream);

                // Restore serialization settings
                c.Serializer.SerializableContent = sc;
                c.Serializer.NonSerializableContent = nsc;
            }
        }

        #region ICommand overrides
        /// <summary>
        /// Gets the enabled state - always true.
        /// </summary>
        /// <returns>Always true</returns>
        internal override bool IsSupportState()
        {
            return true;
        }

        /// <summary>
        /// Gets the Enable state - true if HttpContext is available
        /// </summary>
        /// <returns>True if the HttpContext is available</returns>
        internal override bool GetEnableState(Dundas.Olap.WebUIControls.Command cmd,
                                                        object context,
                                                        string parameters)
        {
            return(System.Web.HttpContext.Current != null);
        }

        /// <summary>
        /// Executes the command - sends the chart as a response.
        /// </summary>
        internal override CommandResult Execute(Dundas.Olap.WebUIControls.Command cmd,
                                                        object selectedObject,
                                                        string parameters)
        {
            HttpContext context = HttpContext.Current;

            if(cmd.ChartUI == null)
            {
                return new CommandResult(false, SR.ExceptionUiCommandChartUINotSpecified);
            }

            if(context == null)
            {
                return new CommandResult(false, SR.ExceptionUiCommandHttpContextNotAvailable);
            }

            // Get Chart
            Chart c = cmd.ChartUI.ChartInternal;

            // get filename
            string filename = (this.CommandKind == ChartCommandType.SaveImage)
                                ? "chart.png"
                                : "chart.xml";
               
            StringDictionary parametersDictionary = CommandBase.ParseParameters(parameters);
            if(parametersDictionary.ContainsKey("filename"))
            {
                filename = parametersDictionary["filename"];
            }

            using(MemoryStream stream = new MemoryStream())
            {
                string extension = System.IO.Path.GetExtension(filename).ToLower().Replace(".", "");

                // Save the chart  
                Save(c, extension, stream);

                // Send result to client
                context.Response.Clear();
                context.Response.AppendHeader("Content-Disposition", 
                                                "attachment;filename=" + filename);
                context.Response.ContentType = ChartHttpHandler.GetContentType(filename);

                context.Response.BinaryWrite(stream.ToArray());
                context.Response.End();
            }

            return new CommandResult(); // Return results (actually will not be executed due to Response.End)
        }

        #endregion

    } // class SaveChartCommand
} // namespace ChartCommands
