/*
 * Turns a sequence of character values into Code 128 codewords: a start code, an optional FNC1
 * codeword, then data codewords, switching between code sets A, B and C as it goes.
 * EncodeCodewords is the entry point. It asks getInitCharacterSet for the start code, then walks
 * the input with one current code set. lookAheadNum, isDigitRun and the two isAsciiControlChar
 * overloads decide when to latch to another set or shift for a single character. getCodewordValue
 * maps each character within the current set. Values in the FNC1 and function ranges taken from
 * Gs1MessageEncoder pass through unchanged as codewords.
 */
namespace Code128Coding {

    internal class Code128Encoder {
        /// <summary>
        /// These are internal set markers, not codewords; only the start, latch and shift constants
        /// below are written to the output.
        /// </summary>
        private const int CHAR_SET_A = 1;
        private const int CHAR_SET_B = 2;
        private const int CHAR_SET_C = 3;
        /// <summary>
        /// These are Code 128 codeword values. 98 shifts only the next character into the other of
        /// sets A and B. 99, 100 and 101 latch to sets C, B and A. 102 is FNC1, and 103 to 105
        /// start in sets A, B and C.
        /// </summary>
        private const int SHIFT_2_FLAG = 98;
        private const int LATCH_C_CHAR_SET = 99;
        private const int LATCH_B_CHAR_SET = 100;
        private const int LATCH_A_CHAR_SET = 101;
        private const int FNC1_FIRST_POS_CHAR = 102;
        private const int START_A_CHAR_SET = 103;
        private const int START_B_CHAR_SET = 104;
        private const int START_C_CHAR_SET = 105;
        /// <summary>
        /// Input values in these two ranges are function markers, not characters. getCodewordValue
        /// returns them unchanged, and a leading value in the FNC1 range makes EncodeCodewords emit
        /// codeword 102 after the start code.
        /// </summary>
        private const int FUNC_CHAR_MIN = Barcode.Gs1Encoding.Gs1MessageEncoder.ENCODE_GS1_AI_2;
        private const int FUNC_CHAR_MAX = Barcode.Gs1Encoding.Gs1MessageEncoder.ENCODE_GS1_AI_7;
        private const int FNC1_CHAR_MIN = Barcode.Gs1Encoding.Gs1MessageEncoder.ENCODE_GS1_AI_2_1ST;
        private const int FNC1_CHAR_MAX = Barcode.Gs1Encoding.Gs1MessageEncoder.ENCODE_GS1_AI_7_1ST;

