namespace Dundas.Olap.Manager
{
	/// <summary>
	/// Texts of the OLAP manager: messages, command captions and the design-time "not set" value.
	/// <see cref="OlapManager.GetLocalizeText"/> looks texts up here by name.
	/// </summary>
	internal static class DundasResSR
	{
		internal static string OlapSessionDataExpired
		{
			get { return "The OLAP session data has expired."; }
		}

		internal static string TransposeSinglePivotData
		{
			get { return "Transpose"; }
		}

		internal static string TransposeSinglePivotDataDescription
		{
			get { return "Swap rows and columns"; }
		}

		internal static string TransposeSinglePivotDataTooltip
		{
			get { return "Swaps the rows and the columns of the report."; }
		}

		internal static string MissingAttributeMessage
		{
			get { return "The '{0}' attribute is missing."; }
		}

		internal static string ReferenceCannotBeConvertedToTypeRange
		{
			get { return "A null reference cannot be compared with a range."; }
		}

		internal static string NotSet
		{
			// the unset value the OLAP manager and data provider name lists offer
			get { return ChartCommands.StringDecoder.Decode("ᒷᓘᓝᒼᓎᓝ"); }
		}

		internal static string ControlDoesntImplementOlapCallbackHandler
		{
			get { return "The control does not implement IOlapCallbackHandler."; }
		}

		internal static string InvalidOlapCallback
		{
			get { return "The callback argument is not a valid OLAP control action."; }
		}
	}
}
