namespace Dundas.Olap.Manager
{
	using System;
	using System.Collections;

	/// <summary>
	/// Orders <see cref="LocalizationInfo"/> items by their value, so a sorted list of them can be
	/// searched for a value with a binary search.
	/// </summary>
	internal class ItemOrderComparer : IComparer
	{
		/// <summary>
		/// Compares the values of two localization items ordinally.
		/// </summary>
		public int Compare(object x, object y)
		{
			return string.CompareOrdinal(((LocalizationInfo)x).Value, ((LocalizationInfo)y).Value);
		}
	}
}
