using Barcode.Gs1Encoding;
using BearerBars;

namespace Code128Coding {

    /// <summary>
    /// Code 128: ASCII 0 to 127 in the codewords that Code128Encoder plans, then the mod-103 check
    /// character and the stop pattern. AI markers stand for FNC1.
    /// </summary>
    internal class Code128Symbol : Barcodes.StackedBase {
        /// <summary>Bar and space widths of the values 0 to 105, six each, then the stop's seven.</summary>
        private const string PATTERNS = "2122222221222222211212231213221312221222131223121322122212132213122312121122321221321222311132221231221232212232112211322212312132122231123121313112223211223212213122123221123222112121232123212321211113231311231313211123131321131323112113132311132313111121331123311321311131231133211331213131212113312311312131132133112131313111233113213311213121133123113321113141112214114311111112241114221211241214211411221412211122141124121221141224111421121422112412112211144131112411121341111112421211421212411142121241121242114112124211124212112121412141214121211111431113411311411141131143114111134113111131411141313111414111312114122112142112322331112";
        private const int FNC1 = 102;

        public Code128Symbol() {
            SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.CODE128;
            MANDATORY_CHECKSUM = true;
            DEFAULT_SHOW_CHECKSUM = false;
        }

        protected override bool validate(int aCharVal) {
            return aCharVal >= 0 && aCharVal <= 127;
        }

        /// <summary>The characters and AI markers; an empty message is invalid.</summary>
        public override int[] validate(int[] srcValSeq) {
            int[] validSeq = Gs1MessageEncoder.filterFunctionCharacter(srcValSeq);
            return validSeq.Length == 0 ? null : validSeq;
        }

        public override int[] convertCodeword(Gs1MessageEncoder userInput) {
            return encodeCodewords(userInput.getValidMsgValSeq(true));
        }

        /// <summary>The start, data and function codewords; the encoder passes AI markers through as FNC1.</summary>
        protected static int[] encodeCodewords(int[] msgSeqVal) {
            int[] codewordSeq = Code128Encoder.EncodeCodewords(msgSeqVal);
            for (int i = 0; i < codewordSeq.Length; i++) {
                if (codewordSeq[i] >= Gs1MessageEncoder.ENCODE_SPECIAL_CODE_BASE) {
                    codewordSeq[i] = FNC1;
                }
            }
            return codewordSeq;
        }

        /// <summary>The start value plus each later codeword times its position, modulo 103.</summary>
        public override int[] appendCheckSum(int[] codewordSeq) {
            int sum = codewordSeq[0];
            for (int i = 1; i < codewordSeq.Length; i++) {
                sum += i * codewordSeq[i];
            }
            return Codewords.StringCodec.appendChecksum(codewordSeq, sum % 103);
        }

        /// <summary>Six elements a codeword, bar first, then the stop; 10 light modules of quiet zone on each side.</summary>
        public override BarElement[] translate(int[] codewordSeq) {
            int count = codewordSeq.Length * 6;
            BarElement[] symbol = new BarElement[count + 9];
            symbol[0] = new BarElement(1, 10);
            symbol[count + 8] = new BarElement(1, 10);
            for (int i = 0; i < count + 7; i++) {
                int at = i < count ? codewordSeq[i / 6] * 6 + i % 6 : 106 * 6 + i - count;
                symbol[i + 1] = new BarElement(i % 2, PATTERNS[at] - '0');
            }
            return symbol;
        }
    }
}
