using System.Collections.Generic;
using System.Text;
using Barcode.Gs1Encoding;

namespace Numeric13Coding
{
	/// <summary>
	/// GS1 DataBar Expanded encodation: its data characters and their element widths.
	/// </summary>
	internal class StackedSymbolEncoder
	{
		/// <summary>Groups of the data characters (17 modules): {first value, odd modules, widest odd, T even}.</summary>
		private static int[][] groups = { new[] { 0, 12, 7, 4 }, new[] { 348, 10, 5, 20 }, new[] { 1388, 8, 4, 52 }, new[] { 2948, 6, 3, 104 }, new[] { 3988, 4, 1, 204 } };

		/// <summary>Finder patterns A to F as they stand in their first orientation.</summary>
		private static int[][] finders = { new[] { 1, 8, 4, 1, 1 }, new[] { 3, 6, 4, 1, 1 }, new[] { 3, 4, 6, 1, 1 }, new[] { 3, 2, 8, 1, 1 }, new[] { 2, 6, 5, 1, 1 }, new[] { 2, 2, 9, 1, 1 } };

		/// <summary>The finders of a symbol of 2 to 11 pairs: 'a' A1, 'b' A2, 'c' B1 ... 'l' F2.</summary>
		private static string[] sequences = { "ab", "adc", "afch", "ajche", "ajchgl", "ajchilk", "abcdefgh", "abcdefgji", "abcdefgjkl", "abcdehgjilk" };

		/// <summary>AIs (first two digits) whose length is predefined, so that no FNC1 follows them.</summary>
		private const string predefined = "00,01,02,03,04,11,12,13,14,15,16,17,18,19,20,31,32,33,34,35,36,41,";

		private const char FNC1 = '\u001d';

		private const string alphaSpecials = "*,-./";

		/// <summary>ISO/IEC 646 characters beyond digits and letters, valued 232 on in 8 bits.</summary>
		private const string isoSpecials = "!\"%&'()*+,-./:;<=>?_ ";

