using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using Dundas.Olap.Data;

namespace Dundas.Olap.Manager
{
	/// <summary>
	/// One report of the OLAP manager: the cube, the categorical, series and slicer axis descriptors,
	/// the expanded tuple paths, the data title format and the state the report's controls keep
	/// with it. A report is saved as one "olap-report" element; the report list file holds one
	/// such element per report under "olap-reports".
	/// </summary>
	[Serializable]
	public class OlapReport : IDisposable
	{
		#region Members

		private const string ReportElementName = "olap-report";
		private const string ExpandedTuplesElementName = "ExpandedTuples";
		private const string TupleElementName = "Tuple";
		private const string ChartTemplateElementName = "ChartTemplate";
		private const string ControlStateElementName = "ControlState";

		private string name = string.Empty;
		private string cubeName = string.Empty;
		private string dataTitleFormat = "{MeasuresAndKPIs} {DataTitleBy} {MeasuresAttributes}";
		private string chartTemplate = string.Empty;
		private bool nonEmptyCellsOnly = true;
		private bool readOnly;
		private AxisDescriptor[] axisDescriptors = new AxisDescriptor[] { new AxisDescriptor(), new AxisDescriptor(), new AxisDescriptor() };
		private ArrayList expandedTuples = new ArrayList();
		private StringDictionary controlStateBag = new StringDictionary();

		#endregion // Members

		#region Properties

