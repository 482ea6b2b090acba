using System;
using System.Data;
using System.Web.UI;
using System.Reflection;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
    /// <summary>A common scripting helper used by the OlapGrid.</summary>
	internal class ReportScriptHelper
	{
		private static Type s_ScriptManagerType;
		private static MethodInfo s_RegisterArrayDeclarationMethod;		
		private static PropertyInfo s_SupportsPartialRenderingProperty;

		static ReportScriptHelper()
		{
			try
			{
				System.Reflection.Assembly[] assemblies =  System.AppDomain.CurrentDomain.GetAssemblies();
				System.Reflection.Assembly asm = null;
				string asmName;
                foreach(System.Reflection.Assembly assembly in assemblies) {
                    //extract the assembly name
                    asmName = assembly.FullName.Substring(0, assembly.FullName.IndexOf(StringDecoder.a("ᒕ")));
                    if (asmName == StringDecoder.a("ᒼᓢᓜᓝᓎᓖᒗᓀᓎᓋᒗᒮᓡᓝᓎᓗᓜᓒᓘᓗᓜ"))
                    {
                        asm = assembly;
                        break;
                    }
                }
				if (asm != null)
				{
                    s_ScriptManagerType = asm.GetType(StringDecoder.a("ᒼᓢᓜᓝᓎᓖᒗᓀᓎᓋᒗᒾᒲᒗᒼᓌᓛᓒᓙᓝᒶᓊᓗᓊᓐᓎᓛ"));
                    s_SupportsPartialRenderingProperty = s_ScriptManagerType.GetProperty(StringDecoder.a("ᒲᓜᒲᓗᒪᓜᓢᓗᓌᒹᓘᓜᓝᒫᓊᓌᓔ"));

					MethodInfo[] methods = s_ScriptManagerType.GetMethods();
					foreach (MethodInfo method in methods) 
					{
                        if (method.Name == StringDecoder.a("ᒻᓎᓐᓒᓜᓝᓎᓛᒬᓕᓒᓎᓗᓝᒼᓌᓛᓒᓙᓝᒫᓕᓘᓌᓔ") && method.GetParameters()[0].ParameterType.Equals(typeof(Control)))
						{
							s_RegisterArrayDeclarationMethod = method;
							break;
						}
					}					
				}
			} 
			catch (Exception)
			{
				// do not notify user.
			}			
		}

		/// <summary>Gets the current script manager being used in the page. 
		/// Returns null if page does not support a script manager.</summary>
		/// <param name="ctrl">The current control on the page.</param>
		/// <returns>The current script manager on the page.</returns>
		internal static Control FindHostControl(Control ctrl)
		{
			if (ctrl.GetType().Equals(s_ScriptManagerType))
			{
				return ctrl;
			}
			else
			{
				foreach (Control control in ctrl.Controls)
				{
					Control c = FindHostControl(control);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}

		/// <summary>Registers the script with the page's script manager when it supports partial rendering;
		/// otherwise writes the script in a script block.</summary>
		/// <param name="value">The script to write.</param>
		/// <param name="ctrl">The control that owns the script.</param>
		/// <param name="writer">The writer on the page.</param>
		internal static void RenderScriptOrMessage(string value, Control ctrl, HtmlTextWriter writer)
		{
			if (s_ScriptManagerType != null)
			{
				if (ctrl.Page != null)
				{
					Control sm = FindHostControl(ctrl.Page);
					try
					{
						if (sm != null)
						{
							if(s_SupportsPartialRenderingProperty != null)
							{
								bool usePartialRendering = (bool) s_SupportsPartialRenderingProperty.GetValue(sm, null);
								if (usePartialRendering)
								{
									if (s_RegisterArrayDeclarationMethod != null)
									{
                                        object[] parameters = new object[] { ctrl, ctrl.GetType(), StringDecoder.a("ᓜᓝᓊᓛᓝᓞᓙ") + ctrl.ClientID, value, true };
										s_RegisterArrayDeclarationMethod.Invoke(null, parameters);
										return;
									}
								}
							}
						}
					}
					catch (Exception)
					{
						// do not notify user.
					}
				}
			}
			writer.Write(StringDecoder.a("ᒥᓜᓌᓛᓒᓙᓝᒉᓝᓢᓙᓎᒦᒋᓝᓎᓡᓝᒘᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧ"));
			writer.Write(value);
			writer.Write(StringDecoder.a("ᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));
		}
	}
}
