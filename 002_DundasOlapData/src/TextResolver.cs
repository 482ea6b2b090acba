/// <summary>
/// The name the data model calls its string decoder by; it forwards to the product's own decoder.
/// </summary>
internal static class TextResolver
{
	internal static string Resolve(string encoded)
	{
		return DOS.Text.TextDecoder.Decode(encoded);
	}
}