        /// <summary>
        /// The input must be non-empty, because element 0 is read before any length check. The
        /// result is cut from a 2000-entry buffer, so input needing more than 2000 codewords throws
        /// IndexOutOfRangeException. Example: "1234" (49, 50, 51, 52) starts in set C and yields
        /// 105, 12 and 34, plus a latch to B that is trimmed at the end, giving [105, 12, 34].
        /// </summary>
        internal static int[] EncodeCodewords(int[] inputSymbolCharSeq) {
            int[] outputEncSeq = new int[2000];
            int encIdx = 0;
            int inputSymbolCharIdx = 0;
            int curCharSet = Code128Encoder.CHAR_SET_B;
            bool isPrecededByFNC1 = false;
            // A leading FNC1 marker is consumed here and re-emitted as codeword 102 after the
            // start code, so the loop begins at index 1.
            if (inputSymbolCharSeq[0] >= Code128Encoder.FNC1_CHAR_MIN && inputSymbolCharSeq[0] <= Code128Encoder.FNC1_CHAR_MAX) {
                isPrecededByFNC1 = true;
                inputSymbolCharIdx++;
            }
            // Each possible start code sets the current set, so the default B assigned above is
            // always overwritten.
            int initCharSet = Code128Encoder.getInitCharacterSet(inputSymbolCharSeq, isPrecededByFNC1);
            if (initCharSet == Code128Encoder.START_A_CHAR_SET) {
                curCharSet = Code128Encoder.CHAR_SET_A;
            } else if (initCharSet == Code128Encoder.START_B_CHAR_SET) {
                curCharSet = Code128Encoder.CHAR_SET_B;
            } else {
                curCharSet = Code128Encoder.CHAR_SET_C;
            }
            outputEncSeq[encIdx++] = initCharSet;
            if (isPrecededByFNC1) {
                outputEncSeq[encIdx++] = Code128Encoder.FNC1_FIRST_POS_CHAR;
            }
            while (inputSymbolCharIdx < inputSymbolCharSeq.Length) {
                // In set C, every full pair of the digit run ahead is packed first. For example, a
                // run of 5 digits gives 2 pair codewords and leaves 1 digit for set A or B.
                if (curCharSet == Code128Encoder.CHAR_SET_C) {
                    int numberOfDigits = Code128Encoder.lookAheadNum(inputSymbolCharSeq, inputSymbolCharIdx);
                    for (int loopIndex = 0; loopIndex < numberOfDigits / 2; loopIndex++) {
                        outputEncSeq[encIdx++] = Code128Encoder.getCodewordValue(Code128Encoder.CHAR_SET_C, inputSymbolCharSeq[inputSymbolCharIdx], inputSymbolCharSeq[inputSymbolCharIdx + 1]);
                        inputSymbolCharIdx += 2;
                    }
                    // After an even run is fully packed, a function marker right after it is
                    // copied as a codeword without leaving set C. Otherwise the code latches to A
                    // if a control character followed by a value in 96 to 127 comes next, and to B
                    // in every other case. A run of 0 digits, when set C meets a non-digit, also
                    // lands here.
                    if (numberOfDigits % 2 == 0) {
                        if (Code128Encoder.isEdgeOfDigitSequ(inputSymbolCharSeq, inputSymbolCharIdx)) {
                            outputEncSeq[encIdx++] = inputSymbolCharSeq[inputSymbolCharIdx++];
                            curCharSet = Code128Encoder.CHAR_SET_C;
                        } else if (inputSymbolCharIdx + 2 < inputSymbolCharSeq.Length && Code128Encoder.isAsciiControlChar(inputSymbolCharSeq[inputSymbolCharIdx]) && Code128Encoder.isAsciiLoLetter(inputSymbolCharSeq[inputSymbolCharIdx + 1])) {
                            outputEncSeq[encIdx++] = Code128Encoder.LATCH_A_CHAR_SET;
                            curCharSet = Code128Encoder.CHAR_SET_A;
                        } else {
                            outputEncSeq[encIdx++] = Code128Encoder.LATCH_B_CHAR_SET;
                            curCharSet = Code128Encoder.CHAR_SET_B;
                        }
                    } else if (inputSymbolCharIdx + 3 < inputSymbolCharSeq.Length && Code128Encoder.isAsciiControlChar(inputSymbolCharSeq[inputSymbolCharIdx + 1]) && Code128Encoder.isAsciiLoLetter(inputSymbolCharSeq[inputSymbolCharIdx + 2])) {
                        outputEncSeq[encIdx++] = Code128Encoder.LATCH_A_CHAR_SET;
                        curCharSet = Code128Encoder.CHAR_SET_A;
                    } else {
                        outputEncSeq[encIdx++] = Code128Encoder.LATCH_B_CHAR_SET;
                        curCharSet = Code128Encoder.CHAR_SET_B;
                    }
                } else if (curCharSet == Code128Encoder.CHAR_SET_A) {
                    // A digit in set A or B moves to set C only when 4 digits start here and at
                    // least one more value follows them (idx + 4 < Length). A run of exactly 4
                    // digits at the end of the input stays in the current set.
                    if (Code128Encoder.isDataDigit(inputSymbolCharSeq[inputSymbolCharIdx])) {
                        if (inputSymbolCharIdx + 4 < inputSymbolCharSeq.Length && Code128Encoder.isDigitRun(inputSymbolCharSeq, inputSymbolCharIdx, 4)) {
                            int numberOfDigits = Code128Encoder.lookAheadNum(inputSymbolCharSeq, inputSymbolCharIdx);
                            // For an odd run, one digit is encoded in the current set first so
                            // that set C receives an even count. For example, 5 digits give 1
                            // single codeword and then 2 pairs.
                            if (numberOfDigits % 2 == 1) {
                                outputEncSeq[encIdx++] = Code128Encoder.getCodewordValue(Code128Encoder.CHAR_SET_A, inputSymbolCharSeq[inputSymbolCharIdx++], 0);
                            }
                            outputEncSeq[encIdx++] = Code128Encoder.LATCH_C_CHAR_SET;
                            curCharSet = Code128Encoder.CHAR_SET_C;
                        } else {
                            outputEncSeq[encIdx++] = Code128Encoder.getCodewordValue(Code128Encoder.CHAR_SET_A, inputSymbolCharSeq[inputSymbolCharIdx++], 0);
                        }
                    } else if (Code128Encoder.isAsciiLoLetter(inputSymbolCharSeq[inputSymbolCharIdx])) {
                        if (inputSymbolCharIdx + 2 < inputSymbolCharSeq.Length && Code128Encoder.isAsciiControlChar(inputSymbolCharSeq, inputSymbolCharIdx + 1)) {
                            outputEncSeq[encIdx++] = Code128Encoder.SHIFT_2_FLAG;
                            // After the shift, the character is mapped with set B rules; for
                            // example, 'a' (97) becomes 65.
                            outputEncSeq[encIdx++] = Code128Encoder.getCodewordValue(Code128Encoder.CHAR_SET_B, inputSymbolCharSeq[inputSymbolCharIdx++], 0);
                        } else {
                            outputEncSeq[encIdx++] = Code128Encoder.LATCH_B_CHAR_SET;
                            curCharSet = Code128Encoder.CHAR_SET_B;
                        }
                    } else {
                        // Anything else in set A, function markers included, goes through
                        // getCodewordValue. For example, TAB (9) becomes 73 and 'A' (65) becomes
                        // 33.
                        outputEncSeq[encIdx++] = Code128Encoder.getCodewordValue(Code128Encoder.CHAR_SET_A, inputSymbolCharSeq[inputSymbolCharIdx++], 0);
                    }
                } else if (curCharSet == Code128Encoder.CHAR_SET_B) {
                    if (Code128Encoder.isDataDigit(inputSymbolCharSeq[inputSymbolCharIdx])) {
                        if (inputSymbolCharIdx + 4 < inputSymbolCharSeq.Length && Code128Encoder.isDigitRun(inputSymbolCharSeq, inputSymbolCharIdx, 4)) {
                            int numberOfDigits = Code128Encoder.lookAheadNum(inputSymbolCharSeq, inputSymbolCharIdx);
                            if (numberOfDigits % 2 == 1) {
                                outputEncSeq[encIdx++] = Code128Encoder.getCodewordValue(Code128Encoder.CHAR_SET_B, inputSymbolCharSeq[inputSymbolCharIdx++], 0);
                            }
                            outputEncSeq[encIdx++] = Code128Encoder.LATCH_C_CHAR_SET;
                            curCharSet = Code128Encoder.CHAR_SET_C;
                        } else {
                            outputEncSeq[encIdx++] = Code128Encoder.getCodewordValue(Code128Encoder.CHAR_SET_B, inputSymbolCharSeq[inputSymbolCharIdx++], 0);
                        }
                    } else if (Code128Encoder.isAsciiControlChar(inputSymbolCharSeq[inputSymbolCharIdx])) {
                        if (inputSymbolCharIdx + 2 < inputSymbolCharSeq.Length && !Code128Encoder.isAsciiControlChar(inputSymbolCharSeq, inputSymbolCharIdx + 1)) {
                            outputEncSeq[encIdx++] = Code128Encoder.SHIFT_2_FLAG;
                            outputEncSeq[encIdx++] = Code128Encoder.getCodewordValue(Code128Encoder.CHAR_SET_A, inputSymbolCharSeq[inputSymbolCharIdx++], 0);
                        } else {
                            outputEncSeq[encIdx++] = Code128Encoder.LATCH_A_CHAR_SET;
                            curCharSet = Code128Encoder.CHAR_SET_A;
                        }
                    } else {
                        // Remaining set B values map to value minus 32, so 'A' (65) becomes 33;
                        // function markers pass through unchanged.
                        outputEncSeq[encIdx++] = Code128Encoder.getCodewordValue(Code128Encoder.CHAR_SET_B, inputSymbolCharSeq[inputSymbolCharIdx++], 0);
                    }
                }
            }
            // A latch as the last codeword switches to a set nothing uses, such as the latch to B
            // written after a digit run that ends the input, so it is dropped.
            if (outputEncSeq[encIdx - 1] == Code128Encoder.LATCH_A_CHAR_SET || outputEncSeq[encIdx - 1] == Code128Encoder.LATCH_B_CHAR_SET || outputEncSeq[encIdx - 1] == Code128Encoder.LATCH_C_CHAR_SET) {
                encIdx--;
            }
            int[] resEncSeq = new int[encIdx];
            System.Array.Copy(outputEncSeq, 0, resEncSeq, 0, encIdx);
            return resEncSeq;
        }

