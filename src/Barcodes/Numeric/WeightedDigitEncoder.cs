using System;

namespace Barcodes.Numeric
{
	/// <summary>
	/// Digit-pair encoder: each pair of digits interleaves five bar widths of the first digit with
	/// five space widths of the second. Output is a single bar row only.
	/// </summary>
	internal class WeightedDigitEncoder : Barcodes.StackedBase
    {
        /** Narrow module width */
        private static int NarrowWidth = 1;
        /** Wide module width */
        private static int WideWidth = 3;
        /** Number of elements per digit */
        private static int ElementsPerDigit = 5;
        /** Digit characters */
        private static char[] DigitChars = {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};
        /** Start and stop patterns */
        private static int[] StartPattern = { NarrowWidth, NarrowWidth, NarrowWidth, NarrowWidth };
        /// <summary>
        /// The start pattern has four elements, so bar/space alternation carries on into the first
        /// digit pair; the stop pattern has three.
        /// </summary>
        private static int[] StopPattern = { WideWidth, NarrowWidth, NarrowWidth };
        /** Element widths of each digit */
        protected static int[][] DigitPatterns = {
	        new[] { NarrowWidth, NarrowWidth, WideWidth, WideWidth, NarrowWidth },
	        new[] { WideWidth, NarrowWidth, NarrowWidth, NarrowWidth, WideWidth },
	        new[] { NarrowWidth, WideWidth, NarrowWidth, NarrowWidth, WideWidth },
	        new[] { WideWidth, WideWidth, NarrowWidth, NarrowWidth, NarrowWidth },
	        new[] { NarrowWidth, NarrowWidth, WideWidth, NarrowWidth, WideWidth },
	        new[] { WideWidth, NarrowWidth, WideWidth, NarrowWidth, NarrowWidth },
	        new[] { NarrowWidth, WideWidth, WideWidth, NarrowWidth, NarrowWidth },
	        new[] { NarrowWidth, NarrowWidth, NarrowWidth, WideWidth, WideWidth },
	        new[] { WideWidth, NarrowWidth, NarrowWidth, WideWidth, NarrowWidth },
	        new[] { NarrowWidth, WideWidth, NarrowWidth, WideWidth, NarrowWidth }
        };

        /**
	     * Constructor
	     */
        public WeightedDigitEncoder()
        {
            // The values come from StackedBase members whose meaning is defined there; derived
            // encoders overwrite some of them after this constructor runs.
            SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.INTERLEAVED25;
            MAX_MSG_LENGTH_OF_CHARSET_A = Barcodes.StackedBase.CHARSET_LENGTH_ANY;
            MAX_MSG_LENGTH_OF_CHARSET_B = Barcodes.StackedBase.CHARSET_LENGTH_ANY;
            MAX_MSG_LENGTH_OF_CHARSET_C = Barcodes.StackedBase.CHARSET_LENGTH_ANY;
            MAX_MSG_LENGTH_OF_CHARSET_D = Barcodes.StackedBase.CHARSET_LENGTH_ANY;
            MIN_MSG_LENGTH_OF_CHARSET_A = 2;
            MIN_MSG_LENGTH_OF_CHARSET_B = 0;
            TWO_WIDTH_ELEMENTS = true;
        }

        /**
	     * Cell value is valid check
	     * 
	     * @param aCharVal
	     *            the cell value
	     * @return true for a digit
	     */

        protected override bool validate(int aCharVal)
        {
            /* '0' ~ '9' */
            return aCharVal >= 48 && aCharVal <= 57;
        }

        /**
	     * Source value is valid check
	     * 
	     * @param srcValSeq
	     *            source value sequence
	     * @return valid value
	     */

        public override int[] validate(int[] srcValSeq)
        {
            // Function characters are stripped before validation, so they never reach the checksum
            // or the bar patterns.
            return Barcode.Gs1Encoding.Gs1MessageEncoder.filterFunctionCharacter(srcValSeq);
        }

        /**
	     * Convert to codeword from user input
	     * 
	     * @param userInput
	     *            user input value
	     * @return byte code
	     */

        public override int[] convertCodeword(Barcode.Gs1Encoding.Gs1MessageEncoder userInput)
        {
            // The argument true is passed through to the message encoder unchanged.
            return userInput.getValidMsgValSeq(true);
        }

        /**
	     * Append checksum to codeword. <br>
	     * 
	     * @param codewordSeq
	     *            codeword
	     * @return codeword with checksum
	     */

        public override int[] appendCheckSum(int[] codewordSeq)
        {
            var codewordCnt = codewordSeq.Length;
            var sum = 0;

            // Weights are counted from the rightmost digit: it gets 3, the next 1, and so on.
            // Non-digits are skipped but still use up a weight position.
            for (var i = 0; i < codewordCnt; i++)
            {
                var ch = codewordSeq[codewordCnt - 1 - i];
                var weight = i % 2 == 0 ? 3 : 1;

                if (ch >= '0' && ch <= '9')
                {
                    sum += (ch - '0')*weight;
                }
            }

            // The outer %10 turns a sum that is already a multiple of 10 into a check digit of 0,
            // not 10. Example "123": 3*3 + 2*1 + 1*3 = 14, check (10 - 4) % 10 = 6.
            sum = (10 - sum%10)%10;

            // The check digit is added as a character code ('0'..'9'), matching the digit codes in
            // the sequence.
            return Codewords.StringCodec.appendChecksum(codewordSeq, sum + '0');
        }

