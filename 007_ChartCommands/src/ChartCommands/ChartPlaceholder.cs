/*
 * Declares an empty class that only has a parameterless constructor.
 */
namespace ChartCommands
	{
	class ChartPlaceholder
		{
		public ChartPlaceholder()
			{
			}
		}
	}
