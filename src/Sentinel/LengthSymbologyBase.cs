using System.Collections.Generic;
using BarcodeDefinitions;
using BearerBars;
using Codewords;

namespace Sentinel
{
	/// <summary>
	/// The EAN/UPC family with its supplements: the digits of the main symbol and the 2- or
	/// 5-digit add-on.
	/// </summary>
	internal abstract class LengthSymbologyBase : Barcodes.StackedBase
	{
		/// <summary>Space, bar, space, bar widths of each digit in the odd set; the even set reads them backwards.</summary>
		private const string DigitWidths = "3211222121221411113212311114131212133112";

		/// <summary>Even digits of UPC-E with number system 0 by check digit, first digit the highest of six bits; the low five bits are the 5-digit add-on's by its check.</summary>
		private static readonly int[] UpcEParity = { 56, 52, 50, 49, 44, 38, 35, 42, 41, 37 };

		/// <summary>Even digits of EAN-13's left half by its first digit.</summary>
		private static readonly int[] Ean13Parity = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };

		/// <summary>Digit ranges of the text (from, to) and the module range each stands in, for EAN-13, UPC-A, EAN-8 and UPC-E.</summary>
		private static readonly int[][] TextLayouts = {
			new[] { 0, 1, -8, 0, 1, 7, 3, 45, 7, 13, 50, 92 },
			new[] { 0, 1, -8, 0, 1, 6, 10, 45, 6, 11, 50, 85, 11, 12, 95, 103 },
			new[] { 0, 4, 3, 31, 4, 8, 36, 64 },
			new[] { 0, 1, -8, 0, 1, 7, 3, 45, 7, 8, 51, 59 }
		};

		protected LengthSymbologyBase()
		{
			MANDATORY_CHECKSUM = true;
		}

		protected override bool validate(int aCharVal)
		{
			return aCharVal >= '0' && aCharVal <= '9';
		}

		/// <summary>UPC-E, whose 8 digits are not an EAN-8's.</summary>
		protected bool isUpcE()
		{
			return SYMBOLOGY_TYPE >= BarcodeConstants.UPCE && SYMBOLOGY_TYPE <= BarcodeConstants.UPCE_5;
		}

		/// <summary>The mod-10 check digit (weights 3 and 1 from the right); UPC-E's is its UPC-A's.</summary>
		public override int[] appendCheckSum(int[] codewordSeq)
		{
			string digits = StringCodec.convertToString(codewordSeq);
			if (isUpcE())
			{
				char last = digits[6];
				digits = last < '3' ? digits.Substring(0, 3) + last + "0000" + digits.Substring(3, 3)
					: last == '3' ? digits.Substring(0, 4) + "00000" + digits.Substring(4, 2)
					: last == '4' ? digits.Substring(0, 5) + "00000" + digits[5]
					: digits.Substring(0, 6) + "0000" + last;
			}
			int sum = 0;
			for (int i = 0; i < digits.Length; i++)
			{
				sum += (digits[digits.Length - 1 - i] - '0') * (i % 2 == 0 ? 3 : 1);
			}
			return StringCodec.appendChecksum(codewordSeq, (10 - sum % 10) % 10 + '0');
		}

		/// <summary>The bars of an EAN/UPC symbol, or of an add-on when the text has 2 or 5 digits.</summary>
		protected BarElement[] translateEANUPC(string digits)
		{
			List<BarElement> bars = new List<BarElement>();
			int n = digits.Length;
			if (n == 2 || n == 5)
			{
				int mask = n == 2 ? int.Parse(digits) % 4
					: UpcEParity[(3 * (digits[0] + digits[2] + digits[4] - 3 * '0') + 9 * (digits[1] + digits[3] - 2 * '0')) % 10] & 31;
				add(bars, "112", 0, 0);
				for (int i = 0; i < n; i++)
				{
					if (i > 0)
					{
						add(bars, "11", 1, 0);
					}
					addDigit(bars, digits[i], (mask >> (n - 1 - i) & 1) == 1, false, 0);
				}
				return bars.ToArray();
			}
			float guard = 1 + 5 * writer.barWidth / writer.barHeight;
			bool upcE = isUpcE();
			int parity = n == 13 ? Ean13Parity[digits[0] - '0'] : upcE ? UpcEParity[digits[7] - '0'] ^ (digits[0] == '1' ? 63 : 0) : 0;
			string data = upcE ? digits.Substring(1, 6) : digits.Substring(n % 2);
			int half = upcE ? 6 : data.Length / 2;
			add(bars, "111", 0, guard);
			for (int i = 0; i < data.Length; i++)
			{
				if (i == half)
				{
					add(bars, "11111", 1, guard);
				}
				addDigit(bars, data[i], i < half && (parity >> (half - 1 - i) & 1) == 1, i >= half, n == 12 && (i == 0 || i == 11) ? guard : 0);
			}
			add(bars, upcE ? "111111" : "111", upcE ? 1 : 0, guard);
			return bars.ToArray();
		}

		/// <summary>A digit of the odd or even set (from a space), or of the right half (from a bar).</summary>
		private static void addDigit(List<BarElement> bars, char digit, bool even, bool right, float height)
		{
			string widths = "";
			for (int k = 0; k < 4; k++)
			{
				widths += DigitWidths[(digit - '0') * 4 + (even ? 3 - k : k)];
			}
			add(bars, widths, right ? 0 : 1, height);
		}

		/// <summary>Elements of the widths given, alternating from the type given; height 0 is the bar height.</summary>
		private static void add(List<BarElement> bars, string widths, int type, float height)
		{
			foreach (char width in widths)
			{
				BarElement element = new BarElement(type, width - '0');
				element.setModuleHeight(height);
				bars.Add(element);
				type = 1 - type;
			}
		}

		/// <summary>
		/// The digits with their check digit under the two halves, the first and last outside the guards
		/// as the symbol has them, and the add-on's digits above the add-on.
		/// </summary>
		public override TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum)
		{
			string digits = StringCodec.convertToString(appendCheckSum(msgSeqVal));
			int[] layout = TextLayouts[isUpcE() ? 3 : digits.Length == 8 ? 2 : digits.Length == 12 ? 1 : 0];
			List<TextPlacement> text = new List<TextPlacement>();
			for (int i = 0; i < layout.Length; i += 4)
			{
				TextPlacement part = new TextPlacement();
				part.textStr = digits.Substring(layout[i], layout[i + 1] - layout[i]);
				part.startModule = layout[i + 2];
				part.endModule = layout[i + 3];
				part.distanceY = DEFAULT_TEXT_MARGIN;
				text.Add(part);
			}
			if (!string.IsNullOrEmpty(writer.sData))
			{
				TextPlacement addOn = new TextPlacement();
				addOn.textStr = writer.sData;
				addOn.above = true;
				addOn.supplement = true;
				addOn.distanceY = DEFAULT_TEXT_MARGIN;
				text.Add(addOn);
			}
			return text.ToArray();
		}
	}
}
