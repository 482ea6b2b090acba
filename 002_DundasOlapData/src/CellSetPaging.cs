/*
 * Paging state of a cell set query: the page size, the page shown on the categorical (first) and
 * series (second) axis, and the total tuple counts the provider found for each axis. Every change
 * of the page size or of a page index raises PageNumberUpdated with the values before the change.
 */
using System;
using System.ComponentModel;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Total number of tuples on the paged axes.
	/// </summary>
	[Serializable]
	public class CellSetSize
	{
		private int categoricalCellSetCount;
		private int seriesCellSetCount;

		/// <summary>
		/// Gets or sets the number of tuples on the categorical axis over all pages.
		/// </summary>
		public int CategoricalCellSetCount
		{
			get { return categoricalCellSetCount; }
			set { categoricalCellSetCount = value; }
		}

		/// <summary>
		/// Gets or sets the number of tuples on the series axis over all pages.
		/// </summary>
		public int SeriesCellSetCount
		{
			get { return seriesCellSetCount; }
			set { seriesCellSetCount = value; }
		}
	}

	/// <summary>
	/// Paging values before a <see cref="CellSetPaging.PageNumberUpdated"/> change.
	/// </summary>
	public class PagingEventArgs : EventArgs
	{
		private int oldPage;
		private int oldCategorical;
		private int oldSeries;

		/// <summary>
		/// Creates the event data.
		/// </summary>
		public PagingEventArgs( int oldPage, int oldCategorical, int oldSeries )
		{
			this.oldPage = oldPage;
			this.oldCategorical = oldCategorical;
			this.oldSeries = oldSeries;
		}

		/// <summary>
		/// Gets the page size before the change.
		/// </summary>
		public int OldPage
		{
			get { return oldPage; }
		}

		/// <summary>
		/// Gets the categorical page index before the change.
		/// </summary>
		public int OldCategorical
		{
			get { return oldCategorical; }
		}

		/// <summary>
		/// Gets the series page index before the change.
		/// </summary>
		public int OldSeries
		{
			get { return oldSeries; }
		}
	}

	/// <summary>
	/// Paging settings of the cell set: page size and the current page of each axis.
	/// </summary>
	[Serializable]
	public class CellSetPaging
	{
		private int pageSize;
		private int categoricalPageIndex;
		private int seriesPageIndex;
		private CellSetSize cellSetSize = new CellSetSize();

		/// <summary>
		/// Occurs when the page size or a page index changes; the event data is a <see cref="PagingEventArgs"/>.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler PageNumberUpdated;

		/// <summary>
		/// Gets or sets the number of tuples per page; 0 turns paging off.
		/// </summary>
		[DefaultValue( 0 )]
		public int PageSize
		{
			get { return pageSize; }
			set { Update( value, categoricalPageIndex, seriesPageIndex ); }
		}

		/// <summary>
		/// Gets or sets the zero-based page shown on the categorical axis.
		/// </summary>
		[DefaultValue( 0 )]
		public int CategoricalPageIndex
		{
			get { return categoricalPageIndex; }
			set { Update( pageSize, value, seriesPageIndex ); }
		}

		/// <summary>
		/// Gets or sets the zero-based page shown on the series axis.
		/// </summary>
		[DefaultValue( 0 )]
		public int SeriesPageIndex
		{
			get { return seriesPageIndex; }
			set { Update( pageSize, categoricalPageIndex, value ); }
		}

		/// <summary>
		/// Gets the total tuple counts of the paged axes.
		/// </summary>
		public CellSetSize CellSetSize
		{
			get { return cellSetSize; }
		}

		/// <summary>
		/// Takes the page size, the page indexes and the counts of another paging object.
		/// </summary>
		public void CopyFrom( CellSetPaging paging )
		{
			cellSetSize.CategoricalCellSetCount = paging.cellSetSize.CategoricalCellSetCount;
			cellSetSize.SeriesCellSetCount = paging.cellSetSize.SeriesCellSetCount;
			Update( paging.pageSize, paging.categoricalPageIndex, paging.seriesPageIndex );
		}

		/// <summary>
		/// Returns both axes to the first page; the page size is kept.
		/// </summary>
		public void Reset()
		{
			Update( pageSize, 0, 0 );
		}

		private void Update( int newPageSize, int newCategorical, int newSeries )
		{
			if( newPageSize == pageSize && newCategorical == categoricalPageIndex && newSeries == seriesPageIndex )
				return;

			PagingEventArgs args = new PagingEventArgs( pageSize, categoricalPageIndex, seriesPageIndex );
			pageSize = newPageSize;
			categoricalPageIndex = newCategorical;
			seriesPageIndex = newSeries;

			EventHandler handler = PageNumberUpdated;
			if( handler != null )
				handler( this, args );
		}
	}
}
