/*
 * Carries chart state for saving and restoring, and carries zoom-reset data. SaveStateEventArgs
 * fills its Pair lazily from the chart's CallbackManager the first time each property is read,
 * unless the matching cancel flag is set, and serializes the pair with BinaryFormatter.
 * LoadStateEventArgs does the reverse: it deserializes a Pair whose halves a handler can read or
 * replace.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web.UI;

namespace Dundas.Olap.WebUIControls
{
	/// <summary>
	/// Provides data for the SaveStateEventArgs event.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SaveStateEventArgs : System.EventArgs
	{
		Chart m_chart;
		private bool m_abort;
		Pair m_viewStateData = new Pair();
		private bool m_sendData = true;

		/// <summary>
		/// Despite its name, m_sendData holds the cancel-data flag. The one-argument constructor
		/// passes true for both flags, so both properties return null until a handler clears a
		/// flag.
		/// </summary>
		internal SaveStateEventArgs(Chart chart, bool cancelSaveState, bool cancelSaveData)
		{
			m_chart = chart;
			m_sendData = cancelSaveData;
			m_abort = cancelSaveState;
		}

		internal SaveStateEventArgs( Chart chart ) : this( chart, true, true )
		{
		}

		public object ChartState
		{
			get
			{
				// The result is cached in First. A null result from SaveViewState leaves First
				// null, so the next read calls it again.
				if( m_viewStateData.First == null && !m_abort )
				{
					m_viewStateData.First = m_chart.CallbackManager.SaveViewState();
				}
				return m_viewStateData.First;
			}
		}

		public object ChartData
		{
			get
			{
				if( m_viewStateData.Second == null && !m_sendData )
				{
					m_viewStateData.Second = m_chart.CallbackManager.SaveDataState();
				}
				return m_viewStateData.Second;
			}
		}

		public bool CancelSaveState
		{
			get
			{
				return m_abort;
			}
			set
			{
				// Setting true drops any cached state; setting false computes nothing until
				// ChartState is next read.
				m_abort = value;
                if (m_abort)
				{
					m_viewStateData.First = null;
				}
			}
		}

		public bool CancelSaveData
		{
			get
			{
				return m_sendData;
			}
			set
			{
				m_sendData = value;
                if (m_sendData)
				{
					m_viewStateData.Second = null;
				}
			}
		}

		public void SaveToStream(Stream stream)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			// Reading both properties here triggers any pending lazy saves before serialization.
			formatter.Serialize(stream, new Pair(ChartState, ChartData));
		}

		public byte[] ToByteArray()
		{
			using(MemoryStream stream = new MemoryStream())
			{
				SaveToStream(stream);
				return stream.ToArray();
			}
		}
	}


	/// <summary>
	/// Provides data for the LoadStateEventArgs event.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LoadStateEventArgs : System.EventArgs
	{
		Chart m_chart = null;
		Pair m_viewStateData = new Pair();

		internal LoadStateEventArgs(Chart chart)
		{
			m_chart = chart;
		}

		public object ChartState
		{
			get
			{
				return m_viewStateData.First;
			}
			set
			{
				m_viewStateData.First = value;
			}
		}

		public object ChartData
		{
			get
			{
				return m_viewStateData.Second;
			}
			set
			{
				m_viewStateData.Second = value;
			}
		}

		public void LoadFromStream(Stream stream)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			// If the stream holds something other than a Pair, the as cast yields null and later
			// property reads throw NullReferenceException.
			m_viewStateData = formatter.Deserialize(stream) as Pair;
		}

		public void FromByteArray(byte[] bytes)
		{
			// Null input leaves both halves unchanged, which means null for a fresh instance.
			if (bytes != null)
			{
				using (MemoryStream stream = new MemoryStream(bytes))
				{
					LoadFromStream(stream);
				}
			}
		}
	}

	/// <summary>
	/// Provides data for the ZoomResetEventArgs event.
	/// </summary>
	public class ZoomResetEventArgs : System.EventArgs
	{
		private int m_newViewPosition = 1;
		private Axis m_axis;

		public ZoomResetEventArgs(Axis axis, int numberOfViews)
		{
			m_axis = axis;
			// This always replaces the initial value 1; NumberOfViews exposes the field, and
			// handlers may overwrite it.
			m_newViewPosition = numberOfViews;
		}

		[Description("Axis of the event.")]
		public Axis Axis
		{
			get
			{
				return m_axis;
			}
		}

		[Description("Chart area of the event.")]
		public ChartArea ChartArea
		{
			get
			{
				return m_axis.ChartArea;
			}
		}

		[	Description( "New data view start position." ) ]
		public int NumberOfViews
		{
			get
			{
				return m_newViewPosition;
			}
			set
			{
				m_newViewPosition = value;
			}
		}
	}
}