        /// <summary>
        /// Returns true only when index is inside the input and holds a function or FNC1 marker,
        /// which set C can emit directly; it returns false at or past the end.
        /// </summary>
        private static bool isEdgeOfDigitSequ(int[] inputSymbolCharSeq, int index) {
            if (index < inputSymbolCharSeq.Length) {
                int c = inputSymbolCharSeq[index];
                if (c >= Code128Encoder.FUNC_CHAR_MIN && c <= Code128Encoder.FUNC_CHAR_MAX || c >= Code128Encoder.FNC1_CHAR_MIN && c <= Code128Encoder.FNC1_CHAR_MAX) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans from startIdx and reports which comes first. It returns true for a value of 31 or
        /// less, and false for a value in 96 to 127 or when neither appears before the end. The
        /// callers use the result to choose between a one-character shift and a latch.
        /// </summary>
        private static bool isAsciiControlChar(int[] inputSymbolCharSeq, int startIdx) {
            for (int loopIndex = startIdx; loopIndex < inputSymbolCharSeq.Length; loopIndex++) {
                if (Code128Encoder.isAsciiLoLetter(inputSymbolCharSeq[loopIndex])) {
                    return false;
                } else if (Code128Encoder.isAsciiControlChar(inputSymbolCharSeq[loopIndex])) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts consecutive ASCII digits from startIdx; it returns 0 when that position is not a
        /// digit or is past the end.
        /// </summary>
        private static int lookAheadNum(int[] inputSymbolCharSeq, int startIdx) {
            int numberOfDigits = 0;
            for (int loopIndex = startIdx; loopIndex < inputSymbolCharSeq.Length; loopIndex++) {
                if (!Code128Encoder.isDataDigit(inputSymbolCharSeq[loopIndex])) {
                    break;
                }
                numberOfDigits++;
            }
            return numberOfDigits;
        }

        /// <summary>
        /// Checks at most amount values from startIdx, and positions past the end are not checked.
        /// A run cut off by the end of the input therefore still counts as true. For example, with
        /// length 5 and startIdx 1, only indexes 1 to 4 are read.
        /// </summary>
        private static bool isDigitRun(int[] inputSymbolCharSeq, int startIdx, int amount) {
            int length = inputSymbolCharSeq.Length;
            for (int loopIndex = startIdx; loopIndex < startIdx + amount; loopIndex++) {
                if (loopIndex >= length) {
                    break;
                }
                if (!Code128Encoder.isDataDigit(inputSymbolCharSeq[loopIndex])) {
                    return false;
                }
            }
            return true;
        }

        private static bool isDataDigit(int inputSymbolCharVal) {
            return inputSymbolCharVal >= 48 && inputSymbolCharVal <= 57;
        }

        /// <summary>
        /// Any value of 31 or less counts, negative values included; this is the range that only
        /// set A holds.
        /// </summary>
        private static bool isAsciiControlChar(int inputSymbolCharVal) {
            return inputSymbolCharVal <= 31;
        }

        /// <summary>
        /// The range 96 to 127 is what set B holds and set A lacks. It is not only lowercase
        /// letters: backtick (96) and DEL (127) are included.
        /// </summary>
        private static bool isAsciiLoLetter(int inputSymbolCharVal) {
            return inputSymbolCharVal >= 96 && inputSymbolCharVal <= 127;
        }

        /// <summary>
        /// adjDigitVal is read only for set C, where two ASCII digits form one codeword; '4' and
        /// '7' give 47. Set A maps 32..95 to 0..63 and 0..31 to 64..95, and set B subtracts 32. The
        /// method returns -1 for an unknown set.
        /// </summary>
        private static int getCodewordValue(int charSet, int inputSymbolCharVal, int adjDigitVal) {
            if (inputSymbolCharVal >= Code128Encoder.FUNC_CHAR_MIN && inputSymbolCharVal <= Code128Encoder.FUNC_CHAR_MAX || inputSymbolCharVal >= Code128Encoder.FNC1_CHAR_MIN && inputSymbolCharVal <= Code128Encoder.FNC1_CHAR_MAX) {
                return inputSymbolCharVal;
            }
            switch (charSet) {
            case Code128Encoder.CHAR_SET_A:
                if (inputSymbolCharVal >= 32) {
                    return inputSymbolCharVal - 32;
                }
                return inputSymbolCharVal + 64;
            case Code128Encoder.CHAR_SET_B:
                return inputSymbolCharVal - 32;
            case Code128Encoder.CHAR_SET_C:
                return (inputSymbolCharVal - 48) * 10 + (adjDigitVal - 48);
            }
            return -1;
        }

        /// <summary>
        /// Chooses start code C when the data opens with enough digits, and A when it opens with a
        /// control character followed by a value in 96 to 127. Every other input starts in B. With
        /// a leading FNC1, each test looks one position further on.
        /// </summary>
        private static int getInitCharacterSet(int[] inputSymbolCharSeq, bool isPrecededByFNC1) {
            // Exactly two digits, or FNC1 plus two digits, start in C even though the longer
            // digit-run tests below would not accept them. For example, "12" gives [105, 12].
            if (!isPrecededByFNC1 && inputSymbolCharSeq.Length == 2 && Code128Encoder.isDataDigit(inputSymbolCharSeq[0]) && Code128Encoder.isDataDigit(inputSymbolCharSeq[1])) {
                return Code128Encoder.START_C_CHAR_SET;
            } else if (isPrecededByFNC1 && inputSymbolCharSeq.Length == 3 && Code128Encoder.isDataDigit(inputSymbolCharSeq[1]) && Code128Encoder.isDataDigit(inputSymbolCharSeq[2])) {
                return Code128Encoder.START_C_CHAR_SET;
            } else if (isPrecededByFNC1) {
                // With FNC1, positions 1 to 5 must be digits, but positions past the end are
                // skipped. For a 5-value input, only positions 1 to 4 are read.
                if (inputSymbolCharSeq.Length >= 5 && Code128Encoder.isDigitRun(inputSymbolCharSeq, 1, 5)) {
                    return Code128Encoder.START_C_CHAR_SET;
                } else if (inputSymbolCharSeq.Length > 2 && Code128Encoder.isAsciiControlChar(inputSymbolCharSeq[1]) && Code128Encoder.isAsciiLoLetter(inputSymbolCharSeq[2])) {
                    return Code128Encoder.START_A_CHAR_SET;
                }
            } else {
                if (inputSymbolCharSeq.Length >= 4 && Code128Encoder.isDigitRun(inputSymbolCharSeq, 0, 4)) {
                    return Code128Encoder.START_C_CHAR_SET;
                } else if (inputSymbolCharSeq.Length > 1 && Code128Encoder.isAsciiControlChar(inputSymbolCharSeq[0]) && Code128Encoder.isAsciiLoLetter(inputSymbolCharSeq[1])) {
                    return Code128Encoder.START_A_CHAR_SET;
                }
            }
            return Code128Encoder.START_B_CHAR_SET;
        }
    }
}
