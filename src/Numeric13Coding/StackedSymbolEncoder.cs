namespace Numeric13Coding
{
	/// <summary>
	/// GS1 DataBar Expanded encodation: its data characters and their element widths.
	/// </summary>
	internal class StackedSymbolEncoder
	{
		public static int[] encodeMessage(int[] msgValSeq)
		{
			throw new System.NotImplementedException();
		}

		public static int[] getSymbolElementWidths(int[] codewordSeq)
		{
			throw new System.NotImplementedException();
		}
	}
}
