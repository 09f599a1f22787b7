using System;
using System.Collections.Generic;
using Barcode.Gs1Encoding;
using BarcodeDefinitions;
using BearerBars;
using EciCoding;

namespace DataMatrixCoding
{
	/// <summary>
	/// Data Matrix ECC 200: the message in ASCII, C40, Text, X12, EDIFACT or Base256 encodation
	/// (Auto takes the shortest), padded to the smallest size of the set shape that holds it,
	/// Reed-Solomon blocks interleaved, and the modules placed in the data regions.
	/// </summary>
	internal class DataMatrixEncoder : Barcodes.StackedBase
	{
		/// <summary>Each size of DMFormatMode: rows, columns, data region rows and columns, error codewords per block, blocks.</summary>
		private static readonly int[] Sizes =
		{
			10, 10, 8, 8, 5, 1, 12, 12, 10, 10, 7, 1, 14, 14, 12, 12, 10, 1, 16, 16, 14, 14, 12, 1,
			18, 18, 16, 16, 14, 1, 20, 20, 18, 18, 18, 1, 22, 22, 20, 20, 20, 1, 24, 24, 22, 22, 24, 1,
			26, 26, 24, 24, 28, 1, 32, 32, 14, 14, 36, 1, 36, 36, 16, 16, 42, 1, 40, 40, 18, 18, 48, 1,
			44, 44, 20, 20, 56, 1, 48, 48, 22, 22, 68, 1, 52, 52, 24, 24, 42, 2, 64, 64, 14, 14, 56, 2,
			72, 72, 16, 16, 36, 4, 80, 80, 18, 18, 48, 4, 88, 88, 20, 20, 56, 4, 96, 96, 22, 22, 68, 4,
			104, 104, 24, 24, 56, 6, 120, 120, 18, 18, 68, 6, 132, 132, 20, 20, 62, 8, 144, 144, 22, 22, 62, 10,
			8, 18, 6, 16, 7, 1, 8, 32, 6, 14, 11, 1, 12, 26, 10, 24, 14, 1, 12, 36, 10, 16, 18, 1,
			16, 36, 14, 16, 24, 1, 16, 48, 14, 22, 28, 1
		};

		/// <summary>Module offsets of a codeword's eight bits: the standard shape from its lower right module,
		/// then the four corner shapes (negative = from the last row or column).</summary>
		private static readonly int[] Shapes =
		{
			-2, -2, -2, -1, -1, -2, -1, -1, -1, 0, 0, -2, 0, -1, 0, 0,
			-1, 0, -1, 1, -1, 2, 0, -2, 0, -1, 1, -1, 2, -1, 3, -1,
			-3, 0, -2, 0, -1, 0, 0, -4, 0, -3, 0, -2, 0, -1, 1, -1,
			-3, 0, -2, 0, -1, 0, 0, -2, 0, -1, 1, -1, 2, -1, 3, -1,
			-1, 0, -1, -1, 0, -3, 0, -2, 0, -1, 1, -3, 1, -2, 1, -1
		};

		private const string FixedAIs = "00 01 02 03 04 11 12 13 14 15 16 17 18 19 20 31 32 33 34 35 36 41";

		private static readonly int[] exp = new int[256], log = new int[256];

		private int size, tail, nrow, ncol;

		private int[] grid, data;

		static DataMatrixEncoder()
		{
			for (int i = 0, x = 1; i < 255; i++, x = x < 128 ? x << 1 : x << 1 ^ 301)
			{
				exp[i] = x;
				log[x] = i;
			}
		}

		public DataMatrixEncoder()
		{
			SYMBOLOGY_TYPE = BarcodeConstants.DATAMATRIX;
			OPTIONAL_CHECKSUM = false;
			MANDATORY_CHECKSUM = true;
		}

		protected override bool validate(int aCharVal)
		{
			return aCharVal < 256;
		}

		public override int[] validate(int[] srcValSeq)
		{
			return srcValSeq.Length > 0 ? srcValSeq : null;
		}

