/*
 * Builds the ECI escape for an ECI number: codeword 241 followed by one, two or three codewords,
 * with more codewords for larger values.
 */
namespace EciCoding {

    internal class EciEncoder {

        public static int[] getECICodewordSeq(int eciVal) {
            int[] eciCodeword;
            // For example, 3 gives [241, 4], and 200 gives 200 - 127 = 73, so the result is [241,
            // 128, 74].
            if (eciVal < 127) {
                eciCodeword = new int[2];
                eciCodeword[0] = 241;
                eciCodeword[1] = eciVal + 1;
            } else if (eciVal < 16383) {
                eciCodeword = new int[3];
                eciCodeword[0] = 241;
                eciCodeword[1] = (eciVal - 127) / 254 + 128;
                eciCodeword[2] = (eciVal - 127) % 254 + 1;
            } else {
                eciCodeword = new int[4];
                eciCodeword[0] = 241;
                eciCodeword[1] = ((eciVal - 16383) / 64516) + 192;
                eciCodeword[2] = ((eciVal - 16383) / 254) % 254 + 1;
                eciCodeword[3] = (eciVal - 16383) % 254 + 1;
            }
            return eciCodeword;
        }
    }
}
