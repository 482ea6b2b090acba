/*
 * Holds one list box entry's text, value, image URL and selection flag, and turns them into page
 * markup. Render decodes three markup templates, fills two of them with the image URL and the
 * HTML-encoded value and text, and wraps the joined result in a single LiteralControl.
 */
using System.Web.UI;
using System.Web;

namespace Dundas.Olap.WebUIControls.Ajax
{
	internal class DundasImageListBoxItem
	{
		/// <summary>
		/// Starts false for every new item and changes only through SetSelected.
		/// </summary>
		private bool selected = false;
		private string imageUrl = string.Empty;
        private string value = string.Empty;
        private string text = string.Empty;

        public DundasImageListBoxItem() { }

        /// <summary>
        /// Arguments are stored as given, without null checks.
        /// </summary>
        internal DundasImageListBoxItem(string text, string value, string imageUrl)
        {
            this.text = text;
            this.value = value;
            this.imageUrl = imageUrl;
        }

        internal bool GetSelected() 
        {
			return this.selected;
		}

        internal void SetSelected(bool d) 
        {
			this.selected = d;
		}

        internal string GetImageUrl() 
        {
			return this.imageUrl;
		}

        internal void SetImageUrl(string d) 
        {
			this.imageUrl = d;
		}

        internal string GetValue() 
        {
			return this.value;
		}

        internal void SetValue(string d) 
        {
			this.value = d;
		}

        public string Text
        {
            get 
            {
				return this.text;
			}

            set 
            {
				this.text = value;
			}
		}

        internal LiteralControl Render()
        {
			// Value and text pass through HttpUtility.HtmlEncode before insertion, while the image
			// URL is inserted into its template unencoded.
			return new LiteralControl(string.Concat(
                ClientScripts.StringDecoder.a("ᒥᓍᓒᓟᒉᓌᓕᓊᓜᓜᒦᒋᓍᓜᓈᓕᓒᓜᓝᓈᓍᓒᓟᒋᒉᓘᓗᓖᓘᓞᓜᓎᓘᓟᓎᓛᒦᒋᒭᓞᓗᓍᓊᓜᒵᓒᓜᓝᒫᓘᓡᒗᓘᓟᓎᓛᒑᓝᓑᓒᓜᒒᒤᒋᒉᓘᓗᓖᓘᓞᓜᓎᓘᓞᓝᒦᒋᒭᓞᓗᓍᓊᓜᒵᓒᓜᓝᒫᓘᓡᒗᓘᓞᓝᒑᓝᓑᓒᓜᒒᒋᒉᓘᓗᓌᓕᓒᓌᓔᒦᒋᒭᓞᓗᓍᓊᓜᒵᓒᓜᓝᒫᓘᓡᒗᓌᓕᓒᓌᓔᒑᓝᓑᓒᓜᒒᒤᒋᒧ"),
                string.Format(ClientScripts.StringDecoder.a("ᒥᓒᓖᓐᒉᓌᓕᓊᓜᓜᒦᒋᓍᓜᓈᓕᓒᓜᓝᓈᓒᓖᓊᓐᓎᒋᒉᓊᓕᓝᒦᒋᒋᒉᓜᓛᓌᒦᒋᓤᒙᓦᒋᒉᒘᒧᒥᓜᓙᓊᓗᒉᓜᓝᓢᓕᓎᒦᒋᓍᓒᓜᓙᓕᓊᓢᒣᓗᓘᓗᓎᒤᒋᒧᓤᒚᓦᒥᒘᓜᓙᓊᓗᒧ"), this.GetImageUrl(), HttpUtility.HtmlEncode(this.GetValue())),
                string.Format(ClientScripts.StringDecoder.a("ᒥᓜᓙᓊᓗᒉᓌᓕᓊᓜᓜᒦᒋᓍᓜᓈᓕᓒᓜᓝᓈᓝᓎᓡᓝᒋᒧᓤᒙᓦᒥᒘᓜᓙᓊᓗᒧᒥᒘᓍᓒᓟᒧ"), HttpUtility.HtmlEncode(this.Text))));
        }
	}
}
