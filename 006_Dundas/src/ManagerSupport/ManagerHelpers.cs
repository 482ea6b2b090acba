using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Text;
using System.Globalization;
using System.Xml.Xsl;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;

namespace ManagerSupport
{
	#region Internal classes

	/// <summary>
	/// Class responsible for serializing/deserializing ToolbarClient commands with localization info.
	/// </summary>
	internal class ToolbarXmlSerializer
	{
		private XmlDocument _doc;

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="doc">Xml document.</param>
		internal ToolbarXmlSerializer(XmlDocument doc)
		{
			_doc = doc;
		}

		/// <summary>
		/// Serializes ToolbarClient commands.
		/// </summary>
		/// <param name="parent">Parent of all commands</param>
		/// <param name="tcProvider">Toolbar client provider instance.</param>
		internal XmlElement BuildToolbarTree(XmlElement parent, ITollbarClientProvider tcProvider)
		{
			XmlElement tcs = _doc.CreateElement("ToolbarClients");
			parent.AppendChild(tcs);
			foreach (IToolbarClient tc in tcProvider.ToolbarClients)
			{
				XmlElement commands = SerializeCommands(tc.Commands);
				if (commands.ChildNodes.Count > 0)
				{
					XmlElement serialzedTC = _doc.CreateElement(tc.GetType().Name);
					tcs.AppendChild(serialzedTC);
					serialzedTC.AppendChild(commands);
				}
			}
			return tcs;
		}

		/// <summary>
		/// Serializes ICommand object.
		/// </summary>
		/// <param name="c">ICommand object.</param>
		private XmlElement SerializeCommand(ICommand c)
		{
			XmlElement serialzedCommand = null;
			XmlAttribute textAttr = null;

			//we serialize only top level commands 
			//to get more levels in the XML structure
			//we serialize commands with SerailzeCommands, 
			//which will recursively serialize command's subcommands

			if (c is ILocalizableCommand)
			{
				serialzedCommand = _doc.CreateElement("Command");
				textAttr = _doc.CreateAttribute("ID");
				textAttr.Value = c.CommandID;
				serialzedCommand.Attributes.Append(textAttr);
				textAttr = _doc.CreateAttribute("Text");
				textAttr.Value = (c as ILocalizableCommand).DisplayText;
				serialzedCommand.Attributes.Append(textAttr);
				textAttr = _doc.CreateAttribute("Tooltip");
				textAttr.Value = (c as ILocalizableCommand).Description;
				serialzedCommand.Attributes.Append(textAttr);
			}

			return serialzedCommand;
		}


		/// <summary>
		/// Serializes collection of ICommand objects, recursively including their respective subcommands.
		/// </summary>
		/// <param name="commands">ICommand object.</param>
		private XmlElement SerializeCommands(IEnumerable<ICommand> commands)
		{
			XmlElement container = _doc.CreateElement("Commands");
			foreach (ICommand c in commands)
			{
				if (c is ILocalizableCommand && !c.IsSeparator && !c.IsSpace)
				{
					XmlElement serialzedCommand = SerializeCommand(c);
					XmlElement subCommands = SerializeCommands(c.Commands);
					if (subCommands.ChildNodes.Count > 0)
					{
						serialzedCommand.AppendChild(subCommands);
					}
					container.AppendChild(serialzedCommand);
				}
			}
			return container;
		}

		/// <summary>
		/// Deserializes toolbar clients commands.
		/// </summary>
		/// <param name="container">XmlElement node.</param>
		/// <param name="tcProvider">Provider of toolbar clients.</param>
		internal void ApplyToolbarXml(XmlElement container, ITollbarClientProvider tcProvider)
		{
			if (container.Name == "ToolbarClients")
			{
				foreach (XmlElement tc in container.ChildNodes)
				{
					foreach (IToolbarClient local_tc in tcProvider.ToolbarClients)
					{
						//find correct IToolbarClient
						if (local_tc.GetType().Name == tc.Name)
						{
							DeSerializeCommands((XmlElement)tc.FirstChild, local_tc.Commands);
						}
					}
				}
			}
		}


