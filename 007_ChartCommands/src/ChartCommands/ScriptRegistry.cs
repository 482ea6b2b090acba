using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using System.Web.UI;

namespace ChartCommands
{
    /// <summary>
    /// This class manages per request rendering of HTML fragments and startup scripts.
    /// </summary>
    internal static class ScriptRegistry
    {
        /// <summary>
        /// Puts HTML String fragment in the script bucket.
        /// </summary>
        /// <param name="id">String id of HTML fragment.</param>
        /// <param name="renderedHtml">String HTML fragment.</param>
        internal static void RegisterScript(string id, string renderedHtml)
        {
            SortedList bucket = GetScriptList();
            lock (bucket)
            {
                bucket[id] = renderedHtml;
            }
        }

        /// <summary>
        /// Puts rendered control in the script bucket.
        /// </summary>
        /// <param name="control">Web Control to be rendered to bucket.</param>
        internal static void RegisterRenderedControl(Control control)
        {
            using (StringHtmlWriter writerHtml = new StringHtmlWriter())
            {
                control.RenderControl(writerHtml);
                RegisterScript(control.ClientID, writerHtml.ToString());
            }
        }

        /// <summary>
        /// Puts rendered control in the script bucket.
        /// </summary>
        /// <param name="id">Id for control that is rendered later.</param>
        /// <param name="control">Web Control to be rendered to bucket.</param>
        internal static void RegisterControlWithKey(string id, Control control)
        {
            using (StringHtmlWriter writerHtml = new StringHtmlWriter())
            {
                control.RenderControl(writerHtml);
                RegisterScript(id, writerHtml.ToString());
            }
        }

        internal static void RegisterAnonymousStartupScript(string controlId)
        {
            AddStartupScript(string.Empty, controlId);
        }

        internal static void AddStartupScript(string styleID, string styleString)
        {
            // Null references can only be detected if the browser supplies a 
            // HttpContext object for the current response, so just check 
            // that the current context is not a null reference first.
            if (HttpContext.Current != null)
            {
                SortedList visibilityBucket = GetStartupList();

                if (styleString != null)
                {
                    styleString = styleString.Trim();
                    if (styleString.Length > 0)
                    {
                        // Add semicolon to the end of the script
                        if (styleString[styleString.Length - 1] != ';')
                        {
                            styleString += StringDecoder.a("ᒤ");
                        }

                        lock (visibilityBucket)
                        {
                            if (styleID == string.Empty)
                            {
                                styleID = StringDecoder.a("ᓊᓈ") + visibilityBucket.Count.ToString();
                            }
                            visibilityBucket[styleID] = styleString;
                        }
                    }
                }
                else
                {
                    throw new System.ArgumentNullException(StringDecoder.a("ᓜᓌᓛᓒᓙᓝᒮᓡᓙᓛᓎᓜᓜᓒᓘᓗ"));
                }
            }
        }

        /// <summary>
        /// Returns the collection of the Html fragments that have to be rendered with the current response.
        /// </summary>
        /// <returns></returns>
        internal static SortedList GetScriptList()
        {
            return GetScriptListByKey(StringDecoder.a("ᒬᓘᓗᓝᓛᓘᓕᓜ"));
        }

        internal static SortedList GetStartupList()
        {
            return GetScriptListByKey(StringDecoder.a("ᒼᓌᓛᓒᓙᓝᓜ"));
        }

        /// <summary>
        /// Returns the collection to which the entries rendered with the current response
        /// will be added.
        /// The collection is in the 'Items' PropertyBag of the current response context.
        /// It must be cleared after the collection is utilized.
        /// </summary>
        /// <returns></returns>
        internal static SortedList GetScriptListByKey(string key)
        {
            SortedList collection = null;

            // Null references can only be detected if the browser supplies a 
            // HttpContext object for the current response, so just check 
            // that the current context is not a null reference first.
            string bucketName = StringDecoder.a("ᒭᓞᓗᓍᓊᓜᒪᓓᓊᓡ") + key + StringDecoder.a("ᒸᓞᓝᓙᓞᓝ");
            if (HttpContext.Current != null)
            {
                HttpContext currentContext = HttpContext.Current;

                if (currentContext.Items[bucketName] == null)
                {
                    currentContext.Items[bucketName] = CollectionsUtil.CreateCaseInsensitiveSortedList();
                }

                // currentContext.Items[bucketName] returns object that needs to be cast to
                // a SortedList type before it can be assigned to the return variable.
                collection = (SortedList)currentContext.Items[bucketName];
            }
            return collection;
        }

        /// <summary>
        /// Returns the collected startup scripts and clears them.
        /// </summary>
        /// <returns></returns>
        internal static string FlushStartupScripts()
        {
            StringBuilder customHtml = new StringBuilder();

            // Null references can only be detected if the browser supplies a 
            // HttpContext object for the current response, so just check 
            // that the current context is not a null reference first.
            if (HttpContext.Current != null)
            {
                // #1. Get the collection of startup scripts from the current response's context.
                SortedList collection = GetStartupList();

                // #2. Enumerate through the collection to add the scripts to 
                // the StringBuilder that holds the collected fragments.
                if (collection.Count > 0)
                {
                    customHtml.Append(Environment.NewLine);
                    for (int i = 0; i < collection.Count; i++)
                    {
                        customHtml.Append(collection.GetByIndex(i).ToString() + Environment.NewLine);
                    }

                    // #3. Clear the collection since it is no longer needed.
                    collection.Clear();
                }
            }

            // #4. Return the final collected scripts.
            return customHtml.ToString();
        }

        /// <summary>
        /// This method renders control object to string
        /// </summary>
        /// <param name="control">Input control.</param>
        /// <returns>String representation of the control HTML.</returns>
        internal static string RenderControlToString(Control control)
        {
            using (StringHtmlWriter htmlWriter = new StringHtmlWriter())
            {
                control.RenderControl(htmlWriter);
                return htmlWriter.ToString();
            }
        }
    }
}