		/// <summary>Data codewords of the smallest size from formatMode on (same shape) that holds the message, padded.</summary>
		public override int[] convertCodeword(Gs1MessageEncoder userInput)
		{
			int[] src = userInput.getValidMsgValSeq(true);
			List<int> v = new List<int>(), eci = new List<int>();
			for (int p = 0, ai = -1; p < src.Length; p++)
			{
				if (src[p] > 255 && p + 2 < src.Length)
				{
					// No FNC1 after an AI of predefined length.
					bool fixedBefore = ai >= 0 && FixedAIs.Contains("" + (char)src[ai + 1] + (char)src[ai + 2]);
					ai = p;
					if (fixedBefore)
					{
						continue;
					}
				}
				EciControlItem item = userInput.getCtrlFuncMgr().getECICtrlItem(p);
				eci.Add(item == null ? 0 : item.getValue() + 1);
				v.Add(src[p]);
			}
			if (writer.eci > BarcodeConstants.ECI_MAX_VALUE)
			{
				return null;
			}
			List<int> head = new List<int>();
			if (writer.structuredAppend)
			{
				if (writer.symbolCount < 2 || writer.symbolCount > 16 || writer.symbolIndex < 1 || writer.symbolIndex > writer.symbolCount)
				{
					return null;
				}
				head.AddRange(new[] { 233, writer.symbolIndex - 1 << 4 | 17 - writer.symbolCount, 1, 1 });
			}
			if (writer.fnc1Mode == BarcodeConstants.FNC1_1ST_POS)
			{
				head.Add(232);
			}
			if (writer.eci >= 0 && writer.eci != BarcodeConstants.ECI_DEFAULT)
			{
				head.AddRange(EciEncoder.getECICodewordSeq(writer.eci));
			}
			foreach (ControlItem item in userInput.getCtrlFuncMgr().getCtrlItems())
			{
				// Reader Programming (~rp), 05 Macro (~m5) and 06 Macro (~m6) are the symbol's first codeword.
				int first = item.code - Gs1MessageEncoder.ENCODE_READER_PROG_VALUE;
				if (first >= 0 && first <= 2)
				{
					if (item.position > 0)
					{
						return null;
					}
					head.Insert(0, first == 0 ? 234 : 235 + first);
				}
			}
			List<int> cw = null;
			int end = 0;
			for (int mode = writer.dataMode > 0 ? writer.dataMode : 1; mode <= (writer.dataMode > 0 ? writer.dataMode : 6); mode++)
			{
				tail = -9;
				List<int> next = encode(v.ToArray(), eci.ToArray(), mode, new List<int>(head));
				if (cw == null || next.Count < cw.Count)
				{
					cw = next;
					end = tail;
				}
			}
			int last = writer.formatMode < 24 ? 23 : 29;
			for (size = Math.Max(writer.formatMode, 0); size <= last && (capacity(size) < cw.Count || capacity(size) - end <= 2); size++)
			{
			}
			if (size > last)
			{
				return null;
			}
			for (int pad = 129; cw.Count < capacity(size); pad = 149 * (cw.Count + 1) % 253 + 130)
			{
				cw.Add(pad > 254 ? pad - 254 : pad);
			}
			return cw.ToArray();
		}

		private static int capacity(int s)
		{
			int rows = Sizes[s * 6], cols = Sizes[s * 6 + 1], rh = Sizes[s * 6 + 2], rw = Sizes[s * 6 + 3];
			return rows / (rh + 2) * rh * (cols / (rw + 2) * rw) / 8 - Sizes[s * 6 + 4] * Sizes[s * 6 + 5];
		}

		/// <summary>
		/// The message in one encodation (1 ASCII ... 6 Base256): each run of values the encodation
		/// holds goes in it and back to ASCII; other values, and the ECIs before their position, in ASCII.
		/// </summary>
		private List<int> encode(int[] v, int[] eci, int mode, List<int> cw)
		{
			for (int i = 0, j; i < v.Length; i = j)
			{
				if (eci[i] > 0)
				{
					cw.AddRange(EciEncoder.getECICodewordSeq(eci[i] - 1));
				}
				for (j = i; j < v.Length && fits(mode, v[j]) && (j == i || eci[j] == 0); j++)
				{
				}
				if (j == i || mode == 1)
				{
					ascii(v, i, j = Math.Max(j, i + 1), cw);
				}
				else if (mode < 4)
				{
					text(v, i, j, mode == 3, cw);
				}
				else if (mode == 4)
				{
					int m = (j - i) / 3 * 3;
					if (m > 0)
					{
						cw.Add(238);
						for (int k = i; k < i + m; k += 3)
						{
							int x = 1600 * x12(v[k]) + 40 * x12(v[k + 1]) + x12(v[k + 2]) + 1;
							cw.Add(x >> 8);
							cw.Add(x & 255);
						}
						cw.Add(254);
					}
					ascii(v, i + m, j, cw);
				}
				else if (mode == 5)
				{
					// The last group of up to four values ends with the unlatch; a reader takes it in
					// EDIFACT only when more than two codewords follow its start.
					tail = cw.Count + 1 + (j - i) / 4 * 3;
					cw.Add(240);
					int bits = 0, count = 0;
					for (int k = i; k <= j; k++)
					{
						bits = bits << 6 | (k < j ? v[k] & 63 : 31);
						if ((count += 6) >= 8)
						{
							cw.Add(bits >> (count -= 8) & 255);
						}
					}
					if (count > 0)
					{
						cw.Add(bits << 8 - count & 255);
					}
				}
				else
				{
					List<int> bytes = new List<int>();
					if (j - i > 249)
					{
						bytes.Add((j - i) / 250 + 249);
					}
					bytes.Add((j - i) % 250);
					for (int k = i; k < j; k++)
					{
						bytes.Add(v[k]);
					}
					cw.Add(231);
					foreach (int b in bytes)
					{
						int r = b + 149 * (cw.Count + 1) % 255 + 1;
						cw.Add(r > 255 ? r - 256 : r);
					}
				}
			}
			return cw;
		}