		/// <summary>
		/// Deserialize command collection 
		/// </summary>
		/// <param name="container">XmlElement node</param>
		/// <param name="commands">Collection of commands</param>
		private void DeSerializeCommands(XmlElement container, IEnumerable<ICommand> commands)
		{
			foreach (XmlElement c in container.ChildNodes)
			{
				if (c.Attributes["ID"] == null)
				{
					throw new Exception(String.Format(DundasResSR.MissingAttributeMessage, "ID"));
				}

				ICommand local_c = FindCommand(commands, c.Attributes["ID"].Value);
				if (local_c != null)
				{
					DeSerializeCommand(c, local_c);
				}
				if (local_c != null && c.ChildNodes.Count > 0)
				{
					DeSerializeCommands((XmlElement)c.FirstChild, local_c.Commands);
				}
			}
		}

		/// <summary>
		/// Deserializes ICommand object
		/// </summary>
		/// <param name="serializedData">XmlElement node</param>
		/// <param name="c">ICommand object.</param>
		private void DeSerializeCommand(XmlElement serializedData, ICommand c)
		{
			ILocalizableCommand local_c = c as ILocalizableCommand;
			if (local_c != null)
			{
				local_c.DisplayText = serializedData.Attributes["Text"].Value;
				local_c.Description = serializedData.Attributes["Tooltip"].Value;
			}
		}

		/// <summary>
		/// Finds ICommand object in collection of commands
		/// </summary>
		/// <param name="commands">Collection of commands.</param>
		/// <param name="ID">Command ID</param>
		private ICommand FindCommand(IEnumerable<ICommand> commands, string ID)
		{
			ICommand ret = null;
			foreach (ICommand c in commands)
			{
				if (c.CommandID == ID)
				{
					ret = c;
					break;
				}
			}
			return ret;
		}
	}

	#endregion // Internal classes

    #region ClientScriptHelper class

	/// <summary>
	/// ClientScriptHelper class.
	/// </summary>
	internal static class ClientScriptHelper
	{
		#region Methods

		/// <summary>
		/// Add element rendering event.
		/// </summary>
		/// <param name="controlID">ID of the control that will render the event which.</param>
		/// <param name="eventCode">Java script code to execute on render.</param>
		internal static void AddEntry(string controlID, string eventCode)
		{
			SortedList list = GetSessionList();
			lock (list)
			{
				list[controlID] = eventCode;
			}
		}

		/// <summary>
		/// Renders the events inside an Ajax structure
		/// </summary>
		/// <param name="control">Control that has events to render</param>
		internal static void RegisterControl(Control control)
		{
			using (StringHtmlWriter htmlWriter = new StringHtmlWriter())
			{
				control.RenderControl(htmlWriter);
				AddEntry(control.ClientID, htmlWriter.ToString());
			}
		}

		/// <summary>
		/// Renders the events inside an Ajax structure
		/// </summary>
		/// <param name="controlID">Control id for the structure</param>
		/// <param name="control">Control that has events to render</param>
		internal static void RegisterNamedControl(string controlID, Control control)
		{
			using (StringHtmlWriter htmlWriter = new StringHtmlWriter())
			{
				control.RenderControl(htmlWriter);
				AddEntry(controlID, htmlWriter.ToString());
			}
		}

		/// <summary>
		/// This method reigsters mapping javascript execute on render due to postbacks.
		/// </summary>
		/// <remarks>Call this at full postback to register new commands.</remarks>
		/// <param name="code"></param>
		internal static void RegisterScript(string code)
		{
			RegisterScriptBlock(string.Empty, code);
		}

		/// <summary>
		/// This method reigsters mapping javascript execute on render due to postbacks.
		/// </summary>
		/// <remarks>Call this at full postback to register new commands.</remarks>
		/// <param name="key">Unique output key</param>
		/// <param name="code">JavaScript code to be registered to render.</param>
		internal static void RegisterScriptBlock(string key, string code)
		{
			if (System.Web.HttpContext.Current != null)
			{
				SortedList list = GetPageScripts();

				if (code != null)
				{
					code = code.Trim();
					if (code.Length > 0)
					{
						if (code[code.Length - 1] != ';')
						{
							code += ";";
						}
						lock (list)
						{
							if (key == string.Empty)
							{
								key = "___Generated" + list.Count.ToString();
							}
							list[key] = code;
						}
					}
				}
				else
				{
					throw new ArgumentNullException("Scripts must be specified in the AddRenderEvent method!");
				}
			}
		}

