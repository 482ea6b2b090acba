using System;
using System.Collections;

namespace Dundas.Olap.Manager
{
	/// <summary>
	/// The reports of an OLAP manager. Adding, removing or replacing a report raises the
	/// manager's <see cref="OlapManager.OlapReportsChanged"/> event.
	/// </summary>
	[Serializable]
	public class OlapReportCollection : CollectionBase
	{
		[NonSerialized]
		private OlapManager owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="OlapReportCollection"/> class for the given manager.
		/// </summary>
		/// <param name="owner">The manager that owns the reports.</param>
		public OlapReportCollection(OlapManager owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Gets or sets the report at the given index.
		/// </summary>
		public OlapReport this[int index]
		{
			get { return (OlapReport)this.List[index]; }
			set { this.List[index] = value; }
		}

		/// <summary>
		/// Gets the report with the given name, or null.
		/// </summary>
		public OlapReport this[string name]
		{
			get { return this.FindByName(name); }
		}

		/// <summary>
		/// Adds a report to the collection.
		/// </summary>
		public int Add(OlapReport report)
		{
			return this.List.Add(report);
		}

		/// <summary>
		/// Removes a report from the collection.
		/// </summary>
		public void Remove(OlapReport report)
		{
			this.List.Remove(report);
		}

		/// <summary>
		/// Gets the index of a report, or -1.
		/// </summary>
		public int IndexOf(OlapReport report)
		{
			return this.List.IndexOf(report);
		}

		/// <summary>
		/// Finds the first report with the given name.
		/// </summary>
		/// <param name="name">The report name.</param>
		/// <returns>The report, or null when no report has that name.</returns>
		public OlapReport FindByName(string name)
		{
			foreach (OlapReport report in this.List)
			{
				if (report.Name == name)
				{
					return report;
				}
			}
			return null;
		}

		/// <summary>
		/// Refuses null reports.
		/// </summary>
		protected override void OnValidate(object value)
		{
			if (!(value is OlapReport))
			{
				throw new ArgumentException("value");
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			this.OnChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			this.OnChanged();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			this.OnChanged();
		}

		protected override void OnClearComplete()
		{
			this.OnChanged();
		}

		private void OnChanged()
		{
			if (this.owner != null)
			{
				this.owner.OnOlapReportsChanged();
			}
		}
	}
}
