using System;
using System.Xml;
using System.Web.UI;
using System.IO;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Dundas.Olap.Data;
using ControlCollection = System.Web.UI.ControlCollection;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Dundas.Olap.Manager.Custom;
using ManagerSupport;

namespace Dundas.Olap.Manager
{
    public partial class OlapManager : Control, ICallbackEventHandler, ITollbarClientProvider, IToolbarClient, IPostBackEventHandler, ILocalizableControl
    {
        #region Methods

        /// <summary>
        /// Registers the control to receive callbacks. The control must implement
        /// the IOlapCallbackHandler interface.
        /// </summary>
        /// <param name="control">The control to receive callbacks.</param>
        public void RegisterCallBackControl(WebControl control)
        {
            if (IsDuplicateSiteName(control))
            {
                return;
            }

            if (control is IOlapCallbackHandler)
            {
                if (!callbackControls.Contains(control))
                {
                    this.callbackControls.Add(control);
                }
            }
            else
            {
                throw new ArgumentException(GetLocalizeText("ControlDoesntImplementOlapCallbackHandler"), "control");
            }
        }

        /// <summary>
        /// Unregisters a control from receiving callbacks. The control must implement
        /// the IOlapCallbackHandler interface.
        /// </summary>
        /// <param name="control">The control to unregister.</param>
        public void UnRegisterCallBackControl(WebControl control)
        {
            if (control is IOlapCallbackHandler)
            {
                this.callbackControls.Remove(control);
            }
            else
            {
                throw new ArgumentException(GetLocalizeText("ControlDoesntImplementOlapCallbackHandler"), "control");
            }
        }

        /// <summary>
        /// Registers a script expression to execute during the callback.
        /// </summary>
        /// <param name="key">The key that identifies the script.</param>
        /// <param name="scriptExpression">The content of the script.</param>
        public void RegisterCallbackScriptExpression(string key, string scriptExpression)
        {
            ClientScriptHelper.RegisterScriptBlock(key, scriptExpression);
        }

        /// <summary>
        /// Registers a callback expression for the client script to process the 
        /// content of the control.
        /// </summary>
        /// <param name="scriptExpression">The content of the script.</param>
        public void ExecuteClientScript(string scriptExpression)
        {
            ClientScriptHelper.RegisterScript(scriptExpression);
        }

        /// <summary>
        /// Registers to update the client side control with new markup.
        /// </summary>
        /// <param name="controlId">The ID of the target control.</param>
        /// <param name="controlContent">The new markup.</param>
        public void UpdateClientControl(string controlId, string controlContent)
        {
            ClientScriptHelper.AddEntry(controlId, controlContent);
        }

        /// <summary>
        /// Registers to update the control with a control, whose ID
        /// will coincide with a corresponding div id on the client.
        /// <param name="control">The control to render.</param>
        /// </summary>
        public void UpdateClientControl(Control control)
        {
            ClientScriptHelper.RegisterControl(control);
        }

        /// <summary>
        /// Registers to update the control with a control, whose ID
        /// will coincide with a corresponding div id on the client.
        /// <param name="control">The control to render.</param>
        /// </summary>
        public void UpdateClientControl(string controlID, Control control)
        {
            ClientScriptHelper.RegisterNamedControl(controlID, control);
        }


