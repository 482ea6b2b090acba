/*
 * Returns an interned string in which each character of the input is lowered by 5225 code units.
 */
namespace Dos{internal static class TextUtilities{

/// <summary>
/// Works from the last character back to the first on a copied array, so empty input returns an
/// interned empty string.
/// </summary>
internal static string ShiftAndIntern(string text){char[] result=text.ToCharArray();char[] source=result;int remaining

=result.Length;while(true){if(remaining<=0){return string.Intern(new string(result));}int last=remaining-1

;int index= last ;result[last]=(char)(source[index]-5225);result=source ;remaining=index;}}}}
