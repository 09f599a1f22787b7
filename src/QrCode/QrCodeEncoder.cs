using System;
using System.Collections.Generic;
using Barcode.Gs1Encoding;
using BarcodeDefinitions;
using BearerBars;

namespace QrCode
{
	/// <summary>
	/// QR Code model 2 (103) and Micro QR (105). The message goes in numeric, alphanumeric, byte and
	/// Kanji segments (Auto takes the shortest split) into the smallest version, from the one set,
	/// that holds it; the matrix takes the mask that the standard's penalty rules pick.
	/// </summary>
	internal class QrCodeEncoder : Barcodes.StackedBase
	{
		private const string ALNUM = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./:";

		/// <summary>The GS1 separator in the message: '%' in alphanumeric mode, GS in byte mode.</summary>
		private const int FNC1 = -1;

		private const int INF = 1 << 28;

		private readonly bool micro;

		/// <summary>QR Code version 1 to 40, or Micro QR symbol number 0 (M1) to 7 (M4-Q).</summary>
		private int version;

		private int application;

		private int parity = -1;

		public QrCodeEncoder(bool micro)
		{
			this.micro = micro;
		}

		public override int[] validate(int[] srcValSeq)
		{
			return srcValSeq.Length > 0 ? srcValSeq : null;
		}

		public override int[] convertCodeword(Gs1MessageEncoder userInput)
		{
			List<int> chars = message(userInput);
			if (chars == null || micro && (writer.structuredAppend || writer.fnc1Mode != BarcodeConstants.FNC1_NONE))
			{
				return null;
			}
			if (writer.fnc1Mode == BarcodeConstants.FNC1_2ND_POS)
			{
				// The application indicator: a letter (its code + 100) or two digits leading the data.
				int a = chars.Count > 0 ? chars[0] : 0, b = chars.Count > 1 ? chars[1] : 0;
				if (a >= 'A' && a <= 'z' && char.IsLetter((char)a))
				{
					application = a + 100;
					chars.RemoveAt(0);
				}
				else if (a >= '0' && a <= '9' && b >= '0' && b <= '9')
				{
					application = (a - '0') * 10 + b - '0';
					chars.RemoveRange(0, 2);
				}
				else
				{
					return null;
				}
			}
			if (writer.structuredAppend)
			{
				// The whole message is given; this symbol holds its part, with the parity of all of it.
				int n = writer.symbolCount, k = writer.symbolIndex, length = chars.Count;
				if (n < 2 || n > 16 || k < 1 || k > n)
				{
					return null;
				}
				parity = 0;
				foreach (int c in chars)
				{
					parity ^= c == FNC1 ? 0x1D : c < FNC1 ? 0 : c >> 8 & 0xFF ^ c & 0xFF;
				}
				chars = chars.GetRange(length * (k - 1) / n, length * k / n - length * (k - 1) / n);
			}
			if (writer.eci >= 0 && writer.eci != BarcodeConstants.ECI_DEFAULT)
			{
				chars.Insert(0, -2 - writer.eci);
			}
			for (version = writer.version; version >= (micro ? 0 : 1) && version <= (micro ? (version == writer.version ? 7 : 6) : 40);
				version = micro ? (version == 0 ? 1 : version + 2) : version + 1)
			{
				int capacity = micro ? QRCodeAPI.MicroDataBits[version]
					: (QRCodeAPI.totalCodewords(version) - QRCodeAPI.BlockCheck[writer.ecl][version - 1] * QRCodeAPI.Blocks[writer.ecl][version - 1]) * 8;
				List<int> bits = encode(chars, version);
				if (bits != null && bits.Count <= capacity)
				{
					return codewords(bits, capacity);
				}
			}
			return null;
		}

