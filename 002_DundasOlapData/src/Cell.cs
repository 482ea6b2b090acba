using System;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Represent a single cell value.
	/// </summary>
	public class Cell
	{

		private Cell()
		{
		}

		/// <summary>
		/// Cell class constructor.
		/// </summary>
		/// <param name="value">Value of the cell</param>
		/// <param name="formattedValue"></param>
		public Cell(object value, string formattedValue)
		{
			m_Value = value;
			m_FormattedValue = formattedValue;
		}

		private object m_Value;

		private PropertyCollection m_Properties;

		private string m_FormattedValue = String.Empty;

		/// <summary>
		/// Gets a cell value.
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Description("Gets a cell value.")]
		public object Value
		{
			get
			{
				return m_Value;
			}
		}

		/// <summary>
		/// Gets a formatted cell value.
		/// </summary>
		[System.ComponentModel.Description("Gets a formatted cell value.")]
		[System.ComponentModel.DefaultValue("")]
		public string FormattedValue
		{
			get
			{
				return m_FormattedValue;
			}
		}

		/// <summary>
		/// Gets cell dynamic properties collection.
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Description("Gets cell dynamic properties collection.")]
		public PropertyCollection Properties 
		{
			get 
			{ 
				if(m_Properties == null) 
				{
					m_Properties = new PropertyCollection();
				}
				return m_Properties;
			}
		}

	}
}
