/*
 * Records which chart series was produced by applying a named formula to which parent series. Each
 * parent Series object maps to a list of bindings that hold the formula series, the lower-cased
 * formula name and a parameter string. Most lookups first prune bindings whose parent or formula
 * series is no longer in the chart's Series collection. SaveFormulas writes the bindings out as
 * strings. LoadFormulas rebuilds bindings from '|'-separated entries by series name, and
 * ApplyFormulas re-runs the named commands instead.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Design;
using Dundas.Olap;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Summary description for Formula.
	/// </summary>
	internal class FormulaRegistry
	{
        #region Private Members

        private ChartUI chartUI;
        /// <summary>
        /// Keys are parent Series objects and values are ArrayLists of FormulaBinding. GetFormulas
        /// creates lists on demand, so a key may hold an empty list.
        /// </summary>
        private System.Collections.Hashtable formulas=new System.Collections.Hashtable() ;

        #endregion

        #region Constructor
        internal FormulaRegistry(ChartUI parent)
        {
            chartUI = parent;

        }
        #endregion

        #region Private Class
        /// <summary>
        /// Name is lower-cased here and queries are lower-cased too, so "MovingAverage" and
        /// "MOVINGAVERAGE" match the same binding. formulaName must not be null.
        /// </summary>
        internal class FormulaBinding
        {
            internal Dundas.Olap.WebUIControls.Series ParentSeries;
            internal Dundas.Olap.WebUIControls.Series FormulaSeries;

            internal string Name = string.Empty;
            internal string Parameters = string.Empty;
            
            internal FormulaBinding( Dundas.Olap.WebUIControls.Series parentSeries, Dundas.Olap.WebUIControls.Series formulaSeries, string formulaName, string parameters )
            {
                ParentSeries = parentSeries;
                FormulaSeries = formulaSeries;
                Name = formulaName.ToLower();
                Parameters = parameters;
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Returns the live list, so callers that Add or Remove on it change the registry directly.
        /// A miss stores a new empty list, even on a plain lookup. If pruning removed series itself
        /// as a stale parent, a fresh empty entry is stored for it.
        /// </summary>
        internal System.Collections.ArrayList GetFormulas( Dundas.Olap.WebUIControls.Series series, bool removeStale)
        {
            if(removeStale)
            {
                this.RemoveStaleFormulas( series );
            }
            if ( formulas.ContainsKey( series ) )
            {
                return (System.Collections.ArrayList)formulas[series];
            }
            else
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();

                formulas.Add( series, list );
                return list;
            }
        }

        internal void AddFormula( Dundas.Olap.WebUIControls.Series parentSeries ,Dundas.Olap.WebUIControls.Series formulaSeries, string formulaName, string parameters)
        {
            
            FormulaBinding binding = this.FindValidFormula( parentSeries, formulaName);
            // If a live binding with the same name already exists, the new one is dropped and its
            // parameters are not stored.
            if ( binding == null )
            {
                System.Collections.ArrayList list = this.GetFormulas( parentSeries, true );
                list.Add( new FormulaBinding( parentSeries, formulaSeries, formulaName, parameters ) );
            }
        }


        internal void RemoveFormula( Dundas.Olap.WebUIControls.Series series, string formulaName )
        {

            FormulaBinding binding = this.FindValidFormula( series, formulaName );
            if ( binding != null )
            {
                System.Collections.ArrayList list = this.GetFormulas( series, true );
                list.Remove( binding );
            }
        }

        /// <summary>
        /// Unlike FindValidFormula, this neither prunes nor checks that the formula series is still
        /// in the chart, so it can return a stale binding.
        /// </summary>
        internal FormulaBinding FindFormula( Dundas.Olap.WebUIControls.Series series, string formulaName )
        {
            System.Collections.ArrayList list = this.GetFormulas( series, false );
            foreach ( FormulaBinding binding in list )
            {
                if ( binding.Name == formulaName.ToLower() )
                {
                    return binding;
                }
            }
            return null;
        }

        /// <summary>
        /// After pruning, the first name match ends the search. Its binding is returned only while
        /// its formula series is still in series.chart.Series, and a later binding with the same
        /// name is never reached.
        /// </summary>
        internal FormulaBinding FindValidFormula( Dundas.Olap.WebUIControls.Series series, string formulaName )
        {
            System.Collections.ArrayList list = this.GetFormulas( series, true );
            foreach ( FormulaBinding binding in list )
            {
                if ( binding.Name == formulaName.ToLower() )
                {
                    if ( series.chart.Series.IndexOf( binding.FormulaSeries ) != -1 )
                    {
                        return binding;
                    }
                    else
                    {
                        return null;
                    }

                }
            }
            return null;
        }


        /// <summary>
        /// Prunes every parent, not only the given one; series only supplies the chart, with a
        /// service lookup used when series.chart is null.
        /// </summary>
        private void RemoveStaleFormulas( Dundas.Olap.WebUIControls.Series series )
        {
            Chart chart = series.chart;
            if ( chart == null )
            {
                chart = series.wk.GetService( typeof( Chart ) ) as Chart;
            }
            System.Collections.ArrayList list = null;
            System.Collections.ArrayList staleParents = new System.Collections.ArrayList();
            System.Collections.ArrayList staleBindings;

            foreach ( Dundas.Olap.WebUIControls.Series parentSeries in formulas.Keys )
            {
                if ( !chart.Series.Contains( parentSeries ) )
                {
                    // Parents are removed after the loop because a Hashtable cannot change while
                    // its Keys are enumerated.
                    staleParents.Add( parentSeries );
                }
                else
                {
                    list = (System.Collections.ArrayList)formulas[ parentSeries];
                    staleBindings = new System.Collections.ArrayList();
                    foreach ( FormulaBinding binding in list )
                    {
                        if ( !chart.Series.Contains( binding.FormulaSeries ) )
                        {
                            // Bindings are collected first because removing from an ArrayList
                            // inside its own foreach throws.
                            staleBindings.Add( binding );
                        }
                    }
                    foreach ( FormulaBinding stale in staleBindings )
                    {
                        list.Remove( stale );
                    }
                }
            }

            foreach ( Dundas.Olap.WebUIControls.Series stale in staleParents )
            {
                formulas.Remove( stale );
            }
        }

        internal FormulaBinding FindFormulaByCommand( Dundas.Olap.WebUIControls.Series series, ChartCommandType commandType )
        {
            return this.FindValidFormula( series, commandType.ToString() );
        }

        /// <summary>
        /// The keys are copied to an array because RemoveStaleFormulas can delete keys, which would
        /// break enumeration of formulas.Keys. Each call prunes the whole registry. The method
        /// returns null when no live binding uses formulaSeries.
        /// </summary>
        internal Dundas.Olap.WebUIControls.Series FindParentSeries( Dundas.Olap.WebUIControls.Series formulaSeries )
        {
            Dundas.Olap.WebUIControls.Series result = null;
            System.Collections.ArrayList list = null;
            System.Collections.ICollection keys = formulas.Keys;
            Dundas.Olap.WebUIControls.Series[] parents= new Dundas.Olap.WebUIControls.Series[keys.Count];
            keys.CopyTo( parents,0);
            
            for ( int i = 0;i<parents.Length;i++)
            {
                Series parentSeries =parents[i];
                this.RemoveStaleFormulas( parentSeries);
            }

            foreach ( Dundas.Olap.WebUIControls.Series  parentSeries in formulas.Keys )
            {
                list =(System.Collections.ArrayList)formulas[ parentSeries];
                foreach ( FormulaBinding binding in list )
                {
                    if ( binding.FormulaSeries == formulaSeries )
                    {
                        return binding.ParentSeries;
                    }
                }
            }
            return result;
        }


        internal string GetParameters( Dundas.Olap.WebUIControls.Series formulaSeries)
        {
            
            System.Collections.ArrayList list = null;
            // The keys are snapshotted because GetFormulas with pruning can remove entries from
            // formulas mid-loop.
            foreach ( Dundas.Olap.WebUIControls.Series parentSeries in new System.Collections.ArrayList( formulas.Keys ) )
            {
                list = this.GetFormulas( parentSeries, true );
                foreach ( FormulaBinding binding in list )
                {
                    if ( binding.FormulaSeries == formulaSeries )
                    {
                        return binding.Parameters;
                    }
                }
            }

            return string.Empty;
        }
            
        internal bool HasFormula( Dundas.Olap.WebUIControls.Series series, string formulaName )
        {
            return !( this.FindValidFormula( series, formulaName ) == null );
        }

        /// <summary>
        /// Each entry needs exactly four '|'-separated parts: parent name, formula series name,
        /// formula name and parameters. Entries with any other count, or naming a series absent
        /// from the chart, are skipped, so parameters containing '|' cause their entry to be
        /// ignored.
        /// </summary>
        internal void LoadFormulas( string[] entries)
        {
            Chart chart = chartUI.a();
            if ( entries.Length > 0 )
            {
                foreach ( string entry in entries )
                {

                    string[] parts = entry.Split( '|' );
                    if ( parts.Length == 4 )
                    {
                        int parentIndex = chart.Series.GetIndex( parts[ 0 ] );
                        int formulaIndex = chart.Series.GetIndex( parts[ 1 ] );
                        if ( parentIndex != -1 && formulaIndex != -1 )
                        {
                            this.AddFormula( chart.Series[ parentIndex ], chart.Series[ formulaIndex ], parts[ 2 ], parts[ 3 ] );
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The third part is resolved through CommandCollection.FindCommand(string), so it can be
        /// an enum name matched case-insensitively or a name_id form. The command then runs on the
        /// parent series with the fourth part as its parameters. The second part is not used here.
        /// </summary>
        internal void ApplyFormulas( string[] entries )
        {
            Chart chart = chartUI.a();
            foreach ( string entry in entries )
            {
                string[] parts = entry.Split( '|' );
                Command command = parts.Length == 4 ? chartUI.Commands.FindCommand( parts[ 2 ] ) : null;
                if ( command != null && chart.Series.GetIndex( parts[ 0 ] ) != -1 )
                {
                    command.GetCommandDefinition().Execute( command, chart.Series[ parts[ 0 ] ], parts[ 3 ] );
                }
            }
        }
        /// <summary>
        /// Emits one string per binding across all parents, filled with parent series name, formula
        /// series name, formula name and parameters. Entries follow Hashtable enumeration order.
        /// </summary>
        internal string[] SaveFormulas()
        {
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            foreach ( System.Collections.DictionaryEntry entry in formulas )
            {
                foreach ( FormulaBinding binding in ( System.Collections.ArrayList ) entry.Value )
                {
                    string line = string.Format( StringDecoder.a( "ᓤᒙᓦᓥᓤᒚᓦᓥᓤᒛᓦᓥᓤᒜᓦ" ), binding.ParentSeries.Name, binding.FormulaSeries.Name, binding.Name, binding.Parameters );
                    result.Add( line );
                }
            }
            return ( result.ToArray( typeof( string ) ) as string[] );
        }

        #endregion
    }
}
