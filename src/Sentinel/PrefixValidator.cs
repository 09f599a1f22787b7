/*
 * Accepts a nine-value body, a supplementary-message marker and a two-value add-on, then puts
 * three fixed values in front of them. Any other input is rejected with null. Translation turns
 * the codewords into a string and draws them as EAN/UPC bars.
 */
using System;
using FenriFen.Barcode;
using Barcode.Gs1Encoding;
using BearerBars;
using Codewords;

namespace Sentinel
{
	internal class PrefixValidator : LengthSymbologyBase
	{
		public PrefixValidator()
		{
			SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.ISSN_2;
			this.ALLOW_FUNCTION_CHARACTER = true;
		}

		public sealed override int[] validate(int[] srcValSeq)
		{
			srcValSeq = Gs1MessageEncoder.filterFunctionCharacter(srcValSeq, Gs1MessageEncoder.ENCODE_SUPPLEMENTARY_MSG_2);

			int[] funcCharSeq = null;

			// Only an exact length of 9 + 1 + 2 = 12, with the marker at index 9, passes. The
			// result then has 15 values.
			if (srcValSeq.Length == leadingLength + 1 + trailingLength && srcValSeq[leadingLength] == Gs1MessageEncoder.ENCODE_SUPPLEMENTARY_MSG_2)
			{
				funcCharSeq = new int[leadingLength + 1 + trailingLength];
				Array.Copy(srcValSeq, 0, funcCharSeq, 0, funcCharSeq.Length);
			}

			int[] prefixed = null;

			if (funcCharSeq != null)
			{
				prefixed = new int[funcCharSeq.Length + 3];

				prefixed[0] = 57;
				prefixed[1] = 55;
				prefixed[2] = 55;

				Array.Copy(funcCharSeq, 0, prefixed, 3, funcCharSeq.Length);
			}

			return prefixed;
		}

		public override BarElement[] translate(int[] codewordSeq, int index)
		{
			return translateEANUPC(StringCodec.convertToString(codewordSeq));
		}

		private static int leadingLength = 9;
		private static int trailingLength = 2;
	}
}