		private static bool fits(int mode, int c)
		{
			return mode == 1 || mode < 4 && (c < 256 || c >= Gs1MessageEncoder.ENCODE_GS1_AI_2 && c <= Gs1MessageEncoder.ENCODE_GS1_AI_7)
				|| mode == 4 && x12(c) >= 0 || mode == 5 && c >= 32 && c <= 94 || mode == 6 && c < 256;
		}

		private static int x12(int c)
		{
			return c == 13 ? 0 : c == '*' ? 1 : c == '>' ? 2 : c == ' ' ? 3 : c >= '0' && c <= '9' ? c - 44 : c >= 'A' && c <= 'Z' ? c - 51 : -1;
		}

		/// <summary>ASCII: digit pairs, FNC1 for the AI markers after the first, upper shift above 127.</summary>
		private static void ascii(int[] v, int i, int j, List<int> cw)
		{
			for (; i < j; i++)
			{
				int c = v[i];
				if (i + 1 < j && c >= '0' && c <= '9' && v[i + 1] >= '0' && v[i + 1] <= '9')
				{
					cw.Add(130 + (c - 48) * 10 + v[++i] - 48);
				}
				else if (c > 255)
				{
					if (c < Gs1MessageEncoder.ENCODE_GS1_AI_2_1ST)
					{
						cw.Add(232);
					}
				}
				else if (c > 127)
				{
					cw.Add(235);
					cw.Add(c - 127);
				}
				else
				{
					cw.Add(c + 1);
				}
			}
		}

		/// <summary>
		/// C40 or Text through DataEncoder (which maps Text; C40 is Text with the letters' case swapped).
		/// Values that would leave one C40 value over go in ASCII after the unlatch.
		/// </summary>
		private static void text(int[] v, int i, int j, bool isText, List<int> cw)
		{
			int[] s = new int[j - i];
			int count = 0, m = s.Length;
			for (int k = 0; k < m; k++)
			{
				int c = v[i + k], letter = c & 127 | 32;
				s[k] = !isText && c < 256 && letter >= 'a' && letter <= 'z' ? c ^ 32 : c;
				count += cost(s[k]);
			}
			while (count % 3 == 1)
			{
				count -= cost(s[--m]);
			}
			if (m > 0)
			{
				int[] packed = DataEncoder.convert(s, 0, m, new ControlFunctionManager());
				cw.Add(isText ? 239 : 230);
				for (int k = 1; k <= packed[0]; k++)
				{
					cw.Add(packed[k]);
				}
			}
			ascii(v, i + m, j, cw);
		}

		/// <summary>Text values of a character: one for space, digits and small letters, a shift more otherwise, two more above 127.</summary>
		private static int cost(int c)
		{
			int low = c & 127;
			return c > 255 ? 2 : (c > 127 ? 2 : 0) + (low == 32 || low >= '0' && low <= '9' || low >= 'a' && low <= 'z' ? 1 : 2);
		}

		/// <summary>
		/// The Reed-Solomon codewords of each block (codewords i, i + blocks, ...), interleaved after
		/// the data; in 144x144 the two shorter blocks' come first.
		/// </summary>
		public override int[] appendCheckSum(int[] codewordSeq)
		{
			int ecc = Sizes[size * 6 + 4], blocks = Sizes[size * 6 + 5], n = codewordSeq.Length;
			int[] g = new int[ecc + 1], all = new int[n + ecc * blocks];
			g[0] = 1;
			for (int i = 1; i <= ecc; i++)
			{
				for (int k = i; k > 0; k--)
				{
					g[k] ^= mul(g[k - 1], exp[i]);
				}
			}
			Array.Copy(codewordSeq, all, n);
			for (int b = 0; b < blocks; b++)
			{
				int[] r = new int[ecc + 1];
				for (int i = b; i < n; i += blocks)
				{
					int f = codewordSeq[i] ^ r[0];
					for (int k = 0; k < ecc; k++)
					{
						r[k] = r[k + 1] ^ mul(f, g[k + 1]);
					}
				}
				for (int k = 0; k < ecc; k++)
				{
					all[n + (size == 23 ? (b + 2) % 10 : b) + k * blocks] = r[k];
				}
			}
			return all;
		}

