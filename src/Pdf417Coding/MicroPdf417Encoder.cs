using System;
using System.Collections.Generic;
using BarcodeDefinitions;
using BearerBars;

namespace Pdf417Coding
{
	/// <summary>
	/// MicroPDF417 (ISO/IEC 24728): PDF417's codewords and compaction without length descriptor or
	/// row indicators. Each row is framed by row address patterns (left, centre between the data
	/// columns of 3 and 4 column sizes, right) and a one-module stop bar.
	/// </summary>
	internal class MicroPdf417Encoder : Pdf417Encoder
	{
		/// <summary>The 52 left and right row address patterns in address order, as element widths.</summary>
		private const string SIDE = "221311311311312211222211213211214111223111313111322111412111421111331111241111232111231211321211411211411121411112321112312112311212311221311131311122311113221113221122221131221221222121312121321121231121231112222112213112212212212221212131212122212113211213211123211132211141211231211222211312211321211411212311";

		/// <summary>The 52 centre row address patterns in address order.</summary>
		private const string CENTRE = "112231121231122131131131131221132121141121141211142111133111132211131311122311123211124111115111114211114121123121123112122212122221121321121411112411113311113221113212113122122122131122131113122113113113112213112222112312112321111421111331111322111232111223111133111124111214112114121114121123121132112132112141";

		/// <summary>
		/// For each MicroPDFVersion (V1X11 to V4X44), five characters '0' + n: rows, check codewords,
		/// and the first row's left, centre and right address (0 to 51; the left address modulo 3
		/// gives the row's cluster).
		/// </summary>
		private const string VERSIONS = @";7008>7707A7S0SD8B0BH880@L8H0P88000;9008>9707A:S0SD;B0BG=80@J?J0R6<0008>666:@>>><BHHH?ETTTDJ0@PJP08@PVDLTV\>N^\b0H`48^BZ6<0008>666:@>>><BHHH?ETTTDJ0@PJP08@PVDLTV\>N^\b0H`";

		private int version;

		public MicroPdf417Encoder()
		{
			SYMBOLOGY_TYPE = BarcodeConstants.MICROPDF417;
		}

		private int value(int v, int field)
		{
			return VERSIONS[v * 5 + field] - '0';
		}

		/// <summary>The data columns of a version: 6, 7, 10 and 11 versions of 1 to 4 columns.</summary>
		private static int columnsOf(int v)
		{
			return v < 6 ? 1 : v < 13 ? 2 : v < 23 ? 3 : 4;
		}

		/// <summary>The version set, or the next that holds the data; pad codewords, macro block, check codewords.</summary>
		public override int[] appendCheckSum(int[] codewordSeq)
		{
			for (version = Math.Max(writer.version, 0); version < 34; version++)
			{
				columns = columnsOf(version);
				rows = value(version, 0);
				int k = value(version, 1);
				if (codewordSeq.Length + macro.Length <= rows * columns - k)
				{
					return fill(codewordSeq, 0, rows * columns - k, k);
				}
			}
			throw new ArgumentException("Data too long");
		}

		private static int rap(string patterns, int address)
		{
			return bitsOf(patterns.Substring(address % 52 * 6, 6));
		}

		public override BarElement[][] encodeCodewordsToBarMatrix(int[] codewordSeq)
		{
			BarElement[][] matrix = new BarElement[rows][];
			for (int r = 0; r < rows; r++)
			{
				int left = value(version, 2) + r;
				List<BarElement> row = new List<BarElement>();
				add(row, rap(SIDE, left), 10);
				for (int j = 0; j < columns; j++)
				{
					if (columns > 2 && j == columns - 2)
					{
						add(row, rap(CENTRE, value(version, 3) + r), 10);
					}
					add(row, patterns[left % 52 % 3][codewordSeq[r * columns + j]], 17);
				}
				add(row, rap(SIDE, value(version, 4) + r), 10);
				add(row, 1, 1);
				matrix[r] = row.ToArray();
			}
			return matrix;
		}
	}
}
