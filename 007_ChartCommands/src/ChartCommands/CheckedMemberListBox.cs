using System;
using System.Collections;
using System.Windows.Forms;
using Dundas.Charting.WebControl.Design;
using Dundas.Olap.WebUIControls;
namespace ChartCommands
{
	#region CheckedMemberListBox
	/// <summary>
	/// A checked list presented at design time when the UITypeEditor for a string property needs to offer
	/// a list of possible string values the property can be set to.
	/// </summary>
	internal class CheckedMemberListBox: CheckedListBox
	{
		#region Fields
		/// <summary>
		/// Chart Control.
		/// </summary>
		protected Chart Chart;
		/// <summary>
		/// Edit Value.
		/// </summary>
		protected object EditValue;		
		/// <summary>
		/// Instance.
		/// </summary>
		protected object Instance;
		/// <summary>
		/// Flag for using this control. It can be used for Y value.
		/// </summary>
		protected bool UsedForYValue;
		#endregion

		#region Constructors

        /// <summary>
        /// class CheckedMemberListBox.
        /// </summary>
        /// <param name="chart">Chart Control.</param>
        /// <param name="instance">Instance.</param>
        /// <param name="editValue">Edit Value.</param> 
        /// <param name="usedForYValue">Used For Y Values.</param>
        public CheckedMemberListBox(
            Chart chart,
            object instance,
            object editValue,
			bool usedForYValue)
        {
            this.Chart = chart;
            this.Instance = instance;
            this.EditValue = editValue;
            this.UsedForYValue = usedForYValue;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
        }
        #endregion
		#region Methods

		/// <summary>
		/// Fills the list when the control is created.
		/// </summary>
		protected override void OnCreateControl()
		{
			this.FillItems();
		}


		/// <summary>
		/// Get member names from DataSource using method from ChartImage class.
		/// </summary>
		/// <returns>ArrayList with members names.</returns>
		internal virtual ArrayList GetMemberNames()
		{
			object dataTable = null;

			if(DundasChartDesigner.controlDesigner != null)
			{
				dataTable = DundasChartDesigner.controlDesigner.GetDataSource();
			}

			if(dataTable != null)
			{
				return ChartImage.GetDataSourceMemberNames(dataTable, this.UsedForYValue);
			}

			return new ArrayList();
		}

		/// <summary>
		/// Fill all items in drop-down list.
		/// </summary>
		private void FillItems()
		{
			string[] parameters = null;
			
			// Parse EditValue. Get Split from the EditValue and fill string[]
            if (this.EditValue != null && this.EditValue is string)
			{
				string contains = (string)this.EditValue;
				parameters = contains.Split(',');
			}

			// Fill from the GetMemberNames ArrayList.
			ArrayList fieldNames = GetMemberNames();
			foreach (string memberName in fieldNames)
			{
				bool check = false;
				if (parameters != null)
				{
					// Check the item when it is listed in the edit value.
					foreach(string shortName in parameters)
					{
						if (memberName == shortName.Trim())
						{
							check = true;
						}
					}
				}
				this.Items.Add(memberName, check);
			}
		}

		/// <summary>
		/// Joins the checked items into one string.
		/// </summary>
		/// <returns>A result list.</returns>
		public string GetCheckedText()
		{
			string resultList = string.Empty;
			foreach(string shortName in this.CheckedItems)
			{
				if (resultList.Length > 0)
				{
					resultList = resultList + StringDecoder.a("ᒕᒉ"); 
				}
				resultList = resultList + shortName;
			}
			return resultList; 
		}
		#endregion
	}
	#endregion CheckedMemberListBox

}
