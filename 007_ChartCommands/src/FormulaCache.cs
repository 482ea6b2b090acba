/*
 * Five static string-to-integer tables shared process-wide; with no initializers, each stays null
 * until assigned.
 */
using System.Collections.Generic;

internal class FormulaCache
{
    internal static Dictionary<string, int> TableOne;
    internal static Dictionary<string, int> TableTwo;
    internal static Dictionary<string, int> TableThree;
    internal static Dictionary<string, int> TableFour;
    internal static Dictionary<string, int> TableFive;
}
