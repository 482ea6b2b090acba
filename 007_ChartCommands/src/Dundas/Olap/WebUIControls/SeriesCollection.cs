using System;
using System.Web;
using System.Collections;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Data;
using System.ComponentModel.Design;
using System.Globalization;
using Dundas.Charting.WebControl.Design;
using Dundas.Olap;
using System.Web.UI;
using ChartCommands;


namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// Data series collection.
	/// </summary>
	[Description("Data series collection.")]
	public class SeriesCollection : IList, ICollection, IEnumerable, IChartDataSourceProvider
	{
		#region Fields

		// Reference to the service container
		private IServiceContainer serviceContainer = null;

		// List of date series
		private ArrayList list = new ArrayList();

		#endregion

		#region Constructors

		/// <summary>
		/// SeriesCollection default constructor. Private, users must not use it.
		/// </summary>
		private SeriesCollection()
		{
		}

		/// <summary>
		/// SeriesCollection constructor.
		/// </summary>
		/// <param name="container">Service Container.</param>
		public SeriesCollection(IServiceContainer container)
		{
			this.serviceContainer = container;
		}

		#endregion

		#region Public methods and properties

		/// <summary>
		/// Go through all elements of collection and compare if match a string.
		/// </summary>
		/// <param name="name">A string that's will match with collection elements.</param>
		/// <returns>If not found, return -1.</returns>
		public int GetIndex(string name)
		{
			// Find index using it's name
			int index = -1;
			for(int i = 0; i < list.Count; i++)
			{
				if(0 == String.Compare(this[i].Name, name, true, CultureInfo.CurrentCulture))
				{
					index = i;
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// Adds a new series
		/// </summary>
		/// <param name="name">A series name for the element you are adding.</param>
        /// <returns>Returns newly created <see cref="Series"/> object</returns>
		public Series Add(string name)
		{
            // Create a new series object			
            Series series = new Series(name);

            // Add new element to the collection			
            this.Add(series);

            // Check/add chart area to chart area collection
            this.AddChartAreaName(series.ChartArea);

            // Return newly created series
            return series;
		}

		/// <summary>
		/// Adds a new series.
		/// </summary>
		/// <param name="name">A series name for the element you are adding.</param>
		/// <param name="yValuesPerPoint">The number of YValuesPerPoint</param>
        /// <returns>Returns newly created <see cref="Series"/> object</returns>
		public Series Add(string name, int yValuesPerPoint)
		{
			// Create a new series object			
			Series series = new Series(name, yValuesPerPoint);

			// Add new element to the collection			
			this.Add(series);

			// Check/add chart area to chart area collection
			this.AddChartAreaName(series.ChartArea);

			// Return newly created series
            return series;
		}

		/// <summary>
		/// Series collection indexer. Series name or index can be provided as a parameter.
		/// </summary>
		/// <exception cref="ArgumentException">Series name does not exists.</exception>
		/// <exception cref="ArgumentException">Wrong index or key type.</exception>
		[Description("Data series collection indexer. Series name or index can be provided as a parameter.")]
		public Series this[object parameter]
		{
			set
			{
				// Check if series with given name already exist
				int index = this.GetIndex(value.Name);

				// Set new series reference to the service continer
				value.ServiceContainer = this.serviceContainer;

				// Searching by index
				if( parameter is int )
				{
					// There is a series with such name and index does not match
					if(index != -1 && index != (int)parameter)
					{
						throw( new System.ArgumentException(StringDecoder.a("ᒬᓊᓗᓗᓘᓝᒉᓊᓍᓍᒉᓜᓎᓛᓒᓎᓜᒗᒉᒪᒉᓜᓎᓛᓒᓎᓜᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + value.Name + StringDecoder.a("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒗ") ) );
					}
					list[(int)parameter] = value;
				}
				else if( parameter is string )
				{
					// Find index using it's name
					int i = 0;
					foreach( Series series in list )
					{
						// Find old series that has to be modified using its name
						if( series.Name == (string)parameter )
						{
							// There is a series with such name and index does not match
							if(index != -1 && index != i)
							{
								throw( new System.ArgumentException(StringDecoder.a("ᒬᓊᓗᓗᓘᓝᒉᓊᓍᓍᒉᓜᓎᓛᓒᓎᓜᒗᒉᒪᒉᓜᓎᓛᓒᓎᓜᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + value.Name + StringDecoder.a("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒗ") ) );
							}

							// Save new value in the series collection
							list[i] = value;
							break;
						}
						++i;
					}
				}
				else
				{
					throw(new System.ArgumentException(StringDecoder.a("ᒲᓗᓟᓊᓕᓒᓍᒉᓒᓗᓍᓎᓡᓎᓛᒉᓊᓛᓐᓞᓖᓎᓗᓝᒉᓝᓢᓙᓎᒗ")));
				}
				
				// Update chart area collection
				this.AddChartAreaName(StringDecoder.a(""));
			}

			get
			{
				if(parameter is int)
				{
					return (Series)list[(int)parameter];
				}
				else if(parameter is string)
				{
					foreach( Series series in list )
					{
						if(series.Name == (string)parameter)
						{
							return series;
						}
					}
					throw(new System.ArgumentException(StringDecoder.a("ᒭᓊᓝᓊᒉᓜᓎᓛᓒᓎᓜᒉᓠᓒᓝᓑᒉᓗᓊᓖᓎᒉᒋ") + (string)parameter +StringDecoder.a("ᒋᒉᓠᓊᓜᒉᓗᓘᓝᒉᓏᓘᓞᓗᓍᒉᓒᓗᒉᓝᓑᓎᒉᓜᓎᓛᓒᓎᓜᒉᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗ")));
				}
				else
				{
					throw(new System.ArgumentException(StringDecoder.a("ᒲᓗᓟᓊᓕᓒᓍᒉᓒᓗᓍᓎᓡᓎᓛᒉᓊᓛᓐᓞᓖᓎᓗᓝᒉᓝᓢᓙᓎᒗ")));
				}
			}
		}


		/// <summary>
		/// SeriesCollection object indexer. This is used only to support IList interface.
		/// </summary>
		object IList.this[int index]
		{
			set
			{
				list[index] = value;
				this.AddChartAreaName(StringDecoder.a(""));
			}
			get
			{
				return list[index];
			}
		}

		/// <summary>
		/// Is collection fixed size status.
		/// </summary>
		public bool IsFixedSize
		{
			get
			{
				return list.IsFixedSize;
			}
		}

		/// <summary>
		/// Is collection read-only status.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return list.IsReadOnly;
			}
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		public void Clear()
		{
			list.Clear();
			this.AddChartAreaName(StringDecoder.a(""));
		}

		/// <summary>
		/// Determines whether the collection contains a specific element.
		/// </summary>
		/// <param name="value">The Series object to locate in the collection.</param>
		/// <returns>True - specified value is contained, False - otherwise.</returns>
		public bool Contains(object value)
		{
			return list.Contains(value);
		}

		/// <summary>
		/// Returns index of the specified value. -1 if no such element.
		/// </summary>
		/// <param name="value">Series object that you are looking for.</param>
		/// <returns>If not found, return -1.</returns>
		public int IndexOf(object value)
		{
			return list.IndexOf(value);
		}

		/// <summary>
		/// Removes the specified element.
		/// </summary>
		/// <param name="value">The value to remove from the collection.</param>
		public void Remove(object value)
		{
			list.Remove(value);
			this.AddChartAreaName(StringDecoder.a(""));
		}

		/// <summary>
		/// Removes the element from the Collection at the given index.
		/// </summary>
		/// <param name="index">An index that has to be removed.</param>
		public void RemoveAt(int index)
		{
			list.RemoveAt(index);
			this.AddChartAreaName(StringDecoder.a(""));
		}

		/// <summary>
		/// Adds an element to the end of Collection.
		/// </summary>
		/// <param name="value">The value for the element you are adding to the collection.</param>
		/// <returns>Index of new value.</returns>
		/// <exception cref="ArgumentException">Series object expected or series name already exist.</exception>
		public int Add(object value)
		{
			// Parameter verification exception
			if(!(value is Series))
			{
				throw(new System.ArgumentException(StringDecoder.a("ᒭᓊᓝᓊᒉᓜᓎᓛᓒᓎᓜᒉᓘᓋᓓᓎᓌᓝᒉᓛᓎᓚᓞᓒᓛᓎᓍ")));
			}

			this.SetDefaultName((Series)value);

			// Check if series with such name already exist
			if(this.GetIndex(((Series)value).Name) != -1)
			{
				throw( new System.ArgumentException(StringDecoder.a("ᒬᓊᓗᓗᓘᓝᒉᓊᓍᓍᒉᓜᓎᓛᓒᓎᓜᒗᒉᒪᒉᓜᓎᓛᓒᓎᓜᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + ((Series)value).Name +StringDecoder.a("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒗ") ) );
			}

			// Set new series reference to the service continer
			((Series)value).ServiceContainer = this.serviceContainer;

			// Check/add chart area to chart area collection
			this.AddChartAreaName(((Series)value).ChartArea);

			return list.Add(value);
		}

		/// <summary>
		/// Gives a series without a name the first free default name.
		/// </summary>
		/// <param name="series">The series being added.</param>
		private void SetDefaultName(Series series)
		{
			// Generate new series name
			if( series.Name.Length == 0 )
			{
				int defSeriesIndex = list.Count + 1;
				series.Name = StringDecoder.a("ᒼᓎᓛᓒᓎᓜ") + defSeriesIndex.ToString(CultureInfo.InvariantCulture);

				// Add suffix if series with such name already exist
				while( this.GetIndex(series.Name) != -1 )
				{
					++defSeriesIndex;
					series.Name = StringDecoder.a("ᒼᓎᓛᓒᓎᓜ") + defSeriesIndex.ToString(CultureInfo.InvariantCulture);
				}
			}
		}

		/// <summary>
		/// Adds a series to Collection at the given index.
		/// </summary>
		/// <param name="index">An index that value has to be added.</param>
		/// <param name="value">A series that you're adding.</param>
		/// <exception cref="ArgumentException">Series object expected.</exception>
		/// <exception cref="ArgumentException">Series name already exist.</exception>
		public void Insert(int index, Series value)
		{
			Insert(index, (object)value);	
		}


		/// <summary>
		/// Adds an element to the Collection at the given index.
		/// </summary>
		/// <param name="index">An index that value has to be added.</param>
		/// <param name="value">A series that you're adding.</param>
		/// <exception cref="ArgumentException">Collection supports Series objects only.</exception>
		/// <exception cref="ArgumentException">Series name already exist.</exception>
		public void Insert(int index, object value)
		{
			if(!(value is Series))
			{
				throw(new System.ArgumentException(StringDecoder.a("ᒭᓊᓝᓊᒉᓜᓎᓛᓒᓎᓜᒉᓘᓋᓓᓎᓌᓝᒉᓛᓎᓚᓞᓒᓛᓎᓍ")));
			}

			this.SetDefaultName((Series)value);

			// Check if series with such name already exist
			if(this.GetIndex(((Series)value).Name) != -1)
			{
				throw( new System.ArgumentException(StringDecoder.a("ᒬᓊᓗᒐᓝᒉᓊᓍᓍᒉᓜᓎᓛᓒᓎᓜᒗᒉᒪᒉᓜᓎᓛᓒᓎᓜᒉᓠᓒᓝᓑᒉᓝᓑᓎᒉᓗᓊᓖᓎᒉᒋ") + ((Series)value).Name + StringDecoder.a("ᒋᒉᓊᓕᓛᓎᓊᓍᓢᒉᓎᓡᓒᓜᓝᓜᒗ") ) );
			}

			// Set new series reference to the service continer
			((Series)value).ServiceContainer = this.serviceContainer;

			// Insert new series in the series collection
			list.Insert(index, value);

			// Check/add chart area to chart area collection
			this.AddChartAreaName(((Series)value).ChartArea);
		}

		/// <summary>
		/// Number of series in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return list.Count;
			}
		}

		/// <summary>
		/// Is sycronized status.
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				return list.IsSynchronized;
			}
		}

		/// <summary>
		/// Object that can be used to synchronize access to the collection.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return list.SyncRoot;
			}
		}

		/// <summary>
		/// Copies the entire collection to a one-dimensional array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">A System.Array that is the destination of the elements copied from collection.</param>
		/// <param name="index">A 32-bit integer that represents the index in array at which copying begins.</param>
		public void CopyTo(System.Array array, int index)
		{
			((Series[])list.ToArray(typeof(Series))).CopyTo(array, index);
			this.AddChartAreaName(StringDecoder.a(""));
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>IEnumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion

		#region ChartAreaNamesUpdating

		/// <summary>
		/// This function is for internal use. It is called when a series has changed.
		/// </summary>
		/// <param name="chartArea">Name of new chart area.</param>
		private void AddChartAreaName(string chartArea)
		{
		}

		#endregion // AddChartAreaName

		#region IChartDataSourceProvider Members

		/// <summary>
		/// Converts SeriesCollection structure into a data set and returns it.
		/// </summary>
		/// <returns>Data set generated from SeriesCollection object.</returns>
		DataSet IChartDataSourceProvider.GetData()
		{
			Chart cntrl = this.serviceContainer.GetService( typeof(Chart) ) as Chart;
			if( cntrl != null )
			{
				return cntrl.DataManipulator.InternalGetData((Series[])list.ToArray(typeof(Series)));
			}
			return new DataSet();
		}
		#endregion
    }
}
