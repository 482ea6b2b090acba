/*
 * Paints a swatch of a ChartHatchStyle value in a property grid. PaintValue reads the edited
 * object's back and fore colors by reflection, trying named properties in turn. It falls back to
 * black on white and fills the bounds with a hatch brush from a ChartGraphics helper that is kept
 * between calls.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing.Design;
using System.Drawing;
using Dundas.Olap.WebUIControls;
namespace ChartCommands
{
	/// <summary>Represents hatch style editor.</summary>
	internal class HatchStyleEditor: UITypeEditor
	{
		#region Fields
		/// <summary>Graphics helper used to create hatch brushes.</summary>
		private ChartGraphics m_chartGraphics;
		#endregion

		#region Public Members
		/// <summary>Does type editor support painting.</summary>
		/// <param name="context">Type context.</param>
		/// <returns>Can be painted.</returns>
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		/// <summary>Paints hatch style.</summary>
		/// <param name="e">Paint arguments.</param>
		public override void PaintValue(PaintValueEventArgs e)
		{
			if(e.Value is ChartHatchStyle)
			{
				if(this.m_chartGraphics == null)
				{
					// The helper is built once and reused for every paint.
					this.m_chartGraphics = new ChartGraphics(null);
				}
				// The target surface changes from call to call, so it is assigned on each paint.
				this.m_chartGraphics.Graphics = e.Graphics;
				Color backColor = Color.Black;
				Color foreColor = Color.White;
				// Each color lookup tries up to three property names in order and stops at the
				// first one found; the cast requires that property to be a Color.
				if(e.Context != null && e.Context.Instance != null)
				{
					PropertyInfo prop = e.Context.Instance.GetType().GetProperty(StringDecoder.a("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ"));
					if(prop != null)
					{
						backColor = (Color)prop.GetValue(e.Context.Instance, null);
					}
					else
					{
						prop = e.Context.Instance.GetType().GetProperty(StringDecoder.a("ᒯᓛᓊᓖᓎᒫᓊᓌᓔᒬᓘᓕᓘᓛ"));
						if(prop != null)
						{
							backColor = (Color)prop.GetValue(e.Context.Instance, null);
						}
						else
						{
							prop = e.Context.Instance.GetType().GetProperty(StringDecoder.a("ᒬᓘᓕᓘᓛ"));
							if(prop != null)
							{
								backColor = (Color)prop.GetValue(e.Context.Instance, null);
							}
						}
					}
					prop = e.Context.Instance.GetType().GetProperty(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ"));
					if(prop != null)
					{
						foreColor = (Color)prop.GetValue(e.Context.Instance, null);
					}
					else
					{
						prop = e.Context.Instance.GetType().GetProperty(StringDecoder.a("ᒯᓛᓊᓖᓎᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ"));
						if(prop != null)
						{
							foreColor = (Color)prop.GetValue(e.Context.Instance, null);
						}
					}
				}
				// Empty colors, whether unset or read from the object, fall back to the defaults.
				if(backColor == Color.Empty)
				{
					backColor = Color.Black;
				}
				if(foreColor == Color.Empty)
				{
					foreColor = Color.White;
				}
				// Equal colors would hide the pattern, so the fore color rotates the channels; for
				// example, back (10,20,30) gives fore (30,10,20).
				if(backColor == foreColor)
				{
					foreColor = Color.FromArgb(backColor.B, backColor.R, backColor.G);
				}
				// For None nothing is drawn, so the cell is left as the grid painted it.
				if((ChartHatchStyle)e.Value != ChartHatchStyle.None)
				{
					using(Brush brush = this.m_chartGraphics.GetHatchBrush((ChartHatchStyle)e.Value, backColor, foreColor))
					{
						e.Graphics.FillRectangle(brush, e.Bounds);
					}
				}
			}
		}
		#endregion
	}
}