		/// <summary>
		/// The message as QR characters: a byte, 0x10000 plus a Shift JIS value (~9nnnnn), FNC1, or
		/// -2 - n for ECI n (~7nnnnnn). Null when a character is neither a byte nor Shift JIS.
		/// </summary>
		private static List<int> message(Gs1MessageEncoder input)
		{
			int[] values = input.getValidMsgValSeq(true);
			List<int> chars = new List<int>();
			HashSet<int> sjis = new HashSet<int>();
			foreach (ControlItem item in input.getCtrlFuncMgr().getCtrlItems())
			{
				if (item.code == Gs1MessageEncoder.ENCODE_SJIS_VALUE)
				{
					sjis.Add(item.position);
				}
			}
			int ai = 0;
			for (int i = 0; i < values.Length; i++)
			{
				EciControlItem eci = input.getCtrlFuncMgr().getECICtrlItem(i);
				if (eci != null)
				{
					chars.Add(-2 - eci.getValue());
				}
				int v = values[i];
				if (v >= Gs1MessageEncoder.ENCODE_GS1_AI_BASE && v <= Gs1MessageEncoder.ENCODE_GS1_AI_7_1ST)
				{
					// A separator ends the field before, unless its AI is one of fixed length.
					if (v <= Gs1MessageEncoder.ENCODE_GS1_AI_7 && !(ai <= 4 || ai >= 11 && ai <= 20 || ai >= 31 && ai <= 36 || ai == 41))
					{
						chars.Add(FNC1);
					}
					ai = i + 2 < values.Length ? (values[i + 1] - '0') * 10 + values[i + 2] - '0' : 0;
				}
				else if (sjis.Contains(i))
				{
					chars.Add(0x10000 + v);
				}
				else if (v < 256)
				{
					chars.Add(v);
				}
				else if (v < Gs1MessageEncoder.ENCODE_SPECIAL_CODE_BASE)
				{
					return null;
				}
			}
			return chars;
		}

		/// <summary>The headers and segments of the message in version v, or null when it has no way there.</summary>
		private List<int> encode(List<int> chars, int v)
		{
			List<int> bits = new List<int>();
			if (parity >= 0)
			{
				put(bits, 3, 4);
				put(bits, writer.symbolIndex - 1, 4);
				put(bits, writer.symbolCount - 1, 4);
				put(bits, parity, 8);
			}
			bool fnc1Written = false;
			for (int from = 0, i = 0; i <= chars.Count; i++)
			{
				if (i < chars.Count && chars[i] >= FNC1)
				{
					continue;
				}
				if (i > from || i == chars.Count)
				{
					if (!fnc1Written)
					{
						fnc1Written = true;
						if (writer.fnc1Mode == BarcodeConstants.FNC1_1ST_POS)
						{
							put(bits, 5, 4);
						}
						else if (writer.fnc1Mode == BarcodeConstants.FNC1_2ND_POS)
						{
							put(bits, 9, 4);
							put(bits, application, 8);
						}
					}
					if (!segments(bits, chars.GetRange(from, i - from), v))
					{
						return null;
					}
				}
				if (i < chars.Count)
				{
					int eci = -2 - chars[i];
					if (micro || eci > BarcodeConstants.ECI_MAX_VALUE)
					{
						return null;
					}
					put(bits, 7, 4);
					put(bits, eci < 128 ? eci : eci < 16384 ? 0x8000 | eci : 0xC00000 | eci, eci < 128 ? 8 : eci < 16384 ? 16 : 24);
				}
				from = i + 1;
			}
			return bits;
		}

		/// <summary>
		/// Splits the characters into mode segments with the fewest bits (costs in sixths of a bit) and
		/// writes them; false when a character has no mode or a count overflows.
		/// </summary>
		private bool segments(List<int> bits, List<int> part, int v)
		{
			int n = part.Count;
			int[] cost = new int[4];
			int[,] previous = new int[n, 4];
			for (int i = 0; i < n; i++)
			{
				int low = i > 0 ? INF : 0, lowMode = 0;
				for (int k = 0; i > 0 && k < 4; k++)
				{
					if (cost[k] < low)
					{
						low = cost[k];
						lowMode = k;
					}
				}
				int[] next = new int[4];
				for (int m = 0; m < 4; m++)
				{
					int stay = i > 0 ? cost[m] : INF, change = low + 6 * (modeBits(v) + countBits(m, v));
					previous[i, m] = stay <= change ? m : lowMode;
					next[m] = Math.Min(INF, Math.Min(stay, change) + charCost(part[i], m, v));
				}
				cost = next;
			}
			int[] modes = new int[n];
			for (int i = n - 1; i >= 0; i--)
			{
				if (i == n - 1)
				{
					for (int m = 0; m < 4; m++)
					{
						modes[i] = cost[m] < cost[modes[i]] ? m : modes[i];
					}
					if (cost[modes[i]] >= INF)
					{
						return false;
					}
				}
				else
				{
					modes[i] = previous[i + 1, modes[i + 1]];
				}
			}
			for (int i = 0, j; i < n; i = j)
			{
				int m = modes[i];
				List<int> values = new List<int>();
				for (j = i; j < n && modes[j] == m; j++)
				{
					int ch = part[j];
					if (m == 0)
					{
						values.Add(ch - '0');
					}
					else if (m == 1)
					{
						if (ch == FNC1 || ch == '%' && writer.fnc1Mode != BarcodeConstants.FNC1_NONE)
						{
							values.Add(38);
						}
						if (ch != FNC1)
						{
							values.Add(ALNUM.IndexOf((char)ch));
						}
					}
					else if (m == 2)
					{
						if (ch > 0xFFFF)
						{
							values.Add(ch >> 8 & 0xFF);
						}
						values.Add(ch == FNC1 ? 0x1D : ch & 0xFF);
					}
					else
					{
						int s = (ch & 0xFFFF) - ((ch & 0xFFFF) < 0xE040 ? 0x8140 : 0xC140);
						values.Add((s >> 8) * 0xC0 + (s & 0xFF));
					}
				}
				int count = countBits(m, v);
				if (values.Count >= 1 << count)
				{
					return false;
				}
				put(bits, micro ? m : 1 << m, modeBits(v));
				put(bits, values.Count, count);
				int group = m == 0 ? 3 : m == 1 ? 2 : 1;
				for (int k = 0; k < values.Count; k += group)
				{
					int value = 0, length = Math.Min(group, values.Count - k);
					for (int t = 0; t < length; t++)
					{
						value = value * (m == 0 ? 10 : 45) + values[k + t];
					}
					put(bits, value, m == 0 ? 3 * length + 1 : m == 1 ? 5 * length + 1 : m == 2 ? 8 : 13);
				}
			}
			return true;
		}