		/// <summary>
		/// The data characters (12 bits each) of the message's AI markers and values: the compressed
		/// method that its AIs allow, else the general-purpose one after the GTIN or from the start.
		/// The symbol's last row of segmentWidth characters keeps at least two. Null when invalid.
		/// </summary>
		public static int[] encodeMessage(int[] msgValSeq, int segmentWidth)
		{
			List<string> ais = new List<string>(), values = new List<string>();
			for (int i = 0; i < msgValSeq.Length; i++)
			{
				int value = msgValSeq[i];
				if (value >= Gs1MessageEncoder.ENCODE_GS1_AI_BASE && value <= Gs1MessageEncoder.ENCODE_GS1_AI_7_1ST)
				{
					int length = (value - Gs1MessageEncoder.ENCODE_GS1_AI_BASE) & 15;
					ais.Add(text(msgValSeq, i + 1, length));
					values.Add("");
					i += length;
				}
				else if (ais.Count == 0 || value > 127)
				{
					return null;
				}
				else
				{
					values[values.Count - 1] += (char)value;
				}
			}
			if (ais.Count == 0)
			{
				return null;
			}
			StringBuilder bits = new StringBuilder("0");
			int first = 0, lengthField = -1, count = ais.Count;
			string gtin = ais[0] == "01" && isDigits(values[0], 14) ? values[0] : null;
			string weightAi = count > 1 ? ais[1] : "";
			int weight = count > 1 && weightAi.Length == 4 && isDigits(values[1], 6) ? int.Parse(values[1]) : -1;
			int date = count == 3 && isDigits(values[2], 6) ? "11131517".IndexOf(ais[2]) : -1;
			if (gtin != null && gtin[0] == '9' && weight >= 0 && (count == 2 || date % 2 == 0))
			{
				bool kg = weightAi.StartsWith("310"), lb = weightAi.StartsWith("320");
				if (count == 2 && weightAi == "3103" && weight <= 32767)
				{
					bits.Append("0100");
					appendGtin(bits, gtin);
					append(bits, weight, 15);
				}
				else if (count == 2 && (weightAi == "3202" && weight <= 9999 || weightAi == "3203" && weight <= 22767))
				{
					bits.Append("0101");
					appendGtin(bits, gtin);
					append(bits, weight + (weightAi == "3203" ? 10000 : 0), 15);
				}
				else if ((kg || lb) && weight <= 99999)
				{
					bits.Append("0111");
					append(bits, System.Math.Max(date, 0) + (lb ? 1 : 0), 3);
					appendGtin(bits, gtin);
					append(bits, (weightAi[3] - '0') * 100000 + weight, 20);
					string day = count == 3 ? values[2] : null;
					append(bits, day == null ? 38400 : int.Parse(day.Substring(0, 2)) * 384 + (int.Parse(day.Substring(2, 2)) - 1) * 32 + int.Parse(day.Substring(4)), 16);
				}
			}
			first = bits.Length > 1 ? count : 0;
			// A price (392x) or a price and its currency (393x) of decimals 0 to 3 leads the general data.
			bool price = gtin != null && gtin[0] == '9' && weightAi.Length == 4 && (weightAi.StartsWith("392") || weightAi.StartsWith("393") && isDigits(values[1].Substring(0, System.Math.Min(3, values[1].Length)), 3)) && weightAi[3] <= '3';
			if (first == 0)
			{
				bits.Append(price ? (weightAi[2] == '2' ? "01100" : "01101") : gtin != null ? "1" : "00");
				lengthField = bits.Length;
				bits.Append("00");
				if (gtin != null && !price)
				{
					append(bits, gtin[0] - '0', 4);
				}
				if (gtin != null)
				{
					appendGtin(bits, gtin);
					first = 1;
				}
				if (price)
				{
					append(bits, weightAi[3] - '0', 2);
					if (weightAi[2] == '3')
					{
						append(bits, int.Parse(values[1].Substring(0, 3)), 10);
					}
				}
			}
			StringBuilder data = new StringBuilder();
			for (int i = first; i < count; i++)
			{
				data.Append(ais[i]).Append(values[i]);
				if (i < count - 1 && predefined.IndexOf(ais[i].Substring(0, 2) + ",") < 0)
				{
					data.Append(FNC1);
				}
			}
			int mode = encodeGeneral(bits, data.ToString().Substring(price ? weightAi[2] == '2' ? 4 : 7 : 0));
			if (mode < 0)
			{
				return null;
			}
			int chars = System.Math.Max(3, (bits.Length + 11) / 12);
			chars += (chars + 1) % segmentWidth == 1 ? 1 : 0;
			if (chars > 21)
			{
				return null;
			}
			if (lengthField > 0)
			{
				bits[lengthField] = (char)('0' + (chars + 1) % 2);
				bits[lengthField + 1] = chars + 1 > 14 ? '1' : '0';
			}
			string pad = (mode == 0 ? "0000" : "") + new StringBuilder().Insert(0, "00100", 8);
			bits.Append(pad, 0, chars * 12 - bits.Length);
			int[] codewords = new int[chars];
			for (int i = 0; i < chars; i++)
			{
				codewords[i] = System.Convert.ToInt32(bits.ToString(i * 12, 12), 2);
			}
			return codewords;
		}

		/// <summary>
		/// Appends the general-purpose encodation of the data (FNC1 as its separator) in numeric,
		/// alphanumeric and ISO/IEC 646 modes, and returns the last mode (0, 1, 2), or -1 when a
		/// character has no encodation.
		/// </summary>
		private static int encodeGeneral(StringBuilder bits, string data)
		{
			int mode = 0;
			for (int i = 0; i < data.Length;)
			{
				char c = data[i];
				int digits = numericRun(data, i);
				if (mode == 0)
				{
					if (digits >= 2 && (c != FNC1 || data[i + 1] != FNC1))
					{
						append(bits, 11 * numericValue(c) + numericValue(data[i + 1]) + 8, 7);
						i += 2;
					}
					else if (digits == 1 && i == data.Length - 1)
					{
						int free = 12 - bits.Length % 12;
						if (free >= 4 && free <= 6)
						{
							append(bits, c - '0' + 1, 4);
						}
						else
						{
							append(bits, 11 * (c - '0') + 18, 7);
						}
						i++;
					}
					else
					{
						bits.Append("0000");
						mode = 1;
					}
				}
				else if (c == FNC1)
				{
					bits.Append("01111");
					mode = 0;
					i++;
				}
				else if (digits >= 4 && i + digits == data.Length || digits >= (mode == 1 || i + digits < data.Length && isAlphanumeric(data[i + digits]) ? 6 : 10))
				{
					bits.Append("000");
					mode = 0;
				}
				else if (mode == 2 && alphanumericRun(data, i) >= 5)
				{
					bits.Append("00100");
					mode = 1;
				}
				else if (c >= '0' && c <= '9')
				{
					append(bits, c - '0' + 5, 5);
					i++;
				}
				else if (c >= 'A' && c <= 'Z')
				{
					append(bits, c - 'A' + (mode == 1 ? 32 : 64), mode == 1 ? 6 : 7);
					i++;
				}
				else if (mode == 1 && alphaSpecials.IndexOf(c) >= 0)
				{
					append(bits, alphaSpecials.IndexOf(c) + 58, 6);
					i++;
				}
				else if (mode == 1)
				{
					bits.Append("00100");
					mode = 2;
				}
				else if (c >= 'a' && c <= 'z')
				{
					append(bits, c - 'a' + 90, 7);
					i++;
				}
				else if (isoSpecials.IndexOf(c) >= 0)
				{
					append(bits, isoSpecials.IndexOf(c) + 232, 8);
					i++;
				}
				else
				{
					return -1;
				}
			}
			return mode;
		}

