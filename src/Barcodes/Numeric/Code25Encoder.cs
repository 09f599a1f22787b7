using System.Text;
using BearerBars;

namespace Barcodes.Numeric
{
	/// <summary>
	/// Code 2 of 5 (industrial): each digit is five bars, two of them wide, each followed by a
	/// narrow space that carries no data; the check digit is Interleaved 2 of 5's.
	/// </summary>
	internal class Code25Encoder : WeightedDigitEncoder
	{
		public Code25Encoder()
		{
			SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.CODE2OF5;
		}

		public override int[] validate(int[] srcValSeq)
		{
			srcValSeq = base.validate(srcValSeq);
			return srcValSeq.Length > 0 ? srcValSeq : null;
		}

		public override BarElement[] translate(int[] codewordSeq)
		{
			StringBuilder widths = new StringBuilder("212111");
			foreach (int digit in codewordSeq)
			{
				foreach (int width in DigitPatterns[digit - '0'])
				{
					widths.Append(width).Append(1);
				}
			}
			return Linear.TableEncoder.elements(widths.Append("21112").ToString());
		}

		/// <summary>The digits and, when shown, the check digit, without Interleaved 2 of 5's padding.</summary>
		public override TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum)
		{
			TextPlacement[] text = base.convertToHRI(msgSeqVal, hasChecksum);
			text[0].textStr = Codewords.StringCodec.convertToString(hasChecksum ? appendCheckSum(msgSeqVal) : msgSeqVal);
			return text;
		}
	}
}