		/// <summary>Sixths of a bit that the character takes in mode m (numeric, alphanumeric, byte, Kanji), INF when it cannot.</summary>
		private int charCost(int ch, int m, int v)
		{
			if (countBits(m, v) == 0 || writer.dataMode > 0 && writer.dataMode != m + 1)
			{
				return INF;
			}
			int s = ch - 0x10000;
			switch (m)
			{
				case 0:
					return ch >= '0' && ch <= '9' ? 20 : INF;
				case 1:
					return ch == '%' && writer.fnc1Mode != BarcodeConstants.FNC1_NONE ? 66
						: ch == FNC1 || ch >= 0 && ch < 128 && ALNUM.IndexOf((char)ch) >= 0 ? 33 : INF;
				case 2:
					return ch > 0xFFFF ? 96 : 48;
				default:
					return s >= 0x8140 && s <= 0x9FFC || s >= 0xE040 && s <= 0xEBBF ? 78 : INF;
			}
		}

		/// <summary>Bits of the character count of mode m in version v; 0 when Micro QR's version lacks the mode.</summary>
		private int countBits(int m, int v)
		{
			if (micro)
			{
				int size = "12233444"[v] - '0';
				return size < "1233"[m] - '0' ? 0 : size + "2110"[m] - '0';
			}
			int group = v < 10 ? 0 : v < 27 ? 1 : 2;
			return m == 2 ? (group == 0 ? 8 : 16) : (m == 0 ? 10 : m == 1 ? 9 : 8) + 2 * group;
		}

		private int modeBits(int v)
		{
			return micro ? "01122333"[v] - '0' : 4;
		}

		private static void put(List<int> bits, int value, int n)
		{
			for (int i = n - 1; i >= 0; i--)
			{
				bits.Add(value >> i & 1);
			}
		}

		/// <summary>Terminator and pad codewords up to the capacity, then the check codewords (QR Code: blocks interleaved).</summary>
		private int[] codewords(List<int> bits, int capacity)
		{
			for (int i = 0; i < (micro ? 2 * modeBits(version) + 3 : 4) && bits.Count < capacity; i++)
			{
				bits.Add(0);
			}
			while (bits.Count % 8 != 0 && bits.Count < capacity)
			{
				bits.Add(0);
			}
			for (int pad = 0xEC; bits.Count < capacity; pad ^= 0xEC ^ 0x11)
			{
				put(bits, capacity - bits.Count < 8 ? 0 : pad, Math.Min(8, capacity - bits.Count));
			}
			int[] data = new int[(capacity + 7) / 8];
			for (int i = 0; i < capacity; i++)
			{
				data[i / 8] |= bits[i] << (7 - i % 8);
			}
			List<int> all = new List<int>();
			if (micro)
			{
				all.AddRange(data);
				all.AddRange(QRCodeAPI.checkCodewords(data, QRCodeAPI.MicroCodewords[version] - data.Length));
				return all.ToArray();
			}
			int blocks = QRCodeAPI.Blocks[writer.ecl][version - 1], check = QRCodeAPI.BlockCheck[writer.ecl][version - 1];
			int shortLength = data.Length / blocks, firstLong = blocks - data.Length % blocks;
			int[][] blockData = new int[blocks][], blockCheck = new int[blocks][];
			for (int b = 0, at = 0; b < blocks; at += blockData[b++].Length)
			{
				blockData[b] = new int[shortLength + (b >= firstLong ? 1 : 0)];
				Array.Copy(data, at, blockData[b], 0, blockData[b].Length);
				blockCheck[b] = QRCodeAPI.checkCodewords(blockData[b], check);
			}
			for (int i = 0; i <= shortLength; i++)
			{
				for (int b = 0; b < blocks; b++)
				{
					if (i < blockData[b].Length)
					{
						all.Add(blockData[b][i]);
					}
				}
			}
			for (int i = 0; i < check; i++)
			{
				for (int b = 0; b < blocks; b++)
				{
					all.Add(blockCheck[b][i]);
				}
			}
			return all.ToArray();
		}