		/// <summary>Characters from start that numeric mode takes: digits and FNC1.</summary>
		private static int numericRun(string data, int start)
		{
			int i = start;
			while (i < data.Length && (data[i] == FNC1 || data[i] >= '0' && data[i] <= '9'))
			{
				i++;
			}
			return i - start;
		}

		/// <summary>Characters from start that alphanumeric mode takes, up to ten.</summary>
		private static int alphanumericRun(string data, int start)
		{
			int i = start;
			while (i < data.Length && i - start < 10 && isAlphanumeric(data[i]))
			{
				i++;
			}
			return i == data.Length || data[i] == FNC1 || i - start == 10 ? i - start : 0;
		}

		private static bool isAlphanumeric(char c)
		{
			return c >= '0' && c <= '9' || c >= 'A' && c <= 'Z' || alphaSpecials.IndexOf(c) >= 0;
		}

		private static int numericValue(char c)
		{
			return c == FNC1 ? 10 : c - '0';
		}

		private static string text(int[] values, int start, int length)
		{
			StringBuilder text = new StringBuilder();
			for (int i = start; i < start + length; i++)
			{
				text.Append((char)values[i]);
			}
			return text.ToString();
		}

		private static bool isDigits(string text, int length)
		{
			foreach (char c in text)
			{
				if (c < '0' || c > '9')
				{
					return false;
				}
			}
			return text.Length == length;
		}

		/// <summary>The GTIN's twelve digits after the first, in 10-bit groups of three.</summary>
		private static void appendGtin(StringBuilder bits, string gtin)
		{
			for (int i = 1; i < 13; i += 3)
			{
				append(bits, int.Parse(gtin.Substring(i, 3)), 10);
			}
		}

		private static void append(StringBuilder bits, int value, int count)
		{
			bits.Append(System.Convert.ToString(value, 2).PadLeft(count, '0'));
		}

		/// <summary>
		/// The element widths of the data characters with the check character before them: each pair
		/// of characters around its finder pattern, the right one of a pair read backwards.
		/// </summary>
		public static int[] getSymbolElementWidths(int[] codewordSeq)
		{
			int count = codewordSeq.Length + 1;
			string sequence = sequences[(count + 1) / 2 - 2];
			int[][] chars = new int[count][];
			int checksum = 0;
			for (int p = 1; p < count; p++)
			{
				chars[p] = RSSExpandedCalculations.getCharacterWidths(codewordSeq[p - 1], groups, 17, false, false);
				int weight = 1;
				for (int k = 2 * (sequence[p / 2] - 'a') + p % 2 - 1; k > 0; k--)
				{
					weight = weight * 6561 % 211;
				}
				foreach (int width in chars[p])
				{
					checksum += width * weight;
					weight = weight * 3 % 211;
				}
			}
			chars[0] = RSSExpandedCalculations.getCharacterWidths(211 * (count - 4) + checksum % 211, groups, 17, false, false);
			List<int> widths = new List<int>();
			for (int p = 0; p < count; p++)
			{
				if (p % 2 == 0)
				{
					int finder = sequence[p / 2] - 'a';
					widths.AddRange(chars[p]);
					widths.AddRange(finder % 2 == 0 ? finders[finder / 2] : DataBarOmni.reverse(finders[finder / 2]));
				}
				else
				{
					widths.AddRange(DataBarOmni.reverse(chars[p]));
				}
			}
			return widths.ToArray();
		}
	}
}