		private static int mul(int a, int b)
		{
			return a == 0 || b == 0 ? 0 : exp[(log[a] + log[b]) % 255];
		}

		/// <summary>The symbol's rows: finder (solid left and bottom) and timing patterns around each data region.</summary>
		public override BarElement[][] encodeCodewordsToBarMatrix(int[] codewordSeq)
		{
			int rows = Sizes[size * 6], cols = Sizes[size * 6 + 1], rh = Sizes[size * 6 + 2], rw = Sizes[size * 6 + 3];
			nrow = rows / (rh + 2) * rh;
			ncol = cols / (rw + 2) * rw;
			grid = new int[nrow * ncol];
			data = codewordSeq;
			place();
			BarElement[][] matrix = new BarElement[rows][];
			for (int y = 0; y < rows; y++)
			{
				List<BarElement> row = new List<BarElement>();
				for (int x = 0; x < cols; x++)
				{
					int yy = y % (rh + 2), xx = x % (rw + 2);
					int type = yy == rh + 1 || xx == 0 || (yy == 0 ? xx % 2 == 0 : xx == rw + 1 ? yy % 2 == 1
						: grid[(y / (rh + 2) * rh + yy - 1) * ncol + x / (rw + 2) * rw + xx - 1] == 2) ? 0 : 1;
					if (row.Count > 0 && row[row.Count - 1].type == type)
					{
						row[row.Count - 1].moduleWidth++;
					}
					else
					{
						BarElement element = new BarElement(type, 1);
						element.setModuleHeight(1);
						row.Add(element);
					}
				}
				matrix[y] = row.ToArray();
			}
			return matrix;
		}

		/// <summary>The standard's placement of the codewords in the mapping matrix (1 light, 2 dark).</summary>
		private void place()
		{
			int ch = 0, row = 4, col = 0;
			do
			{
				if (row == nrow && col == 0)
				{
					shape(1, 0, 0, ch++);
				}
				if (row == nrow - 2 && col == 0 && ncol % 4 != 0)
				{
					shape(2, 0, 0, ch++);
				}
				if (row == nrow - 2 && col == 0 && ncol % 8 == 4)
				{
					shape(3, 0, 0, ch++);
				}
				if (row == nrow + 4 && col == 2 && ncol % 8 == 0)
				{
					shape(4, 0, 0, ch++);
				}
				do
				{
					if (row < nrow && col >= 0 && grid[row * ncol + col] == 0)
					{
						shape(0, row, col, ch++);
					}
					row -= 2;
					col += 2;
				}
				while (row >= 0 && col < ncol);
				row++;
				col += 3;
				do
				{
					if (row >= 0 && col < ncol && grid[row * ncol + col] == 0)
					{
						shape(0, row, col, ch++);
					}
					row += 2;
					col -= 2;
				}
				while (row < nrow && col >= 0);
				row += 3;
				col++;
			}
			while (row < nrow || col < ncol);
			if (grid[nrow * ncol - 1] == 0)
			{
				grid[nrow * ncol - 1] = grid[(nrow - 1) * ncol - 2] = 2;
			}
		}

		/// <summary>Places the eight bits of codeword ch by shape k (0 at row, col; corners absolute), wrapping the edges.</summary>
		private void shape(int k, int row, int col, int ch)
		{
			for (int i = 0; i < 8; i++)
			{
				int r = Shapes[k * 16 + 2 * i], c = Shapes[k * 16 + 2 * i + 1];
				if (k > 0)
				{
					r = r < 0 ? r + nrow : r;
					c = c < 0 ? c + ncol : c;
				}
				else
				{
					r += row;
					c += col;
				}
				if (r < 0)
				{
					r += nrow;
					c += 4 - (nrow + 4) % 8;
				}
				if (c < 0)
				{
					c += ncol;
					r += 4 - (ncol + 4) % 8;
				}
				grid[r * ncol + c] = (data[ch] >> 7 - i & 1) + 1;
			}
		}
	}
}
