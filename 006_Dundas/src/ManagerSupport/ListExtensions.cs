/*
 * Joins list items with a separator between them, by appending the separator after every item and
 * then trimming the last one.
 */
using System.Web;
using System.Web.UI;
using System.Collections.Generic;

using Dundas.Olap.Manager;

namespace ManagerSupport {
    internal static class ListExtensions {
        
        internal static string Join(this List<string> list, string separator) {
            string result = string.Empty;
            foreach (string item in list) {
                result += item + separator;
            }

            if (string.IsNullOrEmpty(result)) {
                return result;
            }

            // Items "a","b" with "," build "a,b," above, trimmed here to "a,b".
            result = result.Substring(0, result.Length - separator.Length);
            return result;
        }
    }
}