		/// <summary>
		/// Gets or sets the name of the report.
		/// </summary>
		public string Name
		{
			get { return this.name; }
			set { this.name = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// Gets or sets the name of the cube the report is built on.
		/// </summary>
		public string CubeName
		{
			get { return this.cubeName; }
			set { this.cubeName = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// Gets or sets the format of the data title, see <see cref="OlapManager.GetDataTitle(string)"/>.
		/// </summary>
		public string DataTitleFormat
		{
			get { return this.dataTitleFormat; }
			set { this.dataTitleFormat = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// Gets or sets the chart template saved with the report.
		/// </summary>
		public string ChartTemplate
		{
			get { return this.chartTemplate; }
			set { this.chartTemplate = value; }
		}

		/// <summary>
		/// Gets or sets the flag that indicates if empty series or categories are filtered out.
		/// </summary>
		public bool NonEmptyCellsOnly
		{
			get { return this.nonEmptyCellsOnly; }
			set { this.nonEmptyCellsOnly = value; }
		}

		/// <summary>
		/// Gets or sets the flag that indicates if the manager works on a copy of the report rather than on the report itself.
		/// </summary>
		public bool ReadOnly
		{
			get { return this.readOnly; }
			set { this.readOnly = value; }
		}

		/// <summary>
		/// Gets or sets the axis descriptors, indexed by <see cref="DataAxisType"/>.
		/// </summary>
		public AxisDescriptor[] AxisDescriptors
		{
			get { return this.axisDescriptors; }
			set { this.axisDescriptors = value; }
		}

		/// <summary>
		/// Gets or sets the descriptor of the categorical axis.
		/// </summary>
		public AxisDescriptor AxisDescriptorCategorical
		{
			get { return this.axisDescriptors[(int)DataAxisType.Categorical]; }
			set { this.axisDescriptors[(int)DataAxisType.Categorical] = value; }
		}

		/// <summary>
		/// Gets or sets the descriptor of the series axis.
		/// </summary>
		public AxisDescriptor AxisDescriptorSeries
		{
			get { return this.axisDescriptors[(int)DataAxisType.Series]; }
			set { this.axisDescriptors[(int)DataAxisType.Series] = value; }
		}

		/// <summary>
		/// Gets or sets the descriptor of the slicer axis.
		/// </summary>
		public AxisDescriptor AxisDescriptorSlicer
		{
			get { return this.axisDescriptors[(int)DataAxisType.Slicer]; }
			set { this.axisDescriptors[(int)DataAxisType.Slicer] = value; }
		}

		/// <summary>
		/// Gets the expanded tuple paths of the report: member unique names joined by commas, the
		/// last member being the expanded one.
		/// </summary>
		public ArrayList ExpandedTuples
		{
			get { return this.expandedTuples; }
		}

		/// <summary>
		/// Gets the state the controls keep with the report, by control identifier. A missing key reads as null.
		/// </summary>
		public StringDictionary ControlStateBag
		{
			get { return this.controlStateBag; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Returns a deep copy of the report.
		/// </summary>
		public OlapReport Clone()
		{
			OlapReport clone = new OlapReport();
			clone.CopyFrom(this);
			return clone;
		}

		/// <summary>
		/// Replaces the content of this report with a deep copy of another report's content.
		/// </summary>
		/// <param name="loadedReport">The report to copy.</param>
		public void CopyFrom(OlapReport loadedReport)
		{
			this.name = loadedReport.name;
			this.cubeName = loadedReport.cubeName;
			this.dataTitleFormat = loadedReport.dataTitleFormat;
			this.chartTemplate = loadedReport.chartTemplate;
			this.nonEmptyCellsOnly = loadedReport.nonEmptyCellsOnly;
			this.readOnly = loadedReport.readOnly;
			this.axisDescriptors = new AxisDescriptor[loadedReport.axisDescriptors.Length];
			for (int i = 0; i < this.axisDescriptors.Length; i++)
			{
				this.axisDescriptors[i] = loadedReport.axisDescriptors[i].Clone();
			}
			this.expandedTuples = new ArrayList(loadedReport.expandedTuples);
			this.controlStateBag = new StringDictionary();
			foreach (DictionaryEntry entry in loadedReport.controlStateBag)
			{
				this.controlStateBag[(string)entry.Key] = (string)entry.Value;
			}
		}

		/// <summary>
		/// Assigns every expanded tuple path of the report to the categorical or series axis whose
		/// first dimension holds the first member of the path.
		/// </summary>
		/// <param name="schema">The data schema of the report cube.</param>
		public void UpdateReportProperties(CubeDataSchema schema)
		{
			if (schema == null)
			{
				return;
			}
			foreach (string path in this.expandedTuples)
			{
				string[] members = OlapManager.SplitUniqueName(path);
				Member member = members.Length > 0 ? schema.FindMemberByUniqueName(members[0], false) : null;
				Dimension dimension = member != null ? member.GetDimension(schema) : null;
				if (dimension == null)
				{
					continue;
				}
				foreach (AxisDescriptor axis in new AxisDescriptor[] { this.AxisDescriptorCategorical, this.AxisDescriptorSeries })
				{
					if (axis.Dimensions.Count > 0 &&
						(axis.Dimensions[0].DimensionName == dimension.Name || axis.Dimensions[0].DimensionName == dimension.UniqueName))
					{
						if (!axis.ExpandedTuples.Contains(path))
						{
							axis.ExpandedTuples.Add(path);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Writes the report into a new element of the given document.
		/// </summary>
		/// <param name="document">The document that creates the element.</param>
		/// <returns>The report element.</returns>
		public XmlNode SaveToXml(XmlDocument document)
		{
			XmlElement reportNode = document.CreateElement(ReportElementName);
			reportNode.SetAttribute("Name", this.name);
			reportNode.SetAttribute("CubeName", this.cubeName);
			reportNode.SetAttribute("DataTitleFormat", this.dataTitleFormat);
			reportNode.SetAttribute("NonEmptyCellsOnly", XmlConvert.ToString(this.nonEmptyCellsOnly));
			reportNode.SetAttribute("ReadOnly", XmlConvert.ToString(this.readOnly));

			foreach (AxisDescriptor axis in this.axisDescriptors)
			{
				XmlNode axisNode = document.CreateElement(Resources_MONIKERS.Resource_AxisDescriptorXmlNodeName);
				axis.SaveAsXmlNode(document, axisNode);
				reportNode.AppendChild(axisNode);
			}

			XmlElement tuplesNode = document.CreateElement(ExpandedTuplesElementName);
			foreach (string path in this.expandedTuples)
			{
				XmlElement tupleNode = document.CreateElement(TupleElementName);
				tupleNode.SetAttribute(Resources_MONIKERS.Resource_ValueXmlAttributeName, path);
				tuplesNode.AppendChild(tupleNode);
			}
			reportNode.AppendChild(tuplesNode);

			if (!string.IsNullOrEmpty(this.chartTemplate))
			{
				XmlElement templateNode = document.CreateElement(ChartTemplateElementName);
				templateNode.InnerText = this.chartTemplate;
				reportNode.AppendChild(templateNode);
			}

			foreach (DictionaryEntry entry in this.controlStateBag)
			{
				XmlElement stateNode = document.CreateElement(ControlStateElementName);
				stateNode.SetAttribute("Key", (string)entry.Key);
				stateNode.InnerText = (string)entry.Value;
				reportNode.AppendChild(stateNode);
			}
			return reportNode;
		}

		/// <summary>
		/// Reads the report from an element written by <see cref="SaveToXml"/>.
		/// </summary>
		/// <param name="reportNode">The report element.</param>
		/// <exception cref="FormatException">The element is not a report element.</exception>
		public void LoadFromXml(XmlNode reportNode)
		{
			if (reportNode.Name != ReportElementName)
			{
				throw new FormatException(string.Format(Resources_MONIKERS.Resource_InvalidXmlSchema, ReportElementName));
			}
			XmlElement element = (XmlElement)reportNode;
			this.Name = element.GetAttribute("Name");
			this.CubeName = element.GetAttribute("CubeName");
			if (element.HasAttribute("DataTitleFormat"))
			{
				this.DataTitleFormat = element.GetAttribute("DataTitleFormat");
			}
			this.nonEmptyCellsOnly = !element.HasAttribute("NonEmptyCellsOnly") || XmlConvert.ToBoolean(element.GetAttribute("NonEmptyCellsOnly"));
			this.readOnly = element.HasAttribute("ReadOnly") && XmlConvert.ToBoolean(element.GetAttribute("ReadOnly"));

			int axisIndex = 0;
			this.expandedTuples.Clear();
			this.controlStateBag.Clear();
			this.chartTemplate = string.Empty;
			foreach (XmlNode child in reportNode.ChildNodes)
			{
				switch (child.Name)
				{
					case Resources_MONIKERS.Resource_AxisDescriptorXmlNodeName:
						if (axisIndex < this.axisDescriptors.Length)
						{
							AxisDescriptor axis = new AxisDescriptor();
							axis.LoadFromXmlNode(child);
							this.axisDescriptors[axisIndex++] = axis;
						}
						break;
					case ExpandedTuplesElementName:
						foreach (XmlNode tupleNode in child.ChildNodes)
						{
							XmlAttribute value = tupleNode.Attributes[Resources_MONIKERS.Resource_ValueXmlAttributeName];
							if (value != null)
							{
								this.expandedTuples.Add(value.Value);
							}
						}
						break;
					case ChartTemplateElementName:
						this.chartTemplate = child.InnerText;
						break;
					case ControlStateElementName:
						this.controlStateBag[((XmlElement)child).GetAttribute("Key")] = child.InnerText;
						break;
				}
			}
		}

		/// <summary>
		/// Reads the report from a stream written by <see cref="SaveReport"/>.
		/// </summary>
		/// <param name="stream">The stream positioned at the report document.</param>
		public void LoadReport(MemoryStream stream)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(stream);
			this.LoadFromXml(document.DocumentElement);
		}

		/// <summary>
		/// Writes the report as an XML document into a stream.
		/// </summary>
		/// <param name="stream">The stream the document is written to.</param>
		public void SaveReport(MemoryStream stream)
		{
			XmlDocument document = new XmlDocument();
			document.AppendChild(this.SaveToXml(document));
			document.Save(stream);
		}

		/// <summary>
		/// Releases the axis descriptors of the report.
		/// </summary>
		public void Dispose()
		{
			foreach (AxisDescriptor axis in this.axisDescriptors)
			{
				if (axis != null)
				{
					axis.Dispose();
				}
			}
			this.expandedTuples.Clear();
			this.controlStateBag.Clear();
		}

		#endregion // Methods
	}
}
