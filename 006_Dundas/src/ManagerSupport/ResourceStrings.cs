namespace ManagerSupport
{
	/// <summary>
	/// The name the manager calls its string decoder by; it forwards to the product's own decoder.
	/// </summary>
	internal static class ResourceStrings
	{
		internal static string a(string encoded)
		{
			return DOS.Text.TextDecoder.Decode(encoded);
		}
	}
}
