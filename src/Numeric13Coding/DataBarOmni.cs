using Barcode.Gs1Encoding;
using BearerBars;

namespace Numeric13Coding
{
	/// <summary>
	/// GS1 DataBar Omnidirectional of a GTIN: the 13 digits before its check digit in two outside and
	/// two inside characters, between finder patterns that carry their mod-79 checksum.
	/// </summary>
	internal class DataBarOmni : Barcodes.StackedBase
	{
		/// <summary>Groups of the outside characters (16 modules): {first value, odd modules, widest odd, T even}.</summary>
		private static int[][] outside = { new[] { 0, 12, 8, 1 }, new[] { 161, 10, 6, 10 }, new[] { 961, 8, 4, 34 }, new[] { 2015, 6, 3, 70 }, new[] { 2715, 4, 1, 126 } };

		/// <summary>Groups of the inside characters (15 modules): {first value, odd modules, widest odd, T odd}.</summary>
		private static int[][] inside = { new[] { 0, 5, 2, 4 }, new[] { 336, 7, 4, 20 }, new[] { 1036, 9, 6, 48 }, new[] { 1516, 11, 8, 81 } };

		private static int[][] finders = { new[] { 3, 8, 2, 1, 1 }, new[] { 3, 5, 5, 1, 1 }, new[] { 3, 3, 7, 1, 1 }, new[] { 3, 1, 9, 1, 1 }, new[] { 2, 7, 4, 1, 1 },
			new[] { 2, 5, 6, 1, 1 }, new[] { 2, 3, 8, 1, 1 }, new[] { 1, 5, 7, 1, 1 }, new[] { 1, 3, 9, 1, 1 } };

		public DataBarOmni()
		{
			SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.RSS14;
			OPTIONAL_CHECKSUM = false;
		}

		protected override bool validate(int aCharVal)
		{
			return aCharVal >= '0' && aCharVal <= '9';
		}

		/// <summary>13 digits get their check digit; 14 must end in the right one.</summary>
		public override int[] validate(int[] srcValSeq)
		{
			srcValSeq = Gs1MessageEncoder.filterFunctionCharacter(srcValSeq);
			if (srcValSeq.Length != 13 && srcValSeq.Length != 14)
			{
				return null;
			}
			int[] gtin = new int[14];
			int sum = 0;
			for (int i = 0; i < 13; i++)
			{
				gtin[i] = srcValSeq[i];
				sum += (gtin[i] - '0') * (i % 2 == 0 ? 3 : 1);
			}
			gtin[13] = '0' + (10 - sum % 10) % 10;
			return srcValSeq.Length == 13 || srcValSeq[13] == gtin[13] ? gtin : null;
		}

		/// <summary>Guard, outside character 1, left finder, inside 2, inside 4, right finder, outside 3, guard.</summary>
		public override BarElement[] translate(int[] codewordSeq)
		{
			long value = 0;
			for (int i = 0; i < 13; i++)
			{
				value = value * 10 + codewordSeq[i] - '0';
			}
			long left = value / 4537077, right = value % 4537077;
			int[] data = { (int)(left / 1597), (int)(left % 1597), (int)(right / 1597), (int)(right % 1597) };
			int[][] chars = new int[4][];
			int checksum = 0, weight = 1;
			for (int i = 0; i < 4; i++)
			{
				bool isOutside = i % 2 == 0;
				chars[i] = RSSExpandedCalculations.getCharacterWidths(data[i], isOutside ? outside : inside, isOutside ? 16 : 15, !isOutside, isOutside);
				foreach (int width in chars[i])
				{
					checksum += width * weight;
					weight = weight * 3 % 79;
				}
			}
			checksum %= 79;
			checksum += checksum >= 8 ? 1 : 0;
			checksum += checksum >= 72 ? 1 : 0;
			int[][] parts = { new[] { 1, 1 }, chars[0], finders[checksum / 9], reverse(chars[1]), chars[3], reverse(finders[checksum % 9]), reverse(chars[2]), new[] { 1, 1 } };
			BarElement[] elements = new BarElement[46];
			int n = 0;
			foreach (int[] part in parts)
			{
				foreach (int width in part)
				{
					elements[n] = new BarElement(1 - n % 2, width);
					n++;
				}
			}
			return elements;
		}

		internal static int[] reverse(int[] widths)
		{
			int[] reversed = (int[])widths.Clone();
			System.Array.Reverse(reversed);
			return reversed;
		}

		public override TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum)
		{
			TextPlacement[] text = base.convertToHRI(msgSeqVal, false);
			text[0].textStr = "(01)" + text[0].textStr;
			return text;
		}
	}
}
