/*
 * Holds one dimension's settings in three independent groups: member sorting, top/bottom filtering
 * and condition filtering. Each group is active only when its type is not None. IsSortedOrFiltered
 * and ValidateParameters also require a non-empty measure name. Validation trims each active
 * measure name and looks it up among the cube schema's measures by name or unique name. Equality
 * and Clone both cover the same twelve settings. LoadFromXmlNode resets to defaults and then reads
 * the attributes that SaveAsXmlNode wrote. The attribute names must match between the two methods,
 * and saving writes no node at all when no group is active.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
namespace Dundas.Olap.Data
{
	/// <summary>
	/// This structure represents member sorting and filtering settings.
	/// </summary>
	public class MemberSortingAndFiltering
	{
		#region Fields

		private FilterTopBottomType filterTopBottomType;
		private FilterTopBottomValueType filterTopBottomValueType;
		private FilterCondition filterCondition;
		private double filtering_FirstValue;
		private double filtering_SecondValue;
		private MemberSortOrder sortOrder;
		/// <summary>
		/// The default of 10 matches Reset and the DefaultValue attribute. It is read as an item
		/// count or a percentage depending on filterTopBottomValueType.
		/// </summary>
		private double filterTopBottomTopBottomValue = 10.0;
		/// <summary>
		/// Both breaks-hierarchy flags default to true, which Reset restores.
		/// </summary>
		private bool filterTopBottomBreaksHierar = true;
		/// <summary>
		/// Measure names start empty rather than null, because the activity checks below read their
		/// Length.
		/// </summary>
		private string filterTopBottomMeasureName = string.Empty;
		private string filterMeasureName = string.Empty;
		private bool sort_BreaksHierarchy = true;
		private string sortMeasureName = string.Empty;

		#endregion Fields

		#region Filtering Properties

		/// <summary>
		/// Gets or sets a flag that determines if top/bottom filtering breaks dimension hierarchy.
		/// </summary>
		/// <remarks>Only valid if <see cref="FilterTopBottomMeasure"/> is set</remarks>
		[ DefaultValue( true ) ]
		[ Description( "Gets or sets a flag that indicates if top/bottom filtering breaks dimension hierarchy." ) ]
		public bool FilterTopBottomBreaksHierarchy
			{ get{ return this.filterTopBottomBreaksHierar; } set{ this.filterTopBottomBreaksHierar = value; }	}
				
		/// <summary>
		/// Gets or sets the top/bottom filtering type.
		/// </summary>
		/// <remarks>Top/bottom filtering is used when member(s) at the top or bottom 
		/// most measure should be displayed for this dimension.
		/// <para>The <see cref="FilterTopBottomMeasure"/> defines the measure name used for top/bottom sorting.</para>
		/// The default value is None.
		/// </remarks>
		[Description ("Gets or sets the top/bottom filtering type.")]
		[DefaultValue (Dundas.Olap.Data.FilterTopBottomType.None)]
		public Dundas.Olap.Data.FilterTopBottomType FilterTopBottomType  
			{ get{ return this.filterTopBottomType; } set{ this.filterTopBottomType = value; } }
				
				
		/// <summary>
		/// Gets or sets the number or percentage of shown top/bottom members.
		/// </summary>
		/// <remarks>Top/bottom filtering is used when member(s) at the top or bottom 
		/// most measure should be displayed for this dimension.
		/// The FilterTopBottomMeasureName defines the measure name used for top/bottom sorting.
		/// The default value is 10.
		/// </remarks>
		[ DefaultValue( 10.0 ) ]
		[ Description( "Gets or sets the number or percentage of shown top/bottom members." ) ]
		public double FilterTopBottomValue
		{ 
			// Any double is stored as given; no range is enforced here.
			get{ return this.filterTopBottomTopBottomValue; } 
			set{ this.filterTopBottomTopBottomValue = value; } 
		}

		/// <summary>
		/// Gets or sets if the top/bottom members are counted using the count or percentage.
		/// </summary>
		/// <remarks>
		/// Default value is Items.
		/// </remarks>
		[ DefaultValue( Dundas.Olap.Data.FilterTopBottomValueType.Items ) ]
		[ Description( "Gets or sets if the top/bottom members are counted using the count or percentage." ) ]
		public Dundas.Olap.Data.FilterTopBottomValueType FilterTopBottomValueType
			{ get{ return this.filterTopBottomValueType; } set{ this.filterTopBottomValueType = value; } }
		
		/// <summary>
		/// Gets or sets the measure name used for top/bottom filtering.
		/// </summary>
		/// <remarks>Top/bottom filtering is used when member(s) at the top or bottom 
		/// most measure should be displayed for this dimension.</remarks>
		[ DefaultValue( "" ) ]
		[ Description( "Gets or sets the measure name used for top/bottom filtering." ) ]
		public string FilterTopBottomMeasure
			{ get{ return this.filterTopBottomMeasureName; } set{ this.filterTopBottomMeasureName = value; } }
		
		/// <summary>
		/// Gets or sets a filtering condition.
		/// </summary>
		/// <remarks>Member filtering when the member column used to filter members.</remarks>
		[ DefaultValue( Dundas.Olap.Data.FilterCondition.None ) ]
		[ Description( "Gets or sets a filtering condition." ) ]
		public Dundas.Olap.Data.FilterCondition FilterCondition		
			{ get{ return filterCondition; } set{ filterCondition =value; } }

		/// <summary>
		/// Gets or sets a measure name used to filter members.
		/// </summary>
		[ DefaultValue( "" ) ]
		[ Description( "Gets or sets a measure name used to filter members." ) ]
		public string FilterMeasure
			{ get{ return this.filterMeasureName; } set{ this.filterMeasureName = value; } }
		
		/// <summary>
		/// Gets or sets the first value of the filtering condition.
		/// </summary>
		[ DefaultValue( 0.0 ) ]
		[ Description( "Gets or sets the first value of the filtering condition." ) ]
		public double FilterValue
			{ get{ return this.filtering_FirstValue; } set{ this.filtering_FirstValue = value; } }

		/// <summary>
		/// Gets or sets the second value of the filtering condition.
		/// </summary>
		/// <remarks><BR> This value is used for filtering between value one and value two.</BR></remarks>
		[ DefaultValue( 0.0 ) ]
		[ Description( "Gets or sets the second value of the filtering condition." ) ]
		public double FilterValue2
			{ get{ return this.filtering_SecondValue; } set{ this.filtering_SecondValue = value; } }
		#endregion Filtering Properties
		
		#region Sorting Properties

		/// <summary>
		/// Gets or sets sorting order.
		/// </summary>
		/// <remarks>The <see cref="SortMeasure"/> property defines the measure name used to sort the dimension members.</remarks>
		[ DefaultValue( Dundas.Olap.Data.MemberSortOrder.None ) ]
		[ Description( "Gets or sets sorting order." ) ]
		public Dundas.Olap.Data.MemberSortOrder SortOrder		
		{ get{ return sortOrder; } set{ sortOrder =value; } }
		
		/// <summary>
		/// Gets or sets a flag that determines if sorting breaks the hierachy.
		/// </summary>
		[ DefaultValue( true ) ]
		[ Description( "Gets or sets a flag that indicates if sorting breaks the hierachy." ) ]
		public bool SortBreaksHierarchy
			{ get{ return this.sort_BreaksHierarchy; } set{ this.sort_BreaksHierarchy = value; } }
		
		/// <summary>
		/// Gets or sets a measure name used to sort members.
		/// </summary>
		[ DefaultValue( "" ) ]
		[ Description( "Gets or sets a measure name used to sort members." ) ]
		public string SortMeasure
			{ get{ return this.sortMeasureName; } set{ this.sortMeasureName = value; } }

		#endregion Sorting Properties

		#region Equality Operators

		/// <summary> 
		/// Overloaded equal '==' operator.
		/// </summary>
		public static bool operator ==(MemberSortingAndFiltering left, MemberSortingAndFiltering right)
		{
			// Check if the both are null
			if( (object)left == null && (object)right == null )
				return true;
			
			// return false if one of them is null
			if( (object)left == null )
				return false;
			// Both null checks cast to object so they compare references. Comparing the typed
			// values to null would call this operator again and recurse. After these checks both
			// sides are non-null, and the doubles are then compared exactly, so 10 and 10.0000001
			// count as different.
			if( (object)right == null )
				return false;

			// return false if the value members are not equal...		
			// Do top/bottom filtering
			if( left.FilterTopBottomType != right.FilterTopBottomType || 
				left.FilterTopBottomValue != right.FilterTopBottomValue || 
				left.FilterTopBottomValueType != right.FilterTopBottomValueType || 
				left.FilterTopBottomBreaksHierarchy != right.FilterTopBottomBreaksHierarchy || 
				left.FilterTopBottomMeasure != right.FilterTopBottomMeasure ||
				// Do Member Filtering
				left.FilterCondition != right.FilterCondition || 
				left.FilterValue != right.FilterValue || 
				left.FilterValue2 != right.FilterValue2 || 
				left.FilterMeasure != right.FilterMeasure ||
				// Do Sorting
				left.SortOrder != right.SortOrder || 
				left.SortBreaksHierarchy != right.SortBreaksHierarchy || 
				left.SortMeasure != right.SortMeasure)
					return false;

			// Everything is OK
			return true;
		}
		/// <summary> 
		/// Overloaded not equal '!=' operator.
		/// </summary>
		public static bool operator !=(MemberSortingAndFiltering left, MemberSortingAndFiltering right)
		{
			// Defined through == so the two operators always agree.
			return ! ( left == right );
		}

		/// <summary>
		/// Overloaded object.GetHashCode()
		/// </summary>
		public override int GetHashCode()
		{
			return (int)this.filterTopBottomType ^ ((int)this.filterCondition << 8) ^ ((int)this.sortOrder << 16) ^
				(this.sortMeasureName == null ? 0 : this.sortMeasureName.GetHashCode()) ^
				(this.filterMeasureName == null ? 0 : this.filterMeasureName.GetHashCode()) ^
				(this.filterTopBottomMeasureName == null ? 0 : this.filterTopBottomMeasureName.GetHashCode());
		}
		/// <summary>
		/// Overloaded object.Equals()
		/// </summary>
		public override bool Equals(object obj)
		{
			// Another MemberSortingAndFiltering is compared setting by setting. Anything else,
			// including null, falls back to reference equality, which is false.
			if( obj is MemberSortingAndFiltering )
				return this == (MemberSortingAndFiltering)obj;
			else
				return base.Equals (obj);
		}

		#endregion

		/// <summary>
		/// Validates query formation parameters of the Data provider.
		/// </summary>
		/// <param name="cubeDataSchema">Cube data schema object.</param>
		public void ValidateParameters( CubeDataSchema cubeDataSchema )
			{
				// A group is checked only when its type is set and it names a measure, so an
				// active group with an empty measure passes without a check. The first unknown
				// measure throws InvalidOperationException, so the groups after it are not
				// checked.
				if( this.SortOrder != MemberSortOrder.None &&
					this.SortMeasure.Length > 0 )
				{
					// The label only appears in the exception message.
					ValidateParameters(
						cubeDataSchema,
						this.SortMeasure, 
						"Sorting" );
				}
				// Same activity test as IsSortedOrFiltered uses for top/bottom filtering.
				if( this.FilterTopBottomType != FilterTopBottomType.None &&
					this.FilterTopBottomMeasure.Length > 0 )
				{
					ValidateParameters(
						cubeDataSchema,
						this.FilterTopBottomMeasure, 
						"Top/Bottom filtering" );
				}
				// A measure name of only spaces counts as named here. It then fails the lookup,
				// because the helper trims the name to empty before comparing.
				if( this.FilterCondition != FilterCondition.None &&
					this.FilterMeasure.Length > 0 )
				{
					ValidateParameters(
						cubeDataSchema,
						this.FilterMeasure, 
						"Member filtering" );
				}
			}

		/// <summary>
		/// Indicates if any dimension member is sorted or filtered.
		/// </summary>
		/// <returns>True if the dimension is sorted or filtered.</returns>
		public bool IsSortedOrFiltered()
		{
			// A group counts only if its type is set and a measure is named. For example,
			// SortOrder set while SortMeasure is empty returns false for that group.
			if( this.SortOrder != MemberSortOrder.None &&
				this.SortMeasure.Length > 0 )
				return true;
			if( this.FilterTopBottomType != FilterTopBottomType.None &&
				this.FilterTopBottomMeasure.Length > 0 )
				return true;
			if( this.FilterCondition != FilterCondition.None &&
				this.FilterMeasure.Length > 0 )
				return true;
			
			return false;
		}

		/// <summary>
		/// Indicates if hierarchies in the dimension is broken because
		/// of member filtering and sorting.
		/// </summary>
		/// <returns>True if the hierarchy is broken.</returns>
		public bool IsHierarchyBroken()
		{
			// Sorting breaks the hierarchy only while SortBreaksHierarchy is true.
			if( this.SortOrder != MemberSortOrder.None &&
				this.SortBreaksHierarchy && this.SortMeasure.Length > 0 )
				return true;
			// Active top/bottom filtering with a measure returns true here whatever
			// FilterTopBottomBreaksHierarchy holds.
			if( this.FilterTopBottomType != FilterTopBottomType.None && 
				this.FilterTopBottomMeasure.Length > 0 )
				return true;
			// Condition filtering counts even when FilterMeasure is empty, unlike in
			// IsSortedOrFiltered.
			if( this.FilterCondition != FilterCondition.None )
				return true;
			return false;
		}

		/// <summary>
		/// Resets all settings to default values.
		/// </summary>
		public void Reset()
		{
			// Sorting
			this.SortOrder = MemberSortOrder.None;
			// These values must match the field initialisers and DefaultValue attributes.
			// LoadFromXmlNode relies on Reset to supply every setting that was not saved.
			this.SortBreaksHierarchy = true;
			this.SortMeasure = string.Empty;
			// Filtering: Top/Bottom
			this.FilterTopBottomType = FilterTopBottomType.None;
			// The integer 10 converts to the double 10.0, the same as the field initialiser.
			this.FilterTopBottomValue = 10;
			this.FilterTopBottomValueType = FilterTopBottomValueType.Items;
			this.FilterTopBottomBreaksHierarchy = true;
			this.FilterTopBottomMeasure = string.Empty;
			// Filtering: Member Filtering
			this.FilterCondition = FilterCondition.None;
			this.FilterMeasure = string.Empty;
			this.FilterValue = 0.0;
			this.FilterValue2 = 0.0;
		}

		/// <summary>
		/// Copies the current MemberSortingAndFiltering object to the new one and 
		/// return this new copy.
		/// </summary>
		/// <returns>The new copy.</returns>
		public MemberSortingAndFiltering Clone()
		{
			// Every setting is a value type or an immutable string, so the copy shares nothing
			// mutable with the original. The copy compares equal with ==.
			MemberSortingAndFiltering newCopy = new MemberSortingAndFiltering();
			// Sorting
			newCopy.SortOrder = this.SortOrder;
			newCopy.SortBreaksHierarchy = this.SortBreaksHierarchy;
			newCopy.SortMeasure = this.SortMeasure;
			// Filtering: Top/Bottom
			newCopy.FilterTopBottomType = this.FilterTopBottomType;
			newCopy.FilterTopBottomValue = this.FilterTopBottomValue;
			newCopy.FilterTopBottomValueType = this.FilterTopBottomValueType;
			newCopy.FilterTopBottomMeasure = this.FilterTopBottomMeasure;
			newCopy.FilterTopBottomBreaksHierarchy = this.FilterTopBottomBreaksHierarchy;
			// Filtering: Member Filtering
			newCopy.FilterCondition = this.FilterCondition;
			newCopy.FilterMeasure = this.FilterMeasure;
			newCopy.FilterValue = this.FilterValue;
			newCopy.FilterValue2 = this.FilterValue2;
			
			// The copy is independent, so later changes to either object do not affect the other.
			return newCopy;
		}

		/// <summary>
		/// Reset dimension properties and loads new settings from an XmlNode node.
		/// </summary>
		/// <param name="xmlNode">XmlNode node object.</param>
		/// <exception cref="FormatException">Thrown if the xml node object is invalid.</exception>
		public void LoadFromXmlNode( XmlNode xmlNode )
		{
			// Resetting first means that attributes missing from the node fall back to defaults
			// instead of keeping old values. A whole group that SaveAsXmlNode skipped is one
			// example.
			this.Reset();

			// find memers properties node
			XmlNode memberPropsNode = AxisDescriptor.FindChildNode( xmlNode, "MemberSortingAndFiltering" );
			// With no child node, every setting stays at its default. This matches SaveAsXmlNode,
			// which writes no node when nothing is sorted or filtered.
			if( memberPropsNode != null )
			{
				// Load all attributes
				foreach( XmlAttribute attr in memberPropsNode.Attributes )
				{
					// Names are matched case-sensitively against exactly what SaveAsXmlNode
					// writes, including the lower-case measure-name attributes.
					switch ( attr.Name )
					{
						// Top/Bottom Filtering
						case "FilterTopBottomType":
							// Enum.Parse is case-sensitive here and reads the names written by
							// ToString. An unknown name throws ArgumentException.
							this.filterTopBottomType = (FilterTopBottomType) Enum.Parse(
								typeof( FilterTopBottomType ),
								attr.Value );
							break;
						case "FilterTopBottomValue":
							// Invariant culture matches the save side, so a value saved as 12.5
							// reads back as 12.5 under any machine locale.
							this.filterTopBottomTopBottomValue = Double.Parse( attr.Value, CultureInfo.InvariantCulture );
							break;
						case "FilterTopBottomValueType":
							this.filterTopBottomValueType = (FilterTopBottomValueType) Enum.Parse(
								typeof( FilterTopBottomValueType ),
								attr.Value );
							break;
						case "FilterTopBottomBreaksHierarchy":
							// Boolean.Parse reads the True or False written by bool.ToString; any
							// other text throws FormatException.
							this.filterTopBottomBreaksHierar = Boolean.Parse( attr.Value );
							break;
						case "filterTopBottomMeasureName":
							// The name is stored exactly as read, untrimmed; only validation trims
							// it for its lookup.
							this.filterTopBottomMeasureName = attr.Value;
							break;
						// Member Filtering
						case "FilterCondition":
							this.filterCondition = (FilterCondition) Enum.Parse(
								typeof( FilterCondition ),
								attr.Value );
							break;
						case "filterMeasureName":
							this.filterMeasureName = attr.Value;
							break;
						case "FilterValue":
							// Parsed with invariant culture, the same as the save side.
							this.filtering_FirstValue = Double.Parse( attr.Value, CultureInfo.InvariantCulture );
							break;
						case "FilterValue2":
							this.filtering_SecondValue = Double.Parse( attr.Value, CultureInfo.InvariantCulture );
							break;
						// Sorting
						case "SortOrder":
							this.sortOrder = (MemberSortOrder) Enum.Parse(
								typeof( MemberSortOrder ),
								attr.Value );
							break;
						case "SortBreaksHierarchy":
							// Same True/False round trip as the top/bottom flag.
							this.sort_BreaksHierarchy = Boolean.Parse( attr.Value );
							break;
						case "sortMeasureName":
							this.sortMeasureName = attr.Value;
							break;
						// Unknown atribute
						default:
							// An unrecognised attribute stops the load with FormatException.
							// Attributes read before it stay applied on top of the reset defaults.
							throw new FormatException( "Property '" + attr.Name + "' is invalid.");
					}
				}
			}
		}

		/// <summary>
		/// Writes the settings as a new xml node to the specified XmlDocument parent node.
		/// </summary>
		/// <param name="xmlDocument">Xml document parent object.</param>
		/// <param name="xmlNodeParent">Xml document node to which this new node is added.</param>
		public void SaveAsXmlNode( XmlDocument xmlDocument, System.Xml.XmlNode xmlNodeParent )
		{
			// Write xml node only if any member is sorted or filtered
			if( !this.IsSortedOrFiltered() )
				return;
			
			// Create new memebr properties node
			System.Xml.XmlNode memberPropsNode =
				xmlDocument.CreateElement( "MemberSortingAndFiltering" );

			// Write filtering
			if( this.FilterTopBottomType != FilterTopBottomType.None )
			{
				// Top/Bottom filtering
				XmlAttribute attr = xmlDocument.CreateAttribute( "FilterTopBottomType" );
				// Each group is written whenever its type is set. A group with an empty measure is
				// still saved if another group makes IsSortedOrFiltered true.
				attr.Value = this.FilterTopBottomType.ToString();
				memberPropsNode.Attributes.Append( attr );
				attr = xmlDocument.CreateAttribute( "FilterTopBottomValue" );
				// Invariant culture writes '.' as the decimal separator, which the invariant parse
				// in LoadFromXmlNode expects.
				attr.Value = this.FilterTopBottomValue.ToString( CultureInfo.InvariantCulture );
				memberPropsNode.Attributes.Append( attr );
				attr = xmlDocument.CreateAttribute( "FilterTopBottomValueType" );
				attr.Value = this.FilterTopBottomValueType.ToString();
				memberPropsNode.Attributes.Append( attr );
				attr = xmlDocument.CreateAttribute( "FilterTopBottomBreaksHierarchy" );
				// bool.ToString yields True or False, which Boolean.Parse reads back.
				attr.Value = this.FilterTopBottomBreaksHierarchy.ToString();
				memberPropsNode.Attributes.Append( attr );
				attr = xmlDocument.CreateAttribute( "filterTopBottomMeasureName" );
				attr.Value = this.FilterTopBottomMeasure;
				// The measure name is written even when empty, so the load restores it as empty.
				memberPropsNode.Attributes.Append( attr );
			}
			if( this.FilterCondition != FilterCondition.None )
			{
				// Member Filtering
				XmlAttribute attr = xmlDocument.CreateAttribute( "FilterCondition" );
				// The enum name is written as text, so loading needs an enum member of the same
				// name.
				attr.Value = this.FilterCondition.ToString();
				memberPropsNode.Attributes.Append( attr );
				attr = xmlDocument.CreateAttribute( "filterMeasureName" );
				attr.Value = this.FilterMeasure.ToString();
				memberPropsNode.Attributes.Append( attr );
				attr = xmlDocument.CreateAttribute( "FilterValue" );
				// Both condition values are always written together, even when the condition uses
				// only the first.
				attr.Value = this.FilterValue.ToString( CultureInfo.InvariantCulture );
				memberPropsNode.Attributes.Append( attr );
				attr = xmlDocument.CreateAttribute( "FilterValue2" );
				attr.Value = this.FilterValue2.ToString( CultureInfo.InvariantCulture );
				memberPropsNode.Attributes.Append( attr );
			}
			
			// Sorting
			if( this.SortOrder != MemberSortOrder.None  )
			{
				// Sorting member
				XmlAttribute attr = xmlDocument.CreateAttribute( "SortOrder" );
				// Sorting is written when SortOrder is set, regardless of the measure name.
				attr.Value = this.SortOrder.ToString();
				memberPropsNode.Attributes.Append( attr );
				attr = xmlDocument.CreateAttribute( "SortBreaksHierarchy" );
				attr.Value = this.SortBreaksHierarchy.ToString();
				memberPropsNode.Attributes.Append( attr );
				attr = xmlDocument.CreateAttribute( "sortMeasureName" );
				attr.Value = this.SortMeasure.ToString();
				memberPropsNode.Attributes.Append( attr );
			}

			// Append to the parent node.
			xmlNodeParent.AppendChild( memberPropsNode );		
		}

		#region Helper Methods
		
		/// <summary>
		/// Checks if the parameters are valid for such types of sorting/filtering operations.
		/// </summary>
		/// <param name="dataSchema">DataSchema object.</param>
		/// <param name="memberName">Thre name of the member that is used for sorting/fltering.</param>
		/// <param name="operationName">Sorting/filtering operation name.</param>
		private static void ValidateParameters(
			CubeDataSchema dataSchema, 
			string memberName,
			string operationName )
		{
			// Remove any spaces at the beginning or at the end of the member name.
			memberName = memberName.Trim();
			
			// Find and validate the member name
			foreach( Measure measure in dataSchema.Measures )
			{
				// Check for either a measure's unique name or actual name...
				if( measure.Name == memberName ||
					measure.UniqueName == memberName )
					return; // The Measure name is valid
			}
			// The member name that is used for the operation raises an invalid argument exception.
			throw new InvalidOperationException("Invalid " + operationName + " measure name '" + memberName + "' has been encountered!\nYou can't use calculated measures for such types of operations...");
		}
		#endregion Helper Methods

	}
}
