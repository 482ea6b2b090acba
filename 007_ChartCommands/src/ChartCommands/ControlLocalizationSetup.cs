/*
 * Fills the collections inherited from LocalizationParams to describe which controls take part in
 * localization. ClassPropertyHash maps each listed control type to the names of its properties
 * that carry text. ControlClassNames lists the dialog and editor types. SerializableTypes lists
 * the types marked as serializable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dundas.Olap;
using Dundas.Olap.Data;
using Dundas.Olap.WebUIControls;
using Dundas.Olap.WebUIControls.Ajax.ASP;
using Dundas.Olap.Manager;

namespace ChartCommands
	{
	class ControlLocalizationSetup : LocalizationParams
		{
		/// <summary>
		/// Each control type gets its own new ArrayList, so the property names added to one type's
		/// list do not appear under any other type.
		/// </summary>
		internal ControlLocalizationSetup()
			{
			System.Collections.ArrayList list;

			list = new System.Collections.ArrayList();
			ClassPropertyHash.Add(typeof(DundasImageListBox), list);
			list.AddRange(new String[] { "ToolTip", "Text", "Value", ImageAttributes.AlternateTextDescriptiveName });

			list = new System.Collections.ArrayList();
			ClassPropertyHash.Add(typeof(System.Web.UI.WebControls.DropDownList), list);
			list.AddRange(new String[] { "ToolTip", "Text", "Value", ImageAttributes.AlternateTextDescriptiveName });

			list = new System.Collections.ArrayList();
			ClassPropertyHash.Add(typeof(System.Web.UI.HtmlControls.HtmlSelect), list);
			list.AddRange(new String[] { "ToolTip", "Text", "Value", ImageAttributes.AlternateTextDescriptiveName });

			list = new System.Collections.ArrayList();
			ClassPropertyHash.Add(typeof(System.Web.UI.HtmlControls.HtmlButton), list);
			// The two HTML button types are the only entries that also list "innerHTML", since
			// their caption sits in their inner markup.
			list.AddRange(new String[] { "ToolTip", "Text", "Value", ImageAttributes.AlternateTextDescriptiveName, "innerHTML" });

			list = new System.Collections.ArrayList();
			ClassPropertyHash.Add(typeof(System.Web.UI.HtmlControls.HtmlInputButton), list);
			list.AddRange(new String[] { "ToolTip", "Text", "Value", ImageAttributes.AlternateTextDescriptiveName, "innerHTML" });

			// The dialog and editor types appear here, and all but PropertyPages are repeated in
			// the serializable list next to it.
			ControlClassNames.AddRange(new Type[]
				{ 
				typeof(ChartEditorContext),  
				typeof(ColorSelectorDlg),
				typeof(FontSelectDlg),
				typeof(PropertyPages)
				});

			// Add the types which are serializable
			SerializableTypes.AddRange(new Type[] {
				typeof(ChartEditorContext), 
				typeof(Dundas.Olap.WebUIControls.Ajax.PropertyPagesClass), 
				typeof(HatchGradientListBox),
				typeof(FontSelectDlg),
				typeof(ColorSelectorDlg)
				});

			}
		}
	}
