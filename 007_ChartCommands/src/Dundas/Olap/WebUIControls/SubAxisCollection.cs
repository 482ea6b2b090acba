/*
 * Holds an axis's sub-axes in a CollectionBase list and finds them by position or by name. Every
 * insertion passes through OnInsert, which gives an unnamed member a generated name or rejects a
 * name already present (compared ignoring case). It then passes through OnInsertComplete, which
 * links the member to the owning axis and copies that axis's shared context, interval, offset and
 * position. Removal unlinks the member, and each change ends in a call to Invalidate.
 */
using System;
using System.ComponentModel;
using System.Collections;
using ChartCommands;


namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// Class SubAxisCollection.
	/// </summary>
	[Description("Chart sub-axes collection.")]
	public class SubAxisCollection : CollectionBase
	{
		/// <summary>
		/// Axis whose settings new members copy. It stays null for a collection made with the
		/// public constructor, and then OnInsertComplete sets each member's axis to null and copies
		/// nothing.
		/// </summary>
		internal Axis								ownerAxis = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public SubAxisCollection()
		{
			ownerAxis = null;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="parentAxis"></param>
		internal SubAxisCollection(Axis parentAxis)
		{
			ownerAxis = parentAxis;
		}
	
		/// <summary>
		/// Property indexer. The name or index can be provided as a parameter.
		/// </summary>
		[Description("SubAxis collection indexer. The SubAxis name or index can be provided as a parameter.")]
		public SubAxis this[object parameter]
		{
			get
			{
				// Index parameters
				if(parameter is int)
				{
					// A position out of range raises the list's own exception, not the
					// ArgumentException thrown further down.
					return (SubAxis)List[(int)parameter];
				} 
				// Name parameters
				else if(parameter is string)
				{
					foreach(SubAxis subAxis in List)
					{	
						// Like FindByName and the insert uniqueness check, this match ignores
						// case.
						if(string.Compare(subAxis.Name,(string)parameter,true,System.Globalization.CultureInfo.CurrentCulture) == 0)
						{
							return subAxis;
						}
					}
					throw(new ArgumentException(StringDecoder.Decode("ᒼᓞᓋᒪᓡᓒᓜᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + (string)parameter + StringDecoder.Decode("ᒋᒉᓌᓘᓞᓕᓍᒉᓗᓘᓝᒉᓋᓎᒉᓏᓘᓞᓗᓍᒉᓒᓗᒉᓝᓑᓎᒉᓌᓑᓊᓛᓝᒉᓊᓡᓒᓜᒉᒼᓞᓋᒪᓡᓎᓜᒉᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗᒗ")));
				}
				// Parameter is not (integer or string)
				else
				{
					throw(new ArgumentException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓒᓗᓍᓎᓡᓎᓛᒉᓊᓛᓐᓞᓖᓎᓗᓝᒉᓝᓢᓙᓎᒗ")));
				}
			}
			set
			{
				// Get current item index.
				int itemIndex = -1;
				// A named value is looked up in the list so that it cannot be stored at a second
				// position. An unnamed value cannot already be present, so it gets a generated
				// name first.
				if(value.Name.Length > 0)
				{
					itemIndex = List.IndexOf(value);
				}
				else
				{
					// Add new element that is not included in the collection.
					AssignUniqueName(value);
				}

				// Index parameters
				if(parameter is int)
				{
					// Check for index range
					if(itemIndex != -1 && itemIndex != (int)parameter)
					{
						// Example: if the value already sits at position 2, setting it at position
						// 0 throws rather than leaving two references to the same member.
						throw(new ArgumentException(StringDecoder.Decode("ᒼᓞᓋᒪᓡᓒᓜᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + value.Name + StringDecoder.Decode("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒉᓒᓗᒉᓝᓑᓎᒉᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗᒗ")));
					}
					
					// Set new collectionItem
					List[(int)parameter] = value;
				} 
				// Name parameters
				else if(parameter is string)
				{
					// The index is counted alongside the foreach so the matching member can be
					// replaced in place. If no member has the name, nothing is stored, yet the
					// setter still reaches Invalidate. Replacing through List[...] goes through
					// CollectionBase's set hooks, OnSet and OnSetComplete, which check the name
					// and link the new member to the owner axis.
					int index = 0;
					foreach(SubAxis subAxis in List)
					{	
						if(string.Compare(subAxis.Name,(string)parameter,true,System.Globalization.CultureInfo.CurrentCulture) == 0)
						{
							// Check for index range
							if(itemIndex != -1 && itemIndex != index)
							{
								throw(new ArgumentException(StringDecoder.Decode("ᒼᓞᓋᒪᓡᓒᓜᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + value.Name + StringDecoder.Decode("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒉᓒᓗᒉᓝᓑᓎᒉᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗᒗ")));
							}

							// Set new collectionItem
							List[index] = value;
							break;
						}
						++index;
					}						
				}
				// Parameter is not (integer or string)
				else
				{
					throw(new ArgumentException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓒᓗᓍᓎᓡᓎᓛᒉᓊᓛᓐᓞᓖᓎᓗᓝᒗ")));
				}

				// invalidate
				Invalidate();
			}
		}

		/// <summary>
		/// Remove SubAxis by name.
		/// </summary>
		/// <param name="name"></param>
		public void Remove(string name)
		{
			// The lookup ignores case, so a name that differs only in case still removes the
			// member. An unknown name is ignored.
			SubAxis elem = FindByName(name);
			if(elem != null)
			{
				List.Remove(elem);
			}
		}

		/// <summary>
		/// Remove SubAxis by value (only if it exist in the collection).
		/// </summary>
		/// <param name="SubAxis"></param>
		public void Remove(SubAxis SubAxis)
		{
			// Null is skipped, and a SubAxis that is not in the list leaves the list unchanged.
			if(SubAxis != null)
			{
				List.Remove(SubAxis);
			}
		}

		/// <summary>
		/// Adds new SubAxis to the collection. 
		/// </summary>
		/// <param name="SubAxis"></param>
		/// <returns></returns>
		public int Add(SubAxis SubAxis)
		{
			// Returns the position the list assigned, which is the new last index. OnInsert and
			// OnInsertComplete run around the addition.
			return List.Add(SubAxis);
		}

		/// <summary>
		/// Inserts specified SubAxis to the collection at the specified position.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="SubAxis"></param>
		public void Insert(int index,SubAxis SubAxis)
		{
			List.Insert(index,SubAxis);
		}
	
		/// <summary>
		/// This method validates element name if are inserting into the collection
		/// or changing an exisintg element. 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		override protected void OnInsert(int index,object value)
		{
			// The member has been renamed or it has never been added before
			if(((SubAxis)value).Name.Length == 0)
			{
				// Returning here skips the uniqueness check, which the generated name already
				// meets unless the search in AssignUniqueName ran out.
				AssignUniqueName((SubAxis)value);
				return;
			}

			// Check if this name is unique
			if(FindByName(((SubAxis)value).Name) != null)
			{
				// This runs before the value is in the list, so any match found is a different
				// member with the same name.
				throw(new InvalidOperationException(StringDecoder.Decode("ᒼᓞᓋᒪᓡᓒᓜᒉᓗᓊᓖᓎᒉᓖᓞᓜᓝᒉᓋᓎᒉᓞᓗᓒᓚᓞᓎᒗᒉᒼᓞᓋᒪᓡᓒᓜᒉᓠᓒᓝᓑᒉᓗᓊᓖᓎᒉᒐ") + ((SubAxis)value).Name + StringDecoder.Decode("ᒐᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓜᓒᓜᓝᓜᒉᓒᓗᒉᓝᓑᓎᒉᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗᒗ")));
			}
		}

		/// <summary>
		/// OnInertComplete method ensures that this object knows about it's
		/// parent object and can exist in the hierarchy.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		override protected void OnInsertComplete(int index,object value)
		{
			SubAxis subAxis = (SubAxis)value;
			// Set parent axis
			subAxis.axis = ownerAxis;

			// Copy parent axis properties
			if(ownerAxis != null)
			{
				// Values are copied once, at insertion. Later changes to the owner axis are not
				// pushed to existing members by this code.
				subAxis.common	= ownerAxis.common;

				subAxis.interval = ownerAxis.interval;
				subAxis.Offset = ownerAxis.Offset;
				subAxis.AxisPosition = ownerAxis.AxisPosition;
			}

			// Invalidate chart
			Invalidate();
		}

		/// <summary>
		/// OnSet method rejects a name held by a member other than the replaced one.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		override protected void OnSet(int index, object oldValue, object newValue)
		{
			SubAxis sameName = FindByName(((SubAxis)newValue).Name);
			if(oldValue != newValue && sameName != null && sameName != oldValue)
			{
				throw(new InvalidOperationException(StringDecoder.Decode("ᒼᓞᓋᒪᓡᓒᓜᒉᓗᓊᓖᓎᒉᓖᓞᓜᓝᒉᓋᓎᒉᓞᓗᓒᓚᓞᓎᒗᒉᒼᓞᓋᒪᓡᓒᓜᒉᓠᓒᓝᓑᒉᓗᓊᓖᓎᒉᒐ") + ((SubAxis)newValue).Name + StringDecoder.Decode("ᒐᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓜᓒᓜᓝᓜᒉᓒᓗᒉᓝᓑᓎᒉᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗᒗ")));
			}
		}

		/// <summary>
		/// OnSetComplete method unlinks the replaced member and links the new one.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="oldValue"></param>
		/// <param name="newValue"></param>
		override protected void OnSetComplete(int index, object oldValue, object newValue)
		{
			if(oldValue != newValue)
			{
				((SubAxis)oldValue).axis = null;
				OnInsertComplete(index, newValue);
			}
		}

		/// <summary>
		/// OnRemoveComplete method 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		override protected void OnRemoveComplete(int index, object value)
		{		
			((SubAxis)value).axis = null;
			// Invalidate chart
			Invalidate();
		}

		/// <summary>
		/// OnClearComplete method 
		/// </summary>
		override protected void OnClearComplete()
		{
			// Invalidate chart
			Invalidate();
		}

		/// <summary>
		/// Invalidates the chart.
		/// </summary>
		private void Invalidate()
		{
		}

		/// <summary>
		/// This method is used to generate a unique name for new element.
		/// </summary>
		/// <param name="subAxis">new element to be added</param>
		internal void AssignUniqueName(SubAxis subAxis)
		{
			// Find the new unique name
			string suffix = string.Empty;
			// The counter starts at 1, and each pass builds the fixed prefix followed by the
			// counter. Example: with members holding the prefix plus 1 and the prefix plus 2, the
			// passes try 1, 2 and 3 and stop at 3. After candidate 9999 the counter reaches 10000
			// and the loop ends, keeping that candidate even if it is taken.
			int counter = 1;

			do
			{
				suffix = StringDecoder.Decode("ᒼᓞᓋᒪᓡᓒᓜ") + counter.ToString();
				counter++;
			}
			while ( FindByName(suffix) != null && counter < 10000 );

			// Set name to the new object
			subAxis.Name = suffix;
		}

		/// <summary>
		/// This method returns a member from it's name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		internal SubAxis FindByName(string name)
		{
			SubAxis returnValue = null;
			for(int i = 0; i < List.Count; i++)
			{
				// Passing i goes through the indexer's int branch. The comparison ignores case
				// under the current culture, and the first match wins. The method returns null
				// when there is no match.
				if( string.Compare(this[i].Name,name,true,System.Globalization.CultureInfo.CurrentCulture) == 0)
				{
					returnValue = this[i];
					break;
				}
			}
			return returnValue;
		}
	}
}
