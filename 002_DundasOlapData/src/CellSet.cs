/*
 * Holds the axes of a query result and an index of its tuples keyed by each tuple's unique string.
 * It also keeps a separate map of totals result sets, each of which is itself a CellSet. Tuples
 * are registered through AddTupleToHash and found through GetTupleByUniqueName, which falls back
 * to the totals map and recurses into the matching totals set. Cell values are never stored here;
 * each GetCell call fetches them from the data provider given at construction. Dispose tears the
 * whole tree down, disposing every totals set and the axis collection, after which the lookups can
 * no longer be used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dundas.Olap.Data
{
    /// <summary>
    /// CellSet class is equivalent to ADOMD CellSet object. It provides methods and properties to navigate the Cube
    /// and return requerid data to the caller.
    /// </summary>
    public class CellSet : IDisposable
    {
        #region Fields

        private IDataProvider m_dataProvider;
        /// <summary>
        /// Totals result sets keyed by the same string used for tuple lookups. Each value is a full
        /// CellSet with its own index and its own totals map, so lookups and disposal descend
        /// through them recursively.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, CellSet> m_totalsCellSets = new System.Collections.Generic.Dictionary<string, CellSet>();
        private AxisCollection m_axes;
        /// <summary>
        /// Index from a tuple's unique string to the tuple, holding one entry per string; when a
        /// string is added again, the latest tuple replaces the earlier one.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Tuple> m_indexedTuples = new System.Collections.Generic.Dictionary<string, Tuple>();
        private Object m_parent;
        #endregion

        ///<summary>
        /// Constructor
        ///</summary>
        public CellSet(IDataProvider dataProvider)
        {
            m_dataProvider = dataProvider;
            Initialize();            
        }



        private CellSet()
        {
            Initialize();
        }

        #region Properties

        ///<summary>
        /// Totals CellSets
        ///</summary>
        public Dictionary<string, CellSet> TotalsCellSets
        {
            get
            {
                return m_totalsCellSets;
            }
        }

        ///<summary>
        /// Paret CellSet
        ///</summary>
        public object Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        /// <summary>
        /// Gets a cellset Axis collection.
        /// </summary>
        [DefaultValue(null)]
        [Description("Gets a cellset Axis collection.")]
        public AxisCollection Axes
        {
            get
            {
                return m_axes;
            }
        }
        #endregion

        /// <summary>
        /// Adds tuple to the internal tuples hash indexed by tuple's unique name
        /// </summary>
        /// <param name="tuple"></param>
        public void AddTupleToHash(Tuple tuple)
        {
            String uniqueName = tuple.ToUniqueString();
            // A repeated unique string overwrites the earlier tuple instead of throwing, as
            // Dictionary.Add would on a duplicate key.
            if (m_indexedTuples.ContainsKey(uniqueName))
            {
                m_indexedTuples[uniqueName] = tuple;
            }
            else
            {
                m_indexedTuples.Add(uniqueName, tuple);
            }
        }

        /// <summary>
        /// Gets a tuple by unique name. The tuple is looked up in the internal hash indexed by tuple unique name,
        /// which always returns the tuple from the master cellset. If the tuple does not exist in the indexed tuple collection,
        /// the totals cellset stored under the same name is searched.
        /// </summary>
        /// <param name="tupleUniqueName"></param>
        /// <returns></returns>
        public Tuple GetTupleByUniqueName(string tupleUniqueName)
        {
            // The local index is searched first. Example: if "A" is not indexed but the totals map
            // has a key "A", that totals set runs the same lookup, checking its own index and then
            // its own totals, and null comes back when neither holds it.
            if (m_indexedTuples.ContainsKey(tupleUniqueName))
            {
                return m_indexedTuples[tupleUniqueName];
            }

            if (m_totalsCellSets.ContainsKey(tupleUniqueName))
            {
                CellSet totalsCellSet = m_totalsCellSets[tupleUniqueName];
                return totalsCellSet.GetTupleByUniqueName(tupleUniqueName);
            }

            return null;
        }


        /// <summary>
        /// Gets a cell by ordinal position.
        /// </summary>
        /// <param name="indexes"></param>
        /// <returns></returns>
        public Cell GetCell(params int[] indexes)
        {
            // Each call goes to the provider with this cell set and the caller's indexes; no cell
            // is cached here, so repeated calls reach the provider again.
            return m_dataProvider.GetCell(this, indexes);
        }


        /// <summary>
        /// Dispose methods are meant to free memory intensive collections.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Dispose methods are meant to free memory intensive collections.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(m_indexedTuples != null)
                {
                    m_indexedTuples.Clear();
                    m_indexedTuples = null;
                }

                if(m_totalsCellSets != null)
                {
                    // Every non-null totals set is disposed before the map is cleared, so their
                    // indexes, axes and nested totals are released recursively.
                    IEnumerator enumerator = m_totalsCellSets.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<string, CellSet> kvp = (KeyValuePair<string, CellSet>)enumerator.Current;
                        if (kvp.Value != null)
                        {
                            kvp.Value.Dispose();
                        }
                    }
                    m_totalsCellSets.Clear();
                    m_totalsCellSets = null;
                }

                if (m_axes != null)
                {
                    m_axes.Dispose();
                    m_axes = null;
                }
                // After this point the index and totals fields are null, so AddTupleToHash or
                // GetTupleByUniqueName on a disposed instance would throw.
                m_parent = null;
                
            }
        }

        #region Private Methods

        private void Initialize()
        {
            // The axis collection is created with this instance as its owner, so both constructors
            // leave Axes non-null until Dispose.
            m_axes = new AxisCollection(this);            
        }


        #endregion
    }
}
