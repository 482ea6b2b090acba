using System.Data;
using Dundas.Olap.WebUIControls;
using System.Collections.Generic;

namespace ChartCommands
{
    /// <summary>This is the class factory that creates all the renderers.</summary>
	internal static class GridRendererFactory
	{
        #region Methods

		/// <summary>Configures the grid to display design-time data.</summary>
		/// <param name="olapGridObj">The current grid.</param>
		private static void ConfigureDesignData(OlapGrid olapGridObj) 
		{
			// Create headers predefined from the columns of the database.
			List<HeaderItem> hoList = new List<HeaderItem>();
			List<HeaderItem> voList = new List<HeaderItem>();
            hoList.Add(new HeaderItem(StringDecoder.a("ᒻᓘᓠᒉᒱᓎᓊᓍᓎᓛ"), HeaderState.None));
            hoList.Add(new HeaderItem(StringDecoder.a("ᒻᓘᓠᒉᒱᓎᓊᓍᓎᓛ"), HeaderState.None));
			if (olapGridObj.GetGridState().GetHeaderStyle().Visible)
			{
                hoList.Add(new HeaderLeaf(StringDecoder.a("ᒽᓘᓝᓊᓕ"), HeaderState.None));
			}

            voList.Add(new HeaderItem(StringDecoder.a("ᒬᓘᓕᓞᓖᓗᒉᒱᓎᓊᓍᓎᓛ"), HeaderState.None));
            voList.Add(new HeaderItem(StringDecoder.a("ᒬᓘᓕᓞᓖᓗᒉᒱᓎᓊᓍᓎᓛ"), HeaderState.None));
			if (olapGridObj.GetGridState().GetHeaderStyle().Visible)
			{
                voList.Add(new HeaderLeaf(StringDecoder.a("ᒽᓘᓝᓊᓕ"), HeaderState.None));
			}
			DataTable dt = olapGridObj.GetGridState().GetGridTable();
			dt.Clear();
			dt.Columns.Clear();
			int count = olapGridObj.GetGridState().GetHeaderStyle().Visible ? 3 : 2;
			for (int i = 0; i < count; i++)
			{
				DataColumn dCol = new DataColumn();
				if(i != 3)
				{
                    dCol.ExtendedProperties.Add(StringDecoder.a("ᓝᓘᓝᓊᓕ"), false);
				}
				else
				{
                    dCol.ExtendedProperties.Add(StringDecoder.a("ᓝᓘᓝᓊᓕ"), true);
				}
				dt.Columns.Add(dCol);
			}
			for (int i = 0; i < 2; i++)
			{
				DataRow dRow = dt.NewRow();
				if (olapGridObj.GetGridState().GetHeaderStyle().Visible)
				{
                    dRow.ItemArray = new object[] { StringDecoder.a("ᒭᓊᓝᓊᒉᒪᓛᓎᓊ"), StringDecoder.a("ᒭᓊᓝᓊᒉᒪᓛᓎᓊ"), StringDecoder.a("ᒽᓘᓝᓊᓕ") };
				}
				else
				{
                    dRow.ItemArray = new object[] { StringDecoder.a("ᒭᓊᓝᓊᒉᒪᓛᓎᓊ"), StringDecoder.a("ᒭᓊᓝᓊᒉᒪᓛᓎᓊ") };
				}
				dt.Rows.Add(dRow);
			}
			if (olapGridObj.GetGridState().GetHeaderStyle().Visible)
			{
                dt.Columns[2].ExtendedProperties[StringDecoder.a("ᓝᓘᓝᓊᓕ")] = true;
                DataRow dRow = dt.NewRow();
                dRow.ItemArray = new object[] { StringDecoder.a("ᒽᓘᓝᓊᓕ"), StringDecoder.a("ᒽᓘᓝᓊᓕ"), StringDecoder.a("ᒽᓘᓝᓊᓕ") };
				dt.Rows.Add(dRow);
			}
			olapGridObj.GetGridState().GetColumnHeaders().LayOutRootItems(hoList);
			olapGridObj.GetGridState().GetRowHeaders().LayOutRootItems(voList);
		}

		/// <summary>Returns the grid renderer. Current implementations include Design, InternetExplorer, 
		/// Gecko and export renderers.</summary>
		/// <param name="olapGridObj">The instance of the grid.</param>
		/// <param name="mode">The display mode to use to determine which renderer to return.</param>
		/// <returns>A renderer relative to the display mode.</returns>
		internal static GridCellRendererBase CreateRenderer(OlapGrid olapGridObj, RendererMode mode)
		{
			if (olapGridObj.IsExporting()) 
			{
				return new SimpleGridRenderer(olapGridObj);
			}
			else
			{
				switch (mode)
				{
					case RendererMode.Designer:
						ConfigureDesignData(olapGridObj);
						return new DesignerGridRenderer(olapGridObj);
					case RendererMode.InternetExplorer:
						return new InternetExplorerGridRenderer(olapGridObj);
					case RendererMode.Gecko:
					default:
						return new DefaultGridRenderer(olapGridObj);
				}
			}			
		}

		#endregion Methods
	}
}
