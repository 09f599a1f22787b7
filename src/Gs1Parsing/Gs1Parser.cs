/*
 * Parses text written as parenthesised GS1 Application Identifiers, such as "(01)…(10)…", into a
 * Gs1Message of AI and value pairs. The string overload turns characters into integer values and
 * hands them to the int[] overload. That overload splits the input on '(' and ')' and checks each
 * pair with isValidAIValue, which looks up the AI in a small length table through findAIIndex. Any
 * failed check makes the whole parse return null.
 */
namespace Gs1Parsing {

    internal class Gs1Parser {
        /// <summary>
        /// Maps each AI to its fixed value length, where "0" accepts any length. A row ending in
        /// 'x' matches any AI of the same length whose last character is a digit; for example, 3102
        /// uses the 310x row and needs 6 characters.
        /// </summary>
        private static string[][] aiLengthTable = new string[][] {new string[] {"00", "18"}, new string[] {"01", "14"}, new string[] {"02", "14"}, new string[] {"10", "0"}, new string[] {"11", "6"}, new string[] {"12", "6"}, new string[] {"13", "6"}, new string[] {"15", "6"}, new string[] {"17", "6"}, new string[] {"20", "2"}, new string[] {"21", "0"}, new string[] {"22", "0"}, new string[] {"240", "0"}, new string[] {"310x", "6"}, new string[] {"320x", "6"}, new string[] {"392x", "0"}, new string[] {"393x", "0"}};

        /// <summary>
        /// Checks only that the input is non-empty and begins with '(' (40); the AIs and values
        /// themselves are not examined.
        /// </summary>
        public static bool isValidGS1Message(int[] srcValSeq) {
            if (srcValSeq == null || srcValSeq.Length == 0) {
                return false;
            } else if (srcValSeq[0] != 40) {
                return false;
            }
            return true;
        }

        public static Gs1Message parseStringToGS1Message(string inputMessage) {
            if (inputMessage == null || inputMessage.Length == 0) {
                return null;
            }
            // Each UTF-16 code unit becomes one value, so a character outside the Basic
            // Multilingual Plane gives two values.
            int[] valSeq = new int[inputMessage.Length];
            for (int loopIndex = 0; loopIndex < valSeq.Length; loopIndex++) {
                valSeq[loopIndex] = inputMessage[loopIndex];
            }
            return parseStringToGS1Message(valSeq);
        }

        /// <summary>
        /// '(' (40) starts collecting an AI, ')' (41) switches to collecting its value, and the
        /// next '(' or the end of input closes the pair. Example: "(01)12345678901234(10)AB" gives
        /// two elements, while "(01)123" returns null because AI 01 needs 14 characters.
        /// </summary>
        public static Gs1Message parseStringToGS1Message(int[] srcValSeq) {
            if (srcValSeq == null || srcValSeq.Length == 0) {
                return null;
            } else if (srcValSeq[0] != 40) {
                return null;
            }
            Gs1Message gs1OutputMessage = new Gs1Message();
            string AI = "";
            string valStr = "";
            bool isCollectAI = false;
            for (int loopIndex = 0; loopIndex < srcValSeq.Length; loopIndex++) {
                int val = srcValSeq[loopIndex];
                if (val == 40) {
                    // A pending pair is kept only when both the AI and the value are non-empty. A
                    // lone AI or a lone value, as in "(01)(10)AB" or "()5", is dropped without
                    // failing.
                    if (!AI.Equals("") || !valStr.Equals("")) {
                        if (!AI.Equals("") && !valStr.Equals("")) {
                            if (isValidAIValue(AI, valStr)) {
                                gs1OutputMessage.addElement(new Gs1Element(AI, valStr));
                            } else {
                                return null;
                            }
                        }
                        AI = "";
                        valStr = "";
                    }
                    isCollectAI = true;
                } else if (val == 41) {
                    isCollectAI = false;
                } else if (isCollectAI) {
                    AI = AI + ((char) val);
                } else {
                    valStr = valStr + ((char) val);
                }
            }
            // Input that ends inside parentheses, such as "(01)5(10", returns null.
            if (isCollectAI) {
                return null;
            } else if (!AI.Equals("") && !valStr.Equals("")) {
                if (isValidAIValue(AI, valStr)) {
                    gs1OutputMessage.addElement(new Gs1Element(AI, valStr));
                } else {
                    return null;
                }
            }
            return gs1OutputMessage;
        }

        /// <summary>
        /// AIs absent from the table are accepted with any value; only listed ones have their
        /// length checked. The catch turns a failing int.Parse of a table entry into false.
        /// </summary>
        private static bool isValidAIValue(string AI, string val) {
            if (AI == null || AI.Length == 0) {
                return false;
            } else if (val == null) {
                return false;
            }
            try {
                int AIIndex = findAIIndex(AI);
                if (AIIndex != -1) {
                    int expectedLength = int.Parse(aiLengthTable[AIIndex][1]);
                    return expectedLength == 0 || expectedLength == val.Length;
                }
            } catch (System.Exception) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first row that matches, either exactly or as an x-pattern whose leading
        /// characters equal the AI's, with a digit as the AI's last character. It returns -1 when
        /// no row matches.
        /// </summary>
        private static int findAIIndex(string AI) {
            if (AI == null || AI.Length == 0) {
                return -1;
            }
            for (int loopIndex = 0; loopIndex < aiLengthTable.Length; loopIndex++) {
                if (AI.Length == aiLengthTable[loopIndex][0].Length) {
                    if (aiLengthTable[loopIndex][0].Equals(AI)) {
                        return loopIndex;
                    } else if (aiLengthTable[loopIndex][0][aiLengthTable[loopIndex][0].Length - 1] == 'x') {
                        bool isFound = true;
                        for (int loopIndex2 = 0; loopIndex2 < aiLengthTable[loopIndex][0].Length - 1; loopIndex2++) {
                            if (AI[loopIndex2] != aiLengthTable[loopIndex][0][loopIndex2]) {
                                isFound = false;
                                break;
                            }
                        }
                        if (isFound && AI[AI.Length - 1] >= '0' && AI[AI.Length - 1] <= '9') {
                            return loopIndex;
                        }
                    }
                }
            }
            return -1;
        }
    }
}
