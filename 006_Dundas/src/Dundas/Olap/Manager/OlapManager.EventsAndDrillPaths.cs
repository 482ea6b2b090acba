using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dundas.Olap.Data;
using ManagerSupport;

namespace Dundas.Olap.Manager
{
	/// <summary>
	/// Event handler types, names of the measures and KPIs pseudo-dimensions, parent lists and
	/// the expanded tuples of a changed axis.
	/// </summary>
	public partial class OlapManager : Control, ICallbackEventHandler, ITollbarClientProvider, IToolbarClient, IPostBackEventHandler, ILocalizableControl
	{
		#region Event handler types

		/// <summary>
		/// Handles the <see cref="CurrentOlapReportChanged"/> event.
		/// </summary>
		public delegate void CurrentOlapReportChangedEventHandler(object sender, ReportEventArgs e);

		/// <summary>
		/// Handles the <see cref="CurrentOlapReportUpdate"/> event.
		/// </summary>
		public delegate void CurrentOlapReportUpdateEventHandler(object sender, ReportEventArgs e);

		/// <summary>
		/// Handles the <see cref="ErrorDetected"/> event.
		/// </summary>
		public delegate void ErrorDetectedEventHandler(object sender, ErrorDetectedEventArgs e);

		/// <summary>
		/// Handles the <see cref="DataSchemaChanged"/> event.
		/// </summary>
		public delegate void DataSchemaChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Handles the <see cref="CurrentCubeChanged"/> event.
		/// </summary>
		public delegate void CurrentCubeChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Handles the <see cref="OlapReportsChanged"/> event.
		/// </summary>
		public delegate void OlapReportsChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Handles the <see cref="CellSetChanged"/> event.
		/// </summary>
		public delegate void CellSetChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Handles the <see cref="DataAxisDimensionsChanged"/> event.
		/// </summary>
		public delegate void DataAxisDimensionsChangedEventHandler(object sender, DataAxisDimensionsChangedEventArgs e);

		/// <summary>
		/// Handles the <see cref="DataAxisDimensionCollectionChanging"/> event.
		/// </summary>
		public delegate void DataAxisDimensionCollectionChangingEventHandler(object sender, DataAxisDimensionsChangingEventArgs e);

		#endregion // Event handler types

		#region Names

		/// <summary>
		/// Name of the measures pseudo-dimension of the axis descriptors.
		/// </summary>
		public const string MeasuresName = Measure.MeasuresName;

		/// <summary>
		/// Name of the KPIs pseudo-dimension of the axis descriptors.
		/// </summary>
		public const string KpisName = "KPIs";

		/// <summary>
		/// Key of the <see cref="Command"/> event handlers.
		/// </summary>
		private static readonly object commandEventKey = new object();

		#endregion // Names

		#region Methods

