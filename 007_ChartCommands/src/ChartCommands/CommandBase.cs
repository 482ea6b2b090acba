using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Schema;
using Dundas.Olap.WebUIControls;

namespace ChartCommands


{
	internal partial class CommandBase
	{

		/// <summary>
		/// Command toggle style
		/// </summary>
		protected ToggleStyle ToggleMode;

		/// <summary>
		/// Command shortcut
		/// </summary>
		protected Shortcut Hotkey;

		/// <summary>
		/// Command image name
		/// </summary>
		protected string ImageKey;

		/// <summary>
		/// Command type
		/// </summary>
		protected ChartCommandType CommandKind = ChartCommandType.UserDefined;

		/// <summary>
		/// Command key
		/// </summary>
		protected string InternalName = String.Empty;

		/// <summary>
		/// Command text
		/// </summary>
		protected string Title = String.Empty;

		/// <summary>
		/// Command tooltip
		/// </summary>
		protected string Description = String.Empty;

		/// <summary>
		/// Command parameter. Used to pass special information whicj could be defined by command or be set manually.
		/// For example: 
		///						"Haxis=40,Vaxis=30" or "Index=3"
		/// Command interpreters this parameter form according to their needs.
		/// </summary>
		protected StringDictionary ExtraParameters = new StringDictionary();


		/// <summary>
		/// Command constructor.
		/// </summary>
		/// <param name="type">Command type</param>
		internal CommandBase(ChartCommandType type)
		{
			this.CommandKind = type;
			SetDefaultItems();
		}


		/// <summary>
		/// Returns command type.
		/// </summary>
		internal ChartCommandType Type
		{
			get
			{
				return this.CommandKind;
			}
		}

		/// <summary>
		/// Returns command name.
		/// </summary>
		internal string Name
		{
			get
			{
				return this.InternalName;
			}
		}

		/// <summary>
		/// Returns command text.
		/// </summary>
		internal string Text
		{
			get
			{
				return this.Title;
			}
		}

		/// <summary>
		/// Returns command tooltip.
		/// </summary>
		internal string Tooltip
		{
			get
			{
				return this.Description;
			}
		}

		/// <summary>
		/// Returns command default shortcut.
		/// </summary>
		internal Shortcut DefaultShortCut
		{
			get
			{
				return this.Hotkey;
			}
		}

		/// <summary>
		/// Returns command image.
		/// </summary>
		internal string Image
		{
			get
			{
				return GetImageName();
			}
		}

		/// <summary>
		/// Returns command popup style.
		/// </summary>
		internal CommandPopupStyle PopupStyle
		{
			get
			{
				return GetCommandPopupStyle();
			}
		}

		/// <summary>
		/// Returns the type of chart area elements to which this command may apply.
		/// </summary>
		internal ContextElementType SupportedElements
		{
			get
			{
				return GetSupportedElements();
			}
		}

		/// <summary>
		/// Returns undefined sub-commands of a current command.
		/// </summary>
		internal CommandBase[] SubCommandTypes
		{
			get
			{
				ArrayList res = new ArrayList();
				CommandBase cmd;
				foreach(ChartCommandType type in GetSubCommandTypes())
				{
					cmd = CommandDefinitionRegistry.CreateCommandMetadata(type);
					if(cmd != null)
						res.Add(cmd);
				}
				return (CommandBase[])res.ToArray(typeof(CommandBase));
			}
		}

		/// <summary>
		/// Returns command interface type.
		/// </summary>
		internal CommandInterfaceType RequiredCommandInterfaceType
		{
			get
			{
				return GetCommandIType();
			}
		}



		/// <summary>
		/// Specifies whether the command supports the state definition (enabled property).
		/// </summary>
		/// <returns>'true' if command is supporting state</returns>
		internal virtual bool IsSupportState()
		{
			return false;
		}

		/// <summary>
		/// Specifies whether the command is toggled on
		/// </summary>
		/// <param name="cmd">Command object</param>
		/// <param name="context">Context object</param>
		/// <param name="parameters">Command parameters</param>
		/// <returns>'true' if command is toggled on</returns>
		internal virtual bool GetToggleState(Command cmd, object context, string parameters)
		{
			return false;
		}

		/// <summary>
		/// Specifies whether the command enabled
		/// </summary>
		/// <param name="cmd">Command object</param>
		/// <param name="context">Context object</param>
		/// <returns>'true' if command is enabled</returns>
		internal bool CanExecute(Command cmd, object context)
		{
			return GetEnableState(cmd, context, cmd.Parameters);
		}

