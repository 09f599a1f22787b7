using System.Collections.Generic;
using Barcode.Gs1Encoding;
using BearerBars;

namespace Code128Coding {

    /// <summary>
    /// GS1-128: GS1 data, "(01)...(10)...", checked by Gs1Parser and written as Code 128 with FNC1
    /// first and after each field whose length is not predefined. The text shows the AIs in parentheses.
    /// </summary>
    internal class Gs1Code128Symbol : Code128Symbol {
        /// <summary>The first two digits of the AIs whose fields have a predefined length (GS1 General Specifications).</summary>
        private const string PREDEFINED_LENGTH_AI = "00 01 02 03 04 11 12 13 14 15 16 17 18 19 20 31 32 33 34 35 36 41";

        public Gs1Code128Symbol() {
            SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.EAN128;
        }

        /// <summary>The AI markers written back in parentheses go to Gs1Parser, but data left inside "(..." goes as it is, unclosed.</summary>
        public override int[] validate(int[] srcValSeq) {
            int[] validSeq = base.validate(srcValSeq);
            bool open = writer.data.LastIndexOf('(') > writer.data.LastIndexOf(')');
            return validSeq != null && (open ? Gs1Parsing.Gs1Parser.parseStringToGS1Message(writer.data) : Gs1Parsing.Gs1Parser.parseStringToGS1Message(withParentheses(validSeq))) != null ? validSeq : null;
        }

        /// <summary>Drops the AI markers that follow a field of predefined length: only the others become FNC1.</summary>
        public override int[] convertCodeword(Gs1MessageEncoder userInput) {
            int[] msgSeqVal = userInput.getValidMsgValSeq(true);
            List<int> kept = new List<int>();
            string ai = null;
            for (int i = 0; i < msgSeqVal.Length; i++) {
                if (isAIMarker(msgSeqVal[i])) {
                    bool predefined = ai != null && PREDEFINED_LENGTH_AI.Contains(ai);
                    ai = "" + (char) msgSeqVal[i + 1] + (char) msgSeqVal[i + 2];
                    if (predefined) {
                        continue;
                    }
                }
                kept.Add(msgSeqVal[i]);
            }
            return encodeCodewords(kept.ToArray());
        }

        public override TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum) {
            return base.convertToHRI(withParentheses(msgSeqVal), false);
        }

        private static bool isAIMarker(int value) {
            return value >= Gs1MessageEncoder.ENCODE_GS1_AI_2 && value <= Gs1MessageEncoder.ENCODE_GS1_AI_7_1ST;
        }

        /// <summary>The message with each AI marker written back as the AI in parentheses.</summary>
        private static int[] withParentheses(int[] msgSeqVal) {
            List<int> text = new List<int>();
            int close = -1;
            for (int i = 0; i < msgSeqVal.Length; i++) {
                if (isAIMarker(msgSeqVal[i])) {
                    text.Add('(');
                    close = i + (msgSeqVal[i] - Gs1MessageEncoder.ENCODE_GS1_AI_BASE) % 16;
                } else {
                    text.Add(msgSeqVal[i]);
                    if (i == close) {
                        text.Add(')');
                    }
                }
            }
            return text.ToArray();
        }
    }
}
