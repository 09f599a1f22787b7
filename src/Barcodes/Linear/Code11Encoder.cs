using BearerBars;

namespace Barcodes.Linear
{
	/// <summary>
	/// Code 11: digits and '-', five narrow or wide elements each between '*' start and stop
	/// characters, with inter-character gaps; check character C always, and K after it when the
	/// data is longer than 10 characters.
	/// </summary>
	internal class Code11Encoder : TableEncoder
	{
		private const string Widths = "111122111212112221111121221211122111112221121211111121111221";

		public Code11Encoder()
			: base(BarcodeDefinitions.BarcodeConstants.CODE11, "0123456789-*", 11)
		{
			TWO_WIDTH_ELEMENTS = true;
			MANDATORY_CHECKSUM = true;
		}

		public override int[] appendCheckSum(int[] codewordSeq)
		{
			int[] checkC = appendWeighted(codewordSeq, 11, 10);
			return codewordSeq.Length > 10 ? appendWeighted(checkC, 11, 9) : checkC;
		}

		public override BarElement[] translate(int[] codewordSeq)
		{
			return elements(widths(Widths, 5, wrap('*', codewordSeq, '*'), "i"));
		}
	}
}