		/// <summary>
		/// Gets the Sorted list collection of IDs and JS code for the ajax framework processing.
		/// </summary>
		/// <returns>Collection of IDs and JavaScript code for the current context.</returns>
		internal static SortedList GetSessionList()
		{
			return GetStoreList(Constants.RenderEvents);
		}

		/// <summary>
		/// Gets the Sorted list collection of IDs and JS code for the ajax framework processing.
		/// </summary>
		/// <returns>Collection of IDs and JavaScript code for the current context.</returns>
		internal static SortedList GetPageScripts()
		{
			return GetStoreList(Constants.ScriptOutputs);
		}

		/// <summary>
		/// Gets the Sorted list collection of IDs and JS code for the framework processing.
		/// </summary>
		/// <param name="collectionType">Collection type name.</param>
		/// <returns>Collection of IDs and JavaScript code for the current context.</returns>
		internal static SortedList GetStoreList(string collectionType)
		{
			SortedList collection = null;
			string key = Constants.RenderEvents + collectionType + "Collection";
			if (System.Web.HttpContext.Current != null)
			{
				System.Web.IHttpHandler page = System.Web.HttpContext.Current.Handler;
				HttpContext context = HttpContext.Current;
				if (context.Items[key] == null)
				{
					context.Items[key] = CollectionsUtil.CreateCaseInsensitiveSortedList();
				}
				collection = (SortedList)context.Items[key];
			}
			return collection;
		}

		/// <summary>
		/// Gets the total script to be output for the AJAX callback framework.
		/// </summary>
		/// <returns>JavaScript ready to be wired into the framework.</returns>
		internal static string FlushScripts()
		{
			StringBuilder output = new StringBuilder();
			if (System.Web.HttpContext.Current != null)
			{
				SortedList col = GetPageScripts();
				if (col.Count > 0)
				{
					output.Append(Environment.NewLine);
					for (int i = 0; i < col.Count; i++)
					{
						output.Append(col.GetByIndex(i).ToString() + Environment.NewLine);
					}
					col.Clear();
				}
			}
			return output.ToString();
		}

		/// <summary>
		/// Gets serialized to String control.
		/// </summary>
		/// <param name="control">Control to serialize.</param>
		internal static string RenderControlToString(Control control)
		{
			using(StringHtmlWriter htmlWriter = new StringHtmlWriter()) 
			{
				control.RenderControl(htmlWriter);
				return htmlWriter.ToString();
			}
		}

		#endregion
	}

	#endregion // ClientScriptHelper

	#region StringHtmlWriter

	/// <summary>
	/// HtmlTextWriter that writes into a string.
	/// </summary>
	internal class StringHtmlWriter : HtmlTextWriter
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		internal StringHtmlWriter() : base(new StringWriter())
		{
		}

		/// <summary>
		/// Returns the written text.
		/// </summary>
		public override string ToString()
		{
			return InnerWriter.ToString();
		}