		/// <summary>The matrix under each mask, the best by the penalty rules, as rows of square modules.</summary>
		public override BarElement[][] encodeCodewordsToBarMatrix(int[] codewordSeq)
		{
			int[][] best = null;
			int bestScore = 0;
			for (int mask = 0; mask < (micro ? 4 : 8); mask++)
			{
				int[][] m = micro ? microMatrix(codewordSeq, mask) : qrMatrix(codewordSeq, mask);
				int score = micro ? -microScore(m) : penalty(m);
				if (best == null || score < bestScore)
				{
					best = m;
					bestScore = score;
				}
			}
			BarElement[][] rows = new BarElement[best.Length][];
			for (int r = 0; r < best.Length; r++)
			{
				List<BarElement> row = new List<BarElement>();
				for (int c = 0; c < best.Length; c++)
				{
					if (c > 0 && best[r][c] == best[r][c - 1])
					{
						row[row.Count - 1].moduleWidth++;
					}
					else
					{
						row.Add(new BarElement(1 - best[r][c], 1));
						row[row.Count - 1].setModuleHeight(1);
					}
				}
				rows[r] = row.ToArray();
			}
			return rows;
		}

		/// <summary>The Micro QR modules (1 dark) that QrMatrixBuilder lays out, data masked.</summary>
		private int[][] microMatrix(int[] codewords, int mask)
		{
			int[][] m = QrMatrixBuilder.GetBytePosMatrix(version, mask, codewords.Length);
			int last = (QRCodeAPI.MicroDataBits[version] + 7) / 8 - 1;
			bool half = QRCodeAPI.MicroDataBits[version] % 8 != 0;
			for (int r = 0; r < m.Length; r++)
			{
				for (int c = 0; c < m.Length; c++)
				{
					int v = m[r][c], index = v / 10 - 1, bit = v % 10 - 1;
					if (v >= 9)
					{
						// A 4-bit codeword is the high half of its byte.
						m[r][c] = (v == 9 ? 0 : codewords[index] >> (half && index == last ? bit + 4 : bit) & 1) ^ (masked(new[] { 1, 4, 6, 7 }[mask], r, c) ? 1 : 0);
					}
				}
			}
			return m;
		}

		/// <summary>Micro QR's mask score: the dark modules of the right and bottom edges, the fewer sixteen times.</summary>
		private static int microScore(int[][] m)
		{
			int n = m.Length, right = 0, bottom = 0;
			for (int i = 1; i < n; i++)
			{
				right += m[i][n - 1];
				bottom += m[n - 1][i];
			}
			return Math.Min(right, bottom) * 16 + Math.Max(right, bottom);
		}

		private static bool masked(int mask, int i, int j)
		{
			switch (mask)
			{
				case 0: return (i + j) % 2 == 0;
				case 1: return i % 2 == 0;
				case 2: return j % 3 == 0;
				case 3: return (i + j) % 3 == 0;
				case 4: return (i / 2 + j / 3) % 2 == 0;
				case 5: return i * j % 2 + i * j % 3 == 0;
				case 6: return (i * j % 2 + i * j % 3) % 2 == 0;
				default: return ((i + j) % 2 + i * j % 3) % 2 == 0;
			}
		}

