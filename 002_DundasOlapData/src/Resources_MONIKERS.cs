namespace Dundas.Olap.Data
{
	/// <summary>
	/// XML element and attribute names that AxisDescriptor.SaveAsXmlNode writes and
	/// AxisDescriptor.LoadFromXmlNode expects, and the message of a mismatch.
	/// </summary>
	internal static class Resources_MONIKERS
	{
		internal const string Resource_AxisDescriptorXmlNodeName = "AxisDescriptor";
		internal const string Resource_DimensionDescriptorsXmlNodeName = "DimensionDescriptors";
		internal const string Resource_ExpandedTuplePathsXmlNodeName = "ExpandedTuplePaths";
		internal const string Resource_TuplePathXmlNodeName = "TuplePath";
		internal const string Resource_ValueXmlAttributeName = "Value";
		internal const string Resource_InvalidXmlSchema = "Corrupted XML data. Should be '{0}' tag.";
	}
}
