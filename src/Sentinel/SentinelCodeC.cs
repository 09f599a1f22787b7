/*
 * Validates input for the EAN13_5 symbology and draws it as EAN/UPC bars. validate filters
 * function characters using the five-value supplement marker. It returns a copy only when exactly
 * 18 values remain and the marker is at index 12; otherwise it returns null.
 */
using System;
 
namespace Sentinel
{    
    using Codewords;
    using Barcode.Gs1Encoding;
    using BearerBars;

    class SentinelCodeC : LengthSymbologyBase
    {
        private static int FUNCTION_CHAR_LEN_BEFORE_CHECKSUM = 12;
        private static int FUNCTION_CHAR_LEN = FUNCTION_CHAR_LEN_BEFORE_CHECKSUM + 1 + 5;

        public SentinelCodeC()
        {
            SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.EAN13_5;
            ALLOW_FUNCTION_CHARACTER = true;
        }

        public sealed override int[] validate(int[] srcValSeq)
        {
            srcValSeq = Gs1MessageEncoder.filterFunctionCharacter(srcValSeq, Gs1MessageEncoder.ENCODE_SUPPLEMENTARY_MSG_5);

            int[] destValSeq = null;
            // The length is 12 + 1 + 5 = 18: twelve values, the marker, then five. The length is
            // checked first, so a shorter sequence never has index 12 read.
            if (srcValSeq.Length == (FUNCTION_CHAR_LEN) && srcValSeq[FUNCTION_CHAR_LEN_BEFORE_CHECKSUM] == Gs1MessageEncoder.ENCODE_SUPPLEMENTARY_MSG_5)
            {
                destValSeq = new int[FUNCTION_CHAR_LEN];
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
