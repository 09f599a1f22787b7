using BearerBars;

namespace Barcodes.Linear
{
	/// <summary>
	/// Code 39: 0-9, A-Z, space and - . $ / + %, nine elements each (three of them wide) between '*'
	/// start and stop characters, with inter-character gaps; optional mod-43 check character.
	/// </summary>
	internal class Code39Encoder : TableEncoder
	{
		private const string Widths = "111221211211211112112211112212211111111221112211221111112221111111211212211211211112211211211112112112112112212112111111122112211122111112122111111112212211112211112112211111122211211111122112111122212111121111121122211121121112121121111111222211111221112111221111121221221111112122111112222111111121121112221121111122121111121111212221111211122111211121212111121211121121112121111212121121121211";

		public Code39Encoder()
			: base(BarcodeDefinitions.BarcodeConstants.CODE39, "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%*", 43)
		{
			TWO_WIDTH_ELEMENTS = true;
		}

		/// <summary>The Code 39 characters that stand for the message.</summary>
		protected virtual int[] expand(int[] msgSeqVal)
		{
			return msgSeqVal;
		}

		public override int[] convertCodeword(Barcode.Gs1Encoding.Gs1MessageEncoder userInput)
		{
			return expand(userInput.getValidMsgValSeq(true));
		}

		public override int[] appendCheckSum(int[] codewordSeq)
		{
			return appendWeighted(codewordSeq, 43, 1);
		}

		public override BarElement[] translate(int[] codewordSeq)
		{
			return elements(widths(Widths, 9, wrap('*', codewordSeq, '*'), "i"));
		}

		/// <summary>The data as given and its check character, between '*' when Display_StartStop.</summary>
		public override TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum)
		{
			TextPlacement[] text = base.convertToHRI(msgSeqVal, false);
			if (hasChecksum)
			{
				int[] withCheck = appendCheckSum(expand(msgSeqVal));
				text[0].textStr += (char)withCheck[withCheck.Length - 1];
			}
			if (writer.showStartStopInText)
			{
				text[0].textStr = "*" + text[0].textStr + "*";
			}
			return text;
		}
	}
}
