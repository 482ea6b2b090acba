using System.Collections.Generic;

namespace Dundas.Olap.WebUIControls.Ajax
{
    internal partial class PropertyPagesClassControl
    {
        /// <summary>The chart's callback manager, through which the pages send their replies.</summary>
        public ChartCallbackManager CallbackManager
        {
            get { return this.Chart == null ? null : this.Chart.CallbackManager; }
        }

        /// <summary>The objects the dialog edits; a null entry stands for the chart itself.</summary>
        public IEnumerator<object> GetEnumerator()
        {
            object[] context = this.ChartContext as object[];
            if (context == null)
            {
                yield break;
            }

            foreach (object item in context)
            {
                yield return item;
            }
        }
    }
}
