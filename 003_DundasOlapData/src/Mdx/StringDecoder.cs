namespace Dundas.Olap.Data.Mdx
{
    /// <summary>
    /// The name the MDX builder and the ADOMD provider call their string decoder by; it forwards
    /// to the product's own decoder.
    /// </summary>
    internal static class StringDecoder
    {
        internal static string DecodeString(string encoded)
        {
            return DOS.Text.TextDecoder.Decode(encoded);
        }
    }
}
