/*
 * Validates input for the UPCA_5 symbology and draws it as EAN/UPC bars. validate filters function
 * characters using the five-value supplement marker. It returns a copy only when exactly 17 values
 * remain and the marker is at index 11; otherwise it returns null.
 */
using System;
 
namespace Sentinel
{    
    using Codewords;
    using Barcode.Gs1Encoding;
    using BearerBars;

    class SentinelCodeB : LengthSymbologyBase
    {
        private static int FUNCTION_CHAR_LEN_BEFORE_CHECKSUM = 11;
        private static int FUNCTION_CHAR_LEN = FUNCTION_CHAR_LEN_BEFORE_CHECKSUM + 1 + 5;

        public SentinelCodeB()
        {
            SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.UPCA_5;
            ALLOW_FUNCTION_CHARACTER = true;
        }

        public sealed override int[] validate(int[] srcValSeq)
        {
            srcValSeq = Gs1MessageEncoder.filterFunctionCharacter(srcValSeq, Gs1MessageEncoder.ENCODE_SUPPLEMENTARY_MSG_5);

            int[] destValSeq = null;
            // The length is 11 + 1 + 5 = 17: eleven values, the marker, then five. The length is
            // checked first, so a shorter sequence never has index 11 read.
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