        /**
	     * Bar symbol encoding <br>
	     * 
	     * @param codewordSeq
	     *            codeword
	     * @return bar symbol
	     */

        public override BearerBars.BarElement[] translate(int[] codewordSeq)
        {
            /*
             * When length is odd number, pad with a leading zero
             */
            var inCwVs = PadToEven(codewordSeq);

            // Sizing uses the padded length so the array matches the pairs written below; any
            // shortfall here would throw in AddBars.
            var symCnt = CountBars(inCwVs);
            var symbol = new BearerBars.BarElement[symCnt];

            // Every slot is filled before AddBars runs, because AddBars only sets fields on
            // existing elements.
            for (var i = 0; i < symbol.Length; i++)
            {
                symbol[i] = new BearerBars.BarElement();
            }

            var idx = 0;

            // Start
            idx = AddBars(symbol, idx, StartPattern, false);

            // Main
            for (var i = 0; i < inCwVs.Length; i += 2)
            {
                // Values are character codes; subtracting '0' gives the row index into
                // DigitPatterns.
                var d1 = inCwVs[i] - '0';
                var d2 = inCwVs[i + 1] - '0';

                if (d1 >= 0 || d1 <= 9 && (d2 >= 0 || d2 <= 9))
                {
                    // Even slots come from d1 and become bars; odd slots come from d2 and become
                    // spaces, because AddBars alternates types by position.
                    var tempCw = new int[ElementsPerDigit*2];

                    for (var j = 0; j < ElementsPerDigit; j++)
                    {
                        tempCw[j*2] = DigitPatterns[d1][j];
                        tempCw[j*2 + 1] = DigitPatterns[d2][j];
                    }

                    idx = AddBars(symbol, idx, tempCw, false);
                }
            }

            // End
            AddBars(symbol, idx, StopPattern, true);

            // Total elements = 4 start + 5 per digit + 3 stop. Example: 6 digits give 4 + 30 + 3 =
            // 37.
            return symbol;
        }

        /**
	     * "ToBarMatrix" function is not supported.
	     * 
	     * @param codewordSeq
	     *            codeword
	     * @return bar matrix
	     */
        public override BearerBars.BarElement[][] encodeCodewordsToBarMatrix(int[] codewordSeq)
        {
            // This encoder produces no matrix form; callers get null.
            return null;
        }

        /**
	     * Total bar count
	     * @param codewordSeq
	     * @return
	     */
        private int CountBars(int[] codewordSeq)
        {
            // Start & terminator
            var barCount = StartPattern.Length + StopPattern.Length;

            // Main
            barCount += codewordSeq.Length*ElementsPerDigit;

            // Each digit adds five elements, so two digits fill one interleaved group of ten.
            return barCount;
        }

        /**
	     * Add bar
	     * 
	     * @param symbol
	     * 			object of set bar
	     * @param offset
	     * 			set positon offset
	     * @param encCwv
	     * 			Modulewidth
	     * @param isTerminate
	     * @return
	     */
        private int AddBars(BearerBars.BarElement[] symbol, int offset, int[] encCwv, bool isTerminate)
        {
            // Alternation restarts at every call, so each pattern passed in before the last must
            // have even length to keep bar/space alternating across calls.
            var idx = offset;

            for (var i = 0; i < encCwv.Length; i++)
            {
                if (i%2 == 0)
                {
                    // Type 0 is set for even positions within the pattern and type 1 for odd ones.
                    symbol[idx].setType(0);
                }
                else
                {
                    symbol[idx].setType(1);
                }
                symbol[idx].setModuleWidth(encCwv[i]);
                symbol[idx].setInterval(false);

                idx++;
            }

            return idx;
        }

        /**
	     * Convert to HRI text from codeword
	     * 
	     * @param msgSeqVal
	     *            message sequence value
	     * @param hasChecksum
	     *            check sum existence
	     * @return HRI Text
	     */
        public override BearerBars.TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum)
        {
            var temp = msgSeqVal;

            // The check digit is shown only when the caller asks for it and DEFAULT_SHOW_CHECKSUM
            // is also set.
            if (hasChecksum && DEFAULT_SHOW_CHECKSUM)
            {
                temp = appendCheckSum(msgSeqVal);
            }

            // The text is padded the same way as the bars, so the printed digits match the encoded
            // pairs.
            temp = PadToEven(temp);
            var text = new BearerBars.TextPlacement[1];

            text[0] = new BearerBars.TextPlacement();
            text[0].textStr = Codewords.StringCodec.convertToString(temp);
            text[0].distanceY = DEFAULT_TEXT_MARGIN;

            return text;
        }

        /**
	     * When length is odd number, pad with a leading zero
	     * 
	     * @param codeSeq
	     * @return
	     */
        protected int[] PadToEven(int[] codeSeq)
        {
            // A leading '0' leaves the numeric value unchanged and makes pairing possible.
            // Example: "123" becomes "0123".
            if (codeSeq.Length%2 == 1)
            {
                var temp = new int[codeSeq.Length + 1];
                temp[0] = '0';

                Array.Copy(codeSeq, 0, temp, 1, codeSeq.Length);

                return temp;
            }

            return codeSeq;
        }
    }
}
