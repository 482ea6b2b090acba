/*
 * Turns the current OLAP report's settings into readable title text, and keeps dimension
 * descriptors filled with members from the cube schema. GetDataTitle swaps each placeholder token
 * in a format string for text built by the helpers below. The helpers read axis descriptors
 * through GetAxisDescriptor, cube metadata through GetDataSchema, and localized phrases through
 * LocalizableStrings, managerStrings and the sorted Items list. PopulateDimensionMembers wraps its
 * schema query in BeginDataAccess and EndDataAccess. Failures are sent to OnErrorDetected.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;

using System.Web.UI;
using Dundas.Olap;
using Dundas.Olap.Data;
using ManagerSupport;

namespace Dundas.Olap.Manager
{
	/// <summary>
	/// The Olap Manager Control.
	/// </summary>
	public partial class OlapManager : System.Web.UI.Control, System.Web.UI.ICallbackEventHandler, ITollbarClientProvider, IToolbarClient, IPostBackEventHandler, ILocalizableControl
	{
		/// <summary>
		/// GetLocalizationInfo binary-searches this list with ItemOrderComparer, so the list has to
		/// stay sorted by that comparer or lookups can miss entries that are present.
		/// </summary>
		internal ArrayList Items { get { return localizationInfos; } }

		// Adds members of the second descriptor that the first one does not contain yet.
		private DimensionDescriptor MergeDimensionMembers(DimensionDescriptor dsDs, DimensionDescriptor dvDs)
		{
			// Merges only when both descriptors name the same dimension and the source has
			// members; otherwise dsDs comes back unchanged. dsDs is changed in place and returned.
			// For example, if dsDs holds [Year].[2004] and dvDs holds [Year].[2004] and
			// [Year].[2005], only [Year].[2005] is added.
			if (dvDs != null && dsDs.DimensionName == dvDs.DimensionName && dvDs.Members.Count > 0)
			{
					foreach (DimensionMemberDescriptor dvDsMd in dvDs.Members)
					{
						bool add = true;
						foreach (DimensionMemberDescriptor dsDsMd in dsDs.Members)
						{
							// An empty unique name never counts as a match, so members without
							// unique names fall through to the plain-name test.
							if (dsDsMd.MemberUniqueName == dvDsMd.MemberUniqueName && dsDsMd.MemberUniqueName.Length > 0)
							{
								add = false;
								break;
							}
							else if (dsDsMd.MemberName == dvDsMd.MemberName && dsDsMd.MemberName.Length > 0 && dsDs.DimensionName != KpisName)
							{
								add = false;
								break;
							}
						}
						if (add)
						{
							dsDs.Members.Add(dvDsMd);
						}
					}
			}
			return dsDs;
		}

		// Gets axis descriptor by axis type.
		public AxisDescriptor GetAxisDescriptor(DataAxisType axisType)
		{
			// The enum value is used directly as an array index. An axis type at or beyond the
			// array's length gives null.
			int index = (int)axisType;
			if (index < this.CurrentOlapReport.AxisDescriptors.Length)
			{
				return this.CurrentOlapReport.AxisDescriptors[index];
			}
			return null;
		}
		
		// Adds all dimension members to the descriptor if necessary.
		private void PopulateDimensionMembers(DimensionDescriptor dimensionDescriptor, DataAxisType axisType, bool applyHierarchy)
		{
			// Check if dimension is empty.
			if (dimensionDescriptor.Members.Count == 0 ||
				(dimensionDescriptor.DimensionName != MeasuresName &&
				dimensionDescriptor.DimensionName != KpisName &&
				!dimensionDescriptor.IsNamedSetUsed &&
				dimensionDescriptor.LevelName.Length == 0))
			{
				// Reached when the descriptor has no members, or when it is an ordinary dimension
				// (not measures, not KPIs, not a named set) with no level chosen.
				CubeDataSchema dataSchema = GetDataSchema();
				if (dataSchema != null)
				{
					// Find dimension by name or unique name.
					Dimension dim = null;
					// The dimension may be matched by its name or its unique name, and the first
					// match wins.
					foreach (Dimension dimension in dataSchema.Dimensions)
					{
						if (dimension.Name == dimensionDescriptor.DimensionName ||
							dimension.UniqueName == dimensionDescriptor.DimensionName)
						{
							dim = dimension;
							break;
						}
					}

					// Find level by name or uninque name.
					if( dim != null )
					{
						Level level = null;
						if ( dimensionDescriptor.LevelName.Length > 0 )
						{
							// Inside each hierarchy, a unique-name match is tried before a
							// plain-name match. The hierarchy loop does not stop after a hit, so a
							// unique-name match in a later hierarchy replaces an earlier result.
							// The plain-name search runs only while nothing has been found.
							foreach ( Hierarchy hierarchy in dim.Hierarchies )
							{
								foreach ( Level l in hierarchy.Levels )
								{
									// Check unique names.
									if ( l.UniqueName.Length > 0 )
									{
										if ( l.UniqueName == dimensionDescriptor.LevelName )
										{
											level = l;
											break;
										}
									}
								}
								if ( level == null )
								{
									foreach ( Level l in hierarchy.Levels )
									{
										if ( l.Name == dimensionDescriptor.LevelName )
										{
											level = l;
											break;
										}
									}
								}
							}
						}
						// If no level was found, the default level is used. Its unique name is
						// written back only when the descriptor named no level, so an explicit
						// name that matched nothing is left as is.
						if ( level == null )
						{
							// Get default level.
							level = dim.GetDefaultLevel();
							if (level != null && dimensionDescriptor.LevelName.Length == 0)
							{
								dimensionDescriptor.LevelName = level.UniqueName;
							}
						}

						// Members are loaded only for an applied hierarchy, the measures
						// dimension, or a requested sort order, and only into an empty descriptor.
						if (applyHierarchy || dimensionDescriptor.DimensionName == MeasuresName || dimensionDescriptor.MemberSortOrder != MemberSortOrder.None)
						{
							if (level != null && dimensionDescriptor.Members.Count == 0)
							{
								// The catch calls EndDataAccess before reporting the error and
								// returning, so the access started here is closed on that path
								// too.
								BeginDataAccess();
								// Execute GetMemberList method of the corresponding dimension level. 
								MemberCollection levelMembers = null;
								try
								{
									// The member list is filtered and sorted using the settings of
									// the descriptor for this axis.
									levelMembers = level.GetFilteredAndSortedMemberList(this.GetAxisDescriptor(axisType));
								}
								catch (Exception ex)
								{
									EndDataAccess();
									OnErrorDetected(ex);
									return;
								}

								// Add all dimension members to the list.
								foreach (Member m in levelMembers)
								{
									dimensionDescriptor.Members.Add(m.Name, m.UniqueName);
								}
								EndDataAccess();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the report's DataTitleFormat as the template.
		/// </summary>
		public string GetDataTitle()
		{
			return GetDataTitle(this.CurrentOlapReport.DataTitleFormat);
		}

		public virtual string GetDataTitle(string format)
		{
			// At design time the format comes back with its placeholders unreplaced.
			if (DesignMode)
			{
				return format;
			}
			// Tokens are replaced in a fixed order, and each helper runs only when its token is
			// present. For example, with measure Sales, series dimension Product and categorical
			// dimension Time, "{MeasuresAndKPIs}{DataTitleBy}{MeasuresAttributes}" becomes Sales,
			// then the trimmed "by" text, then Product, the untrimmed "by" text and Time.
			string retStr = format;
			if (retStr.IndexOf("{DataTitleBy}") >= 0)
			{
				retStr = retStr.Replace("{DataTitleBy}", LocalizableStrings.DataTitleByText.Trim());
			}
			if (retStr.IndexOf("{DataTitleAnd}") >= 0)
			{
				retStr = retStr.Replace("{DataTitleAnd}", LocalizableStrings.DataTitleAndText.Trim());
			}
			if (retStr.IndexOf("{MeasuresAndKPIs}") >= 0)
			{
				retStr = retStr.Replace("{MeasuresAndKPIs}", GetMeasuresAndKpisText());
			}
			if (retStr.IndexOf("{MeasuresAttributes}") >= 0)
			{
				retStr = retStr.Replace("{MeasuresAttributes}", GetDimensionCaptionsText());
			}
			if (retStr.IndexOf("{SeriesMeasuresAttributes}") >= 0)
			{
				retStr = retStr.Replace("{SeriesMeasuresAttributes}", GetDimensionCaptionsText(DataAxisType.Series));
			}
			if (retStr.IndexOf("{CategoricalMeasuresAttributes}") >= 0)
			{
				retStr = retStr.Replace("{CategoricalMeasuresAttributes}", GetDimensionCaptionsText(DataAxisType.Categorical));
			}
			if (retStr.IndexOf("{SlicerMeasuresAttributes}") >= 0)
			{
				retStr = retStr.Replace("{SlicerMeasuresAttributes}", GetDimensionCaptionsText(DataAxisType.Slicer));
			}
			if (retStr.IndexOf("{HierarchyNames}") >= 0)
			{
				retStr = retStr.Replace("{HierarchyNames}", GetDimensionLevelsText());
			}
			if (retStr.IndexOf("{SeriesHierarchyNames}") >= 0)
			{
				retStr = retStr.Replace("{SeriesHierarchyNames}", GetDimensionLevelsText(DataAxisType.Series));
			}
			if (retStr.IndexOf("{CategoricalHierarchyNames}") >= 0)
			{
				retStr = retStr.Replace("{CategoricalHierarchyNames}", GetDimensionLevelsText(DataAxisType.Categorical));
			}
			if (retStr.IndexOf("{SlicerHierarchyNames}") >= 0)
			{
				retStr = retStr.Replace("{SlicerHierarchyNames}", GetDimensionLevelsText(DataAxisType.Slicer));
			}
			if (retStr.IndexOf("{SortingAndFiltering}") >= 0)
			{
				retStr = retStr.Replace("{SortingAndFiltering}", GetSortingAndFilteringText());
			}
			if (retStr.IndexOf("{Sorting}") >= 0)
			{
				retStr = retStr.Replace("{Sorting}", GetSortingText());
			}
			if (retStr.IndexOf("{Filtering}") >= 0)
			{
				retStr = retStr.Replace("{Filtering}", GetFilteringText());
			}
			if (retStr.IndexOf("{FilteringTopBottom}") >= 0)
			{
				retStr = retStr.Replace("{FilteringTopBottom}", GetFilteringTopBottomText());
			}
			return retStr;
		}

		/// <summary>
		/// Joins the top/bottom, filter and sort texts in that order, putting ";" only between
		/// non-empty parts. For example, "", "A" and "B" give "A;B".
		/// </summary>
		public string GetSortingAndFilteringText()
		{
			string retStr = string.Empty;
			string ttm = GetFilteringTopBottomText();
			if (ttm.Length > 0)
			{
				if (retStr.Length > 0)
				{
					retStr += ";";
				}
				retStr += ttm;
			}
			ttm = GetFilteringText();
			if (ttm.Length > 0)
			{
				if (retStr.Length > 0)
				{
					retStr += ";";
				}
				retStr += ttm;
			}
			ttm = GetSortingText();
			if (ttm.Length > 0)
			{
				if (retStr.Length > 0)
				{
					retStr += ";";
				}
				retStr += ttm;
			}
			return retStr;
		}

		/// <summary>
		/// Categorical text comes first, then series text, with ";" between them when both are
		/// non-empty.
		/// </summary>
		public string GetSortingText()
		{
			string retStr = GetSortingText(DataAxisType.Categorical);
			string ttm = GetSortingText(DataAxisType.Series);
			if (ttm.Length > 0)
			{
				if (retStr.Length > 0)
				{
					retStr += ";";
				}
				retStr += ttm;
			}
			return retStr;
		}
		/// <summary>
		/// Returns empty unless a sort order and a sort measure are both set. The enum names of the
		/// sort order and the axis serve as localization keys, and their localized text fills the
		/// SortOrder and AxisText keywords of SortingText.
		/// </summary>
		public string GetSortingText(DataAxisType axisType)
		{
			string retStr = string.Empty;
			AxisDescriptor axisDescr = GetAxisDescriptor(axisType);
			if (axisDescr.SortingAndFiltering.SortOrder != MemberSortOrder.None &&
				axisDescr.SortingAndFiltering.SortMeasure.Length > 0)
			{
				// Determine sort order text.
				string soTxt = GetLocalizationInfo(axisDescr.SortingAndFiltering.SortOrder.ToString()).Text;
				// Get axis name.
				string axisName = GetLocalizationInfo(axisType.ToString()).Text;
				// Format sorting text.
				retStr = LocalizableStrings.SortingText;
				if (retStr.IndexOf(ExtendedLocalizationKeywords.SortOrder) > -1)
				{
					retStr = retStr.Replace(ExtendedLocalizationKeywords.SortOrder, soTxt);
				}
				if (retStr.IndexOf(ExtendedLocalizationKeywords.MeasureName) > -1)
				{
					retStr = retStr.Replace(ExtendedLocalizationKeywords.MeasureName, ResolveMeasureCaption(axisDescr.SortingAndFiltering.SortMeasure));
				}
				if (retStr.IndexOf(ExtendedLocalizationKeywords.AxisText) > -1)
				{
					retStr = retStr.Replace(ExtendedLocalizationKeywords.AxisText, axisName);
				}
	
			}
			return retStr;
		}
		
		private LocalizationInfo GetLocalizationInfo(string Value)
		{
			// The probe uses Value as both key and text. When nothing is found, a new entry is
			// returned whose text is Value itself, so an untranslated enum name shows as is.
			int index = this.Items.BinarySearch(new LocalizationInfo(Value, Value), new ItemOrderComparer());

			if (index > -1)
			{
				return (LocalizationInfo)this.Items[index];
			}
			else
			{
				return new LocalizationInfo(Value, Value);
			}
		}

		public string GetFilteringText()
		{
			// Categorical text comes first, then series text, with ";" between them when both are
			// non-empty.
			string retStr = GetFilteringText(DataAxisType.Categorical);
			string ttm = GetFilteringText(DataAxisType.Series);
			if (ttm.Length > 0)
			{
				if (retStr.Length > 0)
				{
					retStr += ";";
				}
				retStr += ttm;
			}
			return retStr;
		}
	
		/// <summary>
		/// Returns empty unless a filter condition and a filter measure are both set. The text
		/// starts from managerStrings.FilteringText with the measure caption filled in.
		/// </summary>
		public string GetFilteringText(DataAxisType axisType)
		{
			string retStr = string.Empty;
			AxisDescriptor axisDescr = GetAxisDescriptor(axisType);
			if (axisDescr.SortingAndFiltering.FilterCondition != FilterCondition.None &&
				axisDescr.SortingAndFiltering.FilterMeasure.Length > 0)
			{
				if (retStr.Length > 0)
				{
					retStr += ";";
				}
				retStr = this.managerStrings.FilteringText;
				// Set measure caption.
				if (retStr.IndexOf(ExtendedLocalizationKeywords.MeasureName) > -1)
				{
					retStr = retStr.Replace(ExtendedLocalizationKeywords.MeasureName, ResolveMeasureCaption(axisDescr.SortingAndFiltering.FilterMeasure));
				}

				// Add condition and value.
				if (axisDescr.SortingAndFiltering.FilterCondition != FilterCondition.Between &&
					axisDescr.SortingAndFiltering.FilterCondition != FilterCondition.NotBetween)
				{
					// Simple conditions add an operator and a value; for example, GreaterThan with
					// 100 adds " > 100".
					retStr += " " + GetFilterConditionText(axisDescr.SortingAndFiltering.FilterCondition);
					retStr += " " + axisDescr.SortingAndFiltering.FilterValue.ToString();
				}
				// Add value2.
				else
				{
					// Between and NotBetween use their own localized template, filled with Value1
					// and Value2, in place of an operator.
					string txt;
					if (axisDescr.SortingAndFiltering.FilterCondition == FilterCondition.Between)
					{
						txt = this.managerStrings.Between;
					}
					else
					{
						txt = this.managerStrings.NotBetween;
					}
					if (txt.IndexOf(ExtendedLocalizationKeywords.Value1) > -1)
					{
						txt = txt.Replace(ExtendedLocalizationKeywords.Value1, axisDescr.SortingAndFiltering.FilterValue.ToString());
					}
					if (txt.IndexOf(ExtendedLocalizationKeywords.Value2) > -1)
					{
						txt = txt.Replace(ExtendedLocalizationKeywords.Value2, axisDescr.SortingAndFiltering.FilterValue2.ToString());
					}
					retStr += " " + txt;
				}
			}
			return retStr;
		}
		
		/// <summary>
		/// Maps each comparison condition to its operator symbol. Any other condition, including
		/// None, Between and NotBetween, gives an empty string.
		/// </summary>
		private string GetFilterConditionText(FilterCondition condition)
		{
			if (condition == FilterCondition.Equal)
			{
				return "=";
			}
			else if (condition == FilterCondition.GreaterThan)
			{
				return ">";
			}
			else if (condition == FilterCondition.GreaterThanOrEqual)
			{
				return ">=";
			}
			else if (condition == FilterCondition.Less)
			{
				return "<";
			}
			else if (condition == FilterCondition.LessOrEqual)
			{
				return "<=";
			}
			else if (condition == FilterCondition.NotEqual)
			{
				return "!=";
			}
			return string.Empty;
		}

		public string GetFilteringTopBottomText()
		{
			// Categorical text comes first, then series text, with ";" between them when both are
			// non-empty.
			string retStr = GetFilteringTopBottomText(DataAxisType.Categorical);
			string ttm = GetFilteringTopBottomText(DataAxisType.Series);
			if (ttm.Length > 0)
			{
				if (retStr.Length > 0)
				{
					retStr += ";";
				}
				retStr += ttm;
			}
			return retStr;
		}

		/// <summary>
		/// Returns empty unless a top/bottom type and its measure are both set.
		/// </summary>
		public string GetFilteringTopBottomText(DataAxisType axisType)
		{
			string retStr = string.Empty;
			AxisDescriptor axisDescr = GetAxisDescriptor(axisType);
			if ((axisDescr.SortingAndFiltering.FilterTopBottomType != FilterTopBottomType.None &&
				axisDescr.SortingAndFiltering.FilterTopBottomMeasure.Length > 0))
			{
				if (retStr.Length > 0)
				{
					retStr += ";";
				}
				if (axisDescr.SortingAndFiltering.FilterTopBottomType == FilterTopBottomType.Top)
				{
					retStr += this.managerStrings.TopText;
				}
				else
				{
					retStr += this.managerStrings.BottomText;
				}
				// The localized Top or Bottom word, followed by {Value}{Percent} placeholders,
				// goes into the SortOrder keyword of the template. The placeholders are filled
				// next; for example, Top with 10 in percent mode gives the Top word, then "10%".
				retStr = this.managerStrings.FilteringTopBottom.Replace(ExtendedLocalizationKeywords.SortOrder, retStr + "{Value}{Percent}");
				// Replace value.
				if (retStr.IndexOf("{Value}") > -1)
				{
					retStr = retStr.Replace("{Value}", axisDescr.SortingAndFiltering.FilterTopBottomValue.ToString());
				}
				// In percent mode the placeholder becomes "%"; any other value type removes it.
				if (axisDescr.SortingAndFiltering.FilterTopBottomValueType == FilterTopBottomValueType.Percent)
				{
					if (retStr.IndexOf("{Percent}") > -1)
					{
						retStr = retStr.Replace("{Percent}", "%");
					}
				}
				else
				{
					if (retStr.IndexOf("{Percent}") > -1)
					{
						retStr = retStr.Replace("{Percent}", "");
					}
				}
				// Set measure caption.
				if (retStr.IndexOf(ExtendedLocalizationKeywords.AxisText) > -1)
				{
					retStr = retStr.Replace(ExtendedLocalizationKeywords.AxisText, GetLocalizationInfo(axisType.ToString()).Text);
				}
				if (retStr.IndexOf(ExtendedLocalizationKeywords.MeasureName) > -1)
				{
					retStr = retStr.Replace(ExtendedLocalizationKeywords.MeasureName, ResolveMeasureCaption(axisDescr.SortingAndFiltering.FilterTopBottomMeasure));
				}
			}
			return retStr;
		}
		
		// Dimension captions of series and categorical axes.
		private string GetDimensionCaptionsText()
		{
			// Series captions come first, then categorical captions, joined by the untrimmed "by"
			// text.
			string retStr = GetDimensionCaptionsText(DataAxisType.Series);
			string catStr = GetDimensionCaptionsText(DataAxisType.Categorical);
			string retVal = retStr;
			if (catStr.Length > 0)
			{
				if (retVal.Length > 0)
				{
					retVal += this.LocalizableStrings.DataTitleByText;
				}
				retVal += catStr;
			}
			return retVal;
		}
		private string GetDimensionCaptionsText(DataAxisType axisType)
		{
			// The schema is read without a null check. Any exception is reported through
			// OnErrorDetected, and the text built so far is returned.
			string retStr = string.Empty;
			try
			{
				CubeDataSchema schema = GetDataSchema();
				AxisDescriptor axisDescr = GetAxisDescriptor(axisType);
				// Dimensions are walked from last to first, so the text lists them in reverse
				// order.
				for (int dimIndex = axisDescr.Dimensions.Count - 1; dimIndex >= 0; dimIndex--)
				{
					DimensionDescriptor dimDescr = axisDescr.Dimensions[dimIndex];
					// Measures processing.
					if (dimDescr.DimensionName == MeasuresName)
					{
						continue;
					}
					// KPIs processing.
					else if (dimDescr.DimensionName == KpisName)
					{
						continue;
					}
					// Named sets processing.
					if (dimDescr.IsNamedSetUsed)
					{
						// A named set adds its ToString text. A named set not found in the schema
						// adds nothing.
						foreach (NamedSet ns in schema.NamedSets)
						{
							if (ns.Name == dimDescr.NamedSetName)
							{
								if (retStr.Length > 0)
								{
									retStr += this.LocalizableStrings.DataTitleByText;
								}
								retStr += ns.ToString();
								break;
							}
						}
						continue;
					}
					// Other dimensions.
					Dimension dim = schema.Dimensions.FindByName(dimDescr.DimensionName);
					// The dimension type is compared by its enum name, so "Detail" dimensions add
					// nothing.
					if (dim != null && dim.DimensionType.ToString() != "Detail")
					{
						// On the slicer, each dimension shows as "Caption:" followed by its
						// members joined with "; ", and dimensions are joined by the "and" text.
						// On other axes only the caption is added, joined by the "by" text.
						if (axisType == DataAxisType.Slicer)
						{
							if (retStr.Length > 0)
							{
								retStr += this.LocalizableStrings.DataTitleAndText;
							}
							retStr += dim.Caption + ":";
							StringBuilder memberSB = new StringBuilder();
							if (dimDescr.Members.Count > 0)
							{
								foreach (DimensionMemberDescriptor mdd in dimDescr.Members)
								{
									// A member's label is its schema caption, or else its
									// descriptor name, or else its unique name. For example,
									// [Time].[2004] with caption 2004 gives "Time:2004".
									Member member = schema.FindMemberByUniqueName(mdd.MemberUniqueName, true);
									if (memberSB.Length > 0)
									{
										memberSB.Append("; ");
									}
									if (member != null)
									{
										memberSB.Append(member.Caption);
									}
									else if (mdd.MemberName != null && mdd.MemberName.Length > 0)
									{
										memberSB.Append(mdd.MemberName);
									}
									else
									{
										memberSB.Append(mdd.MemberUniqueName);
									}
								}
								retStr += memberSB.ToString();
							}
						}
						else
						{
							if (retStr.Length > 0)
							{
								retStr += this.LocalizableStrings.DataTitleByText;
							}
							retStr += dim.Caption;
						}
					}
				}
			}
			catch(Exception ex)
			{
				OnErrorDetected(ex);
			}
			return retStr;
		}
		
		// Dimension levels of series and categorical axes.
		private string GetDimensionLevelsText()
		{
			// Series levels come first, then categorical levels, joined by the untrimmed "by"
			// text.
			string retStr = GetDimensionLevelsText(DataAxisType.Series);
			string catStr = GetDimensionLevelsText(DataAxisType.Categorical);
			string retVal = retStr;
			if (catStr.Length > 0)
			{
				if (retVal.Length > 0)
				{
					retVal += this.LocalizableStrings.DataTitleByText;
				}
				retVal += catStr;
			}
			return retVal;
		}
		private string GetDimensionLevelsText(DataAxisType axisType)
		{
			// Works like the caption text but prefers level names, and only the measures dimension
			// is skipped here. Exceptions are reported and the text built so far is returned.
			string retStr = string.Empty;
			try
			{
				CubeDataSchema schema = GetDataSchema();
				AxisDescriptor axisDescr = GetAxisDescriptor(axisType);
				for (int dimIndex = axisDescr.Dimensions.Count - 1; dimIndex >= 0; dimIndex--)
				{
					DimensionDescriptor dimDescr = axisDescr.Dimensions[dimIndex];
					// Measures processing.
					if (dimDescr.DimensionName == MeasuresName)
					{
						continue;
					}
					// Named sets processing.
					if (dimDescr.IsNamedSetUsed)
					{
						foreach (NamedSet ns in schema.NamedSets)
						{
							if (ns.Name == dimDescr.NamedSetName)
							{
								if (retStr.Length > 0)
								{
									retStr += this.LocalizableStrings.DataTitleByText;
								}
								retStr += ns.ToString();
								break;
							}
						}
						continue;
					}
					// Other dimensions.
					Level level = null;
					if (dimDescr.LevelName.Length > 0)
					{
						// Looks up the level by unique name first, then by dimension name and
						// level name together.
						level = schema.FindLevelByUniqueName(dimDescr.LevelName);
						if ( level == null )
						{
							level = schema.FindLevelByName(dimDescr.DimensionName, dimDescr.LevelName);
						}
					}
					if (level != null)
					{
						// Levels are joined by the "by" text on data axes and by the "and" text on
						// the slicer.
						if (axisType != DataAxisType.Slicer)
						{
							if (retStr.Length > 0)
							{
								retStr += this.LocalizableStrings.DataTitleByText;
							}
							retStr += level.ToString();
						}
						else
						{
							if (retStr.Length > 0)
							{
								retStr += this.LocalizableStrings.DataTitleAndText;
							}
							retStr += level.ToString();
						}
					}
					else
					{
						// With no level resolved, this falls back to the same dimension-caption
						// and slicer-member text as GetDimensionCaptionsText.
						Dimension dim = schema.Dimensions.FindByName(dimDescr.DimensionName);
						if (dim != null && dim.DimensionType.ToString() != "Detail")
						{
							if (axisType == DataAxisType.Slicer)
							{
								if (retStr.Length > 0)
								{
									retStr += this.LocalizableStrings.DataTitleAndText;
								}
								retStr += dim.Caption + ":";
								StringBuilder memberSB = new StringBuilder();
								if (dimDescr.Members.Count > 0)
								{
									foreach (DimensionMemberDescriptor mdd in dimDescr.Members)
									{
										Member member = schema.FindMemberByUniqueName(mdd.MemberUniqueName, true);
										if (memberSB.Length > 0)
										{
											memberSB.Append("; ");
										}
										if (member != null)
										{
											memberSB.Append(member.Caption);
										}
										else if (mdd.MemberName != null && mdd.MemberName.Length > 0)
										{
											memberSB.Append(mdd.MemberName);
										}
										else
										{
											memberSB.Append(mdd.MemberUniqueName);
										}
									}
									retStr += memberSB.ToString();
								}
							}
							else
							{
								if (retStr.Length > 0)
								{
									retStr += this.LocalizableStrings.DataTitleByText;
								}
								retStr += dim.Caption;
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				OnErrorDetected(ex);
			}
			return retStr;
		}

		// Measures and KPIs
		private string GetMeasuresAndKpisText()
		{
			// Every axis is scanned, and on each axis only the first measures or KPIs dimension is
			// used, since both branches break. The count covers measures and KPIs together and
			// controls the trimming and the "and" join below.
			CubeDataSchema schema = GetDataSchema();
			if (schema == null)
			{
				return string.Empty;
			}
			int count = 0;
			string retStr = string.Empty;
			foreach (AxisDescriptor axisDescr in this.CurrentOlapReport.AxisDescriptors)
			{
				foreach (DimensionDescriptor dimDescr in axisDescr.Dimensions)
				{
					if (dimDescr.DimensionName == MeasuresName)
					{
						foreach (DimensionMemberDescriptor memberDescr in dimDescr.Members)
						{
							foreach (Measure m in schema.Measures)
							{
								// Because && binds tighter than ||, a measure matches on unique
								// name when the descriptor has one, and otherwise on plain name.
								if (memberDescr.MemberUniqueName.Length > 0 &&
									m.UniqueName == memberDescr.MemberUniqueName ||
									memberDescr.MemberUniqueName.Length == 0 &&
									m.Name == memberDescr.MemberName)
								{
									if (retStr.Length > 0)
									{
										retStr += "; ";
									}
									retStr += m.Caption;
									count++;
									break;
								}
							}
						}
						break;
					}
					if (dimDescr.DimensionName == KpisName)
					{
						// Puts a separator before the KPIs when an earlier axis already added
						// measures.
						if (retStr.Length > 0)
						{
							retStr += "; ";
						}
						foreach (DimensionMemberDescriptor memberDescr in dimDescr.Members)
						{
							// Find corresponding KPI in the schema by mdx.
							KpiExpression kpi = schema.KPIs.FindExpressionByMdx(memberDescr.MemberUniqueName);
							if (kpi != null)
							{
								// A KPI with a parent is shown as the parent caption, then ";",
								// then the KPI caption.
								if (kpi.Parent != null)
								{
									retStr += kpi.Parent.Caption + ";";
								}
								count++;
								retStr += kpi.Caption + "; ";
							}
						}
						// Each KPI ends with "; ", so once something has been counted the last two
						// characters are cut off.
						if (count > 0)
						{
							// Remove trailing separator.
							retStr = retStr.Substring(0, retStr.Length - 2);
						}
						break;
					}
				}
			}

			// Use the "and" text before the last item.
			if (count > 1)
			{
				// The last "; " becomes the "and" text; for example, "Sales; Cost; Profit" becomes
				// "Sales; Cost", the "and" text, then "Profit". The ";" after a KPI parent has no
				// space, so it is never picked here.
				int lastIndex = retStr.LastIndexOf("; ");
				if (lastIndex >= 0)
				{
					retStr = retStr.Substring(0, lastIndex) + this.LocalizableStrings.DataTitleAndText + retStr.Substring(lastIndex + 2);
				}
			}

			// Nothing selected, use the default measure.
			if (retStr.Length == 0 && schema.Measures.Count > 0)
			{
				// Find default measures hierarchy.
				Dimension mDim = schema.Dimensions.FindByUniqueName("[" + MeasuresName + "]");
				// With nothing selected, the caption comes from the default member of the default
				// hierarchy of the dimension whose unique name is MeasuresName in brackets.
				if (mDim != null)
				{
					// Get default measure name.
					Hierarchy mh = mDim.GetDefaultHierarchy();
					if (mh != null)
					{
						Measure m = schema.Measures.FindByUniqueName(mh.DefaultMemberUniqueName);
						if (m != null)
						{
							retStr = m.Caption;
						}
					}
				}
				// If the default cannot be resolved, the first measure's caption is used; the
				// Measures.Count check above keeps this index valid.
				if (retStr.Length == 0)
				{
					retStr = schema.Measures[0].Caption;
				}
			}
			return retStr;
		}
	}
}
