/*
 * Defines the chart toolbar commands for a web chart: a user-defined command, separator and spacer
 * entries with generated icons, copy, a paste command that is never enabled, and an appearance
 * group that loads or resets chart settings. Each class passes its ChartCommandType to CommandBase
 * and overrides hooks such as GetCommandIType, IsSupportState, GetEnableState and Execute. Copy
 * and the callback branch of loading send script back to the browser through
 * chart.CallbackManager.AddCallbackOutput, while file-based loads read bytes from ChartHttpHandler
 * storage. The load and reset helpers temporarily change chart.Serializer settings and then put
 * the two content strings back.
 */
using System;
using System.IO;
using System.Drawing;
using System.Web;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// CommandUserDefined
	/// </summary>
	internal class UserDefinedCommand
		: CommandBase
	{
		
		/// <summary>
		/// Ctor
		/// </summary>
		internal UserDefinedCommand() : base(Dundas.Olap.WebUIControls.ChartCommandType.UserDefined)
		{
		}
		/// <summary>
		/// GetCommandIType
		/// </summary>
		/// <returns></returns>
		protected internal override Dundas.Olap.WebUIControls.CommandInterfaceType GetCommandIType()
		{
			// User-defined commands report the Mixed interface type regardless of their content.
			return Dundas.Olap.WebUIControls.CommandInterfaceType.Mixed;
		}
	} // CommandUserDefinedClass



	/// <summary>
	/// CommandSeparator
	/// </summary>
	internal class SeparatorCommand
		: CommandBase, IImageProvider
	{
		/// <summary>
		/// cached seperator image.
		/// </summary>
		private System.Drawing.Image	cachedImage	= null;

		
		/// <summary>
		/// Ctor
		/// </summary>
		internal SeparatorCommand() : base(Dundas.Olap.WebUIControls.ChartCommandType.Separator)
		{
		}

		/// <summary>
		/// Internal constructor.
		/// </summary>
		/// <param name="type"></param>
		internal SeparatorCommand(ChartCommandType type) : base(type)
		{
		}

		/// <summary>
		/// GenerateImage
		/// </summary>
		/// <returns></returns>
		protected internal virtual Bitmap GenerateImage()
		{
			// Separator icon is a thin 2x16 strip; SpacerCommand overrides this with a wider 4x16
			// bitmap.
			Bitmap bmp = new Bitmap(2, 16);
			// The Graphics object is disposed before the bitmap is returned, so the caller gets a
			// finished image it owns.
			using(Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(System.Drawing.Color.LightGray);
			}
			
			return bmp;
		}


		/// <summary>
		/// GetImageName
		/// </summary>
		/// <returns></returns>
		protected override string GetImageName()
		{
			// Image name falls back to a fixed prefix plus the command kind only when the base
			// class yields an empty name.
			string imageNameByBase = base.GetImageName();
			if(imageNameByBase == string.Empty)
			{
				return StringDecoder.a("ᒍᒍᒍ") + CommandKind.ToString();
			}
			return imageNameByBase;
		}
		
		/// <summary>
		/// GetImage
		/// </summary>
		/// <returns></returns>
		System.Drawing.Image IImageProvider.GetImage()
		{
			// this is a little cache of the cmd's image (icon)
			if(cachedImage == null)
			{
				// Generated once per instance through the virtual GenerateImage, so a
				// SpacerCommand caches its own magenta bitmap rather than the separator one.
				cachedImage = GenerateImage();
			}

			return cachedImage;
		}


	} // CommandSeparatorClass



	/// <summary>
	/// CommandSpacer
	/// </summary>
	internal class SpacerCommand
		: SeparatorCommand
	{
		
		/// <summary>
		/// Ctor
		/// </summary>
		internal SpacerCommand() : base(Dundas.Olap.WebUIControls.ChartCommandType.Spacer)
		{
		}

		/// <summary>
		/// GenerateImage
		/// </summary>
		/// <returns></returns>
		protected override internal Bitmap GenerateImage()
		{
			Bitmap bmp = new Bitmap(4, 16);
			using(Graphics g = Graphics.FromImage(bmp))
			{
				// Magenta fill gives the spacer a distinct colour from the light gray separator.
				g.Clear(System.Drawing.Color.Magenta);
			}
			
			return bmp;
		}
	} // CommandSpacerClass



	/// <summary>
	/// CommandCopy
	/// </summary>
	internal class CopyCommand
		: CommandBase, ICommandSupport
	{
		/// <summary>
		/// Ctor
		/// </summary>
		internal CopyCommand() : base(Dundas.Olap.WebUIControls.ChartCommandType.Copy) 
		{
			// Copy uses a fixed image key instead of a generated bitmap.
			ImageKey = StringDecoder.a("ᒸᓕᓊᓙᓈᒬᓑᓊᓛᓝᒬᓘᓙᓢ");
		}

		/// <summary>
		/// IsSupportState
		/// </summary>
		/// <returns></returns>
		override internal bool IsSupportState()
		{
			return true;
		}
		/// <summary>
		/// GetEnableState
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="context"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		override internal bool GetEnableState(Command cmd, object context, string parameters)
		{
			HttpContext httpContext = HttpContext.Current;
			// Enabled only inside an HTTP request whose browser is reported as "IE"; outside a
			// request HttpContext.Current is null and the command is disabled.
			if(httpContext != null && httpContext.Request.Browser.Browser == "IE")
			{
				return true;
			}
			
			return false;
		}	




		/// <summary>
		/// CopyChart
		/// </summary>
		/// <param name="chart"></param>
		private void CopyChart(Dundas.Olap.WebUIControls.Chart chart)
		{
			using(MemoryStream stream = new MemoryStream())
			{
				// The chart is rendered into memory first so the bytes can be handed to the HTTP
				// handler's storage.
				chart.Save(stream);
				// The returned file name is embedded in the client script below so the browser can
				// reach the stored image.
				string fileName = ChartHttpHandler.SaveChartImage(chart, stream, chart.ImageType, string.Empty);
				// The output is queued for the callback response, not run on the server.
				chart.CallbackManager.AddCallbackOutput(
					StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝ"), 
					StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛᒗᓌᓘᓙᓢᒬᓕᓙᒫᓘᓊᓛᓍᒑᒐᒥᓒᓖᓐᒉᓜᓛᓌᒦᒋ") + fileName + StringDecoder.a("ᒋᒉᒘᒧᒐᒒᒤ"));
			}
		}

		/// <summary>
		/// CopyData
		/// </summary>
		/// <param name="chart"></param>
		/// <param name="selectedSerice"></param>
		/// <returns></returns>
		private bool CopyData(Dundas.Olap.WebUIControls.Chart chart, ChartHitContext selectedSerice)
		{
			Dundas.Olap.WebUIControls.Series series = selectedSerice.HitSeries;
			// Without a hit series nothing is queued and false is returned.
			if(series != null)
			{				
				System.Text.StringBuilder data	= new System.Text.StringBuilder();
				string valueStr					= string.Empty;
				// Each point becomes one line: the formatted X value, then its Y values joined by
				// commas, then Environment.NewLine; e.g. Y values 1 and 2 give "1,2" after the X
				// part.
				for(int i = 0; i < series.Points.Count; i++)
				{
					// serialize the x
					valueStr = ChartLabelFormatter.FormatLabel(
						series.chart,
						series.Points[i], 
						series.Points[i].XValue, 
						string.Empty, 
						series.XValueType,
						ChartElementType.DataPoint);
					
					// The X text goes through a fixed format pattern, unlike the Y values, which
					// are appended as plain "{0}".
					data.AppendFormat(StringDecoder.a("ᓤᒙᓦᒕ"), valueStr);
					
					// serialize the y's
					for(int j = 0; j < series.Points[i].YValues.Length; j++)
					{
						valueStr = ChartLabelFormatter.FormatLabel(
							series.chart,
							series.Points[i], 
							series.Points[i].YValues[j],
							string.Empty,
							series.YValueType,
							ChartElementType.DataPoint);	
						
						data.AppendFormat("{0}", valueStr);

						// No comma after the last Y value, so a point with one Y value has no
						// trailing separator.
						if(j < series.Points[i].YValues.Length - 1)
						{
							data.Append(",");
						}
					}
					
					data.Append(Environment.NewLine);
				}
				
				// escape characters for the script
				string tmpString;
				// Double quotes become backslash-quote and three further single characters are
				// replaced, so the text can sit inside a quoted script string.
				tmpString = data.ToString().Replace("\"", "\\\"").Replace(StringDecoder.a("ᑳ"), StringDecoder.a("ᓅᓗ")).Replace(StringDecoder.a("ᑶ"), StringDecoder.a("ᓅᓛ")).Replace(StringDecoder.a("ᑲ"), StringDecoder.a("ᓅᓝ"));
				
				chart.CallbackManager.AddCallbackOutput(
					StringDecoder.a("ᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝ"), 
					StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓘᓘᓕᓋᓊᓛᒗᓌᓘᓙᓢᒬᓕᓙᒫᓘᓊᓛᓍᒑᒐᒥᓙᓛᓎᒧ") + tmpString + StringDecoder.a("ᒉᒥᒘᓙᓛᓎᒧᒐᒒᒤ"));

				return true;
			}
			return false;
		}

		/// <summary>
		/// Exec
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="selectedObject"></param>
		/// <param name="parameters"></param>
		internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
		{

			// Without a ChartUI there is no chart to copy, so a failed CommandResult is returned
			// with a message built by ChartUI.a.
			if(cmd.ChartUI == null)
			{
				return new CommandResult(false, ChartUI.a(StringDecoder.a("ᒬᓘᓖᓖᓊᓗᓍᒬᓑᓊᓛᓝᒷᓘᓝᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᓍ"), new object[0]));
			}
			
			Dundas.Olap.WebUIControls.Chart chart = cmd.ChartUI.Chart;
			// The chart image is copied before any series lookup takes place.
			CopyChart(chart);

			ChartHitContext selectedSeries = null;
			ArrayList selectedSeriesList = CollectTargets(cmd, selectedObject, parameters, Dundas.Olap.WebUIControls.ContextElementType.Series);
			if(selectedSeriesList.Count > 0)
			{
				selectedSeries = (ChartHitContext)selectedSeriesList[0];
			}
			else if(chart.Series.Count > 0)
			{
				selectedSeries = ChartHitContext.FromHitObject(chart.Series[0], chart);
			}
			else
			{
				selectedSeries = null;
			}

			// A default CommandResult is returned once the image script has been queued.
			return new CommandResult();
		}
	} // CommandCopyClass



	/// <summary>
	/// CommandPaste
	/// </summary>
	internal class PasteCommand
		: CommandBase
	{
		
		/// <summary>
		/// Ctor
		/// </summary>
		internal PasteCommand() : base(Dundas.Olap.WebUIControls.ChartCommandType.Paste) 
		{
		}

		/// <summary>
		/// IsSupportState
		/// </summary>
		/// <returns></returns>
		override internal bool IsSupportState()
		{
			return true;
		}
		/// <summary>
		/// GetEnableState
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="context"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		override internal bool GetEnableState(Command cmd, object context, string parameters)
		{
			// Paste is always disabled, whatever the context.
			return false;
		}	
	} // CommandPasteClass



	/// <summary>
	/// CommandAppearance
	/// </summary>
	internal class AppearanceCommand
		: CommandBase
	{
		
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="type"></param>
		internal AppearanceCommand(Dundas.Olap.WebUIControls.ChartCommandType type) : base(type) 
		{
			// Validating in the constructor means an AppearanceCommand with an unsuitable type is
			// never created.
			CheckType(type);
		}
		/// <summary>
		/// GetCommandIType
		/// </summary>
		/// <returns></returns>
		protected internal override CommandInterfaceType GetCommandIType()
		{
			// Only the LoadGroup type acts as a container; every other accepted type uses the base
			// interface type.
			if(UpdateDisplayName() == Dundas.Olap.WebUIControls.ChartCommandType.LoadGroup)
			{
				return Dundas.Olap.WebUIControls.CommandInterfaceType.Container;
			}
			return base.GetCommandIType();
		}
		/// <summary>
		/// GetSubCommandTypes
		/// </summary>
		/// <returns></returns>
		protected internal override Dundas.Olap.WebUIControls.ChartCommandType [] GetSubCommandTypes()
		{
			if(UpdateDisplayName() == Dundas.Olap.WebUIControls.ChartCommandType.LoadGroup)
			{
				// The group menu lists load-appearance, load-all, a separator, then reset, in that
				// order.
				return new Dundas.Olap.WebUIControls.ChartCommandType []
					{
						Dundas.Olap.WebUIControls.ChartCommandType.LoadAppearance,
						Dundas.Olap.WebUIControls.ChartCommandType.LoadAll,
						Dundas.Olap.WebUIControls.ChartCommandType.Separator,
						Dundas.Olap.WebUIControls.ChartCommandType.ResetAppearance
					};
			}
			return base.GetSubCommandTypes();
		}
	
		/// <summary>
		/// CheckType
		/// </summary>
		/// <param name="id"></param>
		private void CheckType(Dundas.Olap.WebUIControls.ChartCommandType id)
		{
			// The enum name must start with one of two fixed prefixes; any other type throws
			// ArgumentException carrying the type name and this class's name.
			if(!id.ToString().StartsWith(StringDecoder.a("ᒵᓘᓊᓍ")) && !id.ToString().StartsWith(StringDecoder.a("ᒻᓎᓜᓎᓝ")) )
			{
				throw new ArgumentException(ChartUI.a(StringDecoder.a("ᒬᓘᓖᓖᓊᓗᓍᒽᓢᓙᓎᒶᓎᓜᓜᓎᓍᒾᓙ"), new object[] { id.ToString(), typeof(AppearanceCommand).ToString() }));
			}
		}

		/// <summary>
		/// Exec
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="selectedObject"></param>
		/// <param name="parameters"></param>
		internal override CommandResult Execute(Command cmd, object selectedObject, string parameters)
		{
			if(cmd.ChartUI == null)
			{
				return new CommandResult(false, ChartUI.a(StringDecoder.a("ᒬᓘᓖᓖᓊᓗᓍᒬᓑᓊᓛᓝᒷᓘᓝᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᓍ"), new object[0]));
			}
			
			Dundas.Olap.WebUIControls.Chart chart = cmd.ChartUI.Chart;

			Dundas.Olap.WebUIControls.ChartCommandType id = UpdateDisplayName();
			string resultFileName = string.Empty;
			
			// Parameters are split into key/value pairs; when the file key is missing,
			// resultFileName stays empty and LoadChart takes its callback branch.
			StringDictionary dictionary = CommandBase.ParseParameters(parameters);			
			
			if(dictionary.ContainsKey(StringDecoder.a("ᓏᓒᓕᓎ")))
			{
				resultFileName = dictionary[StringDecoder.a("ᓏᓒᓕᓎ")];
			}

			try
			{
				// LoadAppearance loads only appearance (template mode), LoadAll loads everything,
				// ResetAppearance resets appearance; LoadGroup and any other type fall through and
				// still return success.
				switch(id)
				{
					case Dundas.Olap.WebUIControls.ChartCommandType.LoadAppearance:
						LoadChart(chart, true, resultFileName, cmd);
						break;
					case Dundas.Olap.WebUIControls.ChartCommandType.LoadAll:
						LoadChart(chart, false, resultFileName, cmd);
						break;
					case Dundas.Olap.WebUIControls.ChartCommandType.ResetAppearance:
						ResetChart(chart, true);
						break;

				}
			}
			catch(Exception e)
			{
				// Any exception from loading or resetting is turned into a failed result carrying
				// the exception message, so the caller does not have to catch it.
				return new CommandResult(false, e.Message);
			}
			
			return new CommandResult();
		}

		/// <summary>
		/// IsSupportState
		/// </summary>
		/// <returns></returns>
		override internal bool IsSupportState()
		{
			return true;
		}
		/// <summary>
		/// GetEnableState
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="context"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		override internal bool GetEnableState(Command cmd, object context, string parameters)
		{
			// Enabled only when ChartHttpHandler is registered, since the load paths use its
			// storage and base URL.
			return ChartHttpHandler.IsHandlerRegistered();
		}

		/// <summary>
		/// LoadChart
		/// </summary>
		/// <param name="chart"></param>
		/// <param name="templateMode"></param>
		/// <param name="fileName"></param>
		/// <param name="cmd"></param>
		private void LoadChart(Dundas.Olap.WebUIControls.Chart chart, bool templateMode, string fileName, Command cmd)
		{
			if(fileName != string.Empty)
			{
				byte [] data;
				// Stored bytes are fetched by file name from the current storage's image handler.
				ChartHttpHandler.CurrentStorage().CreateImageHandler().Retrieve(ChartHttpHandler.CurrentStorage(), fileName, out data);
				
				// If nothing is found under that name, the chart is left unchanged and no error is
				// raised.
				if(data != null)
				{
					using(MemoryStream stream = new MemoryStream(data))
					{
						LoadChart(chart, templateMode, stream);
					}
				}
			}
			else
			{
				// Callback
				string param		= chart.CallbackManager.GetHandlerArgument(
					StringDecoder.a("ᓌᓖᓍ"), 
					ChartWebHelpers.BuildMapAreaString(cmd.Name, StringDecoder.a("ᓏᓒᓕᓎᒦᒍᒑᓏᓒᓕᓎᒒ"), false, System.Drawing.Point.Empty));
 				// Builds a script pointing at the handler base URL with the callback argument
 				// appended, so the browser can open a page from which a file can be supplied.
 				string strScript	= StringDecoder.a("ᒥᓒᓏᓛᓊᓖᓎᒉᒉᓜᓛᓌᒦᒋ") + 
									  ChartHttpHandler.GetHandlerBaseUrl() + 
									  StringDecoder.a("ᓌᓖᓍᓜᒦ") + param + 
									  StringDecoder.a("ᒋᒉᓠᓒᓍᓝᓑᒦᒋᒜᒟᒙᓙᓡᒋᒉᓑᓎᓒᓐᓑᓝᒦᒋᒡᒟᓙᓡᒋᒉᓏᓛᓊᓖᓎᓋᓘᓛᓍᓎᓛᒦᒋᒙᒋᒉᓖᓊᓛᓐᓒᓗᓑᓎᓒᓐᓑᓝᒦᒋᒙᒋᒉᓖᓊᓛᓐᓒᓗᓠᓒᓍᓝᓑᒦᒋᒙᒋᒉᓜᓌᓛᓘᓕᓕᓒᓗᓐᒦᒋᓗᓘᒋᒉᓜᓝᓢᓕᓎᒦᒋᓋᓊᓌᓔᓐᓛᓘᓞᓗᓍᒖᓌᓘᓕᓘᓛᒣᒉᓀᓑᓒᓝᓎᒤᓠᓒᓍᓝᓑᒣᒜᒟᒙᓙᓡᒤᓑᓎᓒᓐᓑᓝᒣᒡᒟᓙᓡᒤᒋᒧᒥᒘᓒᓏᓛᓊᓖᓎᒧ");
				
				// Execute script
				chart.CallbackManager.AddCallbackOutput(
					StringDecoder.a("ᓍᓜᓈᓙᓘᓙᓞᓙᒩ") + cmd.Text, 
					strScript);
			}
		}


		/// <summary>
		/// LoadChart
		/// </summary>
		/// <param name="chart"></param>
		/// <param name="templateMode"></param>
		/// <param name="stream"></param>
		private void LoadChart(Dundas.Olap.WebUIControls.Chart chart, bool templateMode, Stream stream)
		{			
			// save previous content
			string serializableContents = chart.Serializer.SerializableContent;
			// Both content strings are captured so the finally block can restore them even if Load
			// throws.
			string nonSerializableContents = chart.Serializer.NonSerializableContent;
			
			// content to be considered
			chart.Serializer.Content = templateMode ? 
				SerializationContent.Appearance : 
				SerializationContent.All;

			// Template mode comes with Appearance content; otherwise All content is loaded.
			chart.Serializer.TemplateMode = templateMode;

			// Only the two content strings are restored afterwards; Content, TemplateMode and
			// IgnoreUnknownXmlAttributes keep the values set here.
			chart.Serializer.NonSerializableContent = 
				StringDecoder.a("ᒬᓑᓊᓛᓝᒗᓀᓒᓍᓝᓑᒕᒉᒬᓑᓊᓛᓝᒗᒱᓎᓒᓐᓑᓝᒕᒉᒬᓑᓊᓛᓝᒗᒼᓒᓣᓎᒕᒉᒬᓑᓊᓛᓝᒗᒾᒲᒕᒉᒬᓑᓊᓛᓝᒾᒲᒗᒓᒕᒉᒽᓘᓘᓕᓋᓊᓛᒪᓝᓝᓛᓒᓋᓞᓝᓎᓜᒗᒓᒕᒉᒬᓘᓗᓝᓎᓡᓝᒶᓎᓗᓞᒪᓝᓝᓛᓒᓋᓞᓝᓎᓜᒗᒓᒕᒉᒬᓘᓖᓖᓊᓗᓍᒗᒓᒕᒉᒬᓘᓖᓖᓊᓗᓍᒾᒲᒲᓝᓎᓖᒗᒓ");

			// An empty serializable list is replaced by a fixed pattern for the load; the saved
			// empty value is put back in the finally block.
			if(chart.Serializer.SerializableContent.Length == 0)
			{
				chart.Serializer.SerializableContent = StringDecoder.a("ᒓᒗᒓ");
			}

			// Attributes the serializer does not recognise are skipped rather than stopping the
			// load.
			chart.Serializer.IgnoreUnknownXmlAttributes = true;
			try
			{
				chart.Serializer.Load(stream);
			}
			finally
			{
				// restore serialization settings
				chart.Serializer.SerializableContent = serializableContents;
				chart.Serializer.NonSerializableContent = nonSerializableContents;
			}
		}


		/// <summary>
		/// Reset Chart To None, default..
		/// </summary>
		/// <param name="chart"></param>
		/// <param name="templateMode"></param>
		private void ResetChart(Dundas.Olap.WebUIControls.Chart chart, bool templateMode)
		{
			// save previous content
			string serializableContents = chart.Serializer.SerializableContent;
			// Same save-and-restore scheme as LoadChart, but without try/finally, so an exception
			// from Reset skips the restore.
			string nonSerializableContents = chart.Serializer.NonSerializableContent;
			
			// content to be considered
			chart.Serializer.Content = templateMode ? 
				SerializationContent.Appearance : 
				SerializationContent.Default;

			// Non-serializable content is set to a fixed pattern for the reset, replacing whatever
			// list was set before.
			chart.Serializer.NonSerializableContent = StringDecoder.a("ᒓᒗᒓ");
			
			if(chart.Serializer.SerializableContent.Length == 0)
			{
				chart.Serializer.SerializableContent = StringDecoder.a("ᒓᒗᒓ");
			}
			
			// do the reset
			chart.Serializer.Reset();

			// add empty stuff
			if(templateMode == false && chart.Series.Count == 0)
			{
				// Outside template mode, a chart left with no series gets a "Default" chart area,
				// series and legend.
				chart.ChartAreas.Add("Default");
				chart.Series.Add("Default");
				chart.Legends.Add("Default");
			}

			// restore serialization settings
			chart.Serializer.SerializableContent = serializableContents;
			// Restoring here returns the serializer's content filters to what other code set
			// before the reset.
			chart.Serializer.NonSerializableContent = nonSerializableContents;
		}

	} // CommandAppearanceClass

}
