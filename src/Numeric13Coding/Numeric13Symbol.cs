/*
 * Describes a one-row symbol of exactly 13 digits whose first digit is 0 or 1, reporting
 * RSSLIMITED as its symbology type to the StackedBase base. validate strips function characters
 * and checks the length and the leading digit. translate then builds the bar row as a left guard,
 * the element widths computed by RssElementWidths and a right guard, and
 * encodeCodewordsToBarMatrix wraps that row as a single-row matrix. The composite flag set through
 * setCompositeSymbol is passed to RssElementWidths each time the row is built.
 */
namespace Numeric13Coding {

    internal class Numeric13Symbol : Barcodes.StackedBase {
        /// <summary>
        /// This is the required digit count after function characters are removed.
        /// </summary>
        private static int dataLength = 13;
        /// <summary>
        /// These width fields must stay declared above the guard patterns. Static initializers run
        /// in textual order, so declared below, the patterns would read 0.
        /// </summary>
        private static int guardSpaceWidth = 1;
        private static int guardBarWidth = 1;
        /// <summary>
        /// Each guard is one space module followed by one bar module.
        /// </summary>
        private static int[] leftGuardPattern = {guardSpaceWidth, guardBarWidth};
        private static int[] rightGuardPattern = {guardSpaceWidth, guardBarWidth};
        /// <summary>
        /// This flag is false until setCompositeSymbol changes it, and it only affects rows built
        /// by later translate calls.
        /// </summary>
        private bool compositeSymbolFlag;

        public Numeric13Symbol() {
            SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.RSSLIMITED;
            OPTIONAL_CHECKSUM = false;
            MAX_MSG_LENGTH_OF_CHARSET_A = Barcodes.StackedBase.CHARSET_LENGTH_NONE;
            MAX_MSG_LENGTH_OF_CHARSET_B = Barcodes.StackedBase.CHARSET_LENGTH_ANY;
            MAX_MSG_LENGTH_OF_CHARSET_C = Barcodes.StackedBase.CHARSET_LENGTH_NONE;
            MAX_MSG_LENGTH_OF_CHARSET_D = Barcodes.StackedBase.CHARSET_LENGTH_ANY;
            MIN_MSG_LENGTH_OF_CHARSET_A = 0;
            MIN_MSG_LENGTH_OF_CHARSET_B = 0;
            compositeSymbolFlag = false;
        }

        /// <summary>
        /// Accepts only the ASCII digits 48 to 57.
        /// </summary>
        protected override bool validate(int aCharVal) {
            return aCharVal >= 48 && !(aCharVal > 57);
        }

        /// <summary>
        /// Returns a 13-value copy after filtering, or null when the length is not 13 or the first
        /// value is not '0' or '1'. For example, "2000000000000" gives null.
        /// </summary>
        public override int[] validate(int[] srcValSeq) {
            srcValSeq = global::Barcode.Gs1Encoding.Gs1MessageEncoder.filterFunctionCharacter(srcValSeq);
            int[] res = null;
            if (srcValSeq.Length == dataLength) {
                if (srcValSeq[0] == 48 || srcValSeq[0] == 49) {
                    res = new int[dataLength];
                    System.Array.Copy(srcValSeq, 0, res, 0, dataLength);
                }
            }
            return res;
        }

        public override int[] convertCodeword(global::Barcode.Gs1Encoding.Gs1MessageEncoder userInput) {
            return userInput.getValidMsgValSeq(true);
        }

        public override int[] appendCheckSum(int[] codewordSeq) {
            return codewordSeq;
        }

        /// <summary>
        /// The row holds exactly 46 elements: 2 for each guard and 42 for the data widths. If
        /// RssElementWidths returns more than 42 widths, mergeElements writes past the array and
        /// throws IndexOutOfRangeException; if it returns fewer, the trailing elements keep their
        /// default state.
        /// </summary>
        public override global::BearerBars.BarElement[] translate(int[] codewordSeq) {
            global::BearerBars.BarElement[] MergedModuleStructure = new global::BearerBars.BarElement[getElementCount()];
            for (int i = 0; i < MergedModuleStructure.Length; i++) {
                MergedModuleStructure[i] = new global::BearerBars.BarElement();
            }
            int mergeIndex = 0;
            mergeIndex = mergeElements(MergedModuleStructure, mergeIndex, leftGuardPattern, false);
            int[] dataCodeword = RssElementWidths.getSymbolElementWidths(codewordSeq, compositeSymbolFlag);
            mergeIndex = mergeElements(MergedModuleStructure, mergeIndex, dataCodeword, false);
            mergeIndex = mergeElements(MergedModuleStructure, mergeIndex, rightGuardPattern, true);
            return MergedModuleStructure;
        }

        public override global::BearerBars.BarElement[][] encodeCodewordsToBarMatrix(int[] codewordSeq) {
            global::BearerBars.BarElement[] row = translate(codewordSeq);
            if (row == null) {
                return null;
            }
            global::BearerBars.BarElement[][] res = new global::BearerBars.BarElement[1][];
            res[0] = row;
            return res;
        }

        private int getElementCount() {
            return 46;
        }

        private int mergeElements(global::BearerBars.BarElement[] MergedModuleStructure, int mergeIndex, int[] codeword, bool isLast) {
            int currMergeIndex = mergeIndex;
            for (int i = 0; i < codeword.Length; i++) {
                // The element type depends on the position in the whole row, not within the
                // pattern being merged. Even positions get type 1 and odd positions type 0, so the
                // widths must alternate in that order across the guards and the data.
                if (currMergeIndex % 2 == 1) {
                    MergedModuleStructure[currMergeIndex].setType(0);
                } else {
                    MergedModuleStructure[currMergeIndex].setType(1);
                }
                MergedModuleStructure[currMergeIndex].setModuleWidth(codeword[i]);
                MergedModuleStructure[currMergeIndex].setInterval(false);
                currMergeIndex++;
            }
            return currMergeIndex;
        }

        /// <summary>
        /// The checksum branch calls appendCheckSum, which returns its input unchanged, so the text
        /// is always the message itself. distanceY takes the base class's DEFAULT_TEXT_MARGIN.
        /// </summary>
        public override global::BearerBars.TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum) {
            global::BearerBars.TextPlacement[] hriStruc = new global::BearerBars.TextPlacement[1];
            hriStruc[0] = new global::BearerBars.TextPlacement();
            if (hasChecksum && DEFAULT_SHOW_CHECKSUM) {
                msgSeqVal = appendCheckSum(msgSeqVal);
            }
            hriStruc[0].textStr = global::Codewords.StringCodec.convertToString(msgSeqVal);
            hriStruc[0].distanceY = DEFAULT_TEXT_MARGIN;
            return hriStruc;
        }

        public bool getCompositeSymbol() {
            return compositeSymbolFlag;
        }

        public void setCompositeSymbol(bool compositeSymbol) {
            compositeSymbolFlag = compositeSymbol;
        }
    }
}
