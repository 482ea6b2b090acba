/*
 * Edits the axes of the current OLAP report: it adds, replaces, removes and swaps dimension
 * descriptors, builds a default first query, and drills members down and back up. Each
 * AxisDescriptor holds dimension descriptors whose member lists are edited in place. The expanded
 * tuples, which are the unique strings of drilled tuples, are kept both in
 * CurrentOlapReport.ExpandedTuples and in the ExpandedTuples list of their axis. The add, set and
 * remove methods first call OnDataAxisDimensionsChanging, where a false result cancels the edit,
 * then change the descriptors, call OnDataAxisDimensionsChanged for each changed axis and end with
 * LoadData. Collapsing goes through CollapseExpandedChildren, which hands each member that no
 * other expanded tuple still names to ReplaceMemberWithChildren; that method uses
 * RemoveMembersRecursive to strip the member's loaded descendants from the member list.
 */
namespace Dundas.Olap.Manager
{
    using Dundas.Olap.Data;
    using Dundas.Olap.Manager;
    using ManagerSupport;
    using System;
    using System.Collections.Generic;
    using System.Resources;
    using System.Web.UI;
    using Tuple = Dundas.Olap.Data.Tuple;

    public partial class OlapManager : Control, ICallbackEventHandler, ITollbarClientProvider, IToolbarClient, IPostBackEventHandler, ILocalizableControl
    {
        /// <summary>
        /// Takes the member's loaded descendants out of the member list of the matching dimension
        /// descriptor and puts the member back alone in its old place. With reloadCube false, as
        /// CollapseExpandedChildren calls it, only the descriptors change and no data is loaded.
        /// </summary>
        private void ReplaceMemberWithChildren(Tuple tuple, Member lastSelectedMemberToDrill, bool reloadCube)
        {
            // A null member can come from a failed FindMemberByUniqueName lookup in
            // CollapseExpandedChildren, so this case just returns.
            if (lastSelectedMemberToDrill == null)
            {
                return;
            }
            
            Dimension lastSelectedMemberDimension = lastSelectedMemberToDrill.GetDimension();
			if (lastSelectedMemberDimension == null)
            {
                return;
            }

            // The loop counter is cast to DataAxisType further down, so a descriptor's position in
            // AxisDescriptors serves as its axis type.
            int axisIndex = 0;
            foreach (AxisDescriptor axisDescriptor in CurrentOlapReport.AxisDescriptors)
            {
                foreach (DimensionDescriptor dimensionDescriptor in axisDescriptor.Dimensions)
                {
                    // Descriptors are matched by dimension name, so every axis is searched, the
                    // slicer included.
                    if (dimensionDescriptor.DimensionName == lastSelectedMemberDimension.Name)
                    {
                        // The member is taken off ParentList before anything can fail, so it
                        // counts as not drilled even when loading its children fails below.
                        dimensionDescriptor.ParentList.Remove(lastSelectedMemberToDrill.UniqueName);
                        // When one axis may hold several hierarchies of the same dimension, a
                        // descriptor built on another hierarchy is skipped. If either hierarchy is
                        // unknown, the descriptor still counts as a match.
                        if (this.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
                        {
                            Hierarchy dimensionDescriptorHierarchy = this.GetDimensionDescriptorHierarchy(dimensionDescriptor);
                            Hierarchy memberParentHierarchy = null;
                            if (lastSelectedMemberToDrill.ParentLevel != null)
                            {
                                memberParentHierarchy = lastSelectedMemberToDrill.ParentLevel.ParentHierarchy;
                            }

                            if ((memberParentHierarchy != null) && (dimensionDescriptorHierarchy != null) && (memberParentHierarchy.UniqueName != dimensionDescriptorHierarchy.UniqueName))
                            {
                                continue;
                            }
                        }

                        this.PopulateDimensionMembers(dimensionDescriptor, (DataAxisType)axisIndex, true);
                        int insertToMemberIndex = -1;
                        PropertyCollection insertToMemberPropertyCollection = null;
                        // Finds the member's own entry and keeps its position and properties, so
                        // the member can be put back where it was with the same properties.
                        for (int i = 0; i < dimensionDescriptor.Members.Count; i++)
                        {
                            DimensionMemberDescriptor dimensionMemberDescriptor = dimensionDescriptor.Members[i];
                            
                            if (this.MatchesMember(lastSelectedMemberToDrill, dimensionMemberDescriptor))
                            {
                                insertToMemberIndex = i;
                                insertToMemberPropertyCollection = dimensionMemberDescriptor.Properties;
                                break;
                            }
                        }

                        // Reading ChildMembers can hit the server. A failure is passed to
                        // OnErrorDetected and ends the method, leaving the member list unchanged.
                        MemberCollection lastSelectedMemberChildMembers = null;
                        try
                        {
                            lastSelectedMemberChildMembers = lastSelectedMemberToDrill.ChildMembers;
                        }
                        catch(Exception ex)
                        {
                            this.OnErrorDetected(ex);
                            return;
                        }

                        // Example: Members [A, A1, A2, B] and drilled member A at index 0 with
                        // children A1 and A2. Removing A gives [A1, A2, B], the recursive removal
                        // gives [B], and inserting a fresh A at index 0 gives [A, B].
                        if (insertToMemberIndex >= 0)
                        {
                            dimensionDescriptor.Members.RemoveAt(insertToMemberIndex);
                        }

                        // Runs even when the member itself was not in the list, so its descendants
                        // are still cleared.
                        this.RemoveMembersRecursive(lastSelectedMemberChildMembers, dimensionDescriptor);
                        if (insertToMemberIndex >= 0) 
                        {
                            DimensionMemberDescriptor dimensionMemberDescriptorToAdd = new DimensionMemberDescriptor(lastSelectedMemberToDrill.Name, lastSelectedMemberToDrill.UniqueName);
                            dimensionDescriptor.Members.Insert(insertToMemberIndex, dimensionMemberDescriptorToAdd);
                            // The properties of the old entry are copied one by one onto the new
                            // descriptor.
                            if (insertToMemberPropertyCollection != null)
                            {
                                foreach (Property property in insertToMemberPropertyCollection)
                                {
                                    dimensionMemberDescriptorToAdd.Properties.Add(property);
                                }
                            }
                            
                            lastSelectedMemberToDrill.ResetChildInfo();
                        }

                        // A reload notifies the axis, resets its page index and loads the data
                        // again.
                        if (true == reloadCube)
                        {
                            this.OnDataAxisDimensionsChanged((DataAxisType)axisIndex, false);
                            this.ResetAxisPageIndex((DataAxisType)axisIndex);
                            this.LoadData();
                        }

                        // Stops at the first matching descriptor on this axis; the outer loop
                        // still goes on to the next axes.
                        break;
                    }
                }

                axisIndex++;
            }
        }

        /// <summary>
        /// Expands the last member of the tuple in place. Its filtered and sorted children are
        /// inserted into the member list right after it, and new expanded tuple paths are recorded
        /// for every existing expansion under this tuple.
        /// </summary>
        public void DrillDownMember(Tuple tuple)
        {
            // Nothing happens when the tuple is empty or its last member has no children.
            if ((tuple.Members.Count > 0) && (tuple.Members[tuple.Members.Count - 1].HasChildMembers))
            {
                Member memberToDrillDown = tuple.Members[tuple.Members.Count - 1];
                int axisIndex = 0;
                
                foreach (AxisDescriptor axisDescriptor in CurrentOlapReport.AxisDescriptors)
                {
                    foreach (DimensionDescriptor dimensionDescriptor in axisDescriptor.Dimensions)
                    {
                        // Every descriptor on every axis is populated and checked, because the
                        // drilled member's descriptor is found only by matching its members.
                        this.PopulateDimensionMembers(dimensionDescriptor, (DataAxisType)axisIndex, true);
                        DimensionMemberDescriptor dimensionMemberDescriptorFromMemberToDrillDown = new DimensionMemberDescriptor(memberToDrillDown.Name, memberToDrillDown.UniqueName);
                        // A member already present in the list is recorded in ParentList once, and
                        // duplicates are skipped.
                        if (dimensionDescriptor.Members.Contains(dimensionMemberDescriptorFromMemberToDrillDown) &&
                            (false == dimensionDescriptor.ParentList.Contains(dimensionMemberDescriptorFromMemberToDrillDown.MemberUniqueName)))
                        {
                            dimensionDescriptor.ParentList.Add(memberToDrillDown.UniqueName);
                        }

                        // Find the Member we are drilling down.
                        int index = 0;
                        foreach (DimensionMemberDescriptor dimensionMemberDescriptor in dimensionDescriptor.Members)
                        {
                            if (this.MatchesMember(memberToDrillDown, dimensionMemberDescriptor))
                            {
                                // The children go directly after the drilled member, so their
                                // insertion starts at the next index.
                                int insertChildMembersIndex = index + 1;
                                bool memberHierarchyChanged = false;

                                MemberCollection memberToDrillChildMembers = null;
                                try
                                {
                                    // The child list is filtered and sorted for this axis. A load
                                    // failure goes to OnErrorDetected and ends the whole drill.
                                    memberToDrillChildMembers = memberToDrillDown.GetFilteredAndSortedChildMemberList(GetDataSchema(), axisDescriptor);
                                }
                                catch (Exception ex)
                                {
                                    this.OnErrorDetected(ex);
                                    return;
                                }

                                // Without children the method returns before LoadData, so nothing
                                // is reloaded and no drill event is raised.
                                if ((memberToDrillChildMembers == null) || (memberToDrillChildMembers.Count == 0))
                                {
                                    return;
                                }

                                string memberUniqueName = tuple.ToUniqueString();
                                string[] memberUniqueNameArray = SplitUniqueName(memberUniqueName);

                                List<string> expandedTupleString = new List<string>();

                                // add children
                                for (int i = 0; i < CurrentOlapReport.ExpandedTuples.Count; i++)
                                {
                                    // Any expanded tuple that starts with this tuple's unique
                                    // string lies under it, and each one gets one new path per
                                    // child.
                                    string expandedTuple2 = (string)CurrentOlapReport.ExpandedTuples[i];
                                    if (expandedTuple2.StartsWith(memberUniqueName))
                                    {
                                        List<string> memberArray2 = new List<string>();
                                        memberArray2.AddRange(SplitUniqueName(expandedTuple2));
                                        // The new path keeps the pieces in front of the drilled
                                        // member, swaps the drilled member for the child, and
                                        // keeps the pieces after it. Example: a tuple of 2 pieces
                                        // [P, M] and an expanded tuple [P, M, X] give first [P]
                                        // and last [X], so child C gives the path P, C, X.
                                        List<string> firstPathMember = memberArray2.GetRange(0, memberUniqueNameArray.Length - 1);
                                        List<string> lastPathMember = memberArray2.GetRange(memberUniqueNameArray.Length, memberArray2.Count - memberUniqueNameArray.Length);

                                        foreach (Member childMember in memberToDrillChildMembers)
                                        {
                                            List<string> newPath = new List<string>();
                                            newPath.AddRange(firstPathMember);
                                            newPath.Add(childMember.UniqueName);
                                            newPath.AddRange(lastPathMember);


                                            // Pieces are joined with commas, and a path already
                                            // produced for an earlier expanded tuple is not added
                                            // twice.
                                            string newPathString = ListExtensions.Join(newPath, ",");
                                            if (false == expandedTupleString.Contains(newPathString))
                                            {
                                                expandedTupleString.Add(newPathString);
                                            }
                                        }
                                    }
                                }

                                // Paths that are already expanded are dropped, so only new ones
                                // are added below.
                                foreach (string existingPath in CurrentOlapReport.ExpandedTuples)
                                {
                                    if (true == expandedTupleString.Contains(existingPath))
                                    {
                                        expandedTupleString.Remove(existingPath);
                                    }
                                }

                                // Both the report list and the axis list get the new paths and the
                                // drilled tuple itself, which keeps the two lists in step.
                                CurrentOlapReport.ExpandedTuples.AddRange(expandedTupleString);
                                axisDescriptor.ExpandedTuples.AddRange(expandedTupleString.ToArray());
                                axisDescriptor.ExpandedTuples.Add(memberUniqueName);
                                CurrentOlapReport.ExpandedTuples.Add(memberUniqueName);

                                // Children that already appear in the member list are skipped. The
                                // rest are inserted one after another, which keeps their sorted
                                // order.
                                foreach (Member newMember in memberToDrillChildMembers)
                                {
                                    bool memberAlreadyExists = false;
                                    foreach (DimensionMemberDescriptor existingMemberDescriptor in dimensionDescriptor.Members)
                                    {
                                        if (this.MatchesMember(newMember, existingMemberDescriptor))
                                        {
                                            memberAlreadyExists = true;
                                            break;
                                        }
                                    }

                                    if (memberAlreadyExists == false)
                                    {
                                        memberHierarchyChanged = true;
                                        DimensionMemberDescriptor dimensionMemberDescriptorToInsert = new DimensionMemberDescriptor(newMember.Name, newMember.UniqueName);
                                        dimensionDescriptor.Members.Insert(insertChildMembersIndex, dimensionMemberDescriptorToInsert);
                                        // New entries carry the TUPLE_NEW property set to "T".
                                        dimensionMemberDescriptorToInsert.Properties.Add("TUPLE_NEW", "T");
                                        insertChildMembersIndex++;
                                    }
                                }

                                // The axis is notified only when at least one child was really
                                // inserted, but the data is loaded again either way.
                                if (true == memberHierarchyChanged)
                                {
                                    OnDataAxisDimensionsChanged((DataAxisType)axisIndex, false);
                                }

                                LoadData();
                                // Raises the drill event with command name "DrillDown" and the
                                // drilled tuple's unique string as argument.
                                this.OnDrillUpDown(new System.Web.UI.WebControls.CommandEventArgs("DrillDown", memberUniqueName));
                                // The member list was changed inside this foreach, so the loop
                                // ends here and the enumeration never goes on over the changed
                                // list.
                                break;
                            }

                            index++;
                        }
                    }

                    axisIndex++;
                }
            }
        }

        /// <summary>
        /// A tuple counts as drilled when its unique string is in the report's expanded tuple list.
        /// </summary>
        public bool IsMemberDrilledDown(Tuple tuple)
        {
            return (CurrentOlapReport.ExpandedTuples.Contains(tuple.ToUniqueString()));
        }

        public bool HasDrilledDownMembers()
        {
            return (CurrentOlapReport.ExpandedTuples.Count > 0);
        }

        /// <summary>
        /// Splits a tuple string on two fixed separators, then appends one fixed string to every
        /// piece except the last and prepends another to every piece except the first. Example:
        /// three pieces give first+suffix, prefix+middle+suffix, prefix+last. A string with no
        /// separator comes back as a single unchanged piece.
        /// </summary>
        public List<string> GetMembersFromTupleString(string tupleString)
        {
            string[] stringSep1 = new string[] { ResourceStrings.a("ᓆᒕᓄ"), ResourceStrings.a("ᓆᒕᒉᓄ") };
            List<string> stringList = new List<string>();
            stringList.AddRange(tupleString.Split(stringSep1, StringSplitOptions.None));

            if (stringList.Count > 1)
            {
                stringList[0] = stringList[0] + ResourceStrings.a("ᓆ");
                for (int i = 1; i < (stringList.Count - 1); i++)
                {
                    stringList[i] = ResourceStrings.a("ᓄ") + stringList[i] + ResourceStrings.a("ᓆ");
                }
                stringList[stringList.Count - 1] = ResourceStrings.a("ᓄ") + stringList[stringList.Count - 1];
            }

            return stringList;
        }

        /// <summary>
        /// Collapses everything expanded below the tuple. It builds a child tuple for each loaded
        /// child of the tuple's last member, removes every expanded tuple that starts with it,
        /// strips the members this exposed, and then recurses into the child tuples that were
        /// expanded. uniqueMemberName is only passed on to the recursive calls.
        /// </summary>
        private void CollapseExpandedChildren(string uniqueMemberName, Tuple tuple, AxisDescriptor axisDescriptor)
        {
            // With no expanded tuples, or an empty tuple, there is nothing to collapse.
            if ((CurrentOlapReport.ExpandedTuples.Count <= 0) || (tuple == null) || (tuple.Members.Count <= 0))
            {
                return;
            }

            Member tupleMember = tuple.Members[tuple.Members.Count - 1];
            if (false == tupleMember.HasChildMembers)
            {
                return;
            }

            // Children that were never loaded cannot have been drilled, and reading ChildMembers
            // here would load them, so unloaded members end the walk.
            if (false == tupleMember.MembersOnDemandLoaded)
            {
                return;
            }

            MemberCollection tupleMemberChildCollection = null;
            try
            {
                tupleMemberChildCollection = tupleMember.ChildMembers;
            }
            catch (Exception ex)
            {
                this.OnErrorDetected(ex);
                return;
            }

            foreach (Member childMember in tupleMemberChildCollection)
            {
                // The child tuple is a copy of the tuple with its last member swapped for the
                // child, so its unique string is the prefix of every tuple expanded beneath it.
                Tuple childTuple = new Tuple();
                foreach (Member member in tuple.Members)
                {
                    childTuple.Members.Add(member);
                }

                // Update the last member to be the child member                
                childTuple.Members[childTuple.Members.Count - 1] = childMember;

                string childTupleUniqueString = childTuple.ToUniqueString();

                bool tupleFound = false;
                int i = 0;
                // A while loop is used because matching entries are removed during the scan, and
                // the index only moves on when nothing was removed.
                while (i < CurrentOlapReport.ExpandedTuples.Count)
                {
                    // check if Expanded tuple is child tuple
                    string expandedTuple = (string)CurrentOlapReport.ExpandedTuples[i];
                    List<string> expandedTupleArray = this.GetMembersFromTupleString(expandedTuple);
                    // The child tuple's unique string is trimmed before the prefix test.
                    if (expandedTuple.StartsWith(childTupleUniqueString.Trim())) // check if the expanded tuple matches the tupe to be removed
                    {
                        // Only expanded tuples whose pieces include the child's unique name
                        // exactly are collapsed.
                        int memberIndexToCollapse = expandedTupleArray.IndexOf(childMember.UniqueName);
                        if (memberIndexToCollapse > -1)
                        {
                            tupleFound = true;

                            // Each piece from the child onward is collapsed with
                            // ReplaceMemberWithChildren unless another expanded tuple still
                            // contains it. The test is a substring match against every other
                            // entry.
                            for (int j = memberIndexToCollapse; j < expandedTupleArray.Count; j++)
                            {
                                bool itemFound = false;
                                for (int k = 0; k < CurrentOlapReport.ExpandedTuples.Count; k++)
                                {
                                    string otherExpandedTuple = CurrentOlapReport.ExpandedTuples[k] as string;
                                    if (otherExpandedTuple.Contains(expandedTupleArray[j]))
                                    {
                                        if (k != i)
                                        {
                                            itemFound = true;
                                            break;
                                        }
                                    }
                                }
                                if (itemFound == false)
                                {
                                    CubeDataSchema dataSchema = this.GetDataSchema();
                                    // The piece is looked up by unique name in the schema. A null
                                    // result makes ReplaceMemberWithChildren return without
                                    // changes.
                                    Member member = dataSchema.FindMemberByUniqueName(expandedTupleArray[j], true);
                                    this.ReplaceMemberWithChildren(childTuple, member, false);
                                }
                            }

                            // The entry leaves both lists. The continue keeps i unchanged, because
                            // RemoveAt moved the next entry to index i.
                            axisDescriptor.ExpandedTuples.Remove(expandedTuple);
                            CurrentOlapReport.ExpandedTuples.RemoveAt(i);
                            if (CurrentOlapReport.ExpandedTuples.Count == 0)
                            {
                                return;
                            }
                            continue; 
                        }
                    }

                    i++;
                }


                // Only a child that had expanded tuples is walked further. Its children are loaded
                // first, because the recursive call returns early for members whose children are
                // not loaded.
                if (true == tupleFound)
                {
                    if (childMember.HasChildMembers && (false == childMember.MembersOnDemandLoaded))
                    {
                        try
                        {
                            MemberCollection loadedChildMembers = childMember.ChildMembers; // this loads the members
                        }
                        catch(Exception ex)
                        {
                            this.OnErrorDetected(ex);
                            return;
                        }
                    }
                    this.CollapseExpandedChildren(uniqueMemberName, childTuple, axisDescriptor);
                }

                // Once the list is empty, no further child can match.
                if (CurrentOlapReport.ExpandedTuples.Count == 0)
                {
                    break;
                }
            }

            return;
        }

        /// <summary>
        /// Swaps the descriptors at positions 0 and 1 of AxisDescriptors, moving their dimensions
        /// and expanded tuples together. It notifies both the categorical and the series axis and
        /// loads the data again. Nothing happens when both axes are empty.
        /// </summary>
        public void PivotData()
        {
            if ((CurrentOlapReport.AxisDescriptors[0].Dimensions.Count > 0) || (CurrentOlapReport.AxisDescriptors[1].Dimensions.Count > 0))
            {
                AxisDescriptor save0 = CurrentOlapReport.AxisDescriptors[0];
                CurrentOlapReport.AxisDescriptors[0] = CurrentOlapReport.AxisDescriptors[1];
                CurrentOlapReport.AxisDescriptors[1] = save0;
                this.OnDataAxisDimensionsChanged(DataAxisType.Categorical);
                this.OnDataAxisDimensionsChanged(DataAxisType.Series);
                this.LoadData();
            }
        }

        /// <summary>
        /// Every axis counts here, the slicer included, so one slicer dimension is enough to make
        /// the axes non-empty.
        /// </summary>
        private bool AreAxesEmpty()
        {
            foreach (AxisDescriptor descriptor in CurrentOlapReport.AxisDescriptors)
            {
                if (descriptor.Dimensions.Count > 0)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Generates the first query if AutoGenerateFirstQuery is true and all axis dimensions lists are empty.
        /// </summary>
        private bool GenerateDefaultQuery(bool reloadData)
        {
            // The default query is built only when AutoGenerateFirstQuery is set, no axis holds a
            // dimension and the schema is available; otherwise the result is false.
            if (this.AutoGenerateFirstQuery && this.AreAxesEmpty())
            {
                CubeDataSchema cubeDataSchema = GetDataSchema();
                if (cubeDataSchema != null)
                {
                    // Only the first visible measure goes to the series axis, as the single member
                    // of a new descriptor named MeasuresName.
                    foreach (Measure measure in cubeDataSchema.Measures)
                    {
                        if (measure.Visible)
                        {
                            DimensionDescriptor measuresDimensionDescriptor = new DimensionDescriptor(MeasuresName);
                            measuresDimensionDescriptor.Members.Add(measure.Name, measure.UniqueName);
                            CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Series].Dimensions.Add(measuresDimensionDescriptor);
                            break;
                        }
                    }
                    // The first visible dimension scan for a Time dimension. If none found, then take the first visible dimension.
                    Dimension firstDimension = null;
                    if (cubeDataSchema.Dimensions.Count > 0)
                    {
                        // Picks the first visible Time dimension, and otherwise the first visible
                        // non-measure dimension. Example: visible Measures, Product and Time give
                        // Product first, which Time then replaces, ending the scan.
                        foreach (Dimension dimension in cubeDataSchema.Dimensions)
                        {
                            if (dimension.Visible)
                            {
                                // store first visible non-measure dimension
                                if (((DimensionType.Measure != dimension.DimensionType) && (null == firstDimension)))
                                {
                                    firstDimension = dimension;
                                }

                                // set Time as first visible dimension
                                if (DimensionType.Time == dimension.DimensionType)
                                {
                                    firstDimension = dimension;
                                    break;
                                }
                            }
                        }

                        if (null != firstDimension)
                        {
                            // The descriptor is built on the dimension's default level, or on an
                            // empty level name when there is none.
                            string firstLevelName = String.Empty;
                            Level firstLevel = firstDimension.GetDefaultLevel();
                            if (firstLevel != null)
                            {
                                firstLevelName = firstLevel.UniqueName;
                            }

                            DimensionDescriptor timeDimensionDescriptor = new DimensionDescriptor(firstDimension.Name, firstLevelName);
                            this.PopulateDimensionMembers(timeDimensionDescriptor, DataAxisType.Categorical, false);

                            CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Categorical].Dimensions.Add(timeDimensionDescriptor);
                        }
                    }

                    // The axes are notified only on request, but the data is always loaded and the
                    // result is true.
                    if (reloadData)
                    {
                        this.OnDataAxisDimensionsChanged(DataAxisType.Categorical);
						this.OnDataAxisDimensionsChanged(DataAxisType.Series);
                    }

                    this.LoadData();
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Removes an existing dimension from an axis.
        /// </summary>
        /// <param name="dimensionDescriptor"></param>
        public void RemoveAxisDimensionDescriptor(DimensionDescriptor dimensionDescriptor)
        {
            // The hierarchy of the descriptor to remove is looked up lazily, once, and only when
            // multiple hierarchies per dimension are allowed.
            Hierarchy dimensionHierarchyToRemove = null;
            int index = 0;
            foreach (AxisDescriptor axisDescriptor in CurrentOlapReport.AxisDescriptors)
            {
                for (int i = 0; i < axisDescriptor.Dimensions.Count; i++)
                {
                    DimensionDescriptor existingDimensionDescriptor = axisDescriptor.Dimensions[i];
                    // A descriptor matches on the same dimension name, or on the same named set
                    // name when the existing one uses a named set.
                    if ((existingDimensionDescriptor.DimensionName == dimensionDescriptor.DimensionName) ||
                        (existingDimensionDescriptor.IsNamedSetUsed && (existingDimensionDescriptor.NamedSetName == dimensionDescriptor.NamedSetName)))
                    {
                        if (this.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
                        {
                            if (dimensionHierarchyToRemove == null)
                            {
                                dimensionHierarchyToRemove = GetDimensionDescriptorHierarchy(dimensionDescriptor);
                            }
                            Hierarchy existingDimensionHierarchy = GetDimensionDescriptorHierarchy(existingDimensionDescriptor);

                            if ((dimensionHierarchyToRemove != null) && (existingDimensionHierarchy != null) && (dimensionHierarchyToRemove.UniqueName != existingDimensionHierarchy.UniqueName))
                            {
                                continue;
                            }
                        }

                        DataAxisType changedAxis = GetAxisType(axisDescriptor);

                        // The changing event reports the axis found by reference, and a false
                        // answer cancels the removal with nothing changed.
                        if (OnDataAxisDimensionsChanging(changedAxis, dimensionDescriptor, DataAxisChangeMode.Remove) == false)
                        {
                            return;
                        }

                        // The expanded tuples of the axis are pruned while the descriptor is still
                        // at position i.
                        this.PruneExpandedTuples(axisDescriptor, dimensionDescriptor, false);

                        axisDescriptor.Dimensions.RemoveAt(i);
                        this.OnDataAxisDimensionsChanged((DataAxisType)index);
                        this.LoadData();

                        // At most one descriptor is removed per axis, but the other axes are still
                        // searched.
                        break;
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// Compares axis references. Any descriptor that is neither the categorical nor the series
        /// one is treated as the slicer.
        /// </summary>
        private DataAxisType GetAxisType(AxisDescriptor axisToCheck)
        {
            if (CurrentOlapReport.AxisDescriptorCategorical == axisToCheck)
            {
                return DataAxisType.Categorical;
            }
            else if (CurrentOlapReport.AxisDescriptorSeries == axisToCheck)
            {
                return DataAxisType.Series;
            }
            else
            {
                return DataAxisType.Slicer;
            }
        }
        /// <summary>
        /// Set the dimensionDescriptor for a particular axis.
        /// </summary>
        /// <param name="axisType"></param>
        /// <param name="dimensionDescriptor"></param>
        public bool SetAxisDimensionDescriptor(DataAxisType axisType, DimensionDescriptor dimensionDescriptor)
        {
            // Trigger editor events.
            if (OnDataAxisDimensionsChanging(axisType, dimensionDescriptor, DataAxisChangeMode.Set) == false)
            {
                return false;
            }

            // Remove existing dimension.
            Hierarchy dimensionHierarchy = null;
            // Finds the descriptor on this axis only that has the same non-empty dimension name or
            // the same named set; hierarchy filtering works as in RemoveAxisDimensionDescriptor.
            AxisDescriptor axisDescriptor = GetAxisDescriptor(axisType);
            int existingDimensionIndex = -1;
            for (int i = 0; i < axisDescriptor.Dimensions.Count; i++)
            {
                DimensionDescriptor existingDimensionDescriptor = axisDescriptor.Dimensions[i];
                if (((existingDimensionDescriptor.DimensionName.Length > 0) && (existingDimensionDescriptor.DimensionName == dimensionDescriptor.DimensionName)) ||
                    (existingDimensionDescriptor.IsNamedSetUsed && (existingDimensionDescriptor.NamedSetName == dimensionDescriptor.NamedSetName)))
                {
                    if (this.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
                    {
                        if (dimensionHierarchy == null)
                        {
                            dimensionHierarchy = GetDimensionDescriptorHierarchy(dimensionDescriptor);
                        }

                        Hierarchy existingDimensionHierarchy = this.GetDimensionDescriptorHierarchy(existingDimensionDescriptor);

                        if ((dimensionHierarchy != null) && (existingDimensionHierarchy != null) && (dimensionHierarchy.UniqueName != existingDimensionHierarchy.UniqueName))
                        {
                            continue;
                        }
                    }

                    existingDimensionIndex = i;
                    break;
                }
            }

            // With no match, the call becomes an add. AddAxisDimensionDescriptor raises its own
            // changing event in Add mode, so this path raises two changing events, Set and then
            // Add.
            if (existingDimensionIndex < 0)
            {
                return AddAxisDimensionDescriptor(axisType, dimensionDescriptor);
            }

            this.PopulateDimensionMembers(dimensionDescriptor, axisType, false);

            // Expanded tuples are kept only for the categorical and series axes, so slicer edits
            // leave them alone.
            if (DataAxisType.Slicer != axisType)
            {
                this.RemoveDimensionFromExpandedTuples(axisDescriptor, dimensionDescriptor);
            }

	        // The new descriptor takes the old one's place, so its old and new positions given to
	        // UpdateExpandedTuples are the same.
	        axisDescriptor.Dimensions[existingDimensionIndex] = dimensionDescriptor;

            if (DataAxisType.Slicer != axisType)
            {
                // update expanded tuple list
                this.UpdateExpandedTuples(axisDescriptor, dimensionDescriptor, existingDimensionIndex, existingDimensionIndex);
            }

            this.OnDataAxisDimensionsChanged(axisType);
            this.LoadData();
            
            return true;
        }

        /// <summary>
        /// Add a dimensionDescriptor for an axis.
        /// </summary>
        /// <param name="axisType"></param>
        /// <param name="dimensionDescriptor"></param>
        public bool AddAxisDimensionDescriptor(DataAxisType axisType, DimensionDescriptor dimensionDescriptor)
        {
            // An index of -1 appends the descriptor at the end of the axis.
            return AddAxisDimensionDescriptor(axisType, dimensionDescriptor, -1);
        }

        /// <summary>
        /// Add a dimensionDescriptor for an axis at a particular index.
        /// </summary>
        /// <param name="axisType"></param>
        /// <param name="dimensionDescriptor"></param>
        public bool AddAxisDimensionDescriptor(DataAxisType axisType, DimensionDescriptor dimensionDescriptor, int index)
        {
            // Trigger editor events.
            if (OnDataAxisDimensionsChanging(axisType, dimensionDescriptor, DataAxisChangeMode.Add) == false)
            {
                return false;
            }
			
            // The target axis is compared below by reference with each axis being scanned.
            AxisDescriptor axisType2 = GetAxisDescriptor(axisType);

            // Remove existing dimension.
            Hierarchy dimensionToAddHierarchy = null;
            DimensionDescriptor existingDimensionDescriptorInFront = null;
            int axisTypeValue = 0;
            bool bDimensionAdded = false;
            AxisDescriptor changedAxis = null;

            foreach (AxisDescriptor axisDescriptor in CurrentOlapReport.AxisDescriptors)
            {
                for (int i = 0; i < axisDescriptor.Dimensions.Count; i++)
                {
                    bool dimensionNeedsToBeRemoved = false;
                    DimensionDescriptor currentAxisDimensionDescriptor = axisDescriptor.Dimensions[i];
                    // Measures and KPIs are never kept together, so adding either one removes the
                    // other from whichever axis holds it.
                    if ((currentAxisDimensionDescriptor.DimensionName == KpisName && dimensionDescriptor.DimensionName == MeasuresName) ||
						(dimensionDescriptor.DimensionName == KpisName && currentAxisDimensionDescriptor.DimensionName == MeasuresName))
                    {
                        dimensionNeedsToBeRemoved = true;
                    }
                    else if (((currentAxisDimensionDescriptor.DimensionName.Length > 0) && (currentAxisDimensionDescriptor.DimensionName == dimensionDescriptor.DimensionName)) ||
                        (currentAxisDimensionDescriptor.IsNamedSetUsed && (currentAxisDimensionDescriptor.NamedSetName == dimensionDescriptor.NamedSetName)))
                    {
                        if (this.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
                        {
                            if (dimensionToAddHierarchy == null)
                            {
                                dimensionToAddHierarchy = GetDimensionDescriptorHierarchy(dimensionDescriptor);
                            }

                            Hierarchy existingDimensionHierarchy = this.GetDimensionDescriptorHierarchy(currentAxisDimensionDescriptor);

                            if ((dimensionToAddHierarchy != null) && (existingDimensionHierarchy != null) && (dimensionToAddHierarchy.UniqueName != existingDimensionHierarchy.UniqueName))
                            {
                                continue;
                            }
                        }

                        // On the target axis, the matching descriptor is remembered so a Measures
                        // or KPIs descriptor can later be merged with it.
                        if (axisDescriptor == axisType2)
                        {
                            existingDimensionDescriptorInFront = currentAxisDimensionDescriptor;
                            if (currentAxisDimensionDescriptor == dimensionDescriptor)
                            {
                                // Moving the same descriptor further along the same axis takes one
                                // off the index, because removing it shifts the later items left.
                                // Example: at i=1 with index 2, the index becomes 1, which equals
                                // i, so this is no move and the result is false. With index 3 it
                                // becomes 2.
                                if ((index > 0) && (i < index))
                                {
                                    index--;
                                }

                                if (index == i)
                                {
                                    return false;
                                }
                            }
                        }

                        // A descriptor matched by name or named set is removed wherever it is, so
                        // a dimension lives on only one axis. The hierarchy continue above also
                        // skips the named set checks below.
                        dimensionNeedsToBeRemoved = true;
                    }

                    // Two named sets conflict when their comma-separated dimension lists share any
                    // trimmed entry. Each named set must be defined in the schema, or
                    // InvalidOperationException is thrown.
                    if (dimensionDescriptor.IsNamedSetUsed && currentAxisDimensionDescriptor.IsNamedSetUsed)
                    {
                        NamedSet namedSetToAdd = null;
                        NamedSet namedSetCurrent = null;
                        CubeDataSchema dataSchema = this.GetDataSchema();
                        foreach (NamedSet namedSet in dataSchema.NamedSets)
                        {
                            if (namedSet.Name == dimensionDescriptor.NamedSetName)
                            {
                                namedSetToAdd = namedSet;
                            }

                            if (namedSet.Name == currentAxisDimensionDescriptor.NamedSetName)
                            {
                                namedSetCurrent = namedSet;
                            }


                        }
                        if (namedSetToAdd == null)
                        {
                            throw new InvalidOperationException("Named set: " + dimensionDescriptor.NamedSetName + " is not defined in cube.");
                        }

                        if (namedSetCurrent == null)
                        {
                            throw new InvalidOperationException("Named set: " + currentAxisDimensionDescriptor.NamedSetName + " is not defined in cube.");
                        }

                        if ((namedSetToAdd.Dimensions.Length > 0) && (namedSetCurrent.Dimensions.Length > 0))
                        {
                            string[] namedSetToAddDimensions = namedSetToAdd.Dimensions.Split(',');
                            string[] namedSetCurrentDimensions = namedSetCurrent.Dimensions.Split(',');

                            foreach (string namedSetToAddDimensionDescriptor in namedSetToAddDimensions)
                            {
                                foreach (string namedSetCurrentDimensionDescriptor in namedSetCurrentDimensions)
                                {
                                    if (namedSetToAddDimensionDescriptor.Trim() == namedSetCurrentDimensionDescriptor.Trim())
                                    {
                                        dimensionNeedsToBeRemoved = true;
                                        changedAxis = axisDescriptor;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (dimensionDescriptor.IsNamedSetUsed || currentAxisDimensionDescriptor.IsNamedSetUsed)
                    {
                        // When only one side uses a named set, it conflicts with the plain
                        // descriptor if any hierarchy listed in the set belongs to a dimension
                        // with the plain descriptor's dimension name.
                        string namedSetName = dimensionDescriptor.IsNamedSetUsed ? dimensionDescriptor.NamedSetName : currentAxisDimensionDescriptor.NamedSetName;
                        string hierarchyUniqueName = !dimensionDescriptor.IsNamedSetUsed ? dimensionDescriptor.DimensionName : currentAxisDimensionDescriptor.DimensionName;
                        NamedSet namedSet = null;
                        CubeDataSchema dataSchema = this.GetDataSchema();
                        foreach (NamedSet ns in dataSchema.NamedSets)
                        {
                            if (ns.Name == namedSetName)
                            {
                                namedSet = ns;
                                break;
                            }
                        }

                        if (namedSet == null)
                        {
                            throw new InvalidOperationException("Named set: " + namedSetName + " is not defined in cube.");
                        }

                        if (namedSet.Dimensions.Length > 0)
                        {
                            string[] namedSetDimensions = namedSet.Dimensions.Split(',');
                            foreach (string nameSetDimension in namedSetDimensions)
                            {
                                Hierarchy hierarchy = dataSchema.FindHierarchyByUniqueName(nameSetDimension.Trim());
                                if ((hierarchy != null) && (hierarchy.ParentDimension != null) && (hierarchy.ParentDimension.Name == hierarchyUniqueName))
                                {
                                    dimensionNeedsToBeRemoved = true;
                                }
                            }
                        }
                    }

                    if (dimensionNeedsToBeRemoved)
                    {
                        // Each removal raises its own changing event in Remove mode, and a false
                        // answer stops the whole add with false.
                        if (OnDataAxisDimensionsChanging(GetAxisType(axisDescriptor), axisDescriptor.Dimensions[i], DataAxisChangeMode.Remove) == false)
                        {
                            return false;
                        }

                        axisDescriptor.Dimensions.RemoveAt(i);
                        // Stepping i back makes the loop look again at the item that moved into
                        // position i.
                        i--;
                        bDimensionAdded = true;
                        changedAxis = axisDescriptor;

                        // Other axes are notified right away, while the target axis is notified
                        // once after the insert.
                        if (axisDescriptor != axisType2)
                        {
                            this.OnDataAxisDimensionsChanged((DataAxisType)axisTypeValue);
                        }
                    }
                }

                axisTypeValue++;
            }


            // For Measures or KPIs, the merged descriptor replaces the argument and is what gets
            // inserted.
            if ((dimensionDescriptor.DimensionName == MeasuresName) || (dimensionDescriptor.DimensionName == KpisName))
            {
                dimensionDescriptor = MergeDimensionMembers(dimensionDescriptor, existingDimensionDescriptorInFront);
            }

            this.PopulateDimensionMembers(dimensionDescriptor, axisType, false);
            // Only an index inside the current list inserts; anything else appends. Example: with
            // 2 descriptors, index 5 or -1 appends at the end.
            if (index >= 0 && index < axisType2.Dimensions.Count)
			{
                axisType2.Dimensions.Insert(index, dimensionDescriptor);
                bDimensionAdded = true;
            }
            else
            {
                axisType2.Dimensions.Add(dimensionDescriptor);	
            }

            this.OnDataAxisDimensionsChanged(axisType);
            
            // Expanded tuples are touched only if something was removed or inserted at a position;
            // a plain append to an unchanged layout skips this.
            if (bDimensionAdded)
			{
                // Prune the expanded tuples of the changed axis
                if ((null != changedAxis) && (changedAxis != GetAxisDescriptor(DataAxisType.Slicer)))
                {
                    // Only the last axis that lost a descriptor is pruned, and the slicer is never
                    // pruned.
                    this.PruneExpandedTuples(changedAxis, dimensionDescriptor, false);
                }

                if (DataAxisType.Slicer != axisType)
                {
                    // update expanded tuple list
                    this.UpdateExpandedTuples(axisType2, dimensionDescriptor, -1, index);
                }
            }

            // The data is loaded once at the end, after all removals and the insert.
            this.LoadData();
            return true;
        }

        /// <summary>
        /// Removes every entry that matches a member of the collection or any of its loaded
        /// descendants. It returns the smallest index at which something was removed, or 0 when
        /// nothing was.
        /// </summary>
        private int RemoveMembersRecursive(MemberCollection memberCollection, DimensionDescriptor dimensionDescriptor)
        {
            int minIndex = Int32.MaxValue;

            // An empty member list skips the walk, so the result is 0.
            if (dimensionDescriptor.Members.Count > 0)
            {
                foreach (Member memberInHierarchy in memberCollection)
                {
                    for (int i = 0; i < dimensionDescriptor.Members.Count; i++)
                    {
                        DimensionMemberDescriptor member = dimensionDescriptor.Members[i];
                        if (this.MatchesMember(memberInHierarchy, member))
                        {
                            // Indexes are taken from the list as it stands at each removal.
                            // Example: [X, A1, Y, A2] loses A1 at 1 and then A2 at 2 of [X, Y,
                            // A2], so the result is 1.
                            minIndex = Math.Min(minIndex, i);
                            dimensionDescriptor.Members.RemoveAt(i);
                            // Stepping i back keeps the entry that moved into position i from
                            // being skipped, so duplicate entries all go.
                            i--;
                        }
                    }

                    // Only children already loaded are visited, so the walk never loads new
                    // members from the server.
                    if (memberInHierarchy.HasChildMembers && (memberInHierarchy.MembersOnDemandLoaded))
                    {
                        // check children
                        int index = RemoveMembersRecursive(memberInHierarchy.ChildMembers, dimensionDescriptor);
                        minIndex = Math.Min(minIndex, index);
                    }
                }
            }

            if (minIndex == Int32.MaxValue)
            {
                return 0;
            }

            return minIndex;
        }
    }
}