		/// <summary>
		/// Specifies whether the command enabled
		/// </summary>
		/// <param name="cmd">Command object</param>
		/// <param name="context">Context object</param>
		/// <param name="parameters">Command parameters</param>
		/// <returns>'true' if command is enabled</returns>
		internal virtual bool GetEnableState(Command cmd, object context, string parameters)
		{
			if(!IsSupportState())
				return true;

			ICollection contexts = CollectTargets(cmd, context, parameters, ContextElementType.None);
			bool elementSupported = true;
			foreach(ChartHitContext hitContext in contexts)
				elementSupported = elementSupported && hitContext.HasElementType(GetSupportedElements());

			return elementSupported;

		}

		/// <summary>
		/// Executes a cahrt ommand.
		/// </summary>
		/// <param name="cmd">Command object. This object contains a link to a ChartUI object ( cmd.ChartUI ) which may be useful on execution.</param>
		/// <param name="selectedObject">Object to execute command on</param>
		/// <param name="parameters">Parameters string</param>
		/// <returns>CommandResult structure containing information if the execution is successful and if not - the reason why it is failed.</returns>
		internal virtual CommandResult Execute(Command cmd, object selectedObject, string parameters)
		{
			if(cmd.ChartUI == null)
				return new CommandResult(false, ChartUI.a(StringDecoder.a("ᒬᓘᓖᓖᓊᓗᓍᒬᓑᓊᓛᓝᒷᓘᓝᒲᓗᓒᓝᓒᓊᓕᓒᓣᓎᓍ"), new object[0]));
			return new CommandResult();
		}



		/// <summary>
		/// Returns undefined sub-commands of a current command.
		/// </summary>
		/// <returns>ChartCommandType array</returns>
		protected internal virtual ChartCommandType[] GetSubCommandTypes()
		{
			return new ChartCommandType[]{};
		}

		/// <summary>
		/// Returns the type of chart area elements to which this command may apply.
		/// </summary>
		/// <returns>ContextElementType enum</returns>
		protected internal virtual ContextElementType GetSupportedElements()
		{
			return ContextElementType.Any;
		}

		/// <summary>
		/// Returns the Command Interface Type required by command
		/// </summary>
		/// <returns>CommandInterfaceType enum</returns>
		protected internal virtual CommandInterfaceType GetCommandIType()
		{
			return CommandInterfaceType.Executable;
		}

		/// <summary>
		/// Returns command popup style.
		/// </summary>
		/// <returns>CommandPopupStyle enum</returns>
		protected internal virtual CommandPopupStyle GetCommandPopupStyle()
		{
			return CommandPopupStyle.Menu;
		}

		/// <summary>
		/// Sets default command items to comman objects that was set in the constructor.
		/// </summary>
		protected virtual void SetDefaultItems()
		{
			string strShortcut = String.Empty;

			this.InternalName = this.CommandKind.ToString();
			this.Description = GetResource(StringDecoder.a("ᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗ"));
			this.Title = GetResource(StringDecoder.a("ᒽᓎᓡᓝ"));

			this.ImageKey = GetResource(StringDecoder.a("ᒲᓖᓊᓐᓎ"));
			if(this.ImageKey == String.Empty)
				this.ImageKey = this.InternalName;

			strShortcut = GetResource(StringDecoder.a("ᒼᓑᓘᓛᓝᓌᓞᓝ"));
			if(strShortcut != String.Empty)
			{
				this.Hotkey = (Shortcut)Enum.Parse(typeof(Shortcut), strShortcut, true);
			}
		}

		/// <summary>
		/// Returns image file name.
		/// </summary>
		/// <returns>Image file name (or undefined it command was not set in the constructor)</returns>
		protected virtual string GetImageName()
		{
            if (this.ImageKey != String.Empty)
                return String.Format(StringDecoder.a("ᓤᒙᓦᒗᓤᒚᓦᒣᒣᓤᒛᓦ"), typeof(ChartUI).Namespace, StringDecoder.a("ᒼᓘᓞᓛᓌᓎᒬᓘᓍᓎᒗᒬᓘᓖᓖᓊᓗᓍᓜᒗᒲᓖᓊᓐᓎᓜ"), this.ImageKey);
			return this.ImageKey;
		}


		/// <summary>
		/// Returns string resource.
		/// The resource key is built from the command key and the given suffix.
		/// </summary>
		/// <returns>Resource string, or an empty string if the resource is not found</returns>
		protected string GetResource(string suffix)
		{
			string propName = FindResource(String.Format(StringDecoder.a("ᓤᒙᓦᒗᓤᒚᓦ"), this.InternalName, suffix));
			if(propName == null)
				return String.Empty;
			return propName;
		}



		internal static StringDictionary ParseParameters(string parameters)
		{
			StringDictionary results = new StringDictionary();

			string name = "";
			parameters = parameters.Replace(StringDecoder.a("ᓅᒕ"), StringDecoder.a("ᒤ"));

			foreach(string part in parameters.Split(new char[]{','}))
			{
				string[] values = part.Split(new char[]{'='});

				if(values.Length > 1)
				{
					name = values[0].Trim().ToLower();
					results[name] = values[1].Trim().Replace(StringDecoder.a("ᒤ"), StringDecoder.a("ᒕ"));
				}
			}
			return results;
		}



