using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using System.Threading;
using System.ComponentModel;
using Dundas.Olap.Data;
using System.Reflection;
using ManagerSupport;
using Dundas.Olap.WebUIControls.Design;

namespace Dundas.Olap.Manager
{
	/// <summary>
	/// This component is a tool for localization of web forms. Controls register with it
	/// and it stores their localization data in an XML file that can be easily
	/// sent to a translator and received back when translated. The localization manager reads/writes
	/// the configured string properties of the registered controls and their sub-controls, and it
	/// also localizes the items of list controls.
	/// </summary>
	[TypeConverter(typeof(NoNameExpandableObjectConverter))]
	public class LocalizationManager
	{

		#region Private Data Members

		private bool m_enabled = false;
		private bool m_ThrowOnError = false;
		private bool m_rightalign = false;
		private bool m_loaded = false;
		private bool m_saving = false;
		
		private string m_localizationFile = "~/Translation.{0}.xml";	// Filename - culture id
		private string m_loadFile = string.Empty;
		private string[] m_Props = new string[]	{"Text", "Title", "ToolTip", "Name", "Caption", "AlternateText", "Label" };
		private string[] m_RadioPropList = new string[] {"Text", "ToolTip"};		

		//Contains list of control ID for which control properties should be serialized manually
		private string[] manuallyAddControlIDColl =	{"ExpressionInfoName"};

		//Contains list of control IDs whose items are not localized
		private string[] whitelistedControlPatternList = new string[] {"_selectedItemTolbarframe", "fxNeighborhoods"};

		/// <summary>
		/// Contains list of control IDs whose sub-controls are not serialized by the localization manager
		/// </summary>
		private string[] prohibitedControlPatternList = new string[] {"_cellHolder", "_EditorHolder", "_SelectColumnPanel"};

		//Names of control types whose items are localized
		private string[] m_ItemCollectionTypeNames = new string[] {typeof(DropDownList).Name, "ListBox", typeof(HtmlSelect).Name};
		
		Hashtable m_DefaultClassPropsHash = new Hashtable();
		private ArrayList m_CustomControls = new ArrayList();

		//used to attach the correct value based on the key.
		private List<string> keyList = new List<string>();
		private List<string> valueList = new List<string>();

		private string[] m_RequiredPropertyNames = new string[] {"id"};
		private string[] m_HtmlComplexItemTypeIds = new string[]	{"HtmlSelect"};		

		XmlDocument doc = new XmlDocument();

		private Type[] m_NameClassTypes = new Type[0];
		private Type[] m_SerializableTypes = new Type[0];
		private Type[] m_ItemTypes = new Type[]	{typeof(RadioButton), typeof(CheckBox)}; 
		List<ILocalizableControl> m_controlList = new List<ILocalizableControl>();
		
		#endregion

		#region Construction / Initialization

		/// <summary>
		/// Initiailizes a new instance of LocalizationManager class.
		/// </summary>
		public LocalizationManager()
		{			
			m_CustomControls.AddRange(m_ItemCollectionTypeNames);			

			keyList.Add("New Calculated Field");
			valueList.Add("id");			
		}
		#endregion


		#region Public Properties

		
		internal Hashtable GetClassPropertyTable()
		{
			return m_DefaultClassPropsHash;
		}
	
			
		/// <summary>
		/// Adds controls to control list
		/// </summary>
		public void RegisterLocalizableControl(ILocalizableControl control)
		{
			foreach(ILocalizableControl controlSrc in m_controlList)
			{
				Control ctrl = (Control)controlSrc;				
                if (ctrl.GetType() == control.GetType())
				{
                    return;							
				}
			}
            m_controlList.Add(control);
			LocalizationRegisterControl(control);
		}

		/// <summary>
		/// Extracts parameters from localizableControl and adds to localize manager
		/// </summary>
		/// <param name="localizableControl"></param>
		private void LocalizationRegisterControl(ILocalizableControl localizableControl)
		{
			List<Type> tempList = new List<Type>();
			tempList.AddRange(this.m_NameClassTypes);
			tempList.AddRange(localizableControl.Parameters.ControlClassNames);
			this.m_NameClassTypes = tempList.ToArray();

			tempList.Clear();
			tempList.AddRange(localizableControl.Parameters.SerializableTypes);
			tempList.AddRange(this.m_SerializableTypes);
			this.m_SerializableTypes = tempList.ToArray();

			Dictionary<Type, ArrayList> hash = localizableControl.Parameters.ClassPropertyHash;
			foreach(Type t in hash.Keys)
			{
				if(m_DefaultClassPropsHash.ContainsKey(t))
				{
					m_DefaultClassPropsHash.Remove(t);
				}
				ArrayList attrs = (ArrayList)hash[t];
				m_DefaultClassPropsHash.Add(t, attrs);
			}

			m_CustomControls.AddRange(localizableControl.Parameters.DataSerializable);
		}
		
