using Barcode.Gs1Encoding;
using BarcodeDefinitions;
using BearerBars;

namespace Barcodes.Postal
{
	/// <summary>
	/// RM4SCC: 0-9 and A-Z in a six-by-six table; a character's row gives the ascenders and its
	/// column the descenders of its four bars. A check character, an ascender start bar and a full
	/// stop bar.
	/// </summary>
	internal class RoyalMailEncoder : PostalEncoder
	{
		private const string Charset = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		/// <summary>The four bars of row or column 1 to 6, the leftmost bar as bit 3.</summary>
		private static readonly int[] HalfBars = { 3, 5, 6, 9, 10, 12 };

		public RoyalMailEncoder()
			: base(BarcodeConstants.RM4SCC)
		{
		}

		protected override bool validate(int aCharVal)
		{
			return aCharVal < 128 && Charset.IndexOf((char)aCharVal) >= 0;
		}

		public override int[] validate(int[] srcValSeq)
		{
			srcValSeq = Gs1MessageEncoder.filterFunctionCharacter(srcValSeq);
			return srcValSeq.Length > 0 ? srcValSeq : null;
		}

		/// <summary>The check character's row is the sum of the rows mod 6 (0 as 6), its column likewise.</summary>
		public override int[] appendCheckSum(int[] codewordSeq)
		{
			int rows = 0, columns = 0;
			foreach (int value in codewordSeq)
			{
				int index = Charset.IndexOf((char)value);
				rows += index / 6 + 1;
				columns += index % 6 + 1;
			}
			return Codewords.StringCodec.appendChecksum(codewordSeq, Charset[(rows - 1) % 6 * 6 + (columns - 1) % 6]);
		}

		public override BarElement[] translate(int[] codewordSeq)
		{
			int count = codewordSeq.Length * 4;
			int[] states = new int[count + 2];
			states[0] = 1;
			states[count + 1] = 3;
			for (int i = 0; i < count; i++)
			{
				int index = Charset.IndexOf((char)codewordSeq[i / 4]), shift = 3 - i % 4;
				states[i + 1] = (HalfBars[index / 6] >> shift & 1) | (HalfBars[index % 6] >> shift & 1) << 1;
			}
			return toBars(states, (1 - writer.shortTallRatio) / 2);
		}
	}
}
