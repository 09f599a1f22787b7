using System;
using Barcode.Gs1Encoding;
using BarcodeDefinitions;
using BearerBars;

namespace Barcodes.Postal
{
	/// <summary>
	/// POSTNET (5, 9 or 11 digits) and PLANET (11 or 13 digits): five tall or short bars a digit,
	/// a mod-10 check digit and a tall frame bar at each end. PLANET swaps tall and short.
	/// </summary>
	internal class PostnetEncoder : PostalEncoder
	{
		/// <summary>The tall bars of each POSTNET digit, the leftmost bar as bit 4.</summary>
		private static readonly int[] DigitBars = { 24, 3, 5, 6, 9, 10, 12, 17, 18, 20 };

		private readonly bool planet;

		public PostnetEncoder(int type)
			: base(type)
		{
			planet = type == BarcodeConstants.PLANET;
		}

		public override int[] validate(int[] srcValSeq)
		{
			srcValSeq = Gs1MessageEncoder.filterFunctionCharacter(srcValSeq);
			int[] lengths = planet ? new[] { 11, 13 } : new[] { 5, 9, 11 };
			return Array.IndexOf(lengths, srcValSeq.Length) >= 0 ? srcValSeq : null;
		}

		public override int[] appendCheckSum(int[] codewordSeq)
		{
			int sum = 0;
			foreach (int digit in codewordSeq)
			{
				sum += digit - '0';
			}
			return Codewords.StringCodec.appendChecksum(codewordSeq, (10 - sum % 10) % 10 + '0');
		}

		public override BarElement[] translate(int[] codewordSeq)
		{
			int count = codewordSeq.Length * 5;
			int[] states = new int[count + 2];
			states[0] = states[count + 1] = 3;
			for (int i = 0; i < count; i++)
			{
				bool tall = (DigitBars[codewordSeq[i / 5] - '0'] >> (4 - i % 5) & 1) != 0;
				states[i + 1] = tall != planet ? 3 : 2;
			}
			return toBars(states, 1 - writer.shortTallRatio);
		}
	}
}