			/// <summary>
		/// Gets the objects that the command may apply to, in case when the selectedObject is null (i.e. execute command method was called without parameter object specified)
		/// </summary>        
		/// <param name="id">Command object</param>
		/// <param name="contextObject">Selected object</param>
		/// <param name="applyOnObjectCollection">in case of true - the first matching object will be returned; false - all objects of the specified type</param>
		/// <returns>Array containing all the context objects the command applies to</returns>
		internal ArrayList GetChartElements(Command id, ContextElementType contextObject, bool applyOnObjectCollection)
		{
			ArrayList results = new ArrayList();
			Chart chart = id.ChartUI.a();
			
			switch(contextObject)
			{
				case ContextElementType.ChartArea :
					if(chart.ChartAreas.Count > 0)
					{
						if(applyOnObjectCollection)
						{
							results.Add(ChartHitContext.FromHitObject(chart.ChartAreas[0], chart));
						}
						else
						{
							foreach(ChartArea area in chart.ChartAreas)
							{
								results.Add(ChartHitContext.FromHitObject(area, chart));
							}
						}
					}
					break;
				
				case ContextElementType.Legend :
					if(chart.Legends.Count > 0)
					{
						if(applyOnObjectCollection)
						{
							results.Add(ChartHitContext.FromHitObject(chart.Legends[0], chart));
						}
						else
						{
							foreach(Legend legend in chart.Legends)
							{
								results.Add(ChartHitContext.FromHitObject(legend, chart));
							}
						}
					}
					break;
				
				case ContextElementType.Series :
					if(chart.Series.Count > 0)
					{
						FormulaRegistry formulaRegistry = id.ChartUI.crl;
						if(applyOnObjectCollection)
						{
							foreach(Series series in chart.Series)
							{
								if(formulaRegistry.FindParentSeries(series) == null)
								{
									results.Add(ChartHitContext.FromHitObject(series, chart));
									break;
								}
							}
						}
						else
						{
							foreach(Series series in chart.Series)
							{
								if(formulaRegistry.FindParentSeries(series) == null)
								{
									results.Add(ChartHitContext.FromHitObject(series, chart));
								}
							}
						}
					}
					break;
				
				
				case ContextElementType.Title :
					if(chart.Titles.Count > 0)
					{
						if(applyOnObjectCollection)
						{
							results.Add(ChartHitContext.FromHitObject(chart.Titles[0], chart));
						}
						else
						{
							foreach(Title title in chart.Titles)
							{
								results.Add(ChartHitContext.FromHitObject(title, chart));
							}
						}
					}
					break;
			}

			return results;
		}
		