		/// <summary>
		/// Property which indicates that localization manager is enabled
		/// </summary>
		[NotifyParentProperty(true)]
		[Description("Indicates that localization is enabled.")]
		[DefaultValue(false)]
		public bool Enabled
        {
			get {return m_enabled;}
			set {m_enabled = value;}
		}
		
		/// <summary>
		/// Property which sets Xml file used store localization data
		/// <remarks>~/abc/{0}.xml - filename must contain {0} to put the current culture     
		///  into the filename ~/abc/en-US.xml</remarks>
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue("~/Translation.{0}.xml")]
		[Description("Localization file virtual path.")]
		public string CultureXmlPath
        {
			get {return m_localizationFile;}
			set {m_localizationFile = value;}
		}

		/// <summary>
		/// Property which sets or returns if initialization error should be ignored or
		/// thrown to the page
		/// </summary>
		[NotifyParentProperty(true)]
		[Description("Indicates that exception should be thrown on error")]
		[DefaultValue(false)]
		public bool ThrowOnError
		{
			get {return m_ThrowOnError;}
			set {m_ThrowOnError = value;}
		}

		/// <summary>
		/// Property which returns if culture is right to left (used for Arabic or Hebrew)
		/// </summary>
		[Browsable(false)]
		public bool RightToLeft
		{
			get
			{
				return m_rightalign;
			}
		}
		
