using System;

namespace Sentinel
{
    using Codewords;
    using Barcode.Gs1Encoding;
    using BearerBars;

    /// <summary>
    /// The EAN/UPC types beside the four Sentinel classes: a fixed count of digits, then for an
    /// add-on type the marker of its length (0x2A0001 for 2, 0x2A0002 for 5) and the add-on; the
    /// prefix (ISBN 978, ISSN 977) is put before the digits.
    /// </summary>
    class SentinelCode : LengthSymbologyBase
    {
        private int length;
        private int supplementLength;
        private int marker;
        private string prefix;

        public SentinelCode(int type, int length, int supplementLength, string prefix)
        {
            SYMBOLOGY_TYPE = type;
            ALLOW_FUNCTION_CHARACTER = supplementLength > 0;
            this.length = length;
            this.supplementLength = supplementLength;
            marker = supplementLength == 2 ? Gs1MessageEncoder.ENCODE_SUPPLEMENTARY_MSG_2 : supplementLength == 5 ? Gs1MessageEncoder.ENCODE_SUPPLEMENTARY_MSG_5 : -1;
            this.prefix = prefix;
        }

        /// <summary>
        /// Returns null on any length or marker mismatch, and for UPC-E a number system other
        /// than 0 or 1.
        /// </summary>
        public sealed override int[] validate(int[] srcValSeq)
        {
            srcValSeq = Gs1MessageEncoder.filterFunctionCharacter(srcValSeq, marker);

            if (srcValSeq.Length != length + (marker < 0 ? 0 : 1 + supplementLength) || marker >= 0 && srcValSeq[length] != marker
                || isUpcE() && srcValSeq[0] != '0' && srcValSeq[0] != '1')
            {
                return null;
            }
            int[] destValSeq = new int[prefix.Length + srcValSeq.Length];
            Array.Copy(StringCodec.convertToValueSeq(prefix), destValSeq, prefix.Length);
            Array.Copy(srcValSeq, 0, destValSeq, prefix.Length, srcValSeq.Length);
            return destValSeq;
        }

        public override BarElement[] translate(int[] codewordSeq, int index)
        {
            return translateEANUPC(StringCodec.convertToString(codewordSeq));
        }
    }
}