		/// <summary>
		/// Gets the objects that the command may apply to
		/// </summary>        
		/// <param name="id">Command object</param>
		/// <param name="selectedObject">Selected object</param>
		/// <param name="parameters">Command parameters</param>
		/// <param name="contextObject">Type of context object to use if the command parameters are not set</param>
		/// <returns>Array containing all the context objects the command applies to</returns>
		internal ArrayList CollectTargets(Command id, object selectedObject, string parameters, ContextElementType contextObject)
		{
			// key is used to eliminate duplications
			Hashtable results = new Hashtable();
			Chart chart = id.ChartUI.a();
            ContextElementType contextType = id.GetEffectiveElements();
			if(contextObject != ContextElementType.None)
				contextType = contextObject;

			if(selectedObject != null)
			{
				if(selectedObject is IEnumerable)
				{
					foreach(object contextObj in (IEnumerable)selectedObject)
					{
						ChartHitContext inst = ChartHitContext.FromHitObject(contextObj, chart);
						object key = inst.GetContextObject();
                        if (key != null && inst.HasElementType(contextType) && !results.ContainsKey(key))
						{
							results.Add(key, inst);
						}
					}
				}
				else
				{
					ChartHitContext inst = ChartHitContext.FromHitObject(selectedObject, chart);
					object key = inst.GetContextObject();
                    if (key != null && inst.HasElementType(contextType) && !results.ContainsKey(key))
					{
						results.Add(key, inst);
					}
				}
			}

			if(parameters != null && parameters != string.Empty)
			{
				string type = (contextType.ToString()).ToLower()
					.Replace(StringDecoder.a("ᓌᓑᓊᓛᓝᓊᓛᓎᓊ"), StringDecoder.a("ᓊᓛᓎᓊ"))
					.Replace(StringDecoder.a("ᓊᓡᓒᓜ"), StringDecoder.a("ᓊᓡᓎᓜ"));
				StringDictionary datap = CommandBase.ParseParameters(parameters);
				foreach(string key in datap.Keys)
				{
					if(type.IndexOf(key) != -1)
					{
						// the items are separated by commas; a comma inside an item (a series named after a tuple) comes escaped as \,
						string[] collItems = Array.ConvertAll(System.Text.RegularExpressions.Regex.Split(datap[key], @"(?<!\\),"), item => item.Replace("\\,", ","));
						if(key.CompareTo(StringDecoder.a("ᓊᓛᓎᓊ")) == 0)
						{
							foreach(string item in collItems)
							{
								if(chart.ChartAreas.GetIndex(item) != -1)
								{
									object area = chart.ChartAreas[item];
									if(!results.ContainsKey(area))
									{
										results.Add(area, ChartHitContext.FromHitObject(area, chart));
									}
								}
							}
						}
						else if(key.CompareTo(StringDecoder.a("ᓜᓎᓛᓒᓎᓜ")) == 0)
						{
							foreach(string item in collItems)
							{
								if(chart.Series.GetIndex(item) != -1)
								{
									object series = chart.Series[item];
									if(!results.ContainsKey(series))
									{
										results.Add(series, ChartHitContext.FromHitObject(series, chart));
									}
								}
							}
						}
						else if(key.CompareTo(StringDecoder.a("ᓝᓒᓝᓕᓎ")) == 0)
						{
							foreach(string item in collItems)
							{
								try
								{
									int index = int.Parse(item);
									if(index >= 0 && index < chart.Titles.Count)
									{
										object title = chart.Titles[index];
										if(!results.ContainsKey(title))
										{
											results.Add(title, ChartHitContext.FromHitObject(title, chart));
										}
									}
								}
								catch
								{
								}
							}
						}
						else if(key.CompareTo(StringDecoder.a("ᓕᓎᓐᓎᓗᓍ")) == 0)
						{
							foreach(string item in collItems)
							{
								if(chart.Legends.GetIndex(item) != -1)
								{
									object legend = chart.Legends[item];
									if(!results.ContainsKey(legend))
									{
										results.Add(legend, ChartHitContext.FromHitObject(legend, chart));
									}
								}
							}
						}
						else if(key.CompareTo(StringDecoder.a("ᓊᓗᓗᓘᓝᓊᓝᓒᓘᓗ")) == 0)
						{
							foreach(string item in collItems)
							{
								foreach(Annotation an in chart.Annotations)
								{
									if(an.Name == item)
									{
										object annotation = an;
										if(!results.ContainsKey(annotation))
										{
											results.Add(annotation, ChartHitContext.FromHitObject(annotation, chart));
										}
									}
								}
							}
						}
						else if(key.CompareTo(StringDecoder.a("ᓊᓡᓎᓜ")) == 0)
						{
							foreach(string axisKey in collItems)
							{
								string[] axisKeyParts = axisKey.Split(new char[]{':'});

								// incorrect count of parameters set
								if(axisKeyParts.Length != 2)
									continue;
								
								if(chart.ChartAreas.GetIndex(axisKeyParts[0]) != -1)
								{
									ChartArea area = chart.ChartAreas[axisKeyParts[0]];
									Axis axis = null;

									if(axisKeyParts[1] == StringDecoder.a("ᓡ") || axisKeyParts[1] == StringDecoder.a("ᓡᒚ"))
										axis = area.AxisX;
									else if(axisKeyParts[1] == StringDecoder.a("ᓡᒛ"))
										axis = area.AxisX2;
									else if(axisKeyParts[1] == StringDecoder.a("ᓢ") || axisKeyParts[1] == StringDecoder.a("ᓢᒚ"))
										axis = area.AxisY;
									else if(axisKeyParts[1] == StringDecoder.a("ᓢᒛ"))
										axis = area.AxisY2;
									
									if(axis != null)
									{
										if(!results.ContainsKey(axis))
										{
											results.Add(axis, ChartHitContext.FromHitObject(axis, chart));
										}
									}
								}
							}
						}
						else if(key.CompareTo(StringDecoder.a("ᓙᓘᓒᓗᓝ")) == 0)
						{
							foreach(string pointKey in collItems)
							{
								string[] pointKeyParts = pointKey.Split(new char[]{':'});
								if(pointKeyParts.Length != 2 || chart.Series.GetIndex(pointKeyParts[0]) == -1)
									continue;
								Series series = chart.Series[pointKeyParts[0]];
								try
								{
									int index = int.Parse(pointKeyParts[1]);
									if(index >= 0 && index < series.Points.Count)
									{
										DataPoint point = series.Points[index];
										if(!results.ContainsKey(point))
										{
											results.Add(point, ChartHitContext.FromHitObject(point, chart));
										}
									}
								}
								catch
								{
								}
							}
						}
					}
				}
			}
			ArrayList result = new ArrayList(results.Values);
			return result;
		}
		

	}
}
