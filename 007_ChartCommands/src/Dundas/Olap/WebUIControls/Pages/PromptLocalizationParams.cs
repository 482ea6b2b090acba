/*
 * Adds DsPrompt to the inherited SerializableTypes, then maps the DsPrompt type in
 * ClassPropertyHash to a list of two decoded names.
 */
using System.Collections;
using Dundas.Olap.Manager;
using template = Dundas.Olap.WebUIControls.Pages;

namespace Dundas.Olap.WebUIControls.Pages
{
	public class PromptLocalizationParams : LocalizationParams
	{		
		public PromptLocalizationParams()
		{
			SerializableTypes.Add(typeof(DsPrompt));		

			ArrayList alist = new ArrayList();
			alist.Add( ClientScripts.StringDecoder.Decode("ᒮᓖᓙᓝᓢᒷᓊᓖᓎᒮᓛᓛᓘᓛ") );
			alist.Add( ClientScripts.StringDecoder.Decode("ᒻᓎᓙᓘᓛᓝᒮᓡᓒᓜᓝᓜᒮᓛᓛᓘᓛ") );

			this.ClassPropertyHash.Add(typeof(template.DsPrompt), alist);
		}
	}
}
