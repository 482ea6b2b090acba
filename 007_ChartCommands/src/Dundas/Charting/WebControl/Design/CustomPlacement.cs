namespace Dundas.Charting.WebControl.Design
{
	/// <summary>
	/// Placement of the chart title or legend offered by the smart-tag panel: the docking side
	/// followed by the alignment along that side.
	/// </summary>
	public enum CustomPlacement
	{
		TopLeft,
		TopCenter,
		TopRight,
		BottomLeft,
		BottomCenter,
		BottomRight,
		LeftTop,
		LeftCenter,
		LeftBottom,
		RightTop,
		RightCenter,
		RightBottom
	}
}