		/// <summary>
		/// Property which returns current culture
		/// </summary>
		[Browsable(false)]
		public CultureInfo CurrentCulture
		{
			get
			{
				return(Thread.CurrentThread.CurrentUICulture);
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Save localization document of localization manager containing all registered controls
		/// </summary>
		public void Save()
		{
			// Save translation file
			m_saving=true;
			try
			{
			m_loadFile = string.Format(m_localizationFile, CurrentCulture);
            
			// Get mapped path to the file
			string translationFile = HttpContext.Current.Server.MapPath(m_loadFile);
			doc = new XmlDocument();
		
			//create some root nodes
			XmlElement root = doc.CreateElement("root");
			doc.AppendChild(root);		

			// For each registered control, save localization data
			foreach (ILocalizableControl localizableControl in m_controlList)
			{
				localizableControl.SaveLocalization(root);			
			}
			XmlTextWriter xtw = new XmlTextWriter(translationFile, Encoding.Unicode);
			try
			{
				xtw.Formatting = Formatting.Indented;
				doc.WriteTo(xtw);
				xtw.Close();
			}
			finally
			{
				if(xtw != null)
				{
					xtw.Close();
				}
			}

			}
			finally
			{
				m_saving = false;
			}
		}

		/// <summary>
		/// Save localization documnent of localization manager containing all conrols
		/// </summary>
		/// <param name="fileName">Name of the file</param>
		public void Save(string fileName)
		{
			string oldName = m_localizationFile;
			m_localizationFile = fileName;
			Save();
			m_localizationFile = oldName;
		}

		/// <summary>
		/// Returns control ID as stored in a localization data based on current control position in control tree
		/// </summary>
		/// <param name="ctrl"></param>
		/// <returns></returns>
		public string GetCtrlID(Control ctrl)
		{
			return GetCtrlID(ctrl, false);
		}
	
		/// <summary>
		/// Helper function to create control ID based on current control position in control tree
		/// </summary>
		/// <param name="remap"></param>
		/// <returns></returns>
		private string GetCtrlID(Control ctrl, bool remap)
		{
			if (ctrl == null) 
            {
				return string.Empty;
			}
			if (ctrl is Page)
				return string.Empty;  // Make pages have no prefix
			string parent = GetCtrlID(ctrl.Parent, true);
			string newID = string.Empty;

			foreach (Type baseType in m_NameClassTypes)
			{
				if(ctrl.GetType().IsSubclassOf(baseType) || ctrl.GetType().Equals(baseType))
				{
					newID = ctrl.GetType().Name;
					return newID;
				}
            }

            if (string.IsNullOrEmpty(newID))
            {
                if (string.IsNullOrEmpty(ctrl.ID) || (remap && !(ctrl is INamingContainer)))
				{
					return parent;
				}
				newID = ctrl.ID;	// Otherwise use ID
			}
			if (!String.IsNullOrEmpty(parent))
				return parent + "." + newID;
			return newID;
		}

		

		/// <summary>
		/// Loads localization data file
		/// </summary>
		public void Load()
		{
			if(!m_enabled || m_saving)
			{
				return;
			}
			m_loadFile = string.Format(m_localizationFile, CurrentCulture);
            
			//now retrieve 'virtual root'
			string loadPath = HttpContext.Current.Server.MapPath(m_loadFile);

			try
			{
				doc.Load(loadPath);
				m_loaded = true;
				
				// search for an right/left alignment
				XPathNavigator nav = doc.CreateNavigator();
				XPathNodeIterator iter = nav.Select(@"//root");
				if(iter.MoveNext())
				{
					string attr = iter.Current.GetAttribute("rightalign", "");
					if(!String.IsNullOrEmpty(attr))
					{
						m_rightalign = bool.Parse(attr);
					}
				}
			}
			catch (System.IO.IOException e)
			{
				if(m_ThrowOnError)
				{
					throw e;
				}
			}
		}
		
		/// <summary>
		/// Loads localized control data
		/// </summary>
		/// <param name="ctrl">Control to be localized</param>
		public void LoadControl(Control ctrl)
		{
			if(!m_enabled || !m_loaded)
			{
				return;
			}

            XmlElement element = (XmlElement)GetElement(ctrl);
			
			LoadControl(element, ctrl);

		}
	

		/// <summary>
		/// Gets translated value for the string property of a control
		/// </summary>
		/// <param name="locId"></param>
		/// <param name="ctrlType"></param>
		/// <param name="engValue"></param>
		/// <returns></returns>
		public string GetTranslatedValue(string locId, Type ctrlType, string engValue)
		{
			string ctrlTypeName;
			
			GetType(ctrlType, out ctrlTypeName);
			
			return GetTranslatedValue(locId, ctrlTypeName, engValue);		
		}

		/// <summary>
		/// Gets the translation of a text the controls name by a key, or the chart's string resource of that
		/// key when the localization file holds no translation for it (the key when there is none).
		/// </summary>
		/// <param name="key">The key of the text.</param>
		/// <returns>The translated text, the resource text, or the key.</returns>
		public string LocalizationString(string key)
		{
			return GetTranslatedValue(key, "String", Dundas.Olap.WebUIControls.ChartUI.GetResourceString(key));
		}

		/// <summary>
		/// Gets translated value for a string property of a control
		/// </summary>
		/// <param name="locId"></param>
		/// <param name="ctrlTypeName"></param>
		/// <param name="engValue"></param>
		/// <returns></returns>
		public string GetTranslatedValue(string locId, string ctrlTypeName, string engValue)
		{
			if(!m_enabled || !m_loaded)
			{
				return engValue;
			}

			XPathNavigator nav = doc.CreateNavigator();
            		
			XPathNodeIterator iter = nav.Select(String.Format(@"//control[@type='{0}' and @id='{1}']/property[@name='{2}']/locString[@en={3}]", 
				ctrlTypeName, locId, "Text", XPathLiteral(engValue)));
			while (iter.MoveNext())
			{
				return iter.Current.GetAttribute("Loc", "");
			}
			return engValue;
		}

		/// <summary>
		/// Builds an XPath string literal for the given value
		/// </summary>
		private static string XPathLiteral(string value)
		{
			if (value == null || value.IndexOf('\'') < 0)
				return "'" + value + "'";
			if (value.IndexOf('"') < 0)
				return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}
		

		/// <summary>
		/// Gets translated string value for a property of a control
		/// </summary>
		/// <param name="ctrl"></param>
		/// <param name="engValue"></param>
		/// <returns></returns>
		public string GetTranslatedValue(Control ctrl, string engValue)
		{
			string type;
			GetType(ctrl.GetType(), out type);
			string id = GetCtrlID(ctrl);
			return GetTranslatedValue(id, type, engValue);
		}

        /// <summary>
        /// Determines if the items of a control are localized. 
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        private bool CheckItemTypeCtrlID(Control ctrl)
        {
			List<string> localizationList = new List<string>();
			localizationList.AddRange(whitelistedControlPatternList);

			if (localizationList.Contains(ctrl.ID))
			{
				return false;
			}
            return m_CustomControls.Contains(ctrl.GetType().Name);
        }

		/// <summary>
		/// Return true if Support Base Type is found (out string X will be the base type name
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private bool GetType(Type type, out string typeName)
		{
			typeName = "Control";
			for(int i = 0; i < m_SerializableTypes.Length; i++)
			{
				if(type.IsSubclassOf(m_SerializableTypes[i]) || type.Equals(m_SerializableTypes[i]))
				{
					typeName = type.Name;
					return true;
				}
			}
			return false;
		}

		private XmlNode GetElement(Control ctrl)
		{
            string controlid = GetCtrlID(ctrl);
            string type;
			GetType(ctrl.GetType(), out type);
			XPathNavigator navigator = doc.CreateNavigator();
            XPathExpression exprs = navigator.Compile(String.Format(@"//*[@id='{0}']", controlid));
            XPathNodeIterator nodeset = navigator.Select(exprs);			
			if (nodeset.Count == 0)
			{
				return null;
			}
			if (nodeset.MoveNext() && nodeset.Current is IHasXmlNode)
			{
				return ((IHasXmlNode)nodeset.Current).GetNode();
			}
			return null;
		}

		/// <summary>
		/// Gets if control data should be stored - it's children data will be stored beneath it's name tag
		/// </summary>
		/// <param name="ctrl"></param>
		/// <param name="strType"></param>
		/// <returns></returns>
		private bool GetType(Control ctrl, out string strType)
		{
			strType = string.Empty;
			if (GetType(ctrl.GetType(), out strType))
			{
				if(GetElement(ctrl) != null)
                {
					return false;
				}
				return true;
			}
			//also detect who need to be serialized and saved mannually and who doesn't
			Type type = ctrl.GetType();
			for(int i = 0; i < m_HtmlComplexItemTypeIds.Length; i++)
			{
				if(type.Name == m_HtmlComplexItemTypeIds[i])
				{
					return false;
				}
			}

			if(GetElement(ctrl) != null)
			{
				return false;
			}
			ArrayList manualSaveList = new ArrayList(manuallyAddControlIDColl);
			if(manualSaveList.Contains(ctrl.ID))
				return false;
			
			for(int i = 0; i < m_RequiredPropertyNames.Length; i++)
			{
				PropertyInfo prop = type.GetProperty(m_RequiredPropertyNames[i]);
				if(prop == null)
				{
					return false;
				}
				object obj = prop.GetValue(ctrl, null);
				if(obj == null)
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Gets the field value from parallel a List
		/// </summary>
		private string GetFieldValuefromParallelList(List<string> keyList, List<string> valueList, string key)
		{
			int locIndex = keyList.IndexOf(key);	// Get correct index using linear search
			
			if ( -1 == locIndex)
			{
				return key;
			}
			else
			{
				return valueList[locIndex];
			}
		}

		/// <summary>
		/// Gets the field Value Out of outputFields-MappedFields pair
		/// </summary>
		private string GetOutputFieldValue(string key)
		{
			return GetFieldValuefromParallelList(keyList, valueList, key);
		}

		/// <summary>
		/// Gets the propery key value out of MappedFields - OutputField Pair
		/// </summary>
		private string GetPropertyKeyValue(string key)
		{
			return GetFieldValuefromParallelList(valueList, keyList, key);
		}

		/// <summary>
		/// Stores control properties string recursively in control localization element.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="ctrl"></param>
		/// <returns></returns>
		/// <remarks>Called by Save method and serialize control properties info</remarks>
		public bool SaveControl(XmlElement parent, Control ctrl )
        {
            try
            {
				Type type = ctrl.GetType();

				string strType = null;
				// If control needs to be localized
				if (this.GetType(ctrl, out strType))
				{
					XmlElement element = doc.CreateElement(strType, doc.BaseURI);
					parent.AppendChild(element);

                    //serialize toolbar configuration
                    if(ctrl is ITollbarClientProvider)
                    {
                        ToolbarXmlSerializer localizationSerializer = new ToolbarXmlSerializer(doc);
                        element.AppendChild(localizationSerializer.BuildToolbarTree(element, ctrl as ITollbarClientProvider));
                    }

					string[] strProps = m_Props;	// Get properties to find
					//Find correct props for type
					if (m_DefaultClassPropsHash.ContainsKey(type))
					{						
						ArrayList al = (ArrayList)m_DefaultClassPropsHash[type];						
						strProps = (string[])al.ToArray(typeof(string));
					}

					XmlAttribute idAttr = doc.CreateAttribute("id");
					idAttr.Value = GetCtrlID(ctrl);
					element.Attributes.Append(idAttr);

					for (int i = 0; i < strProps.Length; i++)
					{
						string prop = strProps[i];
						PropertyInfo info = type.GetProperty(prop);
						if (info == null)
						{
							info = type.GetProperty(prop, BindingFlags.Instance | BindingFlags.NonPublic);
						}

						if (info != null)
						{
							object value = info.GetValue(ctrl, null);
							if (value != null)
							{
								//Save Localizable Attributes as child tags in xml file
								if(value.GetType().IsSubclassOf(typeof(LocalizableStrings)))
								{									
									//If ctrl is of ILocalizableControl and a parent of it is also localizable control than it's "LocalizableStrings" 
									//properties will be collected by parent.Thus for parents child ILoclizable controls, it's LocalizableStrings properties 
									//won't be collected
									if (!(ctrl is ILocalizableControl && parent.Name != "root"))
									{
										XmlElement localizableStringPropElement = doc.CreateElement(value.GetType().Name);
										PropertyInfo[] piArray = value.GetType().GetProperties();
										foreach (PropertyInfo propInfo in piArray)
										{
											XmlAttribute propAttr = doc.CreateAttribute(propInfo.Name);
											propAttr.Value = propInfo.GetValue(value, null).ToString();
											localizableStringPropElement.Attributes.Append(propAttr);
										}
										element.AppendChild(localizableStringPropElement); 
									}
								}
								else if (info.Name == "ToolTipItemInfoColl")
								{
									XmlElement itemInfoColl = doc.CreateElement("ToolTipItemInfoColl");
									SaveXmlNodeInformation(itemInfoColl, value);
									if (itemInfoColl.ChildNodes.Count > 0)
									{
										element.AppendChild(itemInfoColl);
									}
								} 
								//Save simple property values as attributes
								else
								{
									string v = value.ToString();
									prop = GetOutputFieldValue(prop);

									XmlAttribute attr = doc.CreateAttribute(prop);
									attr.Value = v;
									element.Attributes.Append(attr);
								}
							}
						}
					}
					
					// Check to see if subcontrols need to be localized
					if ((ctrl is ILocalizableControl) && parent.Name != "root")
					{
						return true;
					}
					
					if(ctrl.Controls.Count > 0 && CheckControlCollectionCtrlIDPattern(ctrl))
					{
						// Let's check to see if we need to save our subcontrols
						
						XmlElement subctrls = doc.CreateElement("subcontrols");
						bool hasSubCtrlLocalization = false;
						element.AppendChild(subctrls);
						foreach (Control subCtrl in ctrl.Controls)
						{
							hasSubCtrlLocalization |= SaveControl(subctrls, subCtrl);
						}
						if (!hasSubCtrlLocalization)
						{
							// We don't have data localized
							element.RemoveChild(subctrls);
						}
					}

					// Item collection section
					if (CheckItemTypeCtrlID(ctrl))
					{
						XmlElement childItem = GetListItemLocalizationInformation(ctrl);
						if (childItem != null)
							element.AppendChild(childItem);
					}
					
					return true;
				}
				// If control might not need to be localized, save children that might be localizable controls
				else
				{
					if (ctrl.Controls.Count > 0)
					{
						//if a localizable control is not the top one, its controls will be dealt with by itself rather than by root
						if(!(ctrl is ILocalizableControl && parent.Name != "root"))
                        {
							bool hasSubCtrlLocalization = false;
							foreach (Control subCtrl in ctrl.Controls)
							{
								hasSubCtrlLocalization |= SaveControl(parent, subCtrl);
							}
							return hasSubCtrlLocalization; 
						}
					}
				}

			}
			catch(Exception)
			{
				return false;
			}
			return false;
		}

		private void SaveXmlNodeInformation(XmlElement objInfoNode, object objItem)
		{
			IEnumerable enumerableObjItems = objItem as IEnumerable;
			if (enumerableObjItems == null)
			{
				return;
			}
			IEnumerator enumerator = enumerableObjItems.GetEnumerator();
			while(enumerator.MoveNext())
			{
				object collObj = enumerator.Current;
				string elementName = collObj.GetType().Name;
				SaveXmlNodeInformation(objInfoNode, collObj, elementName);
            }
        }
		/// <summary>
		/// Gets element data and stuff them into xml dom as child node and child node's attributes.
		/// </summary>
		/// <param name="objInfoNode"></param>
		/// <param name="objItem"></param>
		private void SaveXmlNodeInformation(XmlElement objInfoNode, object objItem, string elementName)
		{
			//If object to be dealt with is a serializable custom type (LocalizationInfo)
			if (objItem is LocalizationInfo)
			{
				LocalizationInfo localizationInfo = objItem as LocalizationInfo;
				XmlAttribute idAttr = objInfoNode.OwnerDocument.CreateAttribute("Id");
				idAttr.Value = localizationInfo.Value;
				objInfoNode.Attributes.Append(idAttr);
				XmlAttribute textAttr = objInfoNode.OwnerDocument.CreateAttribute("Text");
				textAttr.Value = localizationInfo.Text;
				objInfoNode.Attributes.Append(textAttr);
				return;
			}

			XmlElement objNode = (XmlElement)objInfoNode.OwnerDocument.CreateElement(elementName);
			PropertyInfo[] objProps = objItem.GetType().GetProperties();

			//Save sub properties of an element
			foreach(PropertyInfo objProp in objProps)
			{
				if(objProp.PropertyType.IsPrimitive || objProp.PropertyType.Name.ToLower() == "string")
				{
					XmlAttribute propAttr = objNode.OwnerDocument.CreateAttribute(objProp.Name);
					propAttr.Value = objProp.GetValue(objItem, null).ToString();
					objNode.Attributes.Append(propAttr);
				}
				else
				{
					//Sub types will be called through SaveXmlNodeInformation
					XmlElement objChildNode = (XmlElement)objNode.OwnerDocument.CreateElement(objProp.Name);
					objNode.AppendChild(objChildNode);
					SaveXmlNodeInformation(objChildNode, objProp.GetValue(objItem, null), objProp.Name);
				}
			}

			objInfoNode.AppendChild(objNode);
		}

		private bool CheckControlCollectionCtrlIDPattern(Control ctrl)
        {
			List<string> prohbitedList = new List<string>();
			prohbitedList.AddRange(prohibitedControlPatternList);
			if (prohbitedList.Contains(ctrl.ID))
            {
				return false;
            }
			return true;
        }

		

		
		/// <summary>
		/// Creates the localization element of a single item.
		/// </summary>
		/// <param name="locTextAttrName"></param>
		/// <param name="locTextAttrValue"></param>
		/// <returns></returns>
		private XmlElement GetTextAttributeLocalizationInformation(string locTextAttrName, string locTextAttrValue)
		{
			XmlElement element = doc.CreateElement("TextAttribute");
			XmlAttribute attrName = doc.CreateAttribute("Id");

			attrName.Value = locTextAttrName;
			element.Attributes.Append(attrName);
			attrName = doc.CreateAttribute("Text");
			attrName.Value = locTextAttrValue;
			element.Attributes.Append(attrName);

			return element;
		}

		/// <summary>
		/// Gives child items information during localization for item collection controls->complex controls like dropdownlist and listbox
		/// </summary>
		/// <param name="ctrl"></param>
		/// <returns></returns>
		private XmlElement GetListItemLocalizationInformation(Control ctrl)
		{
			XmlElement element = doc.CreateElement("ItemCollection");
			PropertyInfo pi = ctrl.GetType().GetProperty("Items");
			if(pi == null)
			{
				pi = ctrl.GetType().GetProperty("Items", BindingFlags.IgnoreCase | 
					BindingFlags.Instance | BindingFlags.NonPublic);
			}
			if(pi == null)
			{
				return null;
			}
			
			ICollection itemList = (ICollection) pi.GetValue(ctrl, null);
			if(itemList == null)
			{
				return null;
			}
			foreach(object objInfoNode in itemList)
            {
                PropertyInfo childPropInfo = objInfoNode.GetType().GetProperty("Text");
                string childText = (string)childPropInfo.GetValue(objInfoNode, null);
                element.AppendChild(GetTextAttributeLocalizationInformation(childText, childText));
		    }

			if (element.ChildNodes.Count == 0)
			{
				return null;
			}
			return element;
		}

		#endregion

		private Control GetCtrlById(Control ctrl, string strId)
		{
			if (this.GetCtrlID(ctrl) == strId)
			{
				return ctrl;
			}
			foreach (Control subCtrl in ctrl.Controls)
			{
				Control found = GetCtrlById(subCtrl, strId);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Loads localization information of control, previously saved by the localization manager
		/// </summary>
		/// <param name="element"></param>
		/// <param name="ctrl"></param>
		public void LoadControl(XmlElement element, Control ctrl)
		{
			if (ctrl == null || element == null || !m_enabled || !m_loaded)
			{
				return;
			}


			Type type = ctrl.GetType();

			// Get the properties to (possibly) lookup
			string[] strProps = m_Props;

            //restore the controls
            if (ctrl is ITollbarClientProvider)
            {
                ToolbarXmlSerializer localizationSerializer = new ToolbarXmlSerializer(doc);
                XPathNavigator nav = element.CreateNavigator().SelectSingleNode("ToolbarClients");
                if (nav is IHasXmlNode)
                    localizationSerializer.ApplyToolbarXml((nav as IHasXmlNode).GetNode() as XmlElement, ctrl as ITollbarClientProvider);
            }

			if (m_DefaultClassPropsHash.ContainsKey(type))
			{
				ArrayList al = (ArrayList)m_DefaultClassPropsHash[type];
				strProps = (string[])al.ToArray(typeof(string));
			}

			for (int i = 0; i < strProps.Length; i++)
			{
				strProps[i] = this.GetOutputFieldValue(strProps[i]);
			}
            
			PropertyInfo pi = type.GetProperty("rightalign");
			if (pi != null)
			{
				pi.SetValue(ctrl, this.m_rightalign, null);
			}
			
			
			foreach (string strProp in strProps)
			{
				string strValue = element.GetAttribute(strProp);
				if (!string.IsNullOrEmpty(strValue))
				{
					PropertyInfo prop = type.GetProperty(strProp);
					MethodInfo setProp = null;
					//Added for RadioButtonList Save Issue.  If we're dealing with a radio button, set the GroupName accordingly to maintain
					//functionality.
					List<string> list = new List<string>(m_RadioPropList);
					if(list.Contains(strProp) && ctrl is IAttributeAccessor)
					{
						IAttributeAccessor attributeCtrl = ctrl as IAttributeAccessor;
						string groupName = attributeCtrl.GetAttribute("GroupName");
						if (string.IsNullOrEmpty(groupName))
						{
							groupName = string.Format("OptionRadioGroup_{0}_{1}", strProp.ToLower(), strValue);
						}
						else
						{
							if (!groupName.Contains("OptionRadioGroup_"))
							{
								groupName += "OptionRadioGroup_";
							}
							groupName = string.Format("{0}_{1}_{2}", strProp.ToLower(), strValue, groupName);
						}
						attributeCtrl.SetAttribute("GroupName", groupName);
					}
					if (prop == null)
					{
						prop = type.GetProperty(strProp, BindingFlags.Instance | BindingFlags.NonPublic);
						if (prop != null)
						{
							setProp = prop.GetSetMethod(true);
						}
					}
					else
					{
						setProp = prop.GetSetMethod();
					}
				    
					if (prop != null && setProp != null)
					{
						Type propType = prop.PropertyType;

						MethodInfo parseMethod = propType.GetMethod("Parse", 
							                                                 new Type[] { typeof(string)});
						object value = null;

						if (parseMethod != null)
						{
							value = parseMethod.Invoke(ctrl, new object[] { strValue });
						}
						else
						{
							value = System.Convert.ChangeType(strValue, prop.PropertyType);
						}
						prop.SetValue(ctrl, value, null);
						if ("rightalign" == strProp)
						{
							m_rightalign = (bool)value;
						}
						
					}
				}				
			}//end for

			foreach (XmlNode childNode in element.ChildNodes)
			{
				if (childNode is XmlElement)
				{
					XmlElement child = (XmlElement)childNode;
					PropertyInfo prop;
					switch(child.Name)
					{
						case "ToolTipItemInfoColl":
                            string propName = child.Name;
                            prop = ctrl.GetType().GetProperty(propName);
							if (prop == null)
							{
                                prop = ctrl.GetType().GetProperty(propName, BindingFlags.Instance | BindingFlags.NonPublic);
							}
							IList itemList = (IList)prop.GetValue(ctrl, null);
							LoadChildNodeInformation(child.ChildNodes, itemList);
							break;

						case "ItemCollection":
							LoadCompleteObjInfo(child, ctrl); 
							break;

						case "subcontrols":
							//Load child ilocalizable control information
							foreach (XmlNode subCtrlNode in childNode.ChildNodes)
							{
								if (subCtrlNode is XmlElement)
								{
									Control subCtrl = GetCtrlById(ctrl, subCtrlNode.Attributes["id"].Value);
									LoadControl((XmlElement)subCtrlNode, subCtrl);
								}
							}
							break;

						default:
							//responsible for loading a LocalizableStrings type object information
							try
							{
								if (child.Attributes["ID"] != null)
								{
									string attrName = child.Attributes["ID"].Value;
									prop = ctrl.GetType().GetProperty(attrName);
									if (prop == null)
									{
										prop = ctrl.GetType().GetProperty(attrName, BindingFlags.Instance | BindingFlags.NonPublic);
									}
									if (prop != null)
									{
										object obj = prop.GetValue(ctrl, null);
										foreach (XmlAttribute toolTipItemInfoAttr in child.Attributes)
										{
											try
											{
                                                string attributeName = toolTipItemInfoAttr.Name;
												PropertyInfo propInfo = obj.GetType().GetProperty(attributeName);
												propInfo.SetValue(obj, toolTipItemInfoAttr.Value, null);

											}
											catch(Exception)
											{
												if (this.ThrowOnError)
												{
													throw;
												}
												//its better to continue rather then break out
											}
										}
									}
								}
							}
							catch(Exception)
							{
								if (this.ThrowOnError)
								{
									throw;
								}
							}
							break;
					}
				}
			}
		}
		/// <summary>
		/// Loads all items of the collection property and their child properties
		/// </summary>
		/// <param name="itemList"></param>
		/// <param name="itemInfoColl"></param>
		private void LoadChildNodeInformation(XmlNodeList itemList, IList itemInfoColl)
		{
			//list of all items will be localized.
			Type itemType = itemInfoColl.GetType().GetGenericArguments()[0];
			object itemObj; 
			foreach (XmlNode itemNode in itemList)
			{
				itemObj = Activator.CreateInstance(itemType);
				ExtractObjProp(itemNode, itemObj);
				IComparable comparableObject = null;
				int foundIndex = -1;
				for (int i = 0; i < ((IList)itemInfoColl).Count; i++)
				{
					comparableObject = (IComparable)itemInfoColl[i];
					if(comparableObject.CompareTo(itemObj) == 0)
					{
						foundIndex = i;
						break;
					}
				}
				if(foundIndex != -1)
				{
					itemInfoColl[foundIndex] = itemObj;
				}
			}
		}

		/// <summary>
		/// Extract child node information and set that to a particular object property.
		/// </summary>
		/// <param name="itemNode"></param>
		/// <param name="itemObj"></param>
		/// <remarks>Localizationinfo type or another complex type which has child sub info</remarks>
		private void ExtractObjProp(XmlNode itemNode, Object itemObj)
		{
			foreach (XmlNode childNode in itemNode.ChildNodes)
			{
				PropertyInfo pi = 
					itemObj.GetType().GetProperty(childNode.Name);
				//If the property is of LocalizationInfo type than simply get the required information from
				//item node ie parent node of child element that is a property of an item being dealt with
				if(pi.PropertyType == typeof(LocalizationInfo))
				{	
					LocalizationInfo localizationInfo = new LocalizationInfo(childNode.Attributes["Id"].Value, childNode.Attributes["Text"].Value);
					pi.SetValue(itemObj, localizationInfo, null);
				}
					//child node is an object
				else
				{
					object childObj = Activator.CreateInstance(pi.PropertyType);
					ExtractObjProp(childNode, childObj);
					pi.SetValue(itemObj, childObj, null);
					
				}
			}
		}
		/// <summary>
		/// Loads children elements information in control properties of complex type controls - dropdown and html select
		/// </summary>
		/// <param name="element"></param>
		/// <param name="ctrl"></param>
		private void LoadCompleteObjInfo(XmlElement element, Control ctrl)
		{
			if(ctrl is DropDownList)
			{
				DropDownList list = ctrl as DropDownList;
				foreach(XmlNode entry in element.ChildNodes)
				{
					ListItem item = list.Items.FindByText(entry.Attributes["Id"].Value);
					if (item != null)
						item.Text = entry.Attributes["Text"].Value;
				}
			}else if (ctrl is HtmlSelect)
			{
				HtmlSelect select = (HtmlSelect)ctrl;
				Dictionary<string, ListItem> dictionary = new Dictionary<string, ListItem>();
				foreach(ListItem i in select.Items)
				{
					if (!dictionary.ContainsKey(i.Text))
						dictionary.Add(i.Text, i);
				}
				foreach(XmlNode entry in element.ChildNodes)
				{
					if(dictionary.ContainsKey(entry.Attributes["Id"].Value))
					{
						ListItem item = dictionary[entry.Attributes["Id"].Value];
						if (item != null)
							item.Text = entry.Attributes["Text"].Value;
					}
				}
			} 			
			else
			{//For all CustomControls this function will be called
				Dictionary<string, object> customComplexItemDictionary = new Dictionary<string, object>();
                PropertyInfo complexItemProp = ctrl.GetType().GetProperty("Items");
				if(complexItemProp == null)
				{
					complexItemProp = ctrl.GetType().GetProperty("Items", BindingFlags.Instance | BindingFlags.NonPublic);
				}
				if(complexItemProp == null)
				{
					return;
				}


				IEnumerable complexItemColl = (IEnumerable) complexItemProp.GetValue(ctrl, null);
				foreach(object item in complexItemColl)
                {
                    PropertyInfo propIdInfo = item.GetType().GetProperty("Text");
                    if (propIdInfo == null)
                    {
                        propIdInfo = item.GetType().GetProperty("Text", BindingFlags.Instance | BindingFlags.NonPublic);
                    }
                    string itemKey = (string)propIdInfo.GetValue(item, null);
                    if (itemKey != null && !customComplexItemDictionary.ContainsKey(itemKey))
                        customComplexItemDictionary.Add(itemKey, item);
				}
				
				foreach(XmlNode entry in element.ChildNodes)
				{
					if ( entry.Attributes != null && customComplexItemDictionary.ContainsKey(entry.Attributes["Id"].Value))
					{
                        object itemn = customComplexItemDictionary[entry.Attributes["Id"].Value];
						if (itemn != null)
						{
							PropertyInfo propInfo = itemn.GetType().GetProperty("Label") ?? itemn.GetType().GetProperty("Text");
							propInfo.SetValue(itemn, entry.Attributes["Text"].Value, null);
						}
					}
				}

			}
		}

	}


}
