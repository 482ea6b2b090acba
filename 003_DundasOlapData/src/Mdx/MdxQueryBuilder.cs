/*
 * Builds MDX query text from a cube schema, a collection of requested axes and an optional slicer
 * axis. Each GetCommandText overload first stores the nonEmpty flag and the schema in fields. The
 * helpers read those fields, so they give correct results only after a GetCommandText call has set
 * them. Axis text flows from GetSetExpression to the slicer or non-slicer builder, then to
 * GetDimensionExpression, and finally to the level or member expression builders. The paging
 * overload also fills the named-set lists, the count expression and the slicer expression, which
 * callers read through the getters after the call. The internal BuildLevelRankSet and
 * BuildMemberRankSet methods build standalone queries from a Level or Member alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Dundas.Olap.Data.Mdx;

namespace Dundas.Olap.Data.Mdx
{
    /// <summary>
    /// Class to create the MDX query based on the cube data schema and the requested axes
    /// </summary>
    public partial class MdxQueryBuilder
    {
        #region Fields

            /// <summary>
            /// Assigned at the start of every GetCommandText call. GetDimensionExpression reads it
            /// to resolve named sets, and PreprintedMemberName and GetMembersExpression read it to
            /// look up levels.
            /// </summary>
            private CubeDataSchema cubeDataSchema; // holds the cube data schema
            /// <summary>
            /// Cleared on every paging call and rebuilt only when the page size is positive, so
            /// GetCountExpression returns an empty string for unpaged queries.
            /// </summary>
            private string m_countExpression = String.Empty; // holds the paging expression to count the result rows
            /// <summary>
            /// Overwritten on every paging call; it stays empty when the slicer axis is null or has
            /// no dimensions.
            /// </summary>
            private string m_slicerExpression = string.Empty; // holds the slicer portion of the expression

            // holds named sets useful for paging
            private List<string> namedSets = new List<string>();

            // should the axes be created as NON EMPTY?
            private bool nonEmpty = true;

            // are multiple members supported for the same dimension?
            private bool supportsMultipleSlicerMemberSelection = true;

            // holds the syntax to create named sets at the start of the MDX expression
            private List<KeyValuePair<string, string>> createSetSyntax = new List<KeyValuePair<string, string>>();

            // holds the syntax to drop the names sets at the end of the MDX expression
            private List<string> dropSetSyntax = new List<string>();

        #endregion

        #region Constructor

        /// <summary>
        /// Create an instance of the <see cref="MdxQueryBuilder"/>.
        /// </summary>
        public MdxQueryBuilder()
        {

        }

        /// <summary>
        /// Create an instance of the <see cref="MdxQueryBuilder"/>.
        /// </summary>
        /// <param name="supportsMultipleSlicerMemberSelection">Indicates whether the provider supports multiple slicer member selection.</param>
        public MdxQueryBuilder( bool supportsMultipleSlicerMemberSelection )
        {            
            // When this flag is false, GetDimensionExpression requires exactly one member in every
            // slicer dimension and throws InvalidOperationException otherwise. When it is true, a
            // slicer dimension with several members falls through to the ordinary member or level
            // expression.
            this.supportsMultipleSlicerMemberSelection = supportsMultipleSlicerMemberSelection;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the names of the named sets created for the requested axes.
        /// </summary>
        /// <returns>The collection of named sets used to build the MDX query.</returns>
        internal string[] GetMemberNames() { return namedSets.ToArray(); }

        #endregion

        #region Public Methods

        /// <summary>
        /// The method that creates the MDX query.
        /// </summary>
        /// <param name="cubeDataSchema">The cube data schema.</param>
        /// <param name="requestedAxes">The requested axes.</param>
        /// <param name="slicerAxis">The slicer axis.</param>
        /// <param name="cubeName">The name of the cube.</param>
        /// <param name="nonEmpty">Should NON EMPTY cells only be retrieved?</param>
        /// <returns>The MDX Query text.</returns>
        public virtual string GetCommandText( CubeDataSchema cubeDataSchema, AxisDescriptorCollection requestedAxes, AxisDescriptor slicerAxis, string cubeName, bool nonEmpty )
        {
            // Both values are kept in fields because the helper methods read them instead of
            // taking them as parameters. Among other effects, nonEmpty makes GetSetExpression
            // brace-wrap non-slicer axis text.
            this.nonEmpty = nonEmpty;
            this.cubeDataSchema = cubeDataSchema;

            // The axes are appended to this text one by one, each with its own leading space, so
            // the finished text has two spaces after SELECT.
            string cmdText = "SELECT ";
            string tmp;

            // create the axes
            if( requestedAxes != null && requestedAxes.Count > 0 )
            {
                // Counts only the axes whose text was actually appended. The comma and the axis
                // name therefore follow the emitted axes rather than the indexes in requestedAxes.
                int axisCount = 0;

                foreach( AxisDescriptor axis in requestedAxes )
                {
                    // isSlicer is false, so the text comes from GetNonSlicerSetExpression. That
                    // method returns "{ }" rather than an empty string when the axis has no
                    // dimensions.
                    tmp = GetSetExpression( axis, false );

                    if( tmp.Length > 0 )
                    {
                        if( axisCount > 0 )
                            cmdText += ",";

                        // This axis-level NON EMPTY prefix is added on top of any inner non-empty
                        // wrapping that GetDimensionExpression applied to the individual
                        // dimensions.
                        if( nonEmpty )
                            tmp = "NON EMPTY " + tmp;

                        // With two axes and nonEmpty set, the text becomes "SELECT  NON EMPTY A ON
                        // n0, NON EMPTY B ON n1", where n0 and n1 are the names GetAxisName
                        // returns for 0 and 1.
                        cmdText += " " + tmp + " ON " + GetAxisName( axisCount );
                        axisCount++;
                    }
                }
            }

            // create the query
            cmdText = cmdText + " FROM [" + EscapeIdentifier( cubeName ) + "]";

            // should we prepare the slicer
            if( slicerAxis != null && slicerAxis.Dimensions.Count > 0 )
            {
                // isSlicer is true, so the slicer is built as a parenthesised tuple and is not
                // brace-wrapped.
                tmp = GetSetExpression( slicerAxis, true );

                if( tmp.Length > 0 )
                    cmdText = cmdText + @" WHERE " + tmp;
            }

            // Unlike the paging overload, this overload leaves the named-set lists, the count
            // expression and the slicer expression untouched.
            return cmdText;
        }

        /// <summary>
        /// Gets the MDX Query text.
        /// </summary>
        /// <param name="cubeDataSchema">The cube data schema.</param>
        /// <param name="requestedAxes">The requested axes.</param>
        /// <param name="slicerAxis">The slicer axis.</param>
        /// <param name="cubeName">Name of the cube.</param>
        /// <param name="nonEmptyCellsOnly">Should NON EMPTY cells only be retrieved?</param>
        /// <param name="cellSetPaging">CellSet paging information.</param>
        /// <param name="expandedTuples">ArrayList containing DataPointTuple objects which represent the list of pre expanded axes members.</param>
        /// <returns>The MDX Query Text.</returns>
        public virtual string GetCommandText( CubeDataSchema cubeDataSchema, AxisDescriptorCollection requestedAxes, AxisDescriptor slicerAxis, string cubeName, bool nonEmptyCellsOnly, CellSetPaging cellSetPaging, ArrayList expandedTuples )
        {
            // These are the same shared fields the simpler overload sets. Here cellSetPaging must
            // be non-null, because its page size is read even when no axes are requested.
            this.nonEmpty = nonEmptyCellsOnly;
            this.cubeDataSchema = cubeDataSchema;

            string cmdText = "SELECT ";

            // A decoded format template. It is formatted once per axis with that axis's count
            // expression and its count name, and the results are appended to resultExpression.
            string countExpression = StringDecoder.DecodeString( "ᒬᒪᒵᒬᒾᒵᒪᒽᒮᒭᒉᒶᒮᒶᒫᒮᒻᒉᓄᓤᒚᓦᓆᒉᒪᒼᒉᒬᒸᒾᒷᒽᒑᓤᒙᓦᒒ" );

            // Accumulates the per-axis count fragments. Once all axes are processed, it is
            // formatted a second time with positionalMembers[0] and [1].
            string resultExpression = string.Empty;

            // The count names joined by commas, in axis order: two axes give the decoded prefix
            // followed by 0, then a comma, then the prefix followed by 1.
            string finalCountExpression = string.Empty;

            // A decoded template that m_countExpression is formatted from, using resultExpression
            // and finalCountExpression, but only when paging is on.
            string selectExpression = StringDecoder.DecodeString( "ᒉᓤᒙᓦᒉᒼᒮᒵᒮᒬᒽᒉᓤᓤᒉᓤᒚᓦᒉᓦᓦᒉᒭᒲᒶᒮᒷᒼᒲᒸᒷᒉᒹᒻᒸᒹᒮᒻᒽᒲᒮᒼᒉᒶᒮᒶᒫᒮᒻᓈᒷᒪᒶᒮᒕᒉᒶᒮᒶᒫᒮᒻᓈᒽᓂᒹᒮᒉᒸᒷᒉᒬᒸᒵᒾᒶᒷᒼᒉ" );
            // Both lists are instance state, so they must be cleared here or pairs from an earlier
            // query on the same builder would be returned again by the getters.
            createSetSyntax.Clear();
            dropSetSyntax.Clear();

            if( requestedAxes != null && requestedAxes.Count > 0 )
            {
                #region Pre requisits

                // When true, the non-empty restriction of an axis is computed against the set of
                // the opposite axis rather than against a single default measure.
                bool areMultipleDimsOnAxes = false;
                // The Measures dimension is looked up only to find a measure that is sure to
                // exist, which the non-empty expressions can use as a default.
                Dimension dim = cubeDataSchema.Dimensions.FindByName( "Measures" );
                string defaultMeasure = string.Empty;

                // pick a measure in use; use the default so that we are guaranteed a hit
                if( dim != null && dim.GetDefaultHierarchy() != null )
                {
                    // The default member of the default hierarchy is preferred as the default
                    // measure.
                    defaultMeasure = dim.GetDefaultHierarchy().DefaultMemberUniqueName;
                }

                // The first schema measure is the fallback; if there is no measure at all,
                // defaultMeasure stays empty and the opposite-axis form is used instead.
                if( string.IsNullOrEmpty( defaultMeasure ) && cubeDataSchema.Measures.Count > 0 )
                {
                    defaultMeasure = cubeDataSchema.Measures[0].UniqueName;
                }

                // The check looks only at axes 0 and 1; with a single axis the flag stays false.
                if( requestedAxes.Count > 1 )
                {
                    areMultipleDimsOnAxes = requestedAxes[0].Dimensions.FindByName( "Measures" ) != null || requestedAxes[1].Dimensions.FindByName( "Measures" ) != null || requestedAxes[0].Dimensions.FindByName( StringDecoder.DecodeString( "ᒴᒹᒲᓜ" ) ) != null || requestedAxes[1].Dimensions.FindByName( StringDecoder.DecodeString( "ᒴᒹᒲᓜ" ) ) != null;
                }

                // One fresh name per axis for the final axis sets, separate from the GUID names
                // stored in namedSets.
                Guid[] guid = new Guid[requestedAxes.Count];
                // Starting offsets for paging: page index times page size. For example,
                // CategoricalPageIndex 2 and PageSize 50 give 100. Axes beyond the second keep
                // offset 0.
                int[] positionMembers = new int[requestedAxes.Count];

                // create the required number of NamedSets
                namedSets.Clear();

                // Index 0 exists here because the enclosing check guarantees at least one
                // requested axis.
                positionMembers[0] = cellSetPaging.CategoricalPageIndex * cellSetPaging.PageSize;
                if( requestedAxes.Count > 1 )
                    positionMembers[1] = cellSetPaging.SeriesPageIndex * cellSetPaging.PageSize;

                // create the NamedSets
                for( int index = 0; index < requestedAxes.Count; index++ )
                {
                    // Each axis gets a GUID string as its set name; GetMemberNames exposes these
                    // names after the call.
                    namedSets.Add( String.Format( "{0}", Guid.NewGuid() ) );
                }

                // Starts as the raw set names. In non-empty mode it is overwritten with the names
                // of the non-empty sets, so that later expressions refer to the restricted sets
                // instead.
                string[] namedSetsInUse = namedSets.ToArray();
                // Holds the per-axis non-empty set definitions, index-aligned with the axes, as
                // pairs of a set name and an expression.
                List<KeyValuePair<string, string>> orderCreateSetsSyntax = new List<KeyValuePair<string, string>>();

                if( nonEmptyCellsOnly )
                {
                    // first moves forward while last moves backward, pairing each set with its
                    // mirror. With two axes, set 0 pairs with set 1 and set 1 with set 0; with
                    // three axes the pairs are 0-2, 1-1 and 2-0.
                    int first = 0;
                    int last = namedSets.Count - 1;

                    // The loop runs exactly once per named set, so orderCreateSetsSyntax ends up
                    // with one entry per axis.
                    while( first < namedSets.Count )
                    {
                        string nonEmptySetExpression = string.Empty;

                        // With several dimensions on the axes, or with no default measure, the
                        // opposite set is used as the restriction; otherwise the default measure
                        // is used.
                        if( areMultipleDimsOnAxes || string.IsNullOrEmpty( defaultMeasure ) )
                            nonEmptySetExpression = string.Format( StringDecoder.DecodeString( "ᒷᒸᒷᒮᒶᒹᒽᓂᒑᓄᓤᒙᓦᓆᒕᓄᓤᒚᓦᓆᒒᒉ" ), namedSets[first], namedSets[last] );
                        else
                            nonEmptySetExpression = string.Format( StringDecoder.DecodeString( "ᒷᒸᒷᒮᒶᒹᒽᓂᒑᓄᓤᒙᓦᓆᒕᓤᒚᓦᒒᒉ" ), namedSets[first], defaultMeasure );

                        // The key is a new set name formatted from the axis's own GUID name; the
                        // value is the restricted expression that defines it.
                        orderCreateSetsSyntax.Add( new KeyValuePair<string, string>( string.Format( StringDecoder.DecodeString( "ᓤᒙᓦᓈᒷᒮ" ), namedSets[first] ), nonEmptySetExpression ) );
                        first++;
                        last--;
                    }

                    // After this loop, later references use the restricted set names instead of
                    // the raw ones.
                    for( int index = 0; index < namedSets.Count; index++ )
                    {
                        KeyValuePair<string, string> createSetSyntaxKV = orderCreateSetsSyntax[index];
                        namedSetsInUse[index] = createSetSyntaxKV.Key;
                    }
                }

                // Returns one entry per axis, which may be empty. A non-empty entry is appended to
                // that axis's expression further down, joined by a decoded separator.
                string[] positionMemberExpressions = GetPositionMemberExpressions( requestedAxes, expandedTuples, namedSetsInUse );

                // If any axis is sorted or filtered, every axis is restricted for non-empty
                // output, not just the sorted one.
                bool requiresEvaluationBeforeSorting = false;

                for( int index = 0; index < requestedAxes.Count; index++ )
                {
                    // Fresh names are made on every call, so query text from two calls never
                    // shares set names.
                    guid[index] = Guid.NewGuid();
                    requiresEvaluationBeforeSorting |= requestedAxes[index].SortingAndFiltering.IsSortedOrFiltered();
                }

                int position = 0;

                // get the members and paging information
                string[] positionalMembers = new string[ Math.Max( requestedAxes.Count, 2 ) ];
                // position indexes namedSets, guid and positionMembers. It advances only when an
                // axis is emitted, and is compared with positionMembers[position] later.
                foreach( AxisDescriptor axis in requestedAxes )
                {
                    string axisSetExpression = GetSetExpression( axis, false );
                    // The raw axis set is inserted at index position, which keeps all raw sets
                    // ahead of the entries appended afterwards. With two axes the final order is
                    // raw0, raw1, restricted0, final0, restricted1, final1.
                    KeyValuePair<string, string> createSetSyntaxKV = new KeyValuePair<string, string>( namedSets[position], axisSetExpression );

                    // the axis sets come first: the NONEMPTY sets name the sets of other axes
                    createSetSyntax.Insert( position, createSetSyntaxKV );

                    // For an axis with dimensions, the text is replaced by an expanded expression
                    // that filters the set in use by the levels of the axis's dimensions.
                    if( axis.Dimensions.Count > 0 )
                    {
                        axisSetExpression = GetExpandedSetExpression( cubeDataSchema, axis, namedSetsInUse[position] );
                    }

                    // The position member expression is appended with a decoded separator only
                    // when one exists for this axis.
                    if( !String.IsNullOrEmpty( positionMemberExpressions[position] ) )
                        axisSetExpression = axisSetExpression + StringDecoder.DecodeString( "ᒉᒖᒉ" ) + positionMemberExpressions[position];

                    // An axis that yields no text is left out of SELECT. position is not advanced,
                    // so the next axis takes over its index.
                    if( axisSetExpression.Length == 0 )
                        continue;

                    // The final axis set, keyed by the per-axis GUID from guid[].
                    KeyValuePair<string, string> entryKV = new KeyValuePair<string, string>( guid[position].ToString(), axisSetExpression );
                    // The restricted definition is added only in non-empty mode. It is placed
                    // before the final set, which refers to it.
                    if( orderCreateSetsSyntax.Count > position )
                        createSetSyntax.Add( orderCreateSetsSyntax[position] );

                    createSetSyntax.Add( entryKV );

                    // A comma is placed before every emitted axis except the first.
                    if( position > 0 )
                        cmdText += ",";

                    string localCountExpression = string.Empty;
                    string currentAxisCountExpression = string.Empty;
                    // The final set name is passed in brackets, and any filter, top/bottom and
                    // order steps configured on the axis are wrapped around it.
                    string currentAxisString = GetSetExpression( axis, "[" + guid[position].ToString() + "]" );

                    // Saved for the String.Format call on cmdText after the loop.
                    positionalMembers[position] = currentAxisString;

                    if( nonEmptyCellsOnly )
                    {
                        // With sorting or filtering on any axis, or with a slicer present, each
                        // axis is restricted before being counted. Otherwise the bracketed set is
                        // used as it is.
                        if( requiresEvaluationBeforeSorting || ( slicerAxis != null && slicerAxis.Dimensions.Count > 0 ) )
                        {
                            // The index of the opposite axis: position 0 gives 1, and any other
                            // position gives 0. It is passed into the template together with the
                            // axis text.
                            int index = position != 0 ? 0 : 1;
                            if( areMultipleDimsOnAxes || string.IsNullOrEmpty( defaultMeasure ) )
                            {
                                // restrict the axis to the members that are non empty against the opposite axis
                                localCountExpression = string.Format( StringDecoder.DecodeString( "ᒷᒸᒷᒮᒶᒹᒽᓂᒑᓤᒙᓦᒕᓤᓤᓤᒚᓦᓦᓦᒒ" ), currentAxisString, index );
                                // The counting variant wraps the same restriction in a further
                                // decoded template, so that the count sees the same members the
                                // axis shows.
                                currentAxisCountExpression = string.Format( StringDecoder.DecodeString( "ᒮᓁᒲᒼᒽᒲᒷᒰᒑᒷᒸᒷᒮᒶᒹᒽᓂᒑᓤᒙᓦᒕᓤᓤᓤᒚᓦᓦᓦᒒᒒ" ), currentAxisString, index );
                            }
                            else
                            {
                                // a single hierarchy on each axis, so restricting the axis by the default measure is sufficient
                                localCountExpression = string.Format( StringDecoder.DecodeString( "ᒷᒸᒷᒮᒶᒹᒽᓂᒑᓤᒙᓦᒕᓤᒚᓦᒒ" ), currentAxisString, defaultMeasure );
                                // Same pair of local and count expressions as above, but
                                // restricted by the default measure instead of by the opposite
                                // axis.
                                currentAxisCountExpression = string.Format( StringDecoder.DecodeString( "ᒮᓁᒲᒼᒽᒲᒷᒰᒑᒷᒸᒷᒮᒶᒹᒽᓂᒑᓤᒙᓦᒕᓤᒚᓦᒒᒒ" ), currentAxisString, defaultMeasure );
                            }
                        }
                        else
                        {
                            // No restriction is needed, so the axis is both emitted and counted as
                            // the plain bracketed set.
                            localCountExpression = currentAxisString;
                            currentAxisCountExpression = currentAxisString;
                        }
                    }
                    else
                    {
                        // Without non-empty mode the axis is neither restricted nor counted
                        // differently.
                        localCountExpression = currentAxisString;
                        currentAxisCountExpression = currentAxisString;
                    }

                    // A page size of 0 means no paging: the whole axis is emitted with its axis
                    // name.
                    if( cellSetPaging.PageSize == 0 )
                    {
                        cmdText += String.Format( StringDecoder.DecodeString( "ᓤᒙᓦᒉᒭᒲᒶᒮᒷᒼᒲᒸᒷᒉᒹᒻᒸᒹᒮᒻᒽᒲᒮᒼᒉᒶᒮᒶᒫᒮᒻᓈᒷᒪᒶᒮᒕᒉᒶᒮᒶᒫᒮᒻᓈᒽᓂᒹᒮᒉᒸᒷᒉᓤᒚᓦᒉ" ), localCountExpression, GetAxisName( position ) );
                    }
                    else
                    {
                        string pagedAxisTemplate = StringDecoder.DecodeString( "ᒼᒾᒫᒼᒮᒽᒑᓤᒙᓦᒕᓤᒛᓦᒕᓤᒜᓦᒒᒉᒭᒲᒶᒮᒷᒼᒲᒸᒷᒉᒹᒻᒸᒹᒮᒻᒽᒲᒮᒼᒉᒶᒮᒶᒫᒮᒻᓈᒷᒪᒶᒮᒕᒉᒶᒮᒶᒫᒮᒻᓈᒽᓂᒹᒮᒉᒸᒷᒉᓤᒚᓦᒉ" );
                        // For example, page index 2 with page size 50 fills in start 100 and count
                        // 51; one more than the page size is requested.
                        cmdText += String.Format( pagedAxisTemplate, localCountExpression, GetAxisName( position ), positionMembers[position], cellSetPaging.PageSize + 1 );
                    }

                    // get the total number of rows available for the entire data ( total records for this query across all pages )
                    string countName = StringDecoder.DecodeString( "ᓌᓘᓞᓗᓝ" ) + position.ToString();

                    // Count fragments are produced only for paged queries; otherwise
                    // resultExpression stays empty.
                    if( cellSetPaging.PageSize > 0 )
                    {
                        resultExpression += string.Format( countExpression, currentAxisCountExpression, countName );
                    }

                    // Example: two emitted axes give the decoded prefix followed by 0, a comma,
                    // and the prefix followed by 1.
                    if( string.IsNullOrEmpty( finalCountExpression ) )
                        finalCountExpression = countName;
                    else
                        finalCountExpression = finalCountExpression + "," + countName;

                    // Advanced only for emitted axes, in step with the indexes used for guid,
                    // namedSets and positionMembers.
                    position++;
                }

                // Fills any placeholders left in cmdText with the first two axis expressions. With
                // only one axis, positionalMembers[1] is null, which String.Format renders as
                // empty text.
                cmdText = String.Format( cmdText, positionalMembers[0], positionalMembers[1] );

                if( cellSetPaging.PageSize > 0 )
                {
                    // The second formatting pass over the count fragments, using the same two axis
                    // expressions.
                    resultExpression = string.Format( resultExpression, positionalMembers[0], positionalMembers[1] );
                }
                #endregion
            }

            // Reset on every call so that GetSlicerExpression never returns a slicer from an
            // earlier query.
            m_slicerExpression = string.Empty;

            // should we prepare the slicer
            if( slicerAxis != null && slicerAxis.Dimensions.Count > 0 )
            {
                // isSlicer is true here, so the slicer comes out as a parenthesised tuple.
                m_slicerExpression = GetSetExpression( slicerAxis, true );
            }

            m_countExpression = string.Empty;

            if( cellSetPaging.PageSize > 0 )
            {
                // Combines the accumulated count fragments and the comma-joined count names into
                // the text returned by GetCountExpression.
                m_countExpression = string.Format( selectExpression, resultExpression, finalCountExpression);
            }

            // create the query

            cmdText = cmdText + " FROM [" + EscapeIdentifier( cubeName ) + "]";

            // WHERE is appended only when there is slicer text; an empty slicer axis leaves the
            // query without a WHERE clause.
            if( !string.IsNullOrEmpty( m_slicerExpression ) )
            {
                cmdText = cmdText + @" WHERE " + m_slicerExpression;
            }

            // The query refers to set names that only exist once the pairs from
            // GetCreateSetCommand have been defined.
            return cmdText;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the collection of "Named Sets" to be created to enable sorting and filtering.
        /// </summary>
        /// <returns>The named sets as pairs of name and set expression.</returns>
        public KeyValuePair<string, string>[] GetCreateSetCommand()
        {
            // Returns a copy, in build order, so each set appears after the sets it names.
            return createSetSyntax.ToArray();
        }

        /// <summary>
        /// Gets the collection of "Named Sets" to be dropped.
        /// </summary>
        /// <returns>The names of the sets to be dropped.</returns>
        public List<string> GetDropSetCommand()
        {
            // Returns the live list, not a copy; the paging GetCommandText clears it on every
            // call.
            return dropSetSyntax;
        }

        /// <summary>
        /// Get the expression to return the Total Row count of the Cellset.
        /// </summary>
        /// <returns>Cellset Row Count Expression</returns>
        public string GetCountExpression()
        {
            // Empty unless the last paging call had a positive page size.
            return m_countExpression;
        }

        /// <summary>
        /// Get the expression to return the Slicer Expression.
        /// </summary>
        /// <returns>Slicer Expression</returns>
        public string GetSlicerExpression()
        {
            // Empty when the last paging call had no slicer dimensions.
            return m_slicerExpression;
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Closing brackets are doubled so the name can sit inside [ ]: "Sales]X" becomes
        /// "Sales]]X". A null or empty name is returned as it is.
        /// </summary>
        private static string EscapeIdentifier( string name )
        {
            if( string.IsNullOrEmpty( name ) )
                return name;

            return name.Replace( "]", "]]" );
        }

        /// <summary>
        /// Between, NotBetween, None and any unmatched value give an empty string. The caller turns
        /// Between and NotBetween into two separate comparisons before calling this.
        /// </summary>
        private static string GetConditionalOperator( FilterCondition condition )
        {
            if( condition == FilterCondition.Equal )
            {
                return StringDecoder.DecodeString( "ᒦ" );
            }
            else if( condition == FilterCondition.LessThan )
            {
                return "<";
            }
            else if( condition == FilterCondition.LessThanOrEqual )
            {
                return "<=";
            }
            else if( condition == FilterCondition.GreaterThan )
            {
                return ">";
            }
            else if( condition == FilterCondition.GreaterThanOrEqual )
            {
                return ">=";
            }
            else if( condition == FilterCondition.NotEqual )
            {
                return StringDecoder.DecodeString( "ᒥᒧ" );
            }
            return string.Empty;
        }

        /// <summary>
        /// Ascending gives ASC, or BASC when the sort breaks the hierarchy. Every other order, None
        /// included, falls into the descending branch, so callers must check for None first.
        /// </summary>
        private static string GetMdxSortParameter( MemberSortingAndFiltering memberSort )
        {
            if( memberSort.SortOrder == MemberSortOrder.Ascending )
            {
                if( memberSort.SortBreaksHierarchy )
                {
                    return "BASC";
                }
                else
                {
                    return "ASC";
                }
            }
            else
            {
                if( memberSort.SortBreaksHierarchy )
                {
                    return "BDESC";
                }
                else
                {
                    return "DESC";
                }
            }
        }

        /// <summary>
        /// Gets the well formed Member unique name
        /// </summary>
        /// <param name="uniqueName">
        /// The name of the member
        /// </param>
        /// <returns>The well formed member name</returns>
        private static string GetTrimmedMemberUniqueName( string uniqueName )
        {
            // Brackets are added only when the name does not already start with "[": "Sales"
            // becomes "[Sales]", while "[Measures].[Sales]" is returned unchanged.
            if( uniqueName.StartsWith( "[" ) )
            {
                return uniqueName;
            }

            return ( "[" + uniqueName + "]" );
        }

        /// <summary>
        /// Returns true only for a non-slicer dimension that has no member sort, on an axis that
        /// uses totals. Even then, it returns false when a top/bottom filter, a measure filter, or
        /// a hierarchy-breaking sort on a multi-dimension axis is set, because those need the full
        /// member set before the operation is applied.
        /// </summary>
        private static bool CanRemainNonEmpty( AxisDescriptor axis, DimensionDescriptor dimension, bool isSlicer )
        {
            bool __nonEmpty = !isSlicer && dimension.MemberSortOrder == MemberSortOrder.None && axis.UseTotals;

            if( __nonEmpty )
            {
                if( axis.SortingAndFiltering.FilterTopBottomType != FilterTopBottomType.None && axis.SortingAndFiltering.FilterTopBottomMeasure.Length > 0 )
                    __nonEmpty = false;
                else if( axis.SortingAndFiltering.FilterCondition != FilterCondition.None && axis.SortingAndFiltering.FilterMeasure.Length > 0 )
                    __nonEmpty = false;
                else if( axis.SortingAndFiltering.SortOrder != MemberSortOrder.None && axis.SortingAndFiltering.SortMeasure.Length > 0 && axis.SortingAndFiltering.SortBreaksHierarchy && axis.Dimensions.Count > 1 )
                    __nonEmpty = false;
            }
            return __nonEmpty;
        }

        private static string GetExpandedSetExpression( CubeDataSchema dataSchema, AxisDescriptor axis, string set )
        {
            // Builds one condition per dimension, where the condition for dimension i refers to
            // tuple item i of the current member. The conditions are joined by a decoded connector
            // and then wrapped in a decoded filter template over the named set.
            string mdxQuerySetExpression = string.Empty;

            for( int i = 0; i < axis.Dimensions.Count; i++ )
            {
                DimensionDescriptor dim = axis.Dimensions[i];
                string levelName = GetLevelName( dim.DimensionName, dim.LevelName );
                Level l = dataSchema.FindLevelByUniqueName( levelName );

                // A level found in the schema contributes its LevelDepth to the condition; a level
                // that is not found gets a fixed template without a depth.
                if( l != null )
                {
                    if( i == 0 )
                        mdxQuerySetExpression += String.Format( StringDecoder.DecodeString( "ᒑᓄᓤᒙᓦᓆᒗᒬᒾᒻᒻᒮᒷᒽᒗᒲᓝᓎᓖᒑᓤᒚᓦᒒᒗᒵᒮᒿᒮᒵᒗᒸᒻᒭᒲᒷᒪᒵᒉᒧᒦᒉᓤᒛᓦᒒ" ), set, i, l.LevelDepth );
                    else
                        mdxQuerySetExpression += String.Format( StringDecoder.DecodeString( "ᒉᒪᒷᒭᒉᒑᓄᓤᒙᓦᓆᒗᒬᒾᒻᒻᒮᒷᒽᒗᒲᓝᓎᓖᒑᓤᒚᓦᒒᒗᒵᒮᒿᒮᒵᒗᒸᒻᒭᒲᒷᒪᒵᒉᒧᒦᒉᓤᒛᓦᒒ" ), set, i, l.LevelDepth );
                }
                else
                {
                    if( i == 0 )
                        mdxQuerySetExpression += String.Format( StringDecoder.DecodeString( "ᒑᓄᓤᒙᓦᓆᒗᒬᒾᒻᒻᒮᒷᒽᒗᒲᓝᓎᓖᒑᓤᒚᓦᒒᒗᒶᒮᒶᒫᒮᒻᓈᒽᓂᒹᒮᒉᒥᒧᒉᒛᒒ" ), set, i );
                    else
                        mdxQuerySetExpression += String.Format( StringDecoder.DecodeString( "ᒉᒪᒷᒭᒉᒑᓄᓤᒙᓦᓆᒗᒬᒾᒻᒻᒮᒷᒽᒗᒲᓝᓎᓖᒑᓤᒚᓦᒒᒗᒶᒮᒶᒫᒮᒻᓈᒽᓂᒹᒮᒉᒥᒧᒉᒛᒒ" ), set, i );
                }
            }

            return String.Format( StringDecoder.DecodeString( "ᒯᒲᒵᒽᒮᒻᒑᓄᓤᒚᓦᓆᒕᓤᒙᓦᒒ" ), mdxQuerySetExpression, set );            
        }

        private static string GetUniqueName( string dimensionName )
        {
            // Only brackets the name when needed; "Time" becomes "[Time]".
            return GetTrimmedMemberUniqueName( dimensionName );
        }

        private static string GetLevelName( string dimensionName, string levelName )
        {
            // A level name that already starts or ends with "[" is treated as fully qualified.
            // Otherwise ("Time", "Year") becomes "[Time].[Year]".
            if( levelName.StartsWith( "[" ) || levelName.EndsWith( "[" ) )
                return levelName;

            string uniqueName = GetUniqueName( dimensionName );

            uniqueName = uniqueName + @".[" + levelName + "]";

            return uniqueName;
        }

        private static string GetUniqueMemberName( string dimensionName, DimensionMemberDescriptor member )
        {
            // A non-empty unique name wins; otherwise the member is qualified by its dimension, so
            // ("Time", "2020") becomes "[Time].[2020]".
            if( member.MemberUniqueName.Length > 0 )
                return member.MemberUniqueName;

            return GetUniqueName( dimensionName ) + @".[" + member.MemberName + "]";
        }

        private static string GetAxisName( int position )
        {
            // Names exist for positions 0 to 4; any higher position, for example 5, is formatted
            // from a fallback template with the number.
            string[] axisNames = new string[]{ StringDecoder.DecodeString( "ᒬᒸᒵᒾᒶᒷᒼ" ), StringDecoder.DecodeString( "ᒻᒸᓀᒼ" ), StringDecoder.DecodeString( "ᒹᒪᒰᒮᒼ" ), StringDecoder.DecodeString( "ᒼᒮᒬᒽᒲᒸᒷᒼ" ), StringDecoder.DecodeString( "ᒬᒱᒪᒹᒽᒮᒻᒼ" ) };

            if( position < axisNames.Length )
                return axisNames[position];

            return string.Format( StringDecoder.DecodeString( "ᒪᓁᒲᒼᒑᓤᒙᓦᒒ" ), position );
        }

        private static string GetRangeString( DimensionDescriptor dim )
        {
            // Each range is written with its own ToString and the ranges are joined by commas. No
            // ranges give an empty string.
            StringBuilder sb = new StringBuilder();

            // check whether any range has been specified
            if( dim.MembersRangeCollection.Count > 0 )
            {
                sb.Append( dim.MembersRangeCollection[0].ToString() );

                for( int count = 1; count < dim.MembersRangeCollection.Count; count++ )
                    sb.AppendFormat( ",{0}", dim.MembersRangeCollection[count].ToString() );
            }

            return sb.ToString();
        }

        private static string GetMeasureNamePositionExpression( AxisDescriptorCollection descriptorCollection, out int position )
        {
            // Scans the axes in order for a dimension whose lower-cased name matches the decoded
            // constant, and returns that dimension's members as a braced, comma-separated list.
            // For example, members "A" and "[B]" on axis 1 give "{[A],[B]}" with position 1.
            string measureNameExpression = string.Empty;

            // If no axis yields member names, position ends equal to the number of axes and the
            // method returns an empty string.
            position = 0;

            foreach( AxisDescriptor axis in descriptorCollection )
            {
                foreach( DimensionDescriptor dimension in axis.Dimensions )
                {
                    if( dimension.DimensionName.ToLower() == StringDecoder.DecodeString( "ᓖᓎᓊᓜᓞᓛᓎᓜ" ) )
                    {
                        // ok, Measures dimension was found on one of the axes, collect the members used for it
                        foreach (DimensionMemberDescriptor measureNameMember in dimension.Members)
                {                            
                    // The member name is the fallback when the unique name is empty; members with
                    // neither are skipped.
                    string measureNameMemberUniqueName = string.IsNullOrEmpty(measureNameMember.MemberUniqueName) ? 
                    measureNameMember.MemberName : 
                    measureNameMember.MemberUniqueName;

                    if (!string.IsNullOrEmpty(measureNameMemberUniqueName))
                    {
                        if( !string.IsNullOrEmpty( measureNameExpression ) )
                            measureNameExpression += ",";

                        measureNameExpression += GetTrimmedMemberUniqueName( measureNameMemberUniqueName );
                    }
                }
                        // Only the first matching dimension on an axis is used.
                        break;
                    }
                }

                // The scan stops at the first axis that produced names. An axis whose matching
                // dimension had no usable members still advances position.
                if( !string.IsNullOrEmpty( measureNameExpression ) )
                    break;

                position++;
            }

            if( !string.IsNullOrEmpty( measureNameExpression ) )
                measureNameExpression = "{" + measureNameExpression + "}";

            return measureNameExpression;
        }

        private static string TrimPositionalString( string currentMeasurePositionStatement, string currentMeasurePositionTerminationStatement )
        {                      
            // Strips the terminator from the end again and again: ("a),),", "),") gives "a". A
            // null or empty statement is returned unchanged.
            while (!string.IsNullOrEmpty(currentMeasurePositionStatement) && currentMeasurePositionStatement.EndsWith(currentMeasurePositionTerminationStatement))
                    currentMeasurePositionStatement = currentMeasurePositionStatement.Substring(0, currentMeasurePositionStatement.Length - currentMeasurePositionTerminationStatement.Length);
                
            return currentMeasurePositionStatement;
        }

        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Get the well formed the member set expression 
        /// used for an axis as a part of MDX query
        /// </summary>
        /// <param name="axis">
        /// The axis for which the set expression has to be formed.
        /// </param>
        /// <param name="isSlicer">
        /// True when the set expression is for a slicer.
        /// </param>
        /// <returns>Well formed the member set expression.</returns>
        private string GetSetExpression( AxisDescriptor axis, bool isSlicer )
        {
            string setExpression = string.Empty;

            // The slicer and non-slicer builders differ in wrapping: the slicer becomes a tuple,
            // while an axis becomes a set.
            if( isSlicer )
                setExpression = GetSlicerSetExpression( axis );
            else
                setExpression = GetNonSlicerSetExpression( axis );

            // Braces are added only in non-empty mode, only outside the slicer, and only when the
            // text is not already braced. This keeps NON EMPTY applied to a set.
            if( nonEmpty && !isSlicer && !setExpression.StartsWith( "{" ) )
            {
                setExpression = "{ " + setExpression + " }";
            }

            return setExpression;
        }

        private string GetSetExpression( AxisDescriptor axis, string set  )
        {
            // The steps are applied in a fixed order: Filter, then top/bottom, then Order. Each
            // step wraps the result of the previous one, so sorting runs on the already filtered
            // members.
            MemberSortingAndFiltering sortAndFilter = axis.SortingAndFiltering;

            if( sortAndFilter.IsSortedOrFiltered() )
            {
                StringBuilder setSyntax = new StringBuilder();

                // set up the filter
                if( sortAndFilter.FilterCondition != FilterCondition.None && sortAndFilter.FilterMeasure.Length > 0 )
                {
                    setSyntax.Append( @" Filter(" + set );

                    // A simple comparison: GreaterThan 100 on "Sales" gives " Filter([set],
                    // ([Sales]) > 100)".
                    if( sortAndFilter.FilterCondition != FilterCondition.Between && sortAndFilter.FilterCondition != FilterCondition.NotBetween )
                    {
                        setSyntax.Append(", (" + GetTrimmedMemberUniqueName( sortAndFilter.FilterMeasure ) + ") ");
                        setSyntax.Append( GetConditionalOperator( sortAndFilter.FilterCondition ) );
                        // The invariant culture makes the decimal separator a period whatever the
                        // thread culture is.
                        setSyntax.Append(" " + sortAndFilter.FilterValue.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        setSyntax.Append(", (" + GetTrimmedMemberUniqueName( sortAndFilter.FilterMeasure ) + ") ");
                        // Between becomes ">= v1 AND <= v2" and NotBetween becomes "< v1 OR > v2".
                        // For example, Between 10 and 20 on M gives "([M]) >= 10 AND ([M]) <= 20".
                        FilterCondition conditionToApply = 
                            sortAndFilter.FilterCondition == FilterCondition.Between ?
                            FilterCondition.GreaterThanOrEqual :
                            FilterCondition.LessThan;

                        setSyntax.Append( GetConditionalOperator( conditionToApply ) );
                        setSyntax.Append(" " + sortAndFilter.FilterValue.ToString(CultureInfo.InvariantCulture));

                        string logicalOperator = 
                            sortAndFilter.FilterCondition == FilterCondition.Between ? 
                            " AND " : 
                            " OR ";

                        setSyntax.Append( logicalOperator + "(" + GetTrimmedMemberUniqueName( sortAndFilter.FilterMeasure ) + ") " );
                        conditionToApply = 
                            sortAndFilter.FilterCondition == FilterCondition.Between ? 
                            FilterCondition.LessThanOrEqual : 
                            FilterCondition.GreaterThan;

                        setSyntax.Append( GetConditionalOperator( conditionToApply ) );
                        setSyntax.Append( " " + sortAndFilter.FilterValue2.ToString(CultureInfo.InvariantCulture) );
                    }

                    setSyntax.Append( ")" );

                    set = setSyntax.ToString();
                }

                // set up top/bottom filter
                if (sortAndFilter.FilterTopBottomBreaksHierarchy || axis.Dimensions.Count == 1)
                {
                    if (sortAndFilter.FilterTopBottomType != FilterTopBottomType.None && sortAndFilter.FilterTopBottomMeasure.Length > 0)
                    {
                        setSyntax = new StringBuilder(" " + GetTopBottomExpression(sortAndFilter.FilterTopBottomType, sortAndFilter.FilterTopBottomValueType));

                        // In non-empty mode the set is first passed through a decoded wrapper
                        // against the ranking measure before being ranked.
                        if (nonEmpty)
                        {
                            setSyntax.Append(StringDecoder.DecodeString( "ᒑᒯᒲᒵᒽᒮᒻᒑ" ) + set + StringDecoder.DecodeString( "ᒕᒉᒷᒸᒽᒉᒲᒼᒮᒶᒹᒽᓂᒑ" ) + GetTrimmedMemberUniqueName(sortAndFilter.FilterTopBottomMeasure) + "))");
                        }
                        else
                        {
                            setSyntax.Append("(" + set);
                        }

                        // The count or percent value is written with the invariant culture,
                        // followed by the ranking measure.
                        setSyntax.Append(", " + sortAndFilter.FilterTopBottomValue.ToString(CultureInfo.InvariantCulture));
                        setSyntax.Append(", " + GetTrimmedMemberUniqueName(sortAndFilter.FilterTopBottomMeasure));
                        setSyntax.Append(")");

                        set = setSyntax.ToString();
                    }
                }

                // set up sorting
                if( sortAndFilter.SortOrder != MemberSortOrder.None && sortAndFilter.SortMeasure.Length > 0 )
                {
                    // Sorting is applied last, by the sort measure and the keyword from
                    // GetMdxSortParameter.
                    setSyntax = new StringBuilder( " Order(" + set );
                    setSyntax.Append( ", (" + GetTrimmedMemberUniqueName( sortAndFilter.SortMeasure ) + ") " );
                    setSyntax.Append( ", " + GetMdxSortParameter( sortAndFilter ) );
                    setSyntax.Append( ")" );
                    set = setSyntax.ToString();
                }

                // After any step has run, setSyntax holds the same text as set. When none of the
                // three steps applied, the builder is still empty and the bracketed set name is
                // returned unchanged.
                if( setSyntax.Length == 0 )
                    return set;

                return setSyntax.ToString();
            }

            // An axis with no sorting or filtering keeps its plain set name.
            return set;
        }

        private static StringBuilder TrimStringBuilderContents( StringBuilder setSyntax, string ender )
        {
            // Only the last ender.Length characters are searched, so only a trailing occurrence is
            // removed. The loop ends once nothing changes: "a, , " with ", " gives "a".
            while( setSyntax.Length >= ender.Length )
            {
                int initialLength = setSyntax.Length;
                setSyntax.Replace( ender, "", setSyntax.Length - ender.Length, ender.Length );

                if( initialLength == setSyntax.Length )
                    break;
            }

            return setSyntax;
        }

        private string GetTopBottomExpression( FilterTopBottomType type, FilterTopBottomValueType topBottomValueType )
        {
            // Top and bottom each have a count and a percent variant. Any other combination gives
            // an empty string, which would leave a bare parenthesis in the caller's text.
            if( type == FilterTopBottomType.Top )
            {
                if( topBottomValueType == FilterTopBottomValueType.Count )
                {
                    return StringDecoder.DecodeString( "ᒽᓘᓙᒬᓘᓞᓗᓝ" );
                }
                else if( topBottomValueType == FilterTopBottomValueType.Percent )
                {
                    return StringDecoder.DecodeString( "ᒽᓘᓙᒹᓎᓛᓌᓎᓗᓝ" );
                }
            }
            else if( type == FilterTopBottomType.Bottom )
            {
                if( topBottomValueType == FilterTopBottomValueType.Count )
                {
                    return "BottomCount";
                }
                else if( topBottomValueType == FilterTopBottomValueType.Percent )
                {
                    return "BottomPercent";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Get the well formed SLICER member set expression 
        /// used for an axis as a part of MDX query
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns> Well formed the SLICER member set expression.</returns>
        private string GetSlicerSetExpression( AxisDescriptor axis )
        {
            string mdxAxisSetExpression = string.Empty;

            // One dimension gives "( (m) )". Several dimensions are comma-separated inside one
            // pair of parentheses, as in "( (a), (b) )".
            if( axis.Dimensions.Count == 1 )
            {
                mdxAxisSetExpression = "( " + GetDimensionExpression( dimension:axis.Dimensions[0],axis:axis,isSlicer:true ) + " )";
            }
            else
            {
                int counter = 0;

                mdxAxisSetExpression += "( ";

                foreach( DimensionDescriptor dimension in axis.Dimensions )
                {
                    if( counter > 0 )
                        mdxAxisSetExpression += ", ";

                    mdxAxisSetExpression += GetDimensionExpression( dimension:dimension,axis:axis,isSlicer:true );
                    counter++;
                }

                mdxAxisSetExpression += " )";
            }

            return mdxAxisSetExpression;
        }

        /// <summary>
        /// Get the well formed DIMENSION expression used as a 
        /// part of MDX query.
        /// </summary>
        /// <param name="dimension">
        /// The dimension for which expression has to be generated.
        /// </param>
        /// <param name="axis">
        /// The axis to which the dimension belongs.
        /// </param>
        /// <param name="isSlicer">
        /// True if member set is SLICER, False if member set is NON-SLICER.
        /// </param>
        /// <returns> Well formed the dimension expression. </returns>
        private string GetDimensionExpression( DimensionDescriptor dimension, AxisDescriptor axis, bool isSlicer )
        {
            StringBuilder memberString = new StringBuilder();

            // Indicates whether the member set can be wrapped with visual totals.
            bool nonEmpty = false;

            // A named set replaces the dimension entirely: its schema expression is returned as it
            // is, without non-empty wrapping or sorting. A name that is not found in the schema
            // throws.
            if( dimension.IsNamedSetUsed && cubeDataSchema != null )
            {
                // search in schema whether a NamedSet is available
                foreach( NamedSet namedSet in cubeDataSchema.NamedSets )
                {
                    if( namedSet.Name == dimension.NamedSetName )
                        return namedSet.Expression;
                }

                throw new InvalidOperationException( StringDecoder.DecodeString( "ᒷᓊᓖᓎᓍᒉᓜᓎᓝᒉᒐ" ) + dimension.NamedSetName + StringDecoder.DecodeString( "ᒐᒉᓠᓊᓜᒉᓗᓘᓝᒉᓏᓘᓞᓗᓍᒗ" ) );
            }

            // Every dimension descriptor without a named set must carry a dimension name;
            // otherwise this throws.
            if( dimension.DimensionName.Length == 0 )
                throw new InvalidOperationException( StringDecoder.DecodeString( "ᒐᒷᓊᓖᓎᒐᒉᓖᓞᓜᓝᒉᓋᓎᒉᓜᓙᓎᓌᓒᓏᓒᓎᓍᒉᓒᓗᒉᓝᓑᓎᒉᒭᓒᓖᓎᓗᓜᓒᓘᓗᒭᓎᓜᓌᓛᓒᓙᓝᓘᓛᒉᓘᓋᓓᓎᓌᓝᒗ" ) );

            if( isSlicer )
            {
                // A slicer dimension with exactly one member becomes a one-member tuple. If
                // multi-selection is unsupported, any other member count throws.
                if (!this.supportsMultipleSlicerMemberSelection || dimension.Members.Count == 1)
                {
                    if ( !this.supportsMultipleSlicerMemberSelection && dimension.Members.Count != 1 )
                        throw new InvalidOperationException( StringDecoder.DecodeString( "ᒼᓒᓗᓐᓕᓎᒉᓖᓎᓖᓋᓎᓛᒉᓖᓞᓜᓝᒉᓋᓎᒉᓜᓙᓎᓌᓒᓏᓒᓎᓍᒉᓒᓗᒉᓝᓑᓎᒉᓜᓕᓒᓌᓎᓛᒉᓊᓡᓒᓜᒉᓍᓒᓖᓎᓗᓜᓒᓘᓗᒉᓍᓎᓜᓌᓛᓒᓙᓝᓘᓛᒗ" ) );

                    return "( " + GetUniqueMemberName( dimension.DimensionName, dimension.Members[0] ) + " )";
                }
            }

            // Check for non empty
            nonEmpty = CanRemainNonEmpty( axis, dimension, isSlicer );                                   

            // There are two possible expressions.
            // 1. If only Dimension name is specified, then the whole dimension needs to be shown (Collapse Dim)
            // 2. If Dimension name and Level name has been specified, then depending upon the fact that whether members and/or
            //    members ranges have been specified, try to get the detailed items and show them in the report ( Expand Dim )
            //    One possibility where only dimension name is there but no level name or members, means that we use the 
            //    .children of the dimension to show them (rarely used).

            if( dimension.LevelName.Length == 0 && dimension.Members.Count == 0 && dimension.MembersRangeCollection.Count == 0 )
            {
                // With no level, no members and no ranges, the children of the dimension are used.
                memberString = new StringBuilder( GetUniqueName( dimension.DimensionName ) + @".children" );
            }
            else if( dimension.Members.Count == 0 && dimension.MembersRangeCollection.Count == 0 )
            {
                // A level with no explicit members or ranges uses all of that level's members.
                memberString = GetLevelExpression( dimension, nonEmpty );
            }
            else
            {
                // Explicit members and/or ranges are listed directly.
                memberString = GetMembersExpression( dimension, nonEmpty );
            }

            return memberString.ToString();
        }

        /// <summary>
        /// Get the well formed NON-SLICER member set expression 
        /// used for an axis as a part of MDX query
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns> Well formed the NON-SLICER member set expression.</returns>
        private string GetNonSlicerSetExpression( AxisDescriptor axis )
        {
            // Despite its name, this builds the set text for an ordinary, non-slicer axis.
            string slicerSetExpression = string.Empty;

            if( axis.Dimensions.Count == 1 )
            {
                string mbrs = GetDimensionExpression( dimension:axis.Dimensions[0],axis:axis,isSlicer:false );
                slicerSetExpression += mbrs;
            }
            else if( axis.Dimensions.Count > 1 )
            {
                // This changes the caller's axis descriptor: when the second-to-last dimension is
                // named Measures, the flag is set to true and stays set after this call.
                if( !axis.SortingAndFiltering.FilterTopBottomBreaksHierarchy && axis.Dimensions.Count > 1 )
                {
                    DimensionDescriptor slowestDimension = axis.Dimensions[axis.Dimensions.Count - 2];
                    if (slowestDimension.DimensionName == @"Measures")
                        axis.SortingAndFiltering.FilterTopBottomBreaksHierarchy = true;
                }

                // Per-group top/bottom is applied when the hierarchy must be kept. A decoded
                // function runs over the second-to-last dimension, and ranks the cross join of
                // that dimension's level (with a decoded suffix) against the last dimension,
                // within each group.
                if (!axis.SortingAndFiltering.FilterTopBottomBreaksHierarchy && axis.SortingAndFiltering.FilterTopBottomType != FilterTopBottomType.None && axis.SortingAndFiltering.FilterTopBottomMeasure.Length > 0)
                {
                    DimensionDescriptor fastestDimension = axis.Dimensions[axis.Dimensions.Count - 1];
                    DimensionDescriptor slowestDimension = axis.Dimensions[axis.Dimensions.Count - 2];
                    string tmpSetExpression = StringDecoder.DecodeString( "ᒰᓎᓗᓎᓛᓊᓝᓎᒑ" ) + GetDimensionExpression(slowestDimension, axis, false);
                    tmpSetExpression += ", " + GetTopBottomExpression( axis.SortingAndFiltering.FilterTopBottomType, axis.SortingAndFiltering.FilterTopBottomValueType) + "(";
                    // In non-empty mode the cross join is wrapped in NonEmpty against the ranking
                    // measure before ranking.
                    if (nonEmpty)
                    {
                        tmpSetExpression += "NonEmpty(" + "CrossJoin(" + GetLevelName(slowestDimension.DimensionName, slowestDimension.LevelName) + StringDecoder.DecodeString( "ᒗᒱᓒᓎᓛᓊᓛᓌᓑᓢᒗᒬᓞᓛᓛᓎᓗᓝᒶᓎᓖᓋᓎᓛ" );
                        tmpSetExpression += ", " + GetDimensionExpression(fastestDimension, axis, false);
                        tmpSetExpression += "), " + GetTrimmedMemberUniqueName(axis.SortingAndFiltering.FilterTopBottomMeasure);
                        tmpSetExpression += ")";
                    }
                    else
                    {
                        tmpSetExpression += "CrossJoin(" + GetLevelName(slowestDimension.DimensionName, slowestDimension.LevelName) + StringDecoder.DecodeString( "ᒗᒱᓒᓎᓛᓊᓛᓌᓑᓢᒗᒬᓞᓛᓛᓎᓗᓝᒶᓎᓖᓋᓎᓛ" );
                        tmpSetExpression += ", " + GetDimensionExpression(fastestDimension, axis, false);
                        tmpSetExpression += ")";
                    }
                    tmpSetExpression += ", " + axis.SortingAndFiltering.FilterTopBottomValue.ToString(CultureInfo.InvariantCulture);
                    tmpSetExpression += ", " + GetTrimmedMemberUniqueName(axis.SortingAndFiltering.FilterTopBottomMeasure);
                    tmpSetExpression += "))"; 

                    // The dimensions before the last two each open a decoded-prefix call. With
                    // four dimensions, two calls are opened before the ranked part and two " )"
                    // close them.
                    int counter=0;
                    foreach( DimensionDescriptor dim in axis.Dimensions )
                    {
                        if( counter >= axis.Dimensions.Count - 2 )
                            break;

                        slicerSetExpression = slicerSetExpression + StringDecoder.DecodeString( "ᒬᓛᓘᓜᓜᓓᓘᓒᓗᒑ" ) + GetDimensionExpression( dim, axis, false ) + ", ";
                        counter++;
                    }

                    slicerSetExpression += tmpSetExpression;

                    counter = 1;
                    for( ; counter <= axis.Dimensions.Count - 2; counter++ )
                        slicerSetExpression += " )";

                    return slicerSetExpression;
                }
                else
                {
                    // Every dimension but the last opens a decoded-prefix call. With three
                    // dimensions the result is "P(a, P(b, c ) )", where P is the decoded prefix.
                    int counter = 0;
                    foreach( DimensionDescriptor dim in axis.Dimensions )
                    {
                        if( counter < axis.Dimensions.Count - 1 )
                            slicerSetExpression = slicerSetExpression + StringDecoder.DecodeString( "ᒬᓛᓘᓜᓜᓓᓘᓒᓗᒑ" ) + GetDimensionExpression( dim, axis, false ) + ", ";
                        else
                            slicerSetExpression += GetDimensionExpression( dim, axis, false );

                        counter++;
                    }

                    counter = 1;
                    for( ; counter < axis.Dimensions.Count; counter++ )
                        slicerSetExpression += " )";
                }
            }

            // Text that is empty or only whitespace becomes "{ }", so the axis still gets a set
            // literal.
            if( slicerSetExpression.Trim().Length == 0 )
            {
                slicerSetExpression = @"{ }";

                return slicerSetExpression;
            }

            return slicerSetExpression;
        }

        /// <summary>
        /// Returns the unique name of the first member of the hierarchy's first level. This happens
        /// only when that level is of type ALL, has members, and the requested level is deeper than
        /// depth 0. In every other case the result is empty.
        /// </summary>
        private string PreprintedMemberName(string dimensionName, string levelName)
        {
            if (string.IsNullOrEmpty(levelName))
            {
                return string.Empty;
            }

            // The lookup by unique name runs first; a lookup by dimension and level name is the
            // fallback.
            Level desiredLevel = cubeDataSchema.FindLevelByUniqueName( levelName, true);

            // Search for the level on All Dimensions as well.
            if (desiredLevel == null)
                desiredLevel = cubeDataSchema.FindLevelByName(dimensionName, levelName);

            if (desiredLevel != null)
            {
                Hierarchy parentHierarchy = desiredLevel.ParentHierarchy;

                if ( !( desiredLevel.LevelDepth <= 0 || parentHierarchy == null || parentHierarchy.Levels.Count <= 0 ) && ( parentHierarchy.Levels[0].LevelType == LevelType.ALL && parentHierarchy.Levels[0].Members.Count > 0 ))
                    return parentHierarchy.Levels[0].Members[0].UniqueName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the well formed set of members.
        /// </summary>
        /// <param name="dimension">
        /// The dimension for which the member expression has to be formed.
        /// </param>
        /// <param name="nonEmpty">Should NON EMPTY cells only be retrieved.</param>
        /// <returns>The well formed member set expression.</returns>
        private StringBuilder GetMembersExpression( DimensionDescriptor dimension, bool nonEmpty)
        {
            StringBuilder memberString;

            if( nonEmpty )
            {
                // Non-empty mode opens a decoded wrapper call. The hierarchy's ALL member is put
                // first unless it is already among the selected members, and " })" closes the call
                // at the end.
                memberString = new StringBuilder( StringDecoder.DecodeString( "ᒿᒲᒼᒾᒪᒵᒽᒸᒽᒪᒵᒼᒑᓤᒉ" ) );

                if (dimension.LevelName.Length > 0)
                {
                    string prepMember = PreprintedMemberName(dimension.DimensionName, dimension.LevelName);
                    Level level = cubeDataSchema.FindLevelByUniqueName(dimension.LevelName);

                    if (!string.IsNullOrEmpty(prepMember) && null == dimension.Members.FindByUniqueName(prepMember))
                        memberString.Append(prepMember + ",");
                }
            }
            else
            {
                memberString = new StringBuilder( "{ " );
            }

            // Members are comma-separated in descriptor order, each qualified by
            // GetUniqueMemberName.
            for( int count = 0; count < dimension.Members.Count; count++ )
            {
                if (count > 0)
                    memberString.Append(", ");

                memberString.Append(GetUniqueMemberName(dimension.DimensionName, dimension.Members[count]));
            }

            if (dimension.MembersRangeCollection.Count > 0)
            {
                // A comma is added only after explicit members. In non-empty mode, a prepended ALL
                // member already ends with a comma.
                if (dimension.Members.Count > 0)
                {
                    memberString.Append("," + GetRangeString(dimension));
                }
                else
                {
                    memberString.Append(GetRangeString(dimension));
                }
            }

            if( nonEmpty )
                memberString.Append( " })" );
            else
                memberString.Append( " }" );

            return memberString;
        }

        /// <summary>
        /// Gets the expression based on the members of the given level.
        /// </summary>
        /// <param name="dimension">
        /// The dimension for which the member expression has to be formed.
        /// </param>
        /// <param name="nonEmpty">Should NON EMPTY cells only be retrieved.</param>
        /// <returns>The  member set expression.</returns>
        private StringBuilder GetLevelExpression( DimensionDescriptor dimension, bool nonEmpty)
        {
            // Builds "{", an optional "{all}, ", the level's members (using a decoded suffix),
            // then any ranges, then "}". In non-empty mode the whole text is wrapped in a decoded
            // call.
            StringBuilder memberString = new StringBuilder( "{" );

            if( nonEmpty && dimension.LevelName.Length > 0 )
            {
                string prepMember = PreprintedMemberName(dimension.DimensionName, dimension.LevelName);

                if (!string.IsNullOrEmpty(prepMember) && null == dimension.Members.FindByUniqueName(prepMember))
                    memberString.Append( "{" + prepMember + "}, ");
            }                

            memberString.Append( GetLevelName( dimension.DimensionName, dimension.LevelName ) + StringDecoder.DecodeString( "ᒗᓊᓕᓕᓖᓎᓖᓋᓎᓛᓜ" ) );

            if (dimension.MembersRangeCollection.Count > 0)
            {
                // The length is always above 1 here because the level reference was just appended,
                // so ranges are always comma-separated from it.
                if (memberString.Length > 1)
                {
                    memberString.Append("," + GetRangeString(dimension));
                }
                else
                {
                    memberString.Append(GetRangeString(dimension));
                }
            }

            memberString.Append( "}" );

            if( nonEmpty )
            {
                // The wrapper is inserted at the front only after the braces are closed, so it
                // encloses the complete set.
                memberString.Insert( 0, StringDecoder.DecodeString( "ᒿᒲᒼᒾᒪᒵᒽᒸᒽᒪᒵᒼᒑ" ) );
                memberString.Append( ")" );
            }

            return memberString;
        }

        internal string GetLevelReference( Level level )
        {
            // Returns an empty string when any link from the level up to the cube schema is
            // missing.
            if (level.ParentHierarchy == null || level.ParentHierarchy.ParentDimension == null || level.ParentHierarchy.ParentDimension.ParentCubeDataSchema == null)
                return string.Empty;

            string cubeName = level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo.Name;
            // A standalone query built from the decoded template, using the level's unique name
            // and the escaped cube name.
            return string.Format( StringDecoder.DecodeString( "ᓀᒲᒽᒱᒉᒶᒮᒶᒫᒮᒻᒉᓄᒶᓎᓊᓜᓞᓛᓎᓜᓆᒗᓄᒶᓎᓖᓋᓎᓛᓜᒬᓘᓞᓗᓝᓆᒉᒪᒼᒉᒉᓤᒙᓦᒗᒪᓕᓕᒶᓎᓖᓋᓎᓛᓜᒗᓌᓘᓞᓗᓝᒉᒼᒮᒵᒮᒬᒽᒉᓄᒶᓎᓊᓜᓞᓛᓎᓜᓆᒗᓄᒶᓎᓖᓋᓎᓛᓜᒬᓘᓞᓗᓝᓆᒉᒸᒷᒉᒙᒉᒯᒻᒸᒶᒉᓄᓤᒚᓦᓆ" ), level.UniqueName, EscapeIdentifier( cubeName ) );
        }

        internal string GetMemberReference( Member mbr )
        {
            // Returns an empty string when any link from the member up to the cube schema is
            // missing.
            if (mbr.ParentLevel == null || mbr.ParentLevel.ParentHierarchy == null || mbr.ParentLevel.ParentHierarchy.ParentDimension == null || mbr.ParentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema == null)
                return string.Empty;

            string cubeName = mbr.ParentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo.Name;
            // Same shape as GetLevelReference, using the member's unique name.
            return string.Format( StringDecoder.DecodeString( "ᓀᒲᒽᒱᒉᒶᒮᒶᒫᒮᒻᒉᓄᒶᓎᓊᓜᓞᓛᓎᓜᓆᒗᓄᒶᓎᓖᓋᓎᓛᓜᒬᓘᓞᓗᓝᓆᒉᒪᒼᒉᒉᓤᒙᓦᒗᒬᓑᓒᓕᓍᓛᓎᓗᒗᓌᓘᓞᓗᓝᒉᒼᒮᒵᒮᒬᒽᒉᓄᒶᓎᓊᓜᓞᓛᓎᓜᓆᒗᓄᒶᓎᓖᓋᓎᓛᓜᒬᓘᓞᓗᓝᓆᒉᒸᒷᒉᒙᒉᒯᒻᒸᒶᒉᓄᓤᒚᓦᓆ" ), mbr.UniqueName, EscapeIdentifier( cubeName ) );
        }

        internal static string ToSortOrderKeyword( MemberSortOrder sortOrder )
        {
            // None, and any value other than Ascending or Descending, give an empty keyword.
            switch( sortOrder )
            {
                case MemberSortOrder.Ascending :
                    return "ASC";
                case MemberSortOrder.Descending :
                    return "DESC";
                default :
                    return string.Empty;
            }
        }

        internal string BuildLevelRankSet( Level level, long start, int count, MemberSortOrder sortOrder, bool sortByValue )
        {
            // Unlike GetLevelReference, this also checks that CubeInfo is not null before reading
            // the cube name.
            if( level.ParentHierarchy == null || level.ParentHierarchy.ParentDimension == null || level.ParentHierarchy.ParentDimension.ParentCubeDataSchema == null  || level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo == null )
                return string.Empty;

            string cubeName = level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo.Name;

            string membersExpression;

            if( sortOrder != MemberSortOrder.None )
            {
                // The sorted form passes the level, its hierarchy's unique name, the sort keyword,
                // and one of two decoded property names, chosen by sortByValue.
                membersExpression = string.Format( StringDecoder.DecodeString( "ᒸᒻᒭᒮᒻᒑᓤᓤᒉᓤᒙᓦᒗᒪᒵᒵᒶᒮᒶᒫᒮᒻᒼᒉᓦᓦᒕᓤᒚᓦᒗᒬᒾᒻᒻᒮᒷᒽᒶᒮᒶᒫᒮᒻᒗᓤᒜᓦᒕᓤᒛᓦᒒ" ), level.UniqueName, level.ParentHierarchy.UniqueName, ToSortOrderKeyword( sortOrder ), sortByValue ? StringDecoder.DecodeString( "ᒶᒮᒶᒫᒮᒻᒿᒪᒵᒾᒮ" ) : StringDecoder.DecodeString( "ᒶᒮᒶᒫᒮᒻᓈᒬᒪᒹᒽᒲᒸᒷ" ) );
            }
            else
            {
                membersExpression = string.Format( StringDecoder.DecodeString( "ᓤᓤᒉᓤᒙᓦᒗᒪᒵᒵᒶᒮᒶᒫᒮᒻᒼᒉᓦᓦ" ), level.UniqueName );
            }

            // A non-zero count pages the result from start. For example, start 20 and count 10 ask
            // for ten members starting at offset 20. A count of 0 returns all members.
            if( count != 0 )
                return string.Format( StringDecoder.DecodeString( "ᒼᒮᒵᒮᒬᒽᒉᒼᒾᒫᒼᒮᒽᒑᓤᒙᓦᒕᓤᒚᓦᒕᓤᒛᓦᒒᒉᒭᒲᒶᒮᒷᒼᒲᒸᒷᒉᒹᒻᒸᒹᒮᒻᒽᒲᒮᒼᒉᒶᒮᒶᒫᒮᒻᓈᒷᒪᒶᒮᒕᒉᒶᒮᒶᒫᒮᒻᓈᒽᓂᒹᒮᒉᒸᒷᒉᒙᒕᒉᓤᓤᓦᓦᒉᒸᒷᒉᒚᒉᒯᒻᒸᒶᒉᓄᓤᒜᓦᓆ" ), membersExpression, start, count, EscapeIdentifier( cubeName ) );

            return string.Format( StringDecoder.DecodeString( "ᒼᒮᒵᒮᒬᒽᒉᓤᒙᓦᒉᒭᒲᒶᒮᒷᒼᒲᒸᒷᒉᒹᒻᒸᒹᒮᒻᒽᒲᒮᒼᒉᒶᒮᒶᒫᒮᒻᓈᒷᒪᒶᒮᒕᒉᒶᒮᒶᒫᒮᒻᓈᒽᓂᒹᒮᒉᒸᒷᒉᒙᒕᒉᓤᓤᓦᓦᒉᒸᒷᒉᒚᒉᒯᒻᒸᒶᒉᓄᓤᒚᓦᓆ" ), membersExpression, EscapeIdentifier( cubeName ) );
        }

        internal string BuildMemberRankSet( Member mbr, long start, int count, MemberSortOrder sortOrder, bool sortByValue )
        {
            // Returns an empty string when any link from the member up to the cube information is
            // missing.
            if( mbr.ParentLevel == null || mbr.ParentLevel.ParentHierarchy == null || mbr.ParentLevel.ParentHierarchy.ParentDimension == null || mbr.ParentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema == null  || mbr.ParentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo == null)
                return string.Empty;

            string cubeName = mbr.ParentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo.Name;

            string membersExpression;

            if( sortOrder != MemberSortOrder.None )
            {
                // Same as the level version, but the member set is built from the member instead
                // of from all members of a level.
                membersExpression = string.Format( StringDecoder.DecodeString( "ᒸᒻᒭᒮᒻᒑᒪᒭᒭᒬᒪᒵᒬᒾᒵᒪᒽᒮᒭᒶᒮᒶᒫᒮᒻᒼᒑᓤᓤᒉᓤᒙᓦᒗᒬᒱᒲᒵᒭᒻᒮᒷᒉᓦᓦᒒᒕᓤᒚᓦᒗᒬᒾᒻᒻᒮᒷᒽᒶᒮᒶᒫᒮᒻᒗᓤᒜᓦᒕᓤᒛᓦᒒ" ), mbr.UniqueName, mbr.ParentLevel.ParentHierarchy.UniqueName, ToSortOrderKeyword( sortOrder ), sortByValue ? StringDecoder.DecodeString( "ᒶᒮᒶᒫᒮᒻᒿᒪᒵᒾᒮ" ) : StringDecoder.DecodeString( "ᒶᒮᒶᒫᒮᒻᓈᒬᒪᒹᒽᒲᒸᒷ" ) );
            }
            else
            {
                membersExpression = string.Format( StringDecoder.DecodeString( "ᒪᒭᒭᒬᒪᒵᒬᒾᒵᒪᒽᒮᒭᒶᒮᒶᒫᒮᒻᒼᒑᓤᒙᓦᒗᒬᒱᒲᒵᒭᒻᒮᒷᒒ" ), mbr.UniqueName );
            }

            // A count of 0 means no paging; any other count pages from start.
            if( count != 0 )
                return string.Format( StringDecoder.DecodeString( "ᒼᒮᒵᒮᒬᒽᒉᒼᒾᒫᒼᒮᒽᒑᓤᓤᒉᓤᒙᓦᒉᓦᓦᒕᓤᒚᓦᒕᓤᒛᓦᒒᒉᒭᒲᒶᒮᒷᒼᒲᒸᒷᒉᒹᒻᒸᒹᒮᒻᒽᒲᒮᒼᒉᒶᒮᒶᒫᒮᒻᓈᒷᒪᒶᒮᒕᒉᒶᒮᒶᒫᒮᒻᓈᒽᓂᒹᒮᒉᒸᒷᒉᒙᒕᒉᓤᓤᓦᓦᒉᒸᒷᒉᒚᒉᒯᒻᒸᒶᒉᓄᓤᒜᓦᓆ" ), membersExpression, start, count, EscapeIdentifier( cubeName ) );

            return string.Format( StringDecoder.DecodeString( "ᒼᒮᒵᒮᒬᒽᒉᓤᓤᒉᓤᒙᓦᒉᓦᓦᒉᒭᒲᒶᒮᒷᒼᒲᒸᒷᒉᒹᒻᒸᒹᒮᒻᒽᒲᒮᒼᒉᒶᒮᒶᒫᒮᒻᓈᒷᒪᒶᒮᒕᒉᒶᒮᒶᒫᒮᒻᓈᒽᓂᒹᒮᒉᒸᒷᒉᒙᒕᒉᓤᓤᓦᓦᒉᒸᒷᒉᒚᒉᒯᒻᒸᒶᒉᓄᓤᒚᓦᓆ" ), membersExpression, EscapeIdentifier( cubeName ) );
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Equality and the hash code depend only on Name; Position is ignored. Two instances with
        /// the same name and different positions are therefore equal.
        /// </summary>
        private class NamedPosition
        {
            private int position;
            private string name;

            public NamedPosition( string name, int position )
            {
                this.name = name;
                this.position = position;
            }

            public int Position
            {
                get { return position; }
            }

            public string Name
            {
                get { return name; }
            }

            public override bool Equals( object obj )
            {
                NamedPosition other = obj as NamedPosition;

                if( other == null )
                    return false;

                // The names are compared with the culture-aware string CompareTo, and equal means
                // a result of 0.
                return other.Name.CompareTo( this.Name ) == 0;
            }

            public override int GetHashCode()
            {
                return this.Name.GetHashCode();
            }
        }

        /// <summary>
        /// Delegates to NamedPosition's own Equals and GetHashCode, so it also matches on name
        /// only.
        /// </summary>
        private class NamedPositionComparer : IEqualityComparer<NamedPosition>
        {
            public bool Equals( NamedPosition x, NamedPosition y )
            {
                return x.Equals( (object)y );
            }

            public int GetHashCode( NamedPosition obj )
            {
                return obj.GetHashCode();
            }
        }

        #endregion

    }
}
