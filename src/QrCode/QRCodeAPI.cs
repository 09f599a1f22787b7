namespace QrCode
{
	/// <summary>
	/// QR Code and Micro QR symbol facts: sizes, codeword counts, error correction blocks, and the
	/// Reed-Solomon check codewords over GF(256) with the polynomial 0x11D.
	/// </summary>
	internal class QRCodeAPI
	{
		/// <summary>Width of each Micro QR symbol number: M1, M2-L, M2-M, M3-L, M3-M, M4-L, M4-M, M4-Q.</summary>
		public static readonly int[] VersWidth = { 11, 13, 13, 15, 15, 17, 17, 17 };

		/// <summary>Data bits of each Micro QR symbol number; M1, M3-L and M3-M end on a 4-bit codeword.</summary>
		public static readonly int[] MicroDataBits = { 20, 40, 32, 84, 68, 128, 112, 80 };

		/// <summary>All codewords of each Micro QR symbol number.</summary>
		public static readonly int[] MicroCodewords = { 5, 10, 10, 17, 17, 24, 24, 24 };

		/// <summary>Check codewords per block of QR Code versions 1 to 40, at L, M, Q and H.</summary>
		public static readonly int[][] BlockCheck =
		{
			new int[] { 7, 10, 15, 20, 26, 18, 20, 24, 30, 18, 20, 24, 26, 30, 22, 24, 28, 30, 28, 28, 28, 28, 30, 30, 26, 28, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 },
			new int[] { 10, 16, 26, 18, 24, 16, 18, 22, 22, 26, 30, 22, 22, 24, 24, 28, 28, 26, 26, 26, 26, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28 },
			new int[] { 13, 22, 18, 26, 18, 24, 18, 22, 20, 24, 28, 26, 24, 20, 30, 24, 28, 28, 26, 30, 28, 30, 30, 30, 30, 28, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 },
			new int[] { 17, 28, 22, 16, 22, 28, 26, 26, 24, 28, 24, 28, 22, 24, 24, 30, 28, 28, 26, 28, 30, 24, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 }
		};

		/// <summary>Blocks of QR Code versions 1 to 40, at L, M, Q and H.</summary>
		public static readonly int[][] Blocks =
		{
			new int[] { 1, 1, 1, 1, 1, 2, 2, 2, 2, 4, 4, 4, 4, 4, 6, 6, 6, 6, 7, 8, 8, 9, 9, 10, 12, 12, 12, 13, 14, 15, 16, 17, 18, 19, 19, 20, 21, 22, 24, 25 },
			new int[] { 1, 1, 1, 2, 2, 4, 4, 4, 5, 5, 5, 8, 9, 9, 10, 10, 11, 13, 14, 16, 17, 17, 18, 20, 21, 23, 25, 26, 28, 29, 31, 33, 35, 37, 38, 40, 43, 45, 47, 49 },
			new int[] { 1, 1, 2, 2, 4, 4, 6, 6, 8, 8, 8, 10, 12, 16, 12, 17, 16, 18, 21, 20, 23, 23, 25, 27, 29, 34, 34, 35, 38, 40, 43, 45, 48, 51, 53, 56, 59, 62, 65, 68 },
			new int[] { 1, 1, 2, 4, 4, 4, 5, 6, 8, 8, 11, 11, 16, 16, 18, 16, 19, 21, 25, 25, 25, 34, 30, 32, 35, 37, 40, 42, 45, 48, 51, 54, 57, 60, 63, 66, 70, 74, 77, 81 }
		};

		private static readonly int[] exp = new int[512], log = new int[256];

		static QRCodeAPI()
		{
			for (int i = 0, x = 1; i < 255; i++, x = x << 1 ^ (x >= 128 ? 0x11D : 0))
			{
				exp[i] = exp[i + 255] = x;
				log[x] = i;
			}
		}

		/// <summary>All codewords of QR Code version v: its modules less the function patterns, in bytes.</summary>
		public static int totalCodewords(int v)
		{
			int align = v / 7 + 2;
			int modules = (16 * v + 128) * v + 64 - (v < 2 ? 0 : (25 * align - 10) * align - 55) - (v < 7 ? 0 : 36);
			return modules / 8;
		}

		/// <summary>Row and column centres of the alignment patterns of version v.</summary>
		public static int[] alignment(int v)
		{
			if (v < 2)
			{
				return new int[0];
			}
			int n = v / 7 + 2, step = v == 32 ? 26 : (v * 4 + n * 2 + 1) / (n * 2 - 2) * 2;
			int[] centres = new int[n];
			for (int i = n - 1, at = 4 * v + 10; i > 0; i--, at -= step)
			{
				centres[i] = at;
			}
			centres[0] = 6;
			return centres;
		}

		/// <summary>The n check codewords of the data.</summary>
		public static int[] checkCodewords(int[] data, int n)
		{
			int[] g = new int[n + 1];
			g[0] = 1;
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j > 0; j--)
				{
					g[j] ^= mul(g[j - 1], exp[i]);
				}
			}
			int[] r = new int[n];
			foreach (int d in data)
			{
				int f = d ^ r[0];
				for (int k = 0; k < n; k++)
				{
					r[k] = (k + 1 < n ? r[k + 1] : 0) ^ mul(f, g[k + 1]);
				}
			}
			return r;
		}

		private static int mul(int a, int b)
		{
			return a == 0 || b == 0 ? 0 : exp[log[a] + log[b]];
		}

		/// <summary>The data with its BCH remainder by the generator poly of the given degree.</summary>
		public static int bch(int data, int poly, int degree)
		{
			int r = data << degree;
			for (int i = 30; i >= degree; i--)
			{
				if ((r >> i & 1) != 0)
				{
					r ^= poly << (i - degree);
				}
			}
			return data << degree | r;
		}
	}
}
