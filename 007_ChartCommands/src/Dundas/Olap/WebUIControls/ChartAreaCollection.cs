/*
 * Keeps chart areas in an ArrayList and exposes them through IList and an indexer that takes
 * either a position or a name. Areas enter through Add(string), which rejects a name already in
 * use, or through Add(object) and Insert, which give an empty-named area a generated name first.
 * Each path that stores an area hands it the shared CommonElements through SetChartReference.
 * Lookup by name tries exact matches first, then resolves the Chart service from the common
 * container once and caches it for a fallback to the first area. Every mutating path ends by
 * calling OnItemChanged, whose body is empty.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.ComponentModel; 
using System.Globalization;

namespace Dundas.Olap.WebUIControls 
{
	#region Class ChartAreaCollection

	/// <summary>
	/// The collection of Chart Areas. 
	/// </summary>
	public class ChartAreaCollection : IList, ICollection, IEnumerable
	{
		
		#region Variables and Initialization

		// Stores Chart Area objects
		ArrayList												chartAreaList = new ArrayList();
        
        // Common elements of the chart
        CommonElements                                          common;

        // Reference to Chart object
        Chart                                                   chart = null;

        /// <summary>
        /// Constructor
        /// </summary>
		internal ChartAreaCollection(CommonElements common)
		{
			// Kept for the SetChartReference call on every added or inserted area, and for
			// resolving the Chart service in the name indexer.
			this.common = common;

			// Save a reference to this object
			common.ChartAreas = this;
		}

		/// <summary>
		/// Leaves common null, so the indexer never resolves a chart and SetChartReference receives
		/// null.
		/// </summary>
		private ChartAreaCollection() {}

		#endregion
	
		#region Accessor methods

		/// <summary>
		/// Returns the Chart area from the collection.
		/// </summary>
		/// <param name="parameter">Index or name of the area</param>
		/// <returns></returns>
		[
		Description("Chart Area collection indexer. Area name or index can be provided as a parameter."),
		]
		public ChartArea this[object parameter] 
		{
			// An int indexes directly, a string is matched by name, and any other type throws
			// ArgumentException, including null or a boxed long.
			get 
			{
				// If parameter is integer - return by index
				if(parameter is int)
				{
					// An out-of-range position throws ArgumentOutOfRangeException from the
					// ArrayList.
					return (ChartArea)(chartAreaList[(int)parameter]);
				}
					// If parameter is string compare each name from the list
				else if(parameter is string)
				{
					// Find the chart area by name
					foreach(ChartArea area in chartAreaList)
					{
						// Ordinal, case-sensitive equality. GetIndex ignores case, so a name that
						// differs only in case from a stored one falls through to the fallback
						// below.
						if(area.Name == (string)parameter)
							return area;
					}

					// Get a reference to the chart
					if(this.chart == null && this.common != null)
					{
						// The Chart is resolved lazily and cached in the chart field, so the
						// service lookup stops once it succeeds. If no Chart is returned, chart
						// stays null and the fallback below is skipped.
						this.chart = (Chart)this.common.container.GetService(typeof(Chart));
					}

					// For a chart that is not a dimension data series chart
					// return the first area
					if(string.Compare((string)parameter, ClientScripts.StringDecoder.Decode("ᒭᓎᓏᓊᓞᓕᓝ"), true, CultureInfo.CurrentCulture) == 0
						&& chartAreaList.Count > 0&& this.chart != null && !this.chart.IsDimensionDataSeriesChart)
					{
						// Reached only when the requested name equals the encoded name
						// case-insensitively, at least one area exists, a chart was found, and
						// that chart is not a dimension data series chart. For example, with areas
						// A and B and such a request, A is returned.
						return (ChartArea)chartAreaList[0];
					}

					// No chart area was found
					throw (new ArgumentException(ClientScripts.StringDecoder.Decode("ᒪᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + (string)parameter + ClientScripts.StringDecoder.Decode("ᒋᒉᓌᓘᓞᓕᓍᒉᓗᓘᓝᒉᓋᓎᒉᓏᓘᓞᓗᓍᒉᓒᓗᒉᓝᓑᓎᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒉᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗᒗ")));
				}
					// Input is incorrect!
				else 
				{
					// Neither an int nor a string, which includes a null parameter.
					throw (new ArgumentException(ClientScripts.StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓒᓗᓍᓎᓡᓎᓛᒉᓊᓛᓐᓞᓖᓎᓗᓝᒉᓝᓢᓙᓎᒗ")));
				}
			}
			// The existing-name lookup is case-insensitive. Replacing slot 2 with an area whose
			// name matches slot 0 in any casing throws, while keeping the name already at the
			// target slot is allowed. A null value throws NullReferenceException here.
			set 
			{
                // Get collection index of new area (if it's already there)
                int newIndex = GetIndex(value.Name);

				// If parameter is integer - return by index
				if(parameter is int)
				{
                    // Make sure new area will not have the same name as the other one
                    if(newIndex != -1 && newIndex != (int)parameter)
                    {
                        throw( new ArgumentException(ClientScripts.StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓊᓍᓍᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒕᒉᓜᓒᓗᓌᓎᒉᓊᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + value.Name + ClientScripts.StringDecoder.Decode("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒗ")) );
                    }
					chartAreaList[(int)parameter] = value;					
				}
					// If parameter is string compare each name from the list
				else if(parameter is string)
				{
					// cnt tracks the position of the current area, so the matched slot can be
					// replaced in place.
					int cnt = 0;

					// Find the chart area by name
					foreach(ChartArea area in chartAreaList)
					{
						// If no area has this name, the loop ends without any change and no
						// exception is thrown.
						if(area.Name == (string)parameter)
						{
                            // Make sure new area will not have the same name as the other one
                            if(newIndex != -1 && newIndex != cnt)
                            {
                                throw( new ArgumentException(ClientScripts.StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓊᓍᓍᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒕᒉᓜᓒᓗᓌᓎᒉᓊᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + value.Name + ClientScripts.StringDecoder.Decode("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒗ")) );
                            }
							// Writing into the list changes the ArrayList version, so the break
							// right after it keeps the next MoveNext from throwing
							// InvalidOperationException.
							chartAreaList[cnt] = value;
							break;
						}
						++cnt;
					}
				}
					// Input is incorrect!
				else 
				{
					throw (new ArgumentException(ClientScripts.StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓒᓗᓍᓎᓡᓎᓛᒉᓊᓛᓐᓞᓖᓎᓗᓝᒗ")));
				}
				// Runs after either branch, including a string parameter that matched nothing.
				OnItemChanged();
			}
		}

        /// <summary>
        /// Get index of collection item by area name. If item with such name is not
        /// found -1 is returned.
        /// </summary>
        /// <param name="name">Area name</param>
        /// <returns>Index of found area or -1</returns>
        public int GetIndex(string name)
        {
            int index = -1;
            // Linear scan through the int indexer that compares names case-insensitively under the
            // current culture, and the first match wins. With areas Main and main,
            // GetIndex("MAIN") returns 0.
            for(int i = 0; i < chartAreaList.Count; i++)
            {
                if(string.Compare(this[i].Name, name, true, CultureInfo.CurrentCulture) == 0)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

		#endregion
	
		#region IList interface members

		/// <summary>
		/// Untyped IList access reads and writes the list directly, with no type check, name check,
		/// SetChartReference call or OnItemChanged call.
		/// </summary>
		object IList.this[int index]
		{
			get
			{
				return chartAreaList[index];
			}
			set
			{
				chartAreaList[index] = value;
			}
		}

		/// <summary>
		/// Creates new Chart Area and adds it to the collection.
		/// </summary>
		/// <param name="name">Area name</param>
		/// <returns>Newly created Chart Area</returns>
		public ChartArea Add(string name)
		{
			// Create new Chart Area
			ChartArea area = new ChartArea();

			// Check input value
			if(IsNameUnique(name))
			{
				// IsNameUnique is case-sensitive, so Add("main") succeeds when an area named Main
				// exists, although GetIndex treats the two names as equal.
				area.Name = name;	
			}
			else
			{
				throw( new ArgumentException(ClientScripts.StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓊᓍᓍᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒕᒉᓜᓒᓗᓌᓎᒉᓊᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + name + ClientScripts.StringDecoder.Decode("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒗ")) );
			}

			// Save reference to chart inside area
			area.SetChartReference(common);

			// Add area object to the list
			chartAreaList.Add(area);

			OnItemChanged();

			return area;
		}

		/// <summary>
		/// Adds Chart area to the collection.
		/// </summary>
		/// <param name="value">New area object</param>
		/// <returns>Chart area index</returns>
		public int Add(object value)
		{
			// A null value fails this type test and throws ArgumentException.
			if(!(value is ChartArea))
			{
				throw( new ArgumentException(ClientScripts.StringDecoder.Decode("ᒬᓑᓊᓛᓝᒉᒪᓛᓎᓊᒉᓘᓋᓓᓎᓌᓝᒉᓛᓎᓚᓞᓒᓛᓎᓍ")) );
			}
            
            // Generate unique area name if it's not defined 
            if(((ChartArea)value).Name.Length == 0)
            {
                // With no proposed name, the result is the first free generated name. That is
                // suffix 1 when no area uses it, or suffix 3 when suffixes 1 and 2 are taken.
                string defaultName = GetDefaultUniqueName(null);
                // GetDefaultUniqueName returns null only after every suffix below int.MaxValue is
                // in use.
                if(defaultName == null)
                {
                    throw(new ArgumentException(ClientScripts.StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓊᓍᓍᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒕᒉᓜᓒᓗᓌᓎᒉᓊᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + defaultName + ClientScripts.StringDecoder.Decode("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒗ")));
                }
                else
                {
                    ((ChartArea)value).Name = defaultName;
                }
            }

            // If this name is already used reject an operation
            if(GetIndex(((ChartArea)value).Name) != -1)
            {
                // Also applies to generated names, and through GetIndex it ignores case. A
                // generated name that differs only in case from an existing one is rejected here.
                throw( new ArgumentException(ClientScripts.StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓊᓍᓍᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒕᒉᓜᓒᓗᓌᓎᒉᓊᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + ((ChartArea)value).Name + ClientScripts.StringDecoder.Decode("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒗ")) );
            }

			// Save reference to Chart inside area
			((ChartArea)value).SetChartReference(common);

			// Called before the area is stored in the list.
			OnItemChanged();

			// ArrayList.Add returns the index the item was stored at, which equals the previous
			// Count.
			return chartAreaList.Add(value);
		}


		/// <summary>
		/// Insert item at the given index.
		/// </summary>
		/// <param name="index">Index to insert at.</param>
		/// <param name="value">Area to insert.</param>
		public void Insert(int index, ChartArea value)
		{
			// The cast selects the object overload, so typed and untyped inserts share one path.
			Insert(index, (object)value);
		}

		/// <summary>
		/// Insert item at the given index.
		/// </summary>
		/// <param name="index">Index to insert at.</param>
		/// <param name="value">Area to insert.</param>
		public void Insert(int index, object value)
		{
			// An area whose name is not empty is inserted with that name as given, without the
			// GetIndex check that Add(object) makes.
			if(value is ChartArea)
			{
				// Generate unique area name if it's not defined 
				if(((ChartArea)value).Name.Length == 0)
				{
					string defaultName = GetDefaultUniqueName(null);
					if(defaultName == null)
					{
						throw(new ArgumentException(ClientScripts.StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓒᓗᓜᓎᓛᓝᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒕᒉᓜᓒᓗᓌᓎᒉᓊᒉᓌᓑᓊᓛᓝᒉᓊᓛᓎᓊᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + defaultName + ClientScripts.StringDecoder.Decode("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒗ")));
					}
					else
					{
						((ChartArea)value).Name = defaultName;
					}
				}

				// Save reference to Chart inside area
				((ChartArea)value).SetChartReference(common);

				// An index equal to Count appends. A negative or larger index throws
				// ArgumentOutOfRangeException after SetChartReference has already run, and
				// OnItemChanged is skipped.
				chartAreaList.Insert(index, value);
			}
			else
			{
				throw( new ArgumentException(ClientScripts.StringDecoder.Decode("ᒽᓑᓎᒉᓘᓋᓓᓎᓌᓝᒉᓝᓘᒉᓋᓎᒉᓒᓗᓜᓛᓝᓎᓍᒉᓒᓜᒉᓗᓘᓝᒉᓊᒉᒬᓑᓊᓛᓝᒪᓛᓎᓊᒉᓘᓋᓓᓎᓌᓝ")) );
			}

			OnItemChanged();
		}



		
        /// <summary>
        /// Generates unique area name.
        /// </summary>
        /// <param name="name">Proposed name</param>
        /// <returns>Resulting unique name</returns>
        private string GetDefaultUniqueName(string name)
        {

            // Return the proposed name if it's already unique
            if(name != null && IsNameUnique(name))
            {
                // A proposed name that no area uses exactly is returned unchanged.
                return name;
            }

            // Generate the new name
            string	defaultName;
            // Suffixes are tried as 1, 2, 3 in order. With areas using suffixes 1 and 3, suffix 2
            // is returned, so gaps left by removals are reused.
            for(int i = 1; i < int.MaxValue; ++ i)
            {
                // InvariantCulture keeps the digits of the suffix independent of the current
                // culture.
                defaultName = ClientScripts.StringDecoder.Decode("ᒬᓑᓊᓛᓝᒉᒪᓛᓎᓊᒉ") + ((i).ToString(CultureInfo.InvariantCulture));
                if(IsNameUnique(defaultName))
                {
                    return defaultName;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks if name is unique.
        /// </summary>
        /// <param name="newName">Proposed object name</param>
        /// <returns>true if name is unique</returns>
        private bool IsNameUnique(string newName)
        {
            // Plain string equality, so the check is case-sensitive, and a null name matches only
            // an area whose Name is null.
            foreach(ChartArea area in chartAreaList)
            {
                if(area.Name == newName)
                {
                    return false;
                }
            }

            return true;
        }



		/// <summary>
		/// This method is called when list item is changed.
		/// </summary>
		private void OnItemChanged()
		{
		}

		/// <summary>
		/// Removes the chart area at given index from the collection.
		/// </summary>
		/// <param name="index">Index of the chart area to remove</param>
		public void RemoveAt(int index)
		{
			// An out-of-range index throws from the ArrayList before OnItemChanged runs.
			chartAreaList.RemoveAt(index);
			OnItemChanged();
		}

		/// <summary>
		/// Removes the given Chart Area from the collection.
		/// </summary>
		/// <param name="value">The Chart Area to remove</param>
		public void Remove(object	 value)
		{
			// Removing an object that is not in the list does nothing, and OnItemChanged still
			// runs.
			chartAreaList.Remove(value);
			OnItemChanged();
		}

		/// <summary>
		/// Checks if the collection is read only
		/// </summary>
		public bool IsReadOnly
		{
			// A list built with new ArrayList() is writable and growable, so this property and
			// IsFixedSize both return false.
			get { return chartAreaList.IsReadOnly; }
		}

		/// <summary>
		/// Checks if the collection is fixed size
		/// </summary>
		public bool IsFixedSize
		{
			get { return chartAreaList.IsFixedSize; }
		}

		/// <summary>
		/// Finds the index of the given Chart Area in the collection
		/// </summary>
		/// <param name="value">Chart Area to find</param>
		/// <returns>Index of the Chart Area or -1</returns>
		public int IndexOf(object value)
		{
			// Compares with Equals on the stored objects, not by name. GetIndex searches by name.
			return chartAreaList.IndexOf(value);
		}

		/// <summary>
		/// Checks if the given Chart Area object is an element of the collection 
		/// </summary>
		/// <param name="value">Chart Area to check</param>
		/// <returns>True if its an element of the collection. False if not.</returns>
		public bool Contains(object value)
		{
			return chartAreaList.Contains(value);
		}

		/// <summary>
		/// Clears the collection 
		/// </summary>
		public void Clear()
		{
			chartAreaList.Clear();
			OnItemChanged();
		}

		/// <summary>
		/// Returns the enumerator 
		/// </summary>
		/// <returns>Enumerator object</returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			// This is the ArrayList's own enumerator, so changing the collection during
			// enumeration throws on the next MoveNext.
			return chartAreaList.GetEnumerator();
		}
	
		#endregion

		#region ICollection interface members

		/// <summary>
		/// Defines if the collection is synchronized 
		/// </summary>
		public bool IsSynchronized
		{
			get { return chartAreaList.IsSynchronized; }
		}

		/// <summary>
		/// Copies the collection to the given array 
		/// </summary>
		/// <param name="array">Target array to copy the collection to.</param>
		/// <param name="index">Index in the array to start copying items to.</param>
		public void CopyTo(Array array, int index)
		{
			// Copies area references into the target array and leaves the collection itself
			// unchanged.
			chartAreaList.CopyTo(array, index);
			OnItemChanged();
		}

		/// <summary>
		/// Returns the count of the elements in the collection.
		/// </summary>
		public int Count
		{
			get { return chartAreaList.Count; }
		}

		/// <summary>
		/// Returns the SyncRoot object
		/// </summary>
		public object SyncRoot
		{
			get { return chartAreaList.SyncRoot; }
		}		
        #endregion
	}
	#endregion
}