		/// <summary>The QR Code modules (1 dark): function patterns, format and version information, masked data.</summary>
		private int[][] qrMatrix(int[] codewords, int mask)
		{
			int size = 4 * version + 17;
			int[][] m = new int[size][];
			for (int r = 0; r < size; r++)
			{
				m[r] = new int[size];
				for (int c = 0; c < size; c++)
				{
					m[r][c] = -1;
				}
			}
			for (int r = -1; r < 8; r++)
			{
				for (int c = -1; c < 8; c++)
				{
					// Finder with its light separator at three corners.
					int d = Math.Max(Math.Abs(r - 3), Math.Abs(c - 3)), module = d == 2 || d > 3 ? 0 : 1;
					set(m, r, c, module);
					set(m, r, size - 1 - c, module);
					set(m, size - 1 - r, c, module);
				}
			}
			foreach (int r in QRCodeAPI.alignment(version))
			{
				foreach (int c in QRCodeAPI.alignment(version))
				{
					for (int i = -2, free = m[r][c]; free == -1 && i <= 2; i++)
					{
						for (int j = -2; j <= 2; j++)
						{
							m[r + i][c + j] = Math.Max(Math.Abs(i), Math.Abs(j)) == 1 ? 0 : 1;
						}
					}
				}
			}
			for (int i = 0; i < size; i++)
			{
				set(m, 6, i, m[6][i] == -1 ? 1 - i % 2 : m[6][i]);
				set(m, i, 6, m[i][6] == -1 ? 1 - i % 2 : m[i][6]);
			}
			m[size - 8][8] = 1;
			int versionBits = QRCodeAPI.bch(version, 0x1F25, 12);
			for (int i = 0; version >= 7 && i < 18; i++)
			{
				m[i / 3][size - 11 + i % 3] = m[size - 11 + i % 3][i / 3] = versionBits >> i & 1;
			}
			format(m, 0);
			int bit = 0;
			for (int right = size - 1, up = 1; right > 0; right -= 2, up ^= 1)
			{
				right = right == 6 ? 5 : right;
				for (int k = 0; k < size * 2; k++)
				{
					int r = up == 1 ? size - 1 - k / 2 : k / 2, c = right - k % 2;
					if (m[r][c] == -1)
					{
						m[r][c] = (bit < codewords.Length * 8 ? codewords[bit >> 3] >> (7 - (bit & 7)) & 1 : 0) ^ (masked(mask, r, c) ? 1 : 0);
						bit++;
					}
				}
			}
			format(m, QRCodeAPI.bch(new[] { 1, 0, 3, 2 }[writer.ecl] << 3 | mask, 0x537, 10) ^ 0x5412);
			return m;
		}

		private static void set(int[][] m, int r, int c, int value)
		{
			if (r >= 0 && c >= 0 && r < m.Length && c < m.Length)
			{
				m[r][c] = value;
			}
		}

		/// <summary>The two copies of the 15 format bits, bit 0 first.</summary>
		private static void format(int[][] m, int bits)
		{
			int n = m.Length;
			for (int i = 0; i < 15; i++)
			{
				int b = bits >> i & 1;
				m[i < 6 ? i : i < 8 ? i + 1 : 8][i < 8 ? 8 : i < 9 ? 7 : 14 - i] = b;
				m[i < 8 ? 8 : n - 15 + i][i < 8 ? n - 1 - i : 8] = b;
			}
		}

		/// <summary>The standard's penalty: runs of five or more, 2x2 blocks, finder-like 1011101 patterns, dark share.</summary>
		private static int penalty(int[][] m)
		{
			int n = m.Length, score = 0, dark = 0;
			for (int t = 0; t < 2; t++)
			{
				for (int i = 0; i < n; i++)
				{
					char[] line = new char[n];
					for (int j = 0, run = 0; j < n; j++)
					{
						int v = t == 0 ? m[i][j] : m[j][i];
						line[j] = (char)('0' + v);
						dark += t == 0 ? v : 0;
						run = j > 0 && line[j] == line[j - 1] ? run + 1 : 1;
						score += run == 5 ? 3 : run > 5 ? 1 : 0;
						if (t == 0 && i > 0 && j > 0 && v == m[i - 1][j] && v == m[i][j - 1] && v == m[i - 1][j - 1])
						{
							score += 3;
						}
					}
					string s = "0000" + new string(line) + "0000";
					for (int k = s.IndexOf("1011101"); k >= 0; k = s.IndexOf("1011101", k + 1))
					{
						score += s.Substring(k - 4, 4) == "0000" || s.Substring(k + 7, 4) == "0000" ? 40 : 0;
					}
				}
			}
			return score + Math.Abs(dark * 20 - n * n * 10) / (n * n) * 10;
		}
	}
}