		/// <summary>
		/// Releases the written text.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && InnerWriter != null)
			{
				StringBuilder builder = ((StringWriter)InnerWriter).GetStringBuilder();
				builder.Length = 0;
				builder.Capacity = 0;
			}
			base.Dispose(disposing);
		}
	}

	#endregion // StringHtmlWriter

	#region DecimalRange

	/// <summary>
	/// Data object for range validation.
	/// </summary>
	[Serializable]
	internal class DecimalRange : ICloneable
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="start">Start range</param>
		/// <param name="end">End Range</param>
		public DecimalRange(decimal start, decimal end)
		{
			//arrange in case of wrong order
			if (start < end)
			{
				_start = start;
				_end = end;
			}
			else
			{
				_start = end;
				_end = start;
			}
		}

		#endregion

		#region Fields

		decimal _start;
		decimal _end;

		#endregion

		#region Methods

		/// <summary>
		/// Returns value of _start.
		/// </summary>
		public decimal GetRangeStart()
		{
			return _start;
		}

		/// <summary>
		/// Sets value of _start.
		/// </summary>
		public void SetRangeStart(decimal value)
		{
			_start = value;
		}

		/// <summary>
		/// Returns value of _end.
		/// </summary>
		public decimal GetRangeEnd()
		{
			return _end;
		}

		/// <summary>
		/// Sets value of _end.
		/// </summary>
		public void SetRangeEnd(decimal value)
		{
			_end = value;
		}

		/// <summary>
		/// Returns true if value is in range.
		/// </summary>
		/// <param name="value">Value to check.</param>
		public bool Contains(decimal value)
		{
			if (_start > value || _end < value)
			{
				return false;
			}
			else 
			{
				return true;
			}
		}

		/// <summary>
		/// Compares this range with another range.
		/// </summary>
		/// <param name="obj">Object to compare with.</param>
		public override bool Equals(object obj)
		{
			DecimalRange r = (DecimalRange)obj;
			if(IsSameRange(null, r))
				throw new System.InvalidCastException(DundasResSR.ReferenceCannotBeConvertedToTypeRange);
			return IsSameRange(this, r);
		}
		
		/// <summary>
		/// Returns string representation of class.
		/// </summary>
		public override string ToString()
		{
			return _start.ToString() + " - " + _end.ToString();
		}
		
		/// <summary>
		/// Returns hash code for class.
		/// </summary>
		public override int GetHashCode()
		{
			return (_start.ToString(CultureInfo.InvariantCulture) + " - " + _end.ToString(CultureInfo.InvariantCulture)).GetHashCode();
		}

		#endregion

		#region Comparison

		/// <summary>
		/// Static equals method.
		/// </summary>
		/// <param name="r1">Range object 1 instance.</param>
		/// <param name="r2">Range object 2 instance.</param>
		public static bool IsSameRange(DecimalRange r1, DecimalRange r2)
		{
			if (r1 == null || r2 == null)
			{
				if (r1 == null && r2 == null)
				{
					return true;
				}
				return false;
			}

			if (r1._start == r2._start && r1._end == r2._end)
				return true;
			return false;
		}

		/// <summary>
		/// Returns true if the ranges differ.
		/// </summary>
		public static bool IsNotSameRange(DecimalRange r1, DecimalRange r2)
		{
			return !IsSameRange(r1, r2);
		}

		#endregion

		#region ICloneable methods

		/// <summary>
		/// Clone method implementation.
		/// </summary>
		public object Clone()
		{
			return new DecimalRange(_start,_end);
		}

		#endregion

	}

	#endregion // DecimalRange

	#region DecimalRangeMap

	/// <summary>
	/// DecimalRangeMap class
	/// </summary>
	[Serializable()]
	internal class DecimalRangeMap : Dictionary<DecimalRange, string>
	{
		#region Constructors

        /// <summary>
		/// Constructor.
        /// </summary>
		public DecimalRangeMap() : base()
		{
		}

		#endregion

        #region Public and protected methods

		/// <summary>
		/// Finds the range containing the value.
		/// </summary>
		/// <param name="value">Value to check.</param>
		private DecimalRange FindRange(decimal value)
		{
			//try to find exact range
			decimal val = value;
			IEnumerable<DecimalRange> collection = Keys.Where(range => range.Contains(val));
        	
			return collection.FirstOrDefault();
		}

		/// <summary>
		/// Adds new range
		/// </summary>
		public void AddRange(DecimalRange r, string s)
		{
			base.Add(r, s);
		}

		/// <summary>
		/// Return true if Collection contains value.
		/// </summary>
		/// <param name="value">Value to check.</param>
        public bool HasRange(decimal value) 
		{
			if (FindRange(value) != null)
				return true;
			return false;
        }

		/// <summary>
		/// Returns the string of the range containing value.
		/// If there is no correct range, return correct/nearest one range.
		/// </summary>
		/// <param name="value">Value to check.</param>
		public string LookupValue(decimal value)
		{
			DecimalRange rg = FindRange(value);
			if (rg != null)
			{
				return base[rg];
			}
			else
			{
				DecimalRange prev_r = null;
                foreach (DecimalRange r in this.Keys.OrderBy(range => range.GetRangeStart()))
                {
					if (prev_r != null)
					{
						if (value > prev_r.GetRangeEnd() && value < r.GetRangeStart())
						{
							return base[prev_r];
						}
					}
					else if (value < r.GetRangeStart())
					{
						return base[r];
					}
					prev_r = r;
                }
				return base[prev_r];
			}
        }

		/// <summary>
		/// Defines new range and adds it into collection.
		/// </summary>
		/// <param name="value">Value to check.</param>
		/// <param name="s">Value to be added into collection.</param>
		public void SetValueAt(decimal value, string s)
		{
			DecimalRange r = new DecimalRange(value, value);
			base[r] = s;
		}

		#endregion
	}

	#endregion // DecimalRangeMap
}
