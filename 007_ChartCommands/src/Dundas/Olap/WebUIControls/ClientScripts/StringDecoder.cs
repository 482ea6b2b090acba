// The client-script classes name the decoder under this namespace; it is the one in ChartCommands.
namespace Dundas.Olap.WebUIControls.ClientScripts
{
    internal static class StringDecoder
    {
        internal static string Decode(string encoded) { return ChartCommands.StringDecoder.Decode(encoded); }

        internal static string a(string encoded) { return ChartCommands.StringDecoder.Decode(encoded); }
    }
}
