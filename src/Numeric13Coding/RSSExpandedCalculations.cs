namespace Numeric13Coding
{
	/// <summary>
	/// GS1 DataBar widths: the element widths of a value.
	/// </summary>
	internal class RSSExpandedCalculations
	{
		public static int[] getRSSwidths(int val, int n, int elements, int maxWidth, bool noNarrow)
		{
			throw new System.NotImplementedException();
		}
	}
}
