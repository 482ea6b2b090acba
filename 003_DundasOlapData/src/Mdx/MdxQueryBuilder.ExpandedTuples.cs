using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Dundas.Olap.Data.Mdx
{
    /// <summary>
    /// Expanded tuples of multi-hierarchy axes.
    /// </summary>
    public partial class MdxQueryBuilder
    {
        /// <summary>
        /// Gets, for every requested axis, the set of tuples to take out of the axis set because of
        /// the expanded tuples. An expanded tuple path lists member unique names, one per axis
        /// hierarchy from the first; its last member brings its descendants onto the axis for every
        /// combination of the hierarchies before it, but only the path's own combination may keep
        /// them. Example: with Year and Product on one axis and the path "[Time].[2004],[Product].[Bikes]",
        /// the tuples holding a descendant of Bikes with any year other than 2004 are removed.
        /// </summary>
        /// <param name="requestedAxes">The requested axes.</param>
        /// <param name="expandedTuples">Expanded tuple paths of the report (strings); may be null.</param>
        /// <param name="namedSetsInUse">Name of the set each axis expression is built on.</param>
        /// <returns>One MDX set expression per axis, empty when nothing is to be removed.</returns>
        private string[] GetPositionMemberExpressions( AxisDescriptorCollection requestedAxes, ArrayList expandedTuples, string[] namedSetsInUse )
        {
            string[] expressions = new string[requestedAxes.Count];

            for( int position = 0; position < requestedAxes.Count; position++ )
            {
                AxisDescriptor axis = requestedAxes[position];
                string set = "[" + EscapeIdentifier( namedSetsInUse[position] ) + "]";

                // expanded member (with its place in the tuple) -> the member paths that lead to it
                Dictionary<NamedPosition, List<string[]>> prefixes = new Dictionary<NamedPosition, List<string[]>>( new NamedPositionComparer() );
                foreach( string path in GetExpandedPaths( axis, expandedTuples ) )
                {
                    string[] members = Regex.Split( path, @"(?<=\])\s*,\s*(?=\[)" );
                    if( members.Length < 2 || !IsAxisPath( axis, members ) )
                        continue;

                    NamedPosition expandedMember = new NamedPosition( members[members.Length - 1], members.Length - 1 );
                    List<string[]> paths;
                    if( !prefixes.TryGetValue( expandedMember, out paths ) )
                    {
                        paths = new List<string[]>();
                        prefixes.Add( expandedMember, paths );
                    }
                    paths.Add( members );
                }

                if( prefixes.Count == 0 )
                {
                    expressions[position] = string.Empty;
                    continue;
                }

                StringBuilder condition = new StringBuilder();
                foreach( KeyValuePair<NamedPosition, List<string[]>> entry in prefixes )
                {
                    condition.AppendFormat( "(IsAncestor({0}, {1}.Current.Item({2})) AND NOT (", entry.Key.Name, set, entry.Key.Position );
                    foreach( string[] members in entry.Value )
                    {
                        condition.Append( "(" );
                        for( int index = 0; index < members.Length - 1; index++ )
                            condition.AppendFormat( "{0}.Current.Item({1}) IS {2} AND ", set, index, members[index] );
                        TrimStringBuilderContents( condition, " AND " ).Append( ") OR " );
                    }
                    TrimStringBuilderContents( condition, " OR " ).Append( ")) OR " );
                }
                TrimStringBuilderContents( condition, " OR " );

                expressions[position] = "Filter(" + set + ", " + condition + ")";
            }

            return expressions;
        }

        /// <summary>
        /// Gets the expanded tuple paths of the report and of the axis, each once.
        /// </summary>
        private static List<string> GetExpandedPaths( AxisDescriptor axis, ArrayList expandedTuples )
        {
            List<string> paths = new List<string>();
            if( expandedTuples != null )
            {
                foreach( object path in expandedTuples )
                {
                    string text = path as string;
                    if( !string.IsNullOrEmpty( text ) && !paths.Contains( text ) )
                        paths.Add( text );
                }
            }
            foreach( string path in axis.ExpandedTuples )
            {
                if( !string.IsNullOrEmpty( path ) && !paths.Contains( path ) )
                    paths.Add( path );
            }
            return paths;
        }

        /// <summary>
        /// Indicates if each member of the path belongs to the axis hierarchy at the same position.
        /// </summary>
        private static bool IsAxisPath( AxisDescriptor axis, string[] members )
        {
            if( members.Length > axis.Dimensions.Count )
                return false;

            for( int index = 0; index < members.Length; index++ )
            {
                if( !members[index].StartsWith( GetUniqueName( axis.Dimensions[index].DimensionName ) + ".", StringComparison.Ordinal ) )
                    return false;
            }
            return true;
        }
    }
}
