using System;
using System.Collections;
using System.Collections.Generic;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Represents a collection of KPIs and gives access to their expressions.
	/// </summary>
	[Serializable()]
	public class KpiCollection : CollectionBase, IEnumerable<Kpi>
	{
		#region Public Methods and Properties

		/// <summary>
		/// KPI collection indexer.
		/// </summary>
		[System.ComponentModel.Description("Gets a KPI by index.")]
		public Kpi this[int index]
		{
			get { return ((Kpi)(List[index])); }
			set { List[index] = value; }
		}

		/// <summary>
		/// Adds a new KPI.
		/// </summary>
		/// <returns>Index of the new KPI.</returns>
		public int Add(Kpi kpi)
		{
			return List.Add(kpi);
		}

		/// <summary>
		/// Returns the first KPI which name matches the specified one, or null.
		/// </summary>
		public Kpi FindByName(string name)
		{
			foreach (Kpi k in List)
				if (k.Name == name)
					return k;
			return null;
		}

		/// <summary>
		/// Returns the first KPI which unique name matches the specified one, or null.
		/// </summary>
		public Kpi FindByUniqueName(string uniqueName)
		{
			foreach (Kpi k in List)
				if (k.UniqueName == uniqueName)
					return k;
			return null;
		}

		/// <summary>
		/// Returns the first KPI expression which unique name or name matches the specified one, or null.
		/// </summary>
		public KpiExpression FindExpressionByName(string name)
		{
			foreach (Kpi k in List)
				foreach (KpiExpression e in k.Methods)
					if (e.UniqueName == name || e.Name == name)
						return e;
			return null;
		}

		/// <summary>
		/// Returns the KPI expression which MDX member (see <see cref="KpiExpression.ToString"/>) matches the specified one, or null.
		/// </summary>
		public KpiExpression FindExpressionByMdx(string memberUniqueName)
		{
			foreach (Kpi k in List)
				foreach (KpiExpression e in k.Methods)
					if (e.ToString() == memberUniqueName)
						return e;
			return null;
		}

		/// <summary>
		/// Returns the KPI expression carried by the measure with the specified unique name, or null.
		/// </summary>
		public KpiExpression FindExpressionByMeasureName(string uniqueName)
		{
			foreach (Kpi k in List)
				foreach (KpiExpression e in k.Methods)
					if (!string.IsNullOrEmpty(e.MeasureName) && e.MeasureName == uniqueName)
						return e;
			return null;
		}

		/// <summary>
		/// Returns the KPI expression which MDX member has the specified hash code, or null.
		/// </summary>
		public KpiExpression FindExpressionByHash(int hashCode)
		{
			foreach (Kpi k in List)
				foreach (KpiExpression e in k.Methods)
					if (e.ToString().GetHashCode() == hashCode)
						return e;
			return null;
		}

		/// <summary>
		/// Enumerates the KPIs as typed items, so the collection can be queried.
		/// </summary>
		IEnumerator<Kpi> IEnumerable<Kpi>.GetEnumerator()
		{
			foreach (Kpi k in List)
				yield return k;
		}

		#endregion
	}
}
