/*
 * Eleven-digit variant of WeightedDigitEncoder that keeps the base bar encoding but requires
 * exactly 11 input values and a mandatory check digit. validate strips function characters, and
 * appendCheckSum uses weights 4 and 9. convertToHRI prints the digits plus the check in groups.
 */
using Arithmetic;

namespace Barcodes.Numeric
{
	internal class ElevenDigitEncoder : WeightedDigitEncoder
    {
        /** Num of data digit */
        private static int DataDigitCount = 11;

        public ElevenDigitEncoder()
        {
            SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.IDENTCODE;
            FIXED_ELEMENT_RATIO = 3f;
            MANDATORY_CHECKSUM = true;

            MAX_MSG_LENGTH_OF_CHARSET_A = Barcodes.StackedBase.CHARSET_LENGTH_FIXED;
        }

        public override int[] validate(int[] srcValSeq)
        {
            srcValSeq = Barcode.Gs1Encoding.Gs1MessageEncoder.filterFunctionCharacter(srcValSeq);

            int[] validcw = null;

            // Any count other than 11 after filtering returns null; digits are not checked here.
            if (srcValSeq.Length == DataDigitCount)
            {
                validcw = new int[DataDigitCount];
                System.Array.Copy(srcValSeq, 0, validcw, 0, DataDigitCount);
            }

            return validcw;
        }

        public override int[] appendCheckSum(int[] codewordSeq)
        {
            var codewordCnt = codewordSeq.Length;
            var sum = 0;

            // Weights alternate 4, 9 from the rightmost digit: 12345678901 sums to 284, giving
            // check (10 - 4) % 10 = 6.
            for (var i = 0; i < codewordCnt; i++)
            {
                var ch = codewordSeq[codewordCnt - 1 - i];
                var weight = i % 2 == 0 ? 4 : 9;

                if (ch >= '0' && ch <= '9')
                {
                    sum += (ch - '0')*weight;
                }
            }

            sum = (10 - sum%10)%10;

            return Codewords.StringCodec.appendChecksum(codewordSeq, sum + '0');
        }

        public override BearerBars.TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum)
        {
            // Appends the check whatever hasChecksum says, and Substring throws if fewer than 12
            // characters result; 12345678901 prints as 12.345 678.901 6.
            var checksumAddStr = Codewords.StringCodec.convertToString(appendCheckSum(msgSeqVal));

            var hri = new BearerBars.TextPlacement[1];

            hri[0] = new BearerBars.TextPlacement();

            hri[0].textStr = checksumAddStr.Substring(0, 2) + ".";
            hri[0].textStr = hri[0].textStr + checksumAddStr.Substring(2, 3) + " ";
            hri[0].textStr = hri[0].textStr + checksumAddStr.Substring(5, 3) + ".";
            hri[0].textStr = hri[0].textStr + checksumAddStr.Substring(8, 3) + " ";
            hri[0].textStr += checksumAddStr.Substring(11, 1);

            hri[0].distanceY = DEFAULT_TEXT_MARGIN;

            return hri;
        }
    }
}