        private bool ContainsNestedControl(Control parentControl, Control ctrlToFind)
        {
            //if we found what we're looking for, we're done:
            if (parentControl.Controls.Contains(ctrlToFind))
            {
                return true;
            }

            //recurse through the child controls looking for this control
            foreach (Control child in parentControl.Controls)
            {
                if (ContainsNestedControl(child, ctrlToFind))
                {
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Returns the result of an asynchronous callback event handled by the OLAP manager.
        /// </summary>
        /// <returns>The result of an asynchronous callback event handled by the OLAP manager.</returns>
        string ICallbackEventHandler.GetCallbackResult()
        {
            // Raise server exception.
            if (pendingException != null)
            {
                if (pendingException is OlapSessionExpiredException)
                {
                    throw new ApplicationException(GetSessionExpiredMessage());
                }
                else
                {
                    throw pendingException;
                }
            }

            StringBuilder builder = new StringBuilder();
            HtmlTextWriter htmlTextWriter = new HtmlTextWriter(new StringWriter(builder));

            if (!persistenceLoaded)
            {
                LoadPersistenceData();
            }

            if (callbackArgument != string.Empty)
            {
                // Process the callback and control id portion of the string
                Regex reg = new Regex(@"<controlAction><controlID>(?<controlID>.*)</controlID><controlIDs>(?<controlIDs>.*)</controlIDs><action>(?<action>.*)</action></controlAction>");
                Match matches = reg.Match(callbackArgument);

                string controlID = string.Empty;
                string controlIDs = string.Empty;
                string action = string.Empty;

                if (matches.Success)
                {
                    controlID = matches.Groups["controlID"].Value;
                    controlIDs = matches.Groups["controlIDs"].Value;
                    action = matches.Groups["action"].Value;
                }
                else
                {
                    throw new ArgumentException(GetLocalizeText("InvalidOlapCallback"));
                }

                if (controlID != string.Empty)
                {
                    IPostBackEventHandler callBackControl = Page.FindControl(controlID) as IPostBackEventHandler;
                    if (callBackControl != null)
                    {
                        callBackControl.RaisePostBackEvent(action);
                    }
                }

                bool controlAdded = false;
                //we do a check to make sure the callback handler control and it's child controls exist as a concurrency check. 
                ArrayList callBackHandlersClone = new ArrayList(this.callbackControls);
                StringCollection callServerControlCollection = new StringCollection();
                callServerControlCollection.AddRange(controlIDs.Split(','));

                foreach (WebControl callBackHandler in this.callbackControls)
                {
                    if (callBackHandler is IOlapConditionalCallbackHandler)
                    {
                        string controlType = callBackHandler.GetType().Name;
                        bool populate = callBackHandler.Visible && ((IOlapConditionalCallbackHandler)callBackHandler).ShouldPopulateCallbackContent();

                        if (populate)
                        {
                            if (!callServerControlCollection.Contains(controlType))
                            {
                                //These controls are processed first.
                                if (controlType == typeof(OlapTabPanels).Name || controlType == typeof(DynamicMerging).Name)
                                {
                                    callServerControlCollection.Insert(0, controlType);
                                }
                                else
                                {
                                    callServerControlCollection.Add(controlType);
                                }
                            }
                        }
                        else
                        {
                            callBackHandlersClone.Remove(callBackHandler);
                        }
                    }
                }

                //Remove the handlers, other than the toolbar, that are nested inside another callback handler
                for (int i = 0; i < callBackHandlersClone.Count; i++)
                {
                    Control toolbarControl = callBackHandlersClone[i] as Control;
                    if (toolbarControl != null && toolbarControl.GetType().Name != typeof(OlapToolbar).Name && !string.IsNullOrEmpty(toolbarControl.ID))
                    {
                        for (int ctrlIdx = 0; ctrlIdx < callBackHandlersClone.Count; ctrlIdx++)
                        {
                            if (i != ctrlIdx)
                            {
                                Control containedControl = callBackHandlersClone[ctrlIdx] as Control;

                                if (ContainsNestedControl(containedControl, toolbarControl))
                                {
                                    callBackHandlersClone.RemoveAt(i--);
                                    break;
                                }
                            }
                        }
                    }
                }

                foreach (string controlTypeName in callServerControlCollection)
                {
                    foreach (WebControl callBackHandler in callBackHandlersClone)
                    {
                        string controlType = callBackHandler.GetType().Name;

                        if (controlTypeName == controlType)
                        {
                            IOlapCallbackHandler callBackElement = callBackHandler as IOlapCallbackHandler;
                            if (callBackElement != null)
                            {
                                if (controlAdded)
                                {
                                    htmlTextWriter.Write("$$");
                                }
                                controlAdded = true;
                                if (controlType == typeof(OlapToolbar).Name)
                                {
                                    htmlTextWriter.Write("<OlapControl id=" + callBackHandler.ClientID + " type=\"toolbar\">");
                                }
                                else if (controlType == typeof(OlapStatusMessage).Name)
                                {
                                    htmlTextWriter.Write("<OlapControl id=" + callBackHandler.ClientID + " type=\"statusMessage\">");
                                }
                                else if (controlType == typeof(OlapTabPanels).Name)
                                {
                                    htmlTextWriter.Write("<OlapControl id=" + callBackHandler.ClientID + " type=\"tabPanels\">");
                                }
                                else
                                {
                                    htmlTextWriter.Write("<OlapControl id=" + callBackHandler.ClientID + ">");
                                }

                                callBackElement.PopulateCallbackContent(htmlTextWriter, string.Empty);
                                htmlTextWriter.Write("</OlapControl>");
                            }
                        }
                    }
                }

                if (controlIDs.IndexOf(typeof(OlapTabPanels).Name) != -1 || controlIDs.IndexOf(typeof(OlapToolbar).Name) != -1)
                {
                    foreach (WebControl callBackHandler in this.callbackControls)
                    {
                        string controlType = callBackHandler.GetType().Name;

                        if (controlType == typeof(OlapToolbar).Name)
                        {
                            IOlapCallbackHandler callBackElement = callBackHandler as IOlapCallbackHandler;
                            if (callBackElement != null)
                            {
                                if (controlAdded)
                                {
                                    htmlTextWriter.Write("$$");
                                }
                                controlAdded = true;
                                htmlTextWriter.Write("<OlapControl id=" + callBackHandler.ClientID + " var=\"clientManager\">");
                                callBackElement.PopulateCallbackContent(htmlTextWriter, "clientManager");
                                htmlTextWriter.Write("</OlapControl>");
                            }
                        }
                    }
                }

                // Fragments the web controls keep in their own registry (popup menus) travel the same way.
                ArrayList fragments = new ArrayList(ClientScriptHelper.GetSessionList());
                fragments.AddRange(ChartCommands.ScriptRegistry.GetScriptList());
                foreach (DictionaryEntry entry in fragments)
                {
                    if (controlAdded)
                    {
                        htmlTextWriter.Write("$$");
                    }
                    htmlTextWriter.Write("<OlapControl id=" + entry.Key + ">" + entry.Value + "</OlapControl>");
                    controlAdded = true;
                }

                string controlContent = ClientScriptHelper.FlushScripts() + ChartCommands.ScriptRegistry.FlushStartupScripts();
                if (controlContent.Length > 0)
                {
                    if (controlAdded)
                    {
                        htmlTextWriter.Write("$$");
                    }

                    htmlTextWriter.Write("<OlapControl var=\"controlContent\">" + controlContent + "</OlapControl>");
                }
            }

            // Persist the state before the callback result is returned.
            SavePersistenceData();

            return builder.ToString();
        }

        /// <summary>
        /// Raises the callback event for an asynchronous callback.
        /// </summary>
        /// <param name="eventArgument">The uniqueIDs of the control which caused the client callback.</param>
        void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
        {
            this.callbackArgument = eventArgument;
        }

        private bool ContainsControlDeep(ControlCollection parentControlCollection, Control childControl)
        {
            if (parentControlCollection.Contains(childControl))
            {
                return true;
            }

            foreach (Control control in parentControlCollection)
            {
                if (control.Controls.Count > 0 && ContainsControlDeep(control.Controls, childControl))
                {
                    return true;
                }
            }

            return false;
        }

        private Control FindControlByUniqueId(ControlCollection controlCollection, string uniqueName)
        {
            foreach (Control control in controlCollection)
            {
                if (control.UniqueID == uniqueName)
                {
                    return control;
                }
                else
                {
                    if (control.Controls.Count > 0)
                    {
                        Control foundControl = FindControlByUniqueId(control.Controls, uniqueName);
                        if (foundControl != null)
                        {
                            return foundControl;
                        }
                    }
                }
            }
            return null;
        }

        private ArrayList FilterDesignTimeItems(ArrayList originalControlsCollection)
        {
            if (!DesignMode || Page == null) return originalControlsCollection;

            try
            {
                Control ctlControl = Page.FindControl(UniqueID);//this only fixes if we mix Visible webcontrols and this control in the callbackhandler collection. We'll keep the hidden control code in the get callback events.
            }
            catch { } //This error occurs while the designer is rendering the control to the page during design time.

            ArrayList filteredControlCollection = new ArrayList();
            foreach (object control in originalControlsCollection)
            {
                if (control is Control)
                {
                    Control newControl = control as Control;
                    Control foundControl = FindControlByUniqueId(Page.Controls, newControl.UniqueID);
                    if (!filteredControlCollection.Contains(foundControl))
                    {
                        filteredControlCollection.Add(control);
                    }
                }
                else
                {
                    filteredControlCollection.Add(control);
                }
            }
            return filteredControlCollection;
        }

        #region ITollbarClientProvider Members

        /// <summary>
        /// Gets the collection of toolbar clients managed by this provider.
        /// </summary>
        /// <value>The toolbar clients.</value>
        System.Collections.Generic.List<IToolbarClient> ITollbarClientProvider.ToolbarClients
        {
            get
            {
                List<IToolbarClient> clientToolbars = new List<IToolbarClient>();
                ArrayList controls = callbackControls;

                foreach (object control in controls)
                {
                    if (control is IToolbarClient)
                    {
                        clientToolbars.Add(control as IToolbarClient);
                    }
                }

                if (this != null)
                {
                    clientToolbars.Add(this);
                }

                return clientToolbars;
            }
        }

        #endregion

        #region IToolbarClient Members

        string IToolbarClient.ToolbarClientID
        {
            get { return ((IToolbarClient)ToolbarSettings).ToolbarClientID; }
        }

        IEnumerable<ICommand> IToolbarClient.Commands
        {
            get { return ((IToolbarClient)ToolbarSettings).Commands; }
        }

        int IToolbarClient.GroupOrderBase
        {
            get { return ((IToolbarClient)ToolbarSettings).GroupOrderBase; }
        }

        bool IToolbarClient.IsChanged
        {
            get { return ((IToolbarClient)ToolbarSettings).IsChanged; }
            set { ((IToolbarClient)ToolbarSettings).IsChanged = value; }
        }

        #endregion

        /// <summary>
        /// IPostBackEventHandler.RaisePostBackEvent implementation.
        /// </summary>
        /// <param name="eventArgument"></param>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument.StartsWith("olap"))
            {
                string[] args = eventArgument.Split('/');
                if (args.Length > 1)
                {
                    switch (args[1])
                    {
                        case "dimension":
                            DataAxisType dimensionType;

                            if (args.Length > 2)
                            {
                                if (args[2] == "all")
                                {
                                    OnDataAxisDimensionsChanged(DataAxisType.Series);
                                    OnDataAxisDimensionsChanged(DataAxisType.Categorical);
                                    OnDataAxisDimensionsChanged(DataAxisType.Slicer);
                                }
                                else
                                {
                                    dimensionType = (DataAxisType)Enum.Parse(typeof(DataAxisType), args[2]);
                                    OnDataAxisDimensionsChanged(dimensionType);
                                }
                            }
                            break;
                        case "schema":
                            OnOlapReportsChanged();

                            OnCurrentOlapReportChanged(CurrentOlapReport);
                            OnDataAxisDimensionsChanged(DataAxisType.Series, false);
                            OnDataAxisDimensionsChanged(DataAxisType.Categorical, false);
                            OnDataAxisDimensionsChanged(DataAxisType.Slicer, false);
                            OnCurrentCubeChanged();
                            break;
                    }
                }
            }
            else
            {
                OnCommand(new CommandEventArgs(eventArgument, this));
            }
        }

        private string ReplaceAxisKeywords(string text, DataAxisType axisType)
        {
            AxisDescriptor axis = null;

            axis = GetAxisDescriptor(axisType);

            string sortOrder = this.GetLocalizationInfo(axis.SortingAndFiltering.SortOrder.ToString()).Text;
            string axisText = this.GetLocalizationInfo(axisType.ToString()).Text;
            string formattedText = text;

            if (formattedText.IndexOf(ExtendedLocalizationKeywords.SortOrder) > -1)
            {
                formattedText = formattedText.Replace(ExtendedLocalizationKeywords.SortOrder, sortOrder);
            }

            if (formattedText.IndexOf(ExtendedLocalizationKeywords.MeasureName) > -1)
            {
                formattedText = formattedText.Replace(ExtendedLocalizationKeywords.MeasureName, this.ResolveMeasureCaption(axis.SortingAndFiltering.SortMeasure));
            }

            if (formattedText.IndexOf(ExtendedLocalizationKeywords.AxisText) > -1)
            {
                formattedText = formattedText.Replace(ExtendedLocalizationKeywords.AxisText, axisText);
            }

            return formattedText;
        }

        #endregion Methods

        /// <summary>
        /// Gets the localization parameters of this control.
        /// </summary>
        /// <value>The parameters.</value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public LocalizationParams Parameters
        {
            get
            {
                return new OlapManagerLocalizationParams();
            }
        }

        /// <summary>
        /// Saves the localization data for this control into the specified
        /// localization file, using the specified dialogs container.
        /// </summary>
        /// <param name="dialogs">The XmlElement container, typically a 
        /// dialogs element.</param>
        public void SaveLocalization(XmlElement dialogs)
        {
            this.LocalizationManager.SaveControl(dialogs, this);
        }

        /// <summary>
        /// Used to dynamically change localization text.
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public string ReplaceLocalizationKeywords(string src, OlapReport report)
        {
            if (src.Contains(ExtendedLocalizationKeywords.ReportName))
            {
                return src.Replace(ExtendedLocalizationKeywords.ReportName, report.Name);
            }

            return src;
        }

        /// <summary>
        /// Returns the ILocalizableStrings interface for this control.
        /// </summary>
        /// <value></value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public OlapManagerStrings LocalizableStrings
        {
            get
            {
                return this.managerStrings;
            }
        }

        /// <summary>
        /// Gets the localized messages.
        /// </summary>
        /// <value>The messages.</value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public MessageStrings Messages
        {
            get
            {
                return this.messageStrings;
            }
        }

        private string GetLocalizedMeasureCaption(KpiExpression selection)
        {
            if (this.LocalizationManager.Enabled)
            {
                switch (selection.Name)
                {
                    case "Value":
                        return this.LocalizableStrings.KpiValueCaption;

                    case "Goal":
                        return this.LocalizableStrings.KpiGoalCaption;

                    case "Status":
                        return this.LocalizableStrings.KpiStatusCaption;

                    case "Trend":
                        return this.LocalizableStrings.KpiTrendCaption;
                }
            }

            return selection.Caption;
        }

        /// <summary>
        /// Returns the appropriate caption text of the specified axis.
        /// </summary>
        /// <param name="dataAxisType"></param>
        /// <returns></returns>
        public string GetAxisText(DataAxisType dataAxisType)
        {
            return this.GetLocalizationInfo(dataAxisType.ToString()).Text;
        }

        /// <summary>
        /// Notifies the registered handlers that the control has been localized.
        /// </summary>
        public void OnLocalized(object sender, EventArgs e)
        {
            if (localizedHandler != null)
            {
                localizedHandler(sender, e);
            }
        }

        internal void AddLocalizedHandler(EventHandler handler)
        {
            localizedHandler += handler;
        }

        internal void RemoveLocalizedHandler(EventHandler handler)
        {
            localizedHandler -= handler;
        }

        /// <summary>
        /// Used to dynamically change localization text.
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public string ReplaceLocalizationKeywords(string src, DataAxisType dataAxisType)
        {
            return this.ReplaceAxisKeywords(src, dataAxisType);
        }

        #region Internal Methods

        /// <summary>
        /// Adds the specified KPI graphic to the manager control.
        /// </summary>
        /// <param name="expression">KPI expression.</param>
        /// <param name="graphicsName">KPI graphics name.</param>
        /// <param name="start">Lower value of interval.</param>
        /// <param name="end">Upper value of interval.</param>
        /// <param name="image">Image content.</param>
        public void AddKpiImage(string expression, string graphicsName, decimal start, decimal end, string image)
        {
            Dictionary<string, DecimalRangeMap> expHash = null;
            expression = expression.ToLower();
            graphicsName = graphicsName.ToLower();

            if (this.controlEntries.ContainsKey(expression))
            {
                expHash = this.controlEntries[expression];
            }
            else
            {
                expHash = new Dictionary<string, DecimalRangeMap>();
                this.controlEntries[expression] = expHash;
            }

            DecimalRangeMap gpStore = null;
            if (expHash.ContainsKey(graphicsName))
            {
                gpStore = expHash[graphicsName];
            }
            else
            {
                gpStore = new DecimalRangeMap();
                expHash[graphicsName] = gpStore;
            }

            DecimalRange interval = new DecimalRange(start, end);
            gpStore[interval] = image;
        }

        /// <summary>
        /// Gets the image for the specified expression, graphics and value.
        /// </summary>
        /// <param name="expression">KPI expression.</param>
        /// <param name="graphicsName">KPI graphics.</param>
        /// <param name="number">KPI expression value.</param>
        /// <returns>Image which belongs to expression and value, otherwise String.Empty.</returns>
        /// <remarks>If graphics are not defined, then the first available graphic will be used.</remarks>
        public string GetKpiImage(string expression, string graphicsName, decimal number)
        {
            expression = expression.ToLower();
            graphicsName = graphicsName.ToLower();

            if (!this.controlEntries.ContainsKey(expression))
            {
                return string.Empty;
            }

            if (this.controlEntries[expression].ContainsKey(graphicsName))
            {
                return this.controlEntries[expression][graphicsName].LookupValue(number);
            }

            if (this.controlEntries[expression].Count > 0)
            {
                IEnumerator iter = (IEnumerator)this.controlEntries[expression].Keys.GetEnumerator();
                iter.MoveNext();
                return this.controlEntries[expression][(string)iter.Current].LookupValue(number);
            }

            return string.Empty;
        }

        /// <summary>
        /// Removes all specified KPI graphics.
        /// </summary>
        /// <param name="expression">KPI expression.</param>
        /// <param name="graphicsName">KPI graphics name.</param>
        public void DeleteKpiImages(string expression, string graphicsName)
        {
            expression = expression.ToLower();
            graphicsName = graphicsName.ToLower();

            if (!this.controlEntries.ContainsKey(expression))
            {
                return;
            }

            this.controlEntries[expression].Remove(graphicsName);
        }

        /// <summary>
        /// Removes a specified KPI graphic.
        /// </summary>
        /// <param name="expression">KPI expression.</param>
        /// <param name="graphicsName">KPI graphics name.</param>
        /// <param name="start">Lower value of interval.</param>
        /// <param name="end">Upper value of interval.</param>
        public void DeleteKpiImage(string expression, string graphicsName, decimal start, decimal end)
        {
            expression = expression.ToLower();
            graphicsName = graphicsName.ToLower();

            if (!this.controlEntries.ContainsKey(expression) || !this.controlEntries[expression].ContainsKey(graphicsName))
            {
                return;
            }

            DecimalRange interval = new DecimalRange(start, end);

            if (this.controlEntries[expression][graphicsName].ContainsKey(interval))
            {
                this.controlEntries[expression][graphicsName].Remove(interval);
            }
        }

        private Level ResolveLevel(DimensionDescriptor dimension)
        {
            string levelName = dimension.LevelName;

            if (string.IsNullOrEmpty(dimension.LevelName))
            {
                Dimension dimInfo = dimension.GetDimension(GetDataSchema());
                if (dimInfo == null)
                    return null;
                return dimInfo.GetDefaultLevel();
            }
            else
            {
                Level level = GetDataSchema().FindLevelByUniqueName(levelName);

                if (level == null)
                {
                    level = GetDataSchema().FindLevelByName(dimension.DimensionName, levelName);
                }
                return level;
            }
        }


        public void RemoveDimensionFromExpandedTuples(AxisDescriptor axis, DimensionDescriptor dimensionDescriptor)
        {
            PruneExpandedTuples(axis, dimensionDescriptor, false);
        }

        /// <summary>
        /// Checks "compare" value against another hierarchy (which can be null).
        /// If the unique names of both hierarchies are the same, then
        /// true is returned.
        /// </summary>
        private bool AreSameHierarchy(Hierarchy compare, Hierarchy hier)
        {
            if (compare == null || hier == null)
                return false;

            if (compare.UniqueName == hier.UniqueName)
                return true;

            return false;
        }

        /// <summary>
        /// Removes the given dimension from all tuples in the expanded tuples collection(s).
        /// When simplify is set to true, tuples containing the dimension are dropped entirely.
        /// </summary>
        internal void PruneExpandedTuples(AxisDescriptor axis, DimensionDescriptor dimensionDescriptor, bool simplify)
        {
            currentLevel = ResolveLevel(dimensionDescriptor);

            List<string> newTuples = new List<string>();
            List<string> removeKeys = new List<string>();
            Hierarchy hier = dimensionDescriptor.GetHierarchy(GetDataSchema());

            // Iterate through all expanded tuples in the current axis
            for (int i = 0; i < axis.ExpandedTuples.Count; i++)
            {
                string key = axis.ExpandedTuples[i];
                StringBuilder newKey = new StringBuilder();

                // Split the tuple on it's commas and going through each of the unique names
                string[] uniqueNames = SplitUniqueName(key);
                bool actualDescendsFromPrevious = false;
                int idx = 0;

                foreach (string uniqueName in uniqueNames)
                {
                    Member member = GetDataSchema().FindMemberByUniqueName(uniqueName, false);
                    if(member == null)
                    {
                        member = GetDataSchema().FindMemberByName(uniqueName, false);
                    }

                    if (member != null)
                    {
                        //Don't add a tuple if the dimension level being added exists in the tuple
                        //ex: Don't add any tuples containing month when a month level and dim is added
                        if (MemberBelongsTo(member, dimensionDescriptor.DimensionName, hier))
                        {
                            if (simplify)
                            {
                                //we have to remove these anyways 'cause they interfer with the simplify logic when it comes down to looking back at more than 1 previous and the current generation
                                actualDescendsFromPrevious = true;
                                break;
                            }
                            else
                            {
                                idx++;
                                continue;
                            }
                        }


                        string previousUniqueName = string.Empty;
                        if (idx == uniqueNames.Length - 2)
                        {
                            previousUniqueName = uniqueNames[idx + 1];
                            Member previous = this.GetDataSchema().FindMemberByUniqueName(previousUniqueName, true);
                            if (previous == null)
                            {
                                previous = this.GetDataSchema().FindMemberByName(previousUniqueName, true);
                            }
                            if (previous != null)
                            {
                                string originalDimName = string.Empty;
                                Dimension originalDim = previous.GetDimension();
                                if (originalDim != null)
                                {
                                    originalDimName = originalDim.Name;
                                }

                                if (MemberBelongsTo(previous, dimensionDescriptor.DimensionName, hier))
                                {
                                    //Drop the tuple unless the member is in the parent list of the other member's dimension
                                    DimensionDescriptor dimensionDescriptor2 = axis.Dimensions.FindByName(originalDimName);

                                    if (null == dimensionDescriptor2
                                        || (null != dimensionDescriptor2 && !dimensionDescriptor2.ParentList.Contains(uniqueName)))
                                    {
                                        actualDescendsFromPrevious = true;
                                        break;
                                    }
                                }
                            }
                        }

                        newKey.AppendFormat("{0},", uniqueName);
                        idx++;
                    }
                }

                removeKeys.Add(key);

                if (!actualDescendsFromPrevious && newKey.Length > 1)
                {
                    newKey = newKey.Remove(newKey.Length - 1, 1);
                    if (!newTuples.Contains(newKey.ToString()))
                    {
                        newTuples.Add(newKey.ToString());
                    }
                }
            }

            // Remove the keys from both the axis' expanded tuples and the object graph's
            foreach (string expandedTuple in removeKeys)
            {
                activeReport.ExpandedTuples.Remove(expandedTuple);
                axis.ExpandedTuples.Remove(expandedTuple);
            }
            foreach (string newTuple in newTuples)
            {
                ExpandTuple(axis, newTuple);

            }
        }

        private void AppendTupleMembers(StringBuilder newKey, DimensionDescriptor dimDescriptorIdentifyingHeir, Hierarchy hier, List<Member> tuples, int curLevel, int tuplesStartIndex)
        {
            BuildTupleText(newKey, null, dimDescriptorIdentifyingHeir, hier, tuples, curLevel, tuplesStartIndex, false);
        }

        private bool MemberBelongsTo(Member member, string originalDimName, Hierarchy hier)
        {
            Hierarchy memberHier = member.GetHierarchy();

            if (hier != null && memberHier != null)
            {
                return (memberHier.UniqueName == hier.UniqueName || memberHier.Name == hier.Name);
            }
            else
            {
                Dimension dim = member.GetDimension();
                if (dim != null)
                {
                    if (originalDimName == dim.Name || originalDimName == dim.UniqueName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool BuildTupleText(StringBuilder newKey, AxisDescriptor axis, DimensionDescriptor dimDescriptorIdentifyingHeir, Hierarchy hier, List<Member> tuples, int curLevel, int tuplesStartIndex, bool descendantsRelation)
        {
            if (curLevel > tuples.Count)
            {
                return false;
            }

            //Only add the segments of tuples leading up to the one we are modifying aka the tuple was just simplified
            for (int i = tuplesStartIndex; i < curLevel; i++)
            {
                if (!MemberBelongsTo(tuples[i], dimDescriptorIdentifyingHeir.DimensionName, hier))
                {
                    if (descendantsRelation)
                    {
                        if (i == curLevel - 1 ||
                            (i == curLevel - 2 && MemberBelongsTo(tuples[curLevel - 1], dimDescriptorIdentifyingHeir.DimensionName, hier)))
                        {
                            DimensionDescriptor dimDesc = axis.Dimensions.FindByName(tuples[i].GetDimension().Name);

                            //Block if the dim in question isn't part of the axis or the member in question isn't in the parent's list
                            if (null != dimDesc && dimDesc.ParentList.Contains(tuples[i].UniqueName))
                            {
                                newKey.AppendFormat("{0},", tuples[i].UniqueName);
                                continue;
                            }
                            else
                            {
                                newKey.Remove(0, newKey.Length);
                                return false;
                            }
                        }
                    }

                    newKey.AppendFormat("{0},", tuples[i].UniqueName);
                }
            }

            return true;
        }


        public void UpdateExpandedTuples(AxisDescriptor axisDescriptor, DimensionDescriptor dimensionDescriptor)
        {
            int index = axisDescriptor.Dimensions.IndexOf(dimensionDescriptor);
            UpdateExpandedTuples(axisDescriptor, dimensionDescriptor, index, index);
        }


        /// <summary>
        /// Updates the expanded tuples of the axis descriptor for the specified dimension.
        /// </summary>
        /// <param name="axisDescriptor"></param>
        /// <param name="dimensionDescriptor"></param>
        /// <param name="dimensionIndex"></param>
        public void UpdateExpandedTuples(AxisDescriptor axisDescriptor, DimensionDescriptor dimensionDescriptor, int dimensionIndex)
        {
            UpdateExpandedTuples(axisDescriptor, dimensionDescriptor, -1, dimensionIndex);
        }

        private void ExpandTuple(AxisDescriptor axis, string tupleToUpdate)
        {
            if (!activeReport.ExpandedTuples.Contains(tupleToUpdate))
            {
                activeReport.ExpandedTuples.Add(tupleToUpdate);
            }
            List<string> members = GetMembersFromTupleString(tupleToUpdate);
            foreach (string member in members)
            {
                if (!CanExpandMember(axis, member))
                {
                    return;
                }
               
            }
            
            if (!axis.ExpandedTuples.Contains(tupleToUpdate))
            {
                axis.ExpandedTuples.Add(tupleToUpdate);
            }
        }

        private bool CanExpandMember(AxisDescriptor axis, string memberUniqueName)
        {
            Level originalParentDimLevel = null;

            if (string.IsNullOrEmpty(memberUniqueName))
            {
                return true;
            }

            Member member = GetDataSchema().FindMemberByUniqueName(memberUniqueName, true);

            if (member == null)
            {
                return true;
            }

            Dimension originalParentDim = member.GetDimension();
            if (originalParentDim == null)
            {
                return true;
            }
            DimensionDescriptor originalParentDimDesc = axis.Dimensions.FindByName(string.Concat("[", originalParentDim.Name, "]"));

            if (null == originalParentDimDesc)
            {
                originalParentDimDesc = axis.Dimensions.FindByName(originalParentDim.Name);
            }

            if (null == originalParentDimDesc)
            {
                return true;
            }


            if (originalParentDimDesc.ShowAllParentLevels)
            {
                return true;
            }
            else
            {
                //this is how we are determining whether the UI usage allows for showing members from the 
                //parent level. the UI currently shows the parent > child dimensions IF the dimension has it's last active
                //level as the max depth hierarchical level of the dimension.
                originalParentDimLevel = ResolveLevel(originalParentDimDesc);

                if (null == originalParentDimLevel)
                {
                    return true;
                }

                if (null != member.ParentLevel && member.ParentLevel.LevelDepth < originalParentDimLevel.LevelDepth)
                {
                    return false;
                }

                return true;
            }
        }
        #endregion
    }
}