		/// <summary>
		/// Gets a text of the manager by its name, translated when the localization file holds a translation.
		/// </summary>
		/// <param name="key">The name of the text.</param>
		/// <returns>The text, or the name when the manager has no text of that name.</returns>
		public string GetLocalizeText(string key)
		{
			PropertyInfo property = typeof(DundasResSR).GetProperty(key, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			string text = property == null ? key : (string)property.GetValue(null, null);
			return this.LocalizationManager == null ? text : this.LocalizationManager.GetTranslatedValue(this, text);
		}

		/// <summary>
		/// Raises the <see cref="DrillUpDown"/> event.
		/// </summary>
		/// <param name="e">The drill command: its name tells the direction, its argument the drilled item.</param>
		protected virtual void OnDrillUpDown(CommandEventArgs e)
		{
			CommandEventHandler handler = (CommandEventHandler)Events["DrillUpDown"];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Adds the ancestors of the dimension's level members to its parent list.
		/// </summary>
		/// <param name="dimensionDescriptor">The dimension whose parent list is filled.</param>
		/// <param name="schema">The data schema of the current cube.</param>
		public void AddParentsToMembers(DimensionDescriptor dimensionDescriptor, CubeDataSchema schema)
		{
			Level level = this.ResolveLevel(dimensionDescriptor);
			if (level != null)
			{
				this.AddParentsToMembers(dimensionDescriptor, level.Members, schema, true);
			}
		}

		/// <summary>
		/// Adds the parents of the given members to the dimension's parent list, the members of the
		/// All level excepted.
		/// </summary>
		/// <param name="dimensionDescriptor">The dimension whose parent list is filled.</param>
		/// <param name="members">The members whose parents are added.</param>
		/// <param name="schema">The data schema of the current cube.</param>
		/// <param name="allAncestors">True to add every ancestor, false to add the direct parents only.</param>
		public void AddParentsToMembers(DimensionDescriptor dimensionDescriptor, MemberCollection members, CubeDataSchema schema, bool allAncestors)
		{
			if (members == null)
			{
				return;
			}
			foreach (Member member in members)
			{
				Member parent = member.ParentMember;
				while (parent != null && (parent.ParentLevel == null || parent.ParentLevel.LevelType != LevelType.All))
				{
					if (!dimensionDescriptor.ParentList.Contains(parent.UniqueName))
					{
						dimensionDescriptor.ParentList.Add(parent.UniqueName);
					}
					if (!allAncestors)
					{
						break;
					}
					parent = parent.ParentMember;
				}
			}
		}

		/// <summary>
		/// Makes the parent list of a dimension that shows all its parent levels fit a new level:
		/// members at or below the new level leave the list, the ancestors of the new level's
		/// members join it.
		/// </summary>
		/// <param name="dimensionDescriptor">The dimension whose level changes.</param>
		/// <param name="newLevel">The level the dimension changes to.</param>
		public void DrillPathUpdate(DimensionDescriptor dimensionDescriptor, Level newLevel)
		{
			CubeDataSchema schema = this.GetDataSchema();
			for (int i = dimensionDescriptor.ParentList.Count - 1; i >= 0; i--)
			{
				Member parent = schema.FindMemberByUniqueName(dimensionDescriptor.ParentList[i], false);
				if (parent == null || parent.LevelDepth >= newLevel.LevelDepth)
				{
					dimensionDescriptor.ParentList.RemoveAt(i);
				}
			}
			this.AddParentsToMembers(dimensionDescriptor, newLevel.Members, schema, true);
		}

		/// <summary>
		/// Puts a dimension back into the expanded tuple paths of an axis after the dimension has been
		/// added, moved or changed and its members have been pruned from the paths. Every path that
		/// reaches past the dimension's position gets one copy per member of the dimension on the axis,
		/// with that member at the position; the dimension's own expanded members are expanded again
		/// when it is the first dimension of the axis.
		/// </summary>
		/// <param name="axisDescriptor">The axis the dimension is on.</param>
		/// <param name="dimensionDescriptor">The dimension.</param>
		/// <param name="oldIndex">The former position of the dimension on the axis, or -1 when it is new on the axis.</param>
		/// <param name="newIndex">The position of the dimension on the axis, or -1 when it was appended.</param>
		public void UpdateExpandedTuples(AxisDescriptor axisDescriptor, DimensionDescriptor dimensionDescriptor, int oldIndex, int newIndex)
		{
			int position = (newIndex >= 0 && newIndex < axisDescriptor.Dimensions.Count) ? newIndex : axisDescriptor.Dimensions.IndexOf(dimensionDescriptor);
			if (position < 0)
			{
				return;
			}

			CubeDataSchema schema = this.GetDataSchema();
			Hierarchy hierarchy = dimensionDescriptor.GetHierarchy(schema);
			List<string> memberNames = null;
			List<string> paths = new List<string>();
			foreach (string path in axisDescriptor.ExpandedTuples)
			{
				paths.Add(path);
			}

			foreach (string path in paths)
			{
				List<string> parts = new List<string>(SplitUniqueName(path));
				if (parts.Count <= position)
				{
					continue;
				}
				Member member = schema.FindMemberByUniqueName(parts[position], false);
				if (member != null && this.MemberBelongsTo(member, dimensionDescriptor.DimensionName, hierarchy))
				{
					continue;
				}
				if (memberNames == null)
				{
					memberNames = this.GetAxisMemberNames(dimensionDescriptor, axisDescriptor);
				}
				axisDescriptor.ExpandedTuples.Remove(path);
				this.activeReport.ExpandedTuples.Remove(path);
				foreach (string memberName in memberNames)
				{
					parts.Insert(position, memberName);
					this.ExpandTuple(axisDescriptor, string.Join(",", parts.ToArray()));
					parts.RemoveAt(position);
				}
			}

			if (position == 0)
			{
				foreach (string parent in dimensionDescriptor.ParentList)
				{
					this.ExpandTuple(axisDescriptor, parent);
				}
			}
		}

		/// <summary>
		/// Gets the unique names of the members a dimension puts on an axis.
		/// </summary>
		private List<string> GetAxisMemberNames(DimensionDescriptor dimensionDescriptor, AxisDescriptor axisDescriptor)
		{
			List<string> names = new List<string>();
			if (dimensionDescriptor.Members.Count > 0)
			{
				foreach (DimensionMemberDescriptor member in dimensionDescriptor.Members)
				{
					names.Add(member.MemberUniqueName);
				}
			}
			else
			{
				Level level = this.ResolveLevel(dimensionDescriptor);
				if (level != null)
				{
					foreach (Member member in level.GetFilteredAndSortedMemberList(axisDescriptor))
					{
						names.Add(member.UniqueName);
					}
				}
			}
			return names;
		}

		#endregion // Methods
	}
}
