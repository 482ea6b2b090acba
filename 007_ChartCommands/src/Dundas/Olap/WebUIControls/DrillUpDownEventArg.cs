using System;
using Dundas.Olap.Data;

namespace Dundas.Olap.WebUIControls
	{
	/// <summary>
	/// DrillUpDown event argument.
	/// </summary>
	public class DrillUpDownEventArg : EventArgs
		{
		private bool m_isDrillDown;
		private Dundas.Olap.Data.Tuple m_tuple;

		/// <summary>
		/// DrillUpDown event argument.
		/// </summary>
		public DrillUpDownEventArg(bool isDrillDown, Dundas.Olap.Data.Tuple tuple)
			{
			this.m_isDrillDown = isDrillDown;
			this.m_tuple = tuple;
			}

		/// <summary>
		/// 表明是下钻还是上卷。
		/// bool类型。true表示下钻，false表示上卷。
		/// </summary>
		public bool IsDrillDown
			{
			get { return this.m_isDrillDown; }
			}

		/// <summary>
		/// 对钻取进行设置的关键值。他表明要对那个维度成员集进行设置。
		/// </summary>
		public Dundas.Olap.Data.Tuple Tuple
			{
			get { return this.m_tuple; }
			}
		}
	}
