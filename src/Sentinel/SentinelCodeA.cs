/*
 * Validates input for the EAN8_2 symbology and draws it as EAN/UPC bars. validate filters function
 * characters using the two-value supplement marker. It returns a copy only when exactly 10 values
 * remain and the marker is at index 7; otherwise it returns null.
 */
using System;

namespace Sentinel
{
    using Codewords;
    using Barcode.Gs1Encoding;
    using BearerBars;

	class SentinelCodeA : LengthSymbologyBase
	{
        private static int FUNCTION_CHARACTER_LENGTH_BEFORE_CHECKSUM = 7;
        private static int FUNCTION_CHARACTER_LENGTH = FUNCTION_CHARACTER_LENGTH_BEFORE_CHECKSUM + 1 + 2;

		public SentinelCodeA()
		{
			SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.EAN8_2;
			ALLOW_FUNCTION_CHARACTER  = true;
		}

		public sealed override int[] validate(int[] srcValSeq)
		{
            srcValSeq = Gs1MessageEncoder.filterFunctionCharacter(srcValSeq, Gs1MessageEncoder.ENCODE_SUPPLEMENTARY_MSG_2);

			int[] destValSeq = null;
			// The length is 7 + 1 + 2 = 10: seven values, the marker, then two. The length is
			// checked first, so a shorter sequence never has index 7 read.
			if( srcValSeq.Length == (FUNCTION_CHARACTER_LENGTH) && srcValSeq[FUNCTION_CHARACTER_LENGTH_BEFORE_CHECKSUM] == Gs1MessageEncoder.ENCODE_SUPPLEMENTARY_MSG_2)
			{
				destValSeq = new int[FUNCTION_CHARACTER_LENGTH];
				Array.Copy(srcValSeq, 0, destValSeq, 0, destValSeq.Length);
			}
			
			return destValSeq;
		}

        public override BarElement[] translate(int[] codewordSeq, int index)
		{      
			// Values 0x7F and above are dropped by convertToString before translateEANUPC sees the
			// text.
			return translateEANUPC(StringCodec.convertToString(codewordSeq));
		}	
	}
}
