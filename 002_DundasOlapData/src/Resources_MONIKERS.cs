namespace Dundas.Olap.Data
{
	/// <summary>
	/// XML element and attribute names that AxisDescriptor.SaveAsXmlNode writes and
	/// AxisDescriptor.LoadFromXmlNode expects, and the message of a mismatch.
	/// </summary>
	public static class Resources_MONIKERS
	{
		public const string Resource_AxisDescriptorXmlNodeName = "AxisDescriptor";
		public const string Resource_DimensionDescriptorsXmlNodeName = "DimensionDescriptors";
		public const string Resource_ExpandedTuplePathsXmlNodeName = "ExpandedTuplePaths";
		public const string Resource_TuplePathXmlNodeName = "TuplePath";
		public const string Resource_ValueXmlAttributeName = "Value";
		public const string Resource_UseTotalsXmlAttributeName = "UseTotals";
		public const string Resource_InvalidXmlSchema = "Corrupted XML data. Should be '{0}' tag.";
	}
}
