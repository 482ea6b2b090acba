/*
 * Splits a URL or raw query string into name/value pairs held in this NameValueCollection. The
 * constructor drops everything up to the first '?', then ParseString walks the text once, cutting
 * segments at '&' and splitting each segment at its first '='. Parse is a static shortcut for the
 * constructor.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web;


namespace ChartCommands
{
    /// <summary>
    /// Handles a querystring
    /// </summary>
    internal class QueryStringCollection : NameValueCollection
    {
        /// <summary>
        /// input must be non-null, because IndexOf is called on it directly.
        /// </summary>
        internal QueryStringCollection(string input)
        {
            if (input.IndexOf("?") != -1)
            {
                input = input.Substring(input.IndexOf("?") + 1);
            }

            this.ParseString(input);
        }

        private void ParseString(string id)
        {
            int count = (id != null) ? id.Length : 0;
            for (int i = 0; i < count; i++)
            {
                int startingIndex = i;
                // Only the first '=' in a segment counts, so "a=b=c" gives name "a" and value
                // "b=c".
                int indexOfEqualsSign = -1;
                while (i < count)
                {
                    char chr = id[i];
                    if (chr == '=')
                    {
                        if (indexOfEqualsSign < 0)
                        {
                            indexOfEqualsSign = i;
                        }
                    }
                    else if (chr == '&')
                    {
                        break;
                    }
                    i++;
                }

                string str = null;
                string str2 = null;
                // A segment without '=' is stored with a null name and the whole segment as its
                // value, so "flag" adds (null, "flag").
                if (indexOfEqualsSign >= 0)
                {
                    str = id.Substring(startingIndex, indexOfEqualsSign - startingIndex);
                    str2 = id.Substring(indexOfEqualsSign + 1, (i - indexOfEqualsSign) - 1);
                }
                else
                {
                    str2 = id.Substring(startingIndex, i - startingIndex);
                }
                this.Add(str, str2);
                // A trailing '&' adds one more pair with a null name and an empty value, so "a=1&"
                // yields ("a","1") and (null,"").
                if ((i == (count - 1)) && (id[i] == '&'))
                {
                    this.Add(null, "");
                }
            }
        }

        internal static QueryStringCollection Parse(string id)
        {
            return new QueryStringCollection(id);
        }
    }
}
