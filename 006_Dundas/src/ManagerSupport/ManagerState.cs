using System;
using System.Reflection;
using System.Text;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;

namespace ManagerSupport
{
	#region Member classes

	#region Control values save structure

	/// <summary>
	/// This structure class is supposed to gather data when the report is saved to recover it upon load.
	/// </summary>
	[Serializable]
	internal class ManagerState
	{
		#region Members

		public byte[] cubeBytes;

		public ArrayList entries = new ArrayList();

		public string contextKey = string.Empty;

		/// <summary>
		/// Used to store data provider instance.
		/// </summary>
		public IDataProvider dataProvider;

		public string cubeName;

		public string catalogName;

		/// <summary>
		/// Used to store schema cache type value.
		/// </summary>
		public SchemaCacheType cacheType;

		public byte[] schemaBytes;

		/// <summary>
		/// CubeBrowserSettings instance used for settings in CubeBrowser.
		/// </summary>
		public CubeBrowserSettings browserSettings;

		public byte[] layoutBytes;

		public CellSetPaging paging;

		public bool usePaging;

		public string stateKey = Constants.ApplicationPath;

		#endregion
	}

	#endregion // Control values save structure

	#region internal ControlHelper

	internal class ControlHelper
	{
		#region Methods

		/// <summary>
		/// This function returns the requested property with given property value whose name is provided in the given control.
		/// Implemented due to the lack of FindControl method in the design environment.
		/// </summary>
		/// <param name="control">Control whose property will be returned.</param>
		/// <param name="propertyName">Name of the property to be found. Empty or Unset values are not taken into consideration.</param>
		/// <returns>Declared property or null if property was not declared in the given object, or whose property value is not set (empty).</returns>
		internal static object FindControlValue(Control control, string propertyName)
		{
			if (propertyName != null && propertyName.Length > 0 && propertyName != DundasResSR.NotSet)
			{
				// both designer and non-designer environment
				object obj = null;
				try
				{
					obj = control.FindControl(propertyName);
				}
				catch
				{ 
				}
				if (obj != null)
					return obj;

				// in non-designer environment the following part returns protected members of the instance
				Type controlType = control.GetType();
				FieldInfo propertyInfo = controlType.GetField(propertyName,
					BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (propertyInfo != null)
				{
					return propertyInfo.GetValue(control);
				}
			}

			return null;
		}

		/// <summary>
		/// Static method that returns sorted list that contains JS code which will be evaluated when the page is rendered.
		/// </summary>
		/// <param name="scriptOutputs">Output type.</param>
		/// <returns>Sorted list that contains JS code</returns>
		internal static SortedList GetContextList(string scriptOutputs)
		{
			SortedList col = null;

			string key = Constants.RenderEvents + scriptOutputs + "Collection";
			if (System.Web.HttpContext.Current != null)
			{
				HttpContext context = HttpContext.Current;
				if (context.Items[key] == null)
				{
					context.Items[key] = CollectionsUtil.CreateCaseInsensitiveSortedList();
				}
				col = (SortedList)context.Items[key];
			}
			return col;
		}

        /// <summary>
        /// Static method which returns string represenation of JS's code to be evaluated when the page is rendered.
        /// </summary>
        /// <returns></returns>
		internal static string GetScriptText()
		{
			StringBuilder output = new StringBuilder();
            if (System.Web.HttpContext.Current != null)
            {
                SortedList col = GetContextList(Constants.ScriptOutputs);
                if (col.Count > 0)
                {
                    output.Append(Environment.NewLine);
                    for (int i = 0; i < col.Count; i++)
                    {
                        output.Append(col.GetByIndex(i).ToString() + Environment.NewLine);
                    }
                    col.Clear();
                }
            }
			return output.ToString();
		}

		/// <summary>
		/// Determines whether the control is hosted in a design environment.
		/// </summary>
		/// <param name="control">Control to check.</param>
		internal static bool IsInDesignMode(Control control)
		{
			if (control != null)
			{
				Page p = control.Page;
				if (p != null)
				{
					if (p.Site == null)
					{
						return false;
					}
					return p.Site.DesignMode;
				}
				else if (control.Site != null)
				{
					return control.Site.DesignMode;
				}
				else
				{
					if (control.Parent != null)
						return IsInDesignMode(control.Parent);
				}
			}
			return false;
		}

		#endregion
	}

	#endregion // ControlHelper

	#endregion // Member classes

}
