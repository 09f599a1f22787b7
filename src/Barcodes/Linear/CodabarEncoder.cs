using BearerBars;

namespace Barcodes.Linear
{
	/// <summary>
	/// Codabar: digits and - $ : / . + between a start and a stop character A to D (Codabar_StartChar,
	/// Codabar_StopChar), seven narrow or wide elements each, with inter-character gaps; the optional
	/// check character makes the values of all characters a multiple of 16.
	/// </summary>
	internal class CodabarEncoder : TableEncoder
	{
		private const string Widths = "11111221111221111211222111111121121211112112111121211211122111121121111112211112211121112122121112212121111212121122121121211211121221112221";

		public CodabarEncoder()
			: base(BarcodeDefinitions.BarcodeConstants.CODABAR, "0123456789-$:/.+ABCD", 16)
		{
			TWO_WIDTH_ELEMENTS = true;
		}

		public override int[] appendCheckSum(int[] codewordSeq)
		{
			int sum = index(writer.startChar) + index(writer.stopChar);
			foreach (int value in codewordSeq)
			{
				sum += index(value);
			}
			return Codewords.StringCodec.appendChecksum(codewordSeq, charset[(16 - sum % 16) % 16]);
		}

		public override BarElement[] translate(int[] codewordSeq)
		{
			return elements(widths(Widths, 7, wrap(writer.startChar, codewordSeq, writer.stopChar), "i"));
		}

		/// <summary>The text, between the start and stop characters when Display_StartStop.</summary>
		public override TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum)
		{
			TextPlacement[] text = base.convertToHRI(msgSeqVal, hasChecksum);
			if (writer.showStartStopInText)
			{
				text[0].textStr = writer.startChar + text[0].textStr + writer.stopChar;
			}
			return text;
		}
	}
}
