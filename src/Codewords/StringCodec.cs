/*
 * Converts between strings and int sequences of character codes, and appends a checksum value as
 * one extra last element.
 */
using System;

namespace Codewords
{
	class StringCodec
	{
		public static int[] appendChecksum(int[] srcValSeq, int checkSum)
		{
			// The copy fills positions 0 to Length-1, so the checksum at index Length is not
			// overwritten; an empty input gives a one-element array holding only the checksum.
			int[] destValSeq = new int[srcValSeq.Length  + 1];
			destValSeq[srcValSeq.Length] = checkSum;

			Array.Copy(srcValSeq, 0, destValSeq, 0, srcValSeq.Length);

			return destValSeq;
		}

        public static int[] convertToValueSeq(string srcStr)
        {
            int[] destValSeq = new int[srcStr.Length];

            for (int i = 0; i < srcStr.Length; i++)
            {
                destValSeq[i] = srcStr[i];
            }

            return destValSeq;
        }

		public static string convertToString(int[] srcValSeq)
		{
			string destStr = "";

			for(int i = 0; i < srcValSeq.Length; i++)
			{
				// Values of 0x7F and above are skipped, not replaced, so the result can be shorter
				// than the input.
				if( srcValSeq[i] < 0x7F )
				{			
					destStr += (char)srcValSeq[i];		
				}
			}

			return destStr;
		}
	}
}
