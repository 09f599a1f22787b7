using Barcode.Gs1Encoding;

namespace TextCompaction
{
	/// <summary>
	/// Convert the input data stream to data code word sequence using the text sub-tables
	/// </summary>
	internal class TextCompactor
	{
		private const int MODE_UPPER = 0x00000001; /* Uppercase alpha mode */
		private const int MODE_LOWER = 0x00000002; /* Lowercase alpha mode */
		private const int MODE_MIXED = 0x00000004; /* Mixed numeric mode */
		private const int MODE_PUNCT = 0x00000008; /* Punctuation mode */

		private const int HT = 9;
		private const int LF = 10;
		private const int CR = 13;

		private const int ALPHA_LATCH = 0x0101;
		private const int ALPHA_SHIFT = 0x0102;
		private const int LOWER_LATCH = 0x0103;
		private const int MIXED_LATCH = 0x0104;
		private const int PUNCT_LATCH = 0x0105;
		private const int PUNCT_SHIFT = 0x0106;

		private const int PAD = 0x1d;

		/// <summary>
		/// Four 30-entry sub-tables indexed 0 Upper, 1 Lower, 2 Mixed, 3 Punctuation. A character's
		/// table code is its position in the table, and entries above 0xff are latch or shift
		/// markers, not characters.
		/// </summary>
		private static int[][] subTables = new int[4][];

		static TextCompactor()
		{
			subTables[0] = new int[]{
							  /* UPPER */
							  0x41, 0x42, 0x43, 0x44,
							  0x45, 0x46, 0x47, 0x48,
							  0x49, 0x4a, 0x4b, 0x4c,
							  0x4d, 0x4e, 0x4f, 0x50,
							  0x51, 0x52, 0x53, 0x54,
							  0x55, 0x56, 0x57, 0x58,
							  0x59, 0x5a, 0x20, LOWER_LATCH,
							  MIXED_LATCH, PUNCT_SHIFT
						  };

			subTables[1] = new int[]{
							  /* LOWER */
							  0x61, 0x62, 0x63, 0x64,
							  0x65, 0x66, 0x67, 0x68,
							  0x69, 0x6a, 0x6b, 0x6c,
							  0x6d, 0x6e, 0x6f, 0x70,
							  0x71, 0x72, 0x73, 0x74,
							  0x75, 0x76, 0x77, 0x78,
							  0x79, 0x7a, 0x20, ALPHA_SHIFT,
							  MIXED_LATCH, PUNCT_SHIFT
						  };

			subTables[2] = new int[]{
							  /* MIXED */
							  0x30, 0x31, 0x32, 0x33,
							  0x34, 0x35, 0x36, 0x37,
							  0x38, 0x39, 0x26, CR,
							  HT, 0x2c, 0x3a, 0x23,
							  0x2d, 0x2e, 0x24, 0x2f,
							  0x2b, 0x25, 0x2a, 0x3d,
							  0x5e, PUNCT_LATCH, 0x20, LOWER_LATCH,
							  ALPHA_LATCH, PUNCT_SHIFT
						  };

			subTables[3] = new int[]{
							  /* PUNCTUATION */
							  0x3b, 0x3c, 0x3e, 0x40,
							  0x5b, 0x5c, 0x5d, 0x5f,
							  0x60, 0x7e, 0x21, CR,
							  HT, 0x2c, 0x3a, LF,
							  0x2d, 0x2e, 0x24, 0x2f,
							  0x22, 0x7c, 0x2a, 0x28,
							  0x29, 0x3f, 0x7b, 0x7d,
							  0x27, ALPHA_LATCH
						  };
		}

		/// <summary>
		/// Encode a String given a start position, and the number of characters following
		/// to encode.
		/// </summary>
		/// <param name="srcStream">Source stream to be encoded</param>
		/// <param name="offset">Offset of the String containing the text to encode</param>
		/// <param name="dataLen">Length of the text to encode, starting at the offset</param>
		public static int[] convert(int[] srcStream, int offset, int dataLen)
		{
			// Each input character can emit at most two switch codes plus itself, so three slots
			// per character and one for the pad cannot overflow.
			int[] codewordSeq = new int[dataLen * 3 + 1];
			int index = 0;

			int mode = MODE_UPPER; /* Default mode */

			for (int k0 = 0; k0 < dataLen; k0++)
			{
				int code = srcStream[offset + k0];

				/* Try encoding the current character in the current mode */
				int encodable = getEncodable((char) code, mode);

				if ((encodable & mode) > 0)
				{ /* Check if in current sub-table */
					/* It is -> all ok, just write it and go on to the next one */
					codewordSeq[index++] = getTableCode((char) code, mode);

					continue;
				}

				bool hard = true;

				// The last two characters never look ahead, so for them a shift is preferred
				// whenever one is possible.
				if (k0 + 1 < dataLen - 1)
				{
					/* Look ahead one char */
					int next = srcStream[offset + k0 + 1];
					int nextEncodable = getEncodable((char) next, mode);
					// When the next character also does not fit the current table, latching serves
					// both characters, so the shift is skipped.
					if ((nextEncodable & mode) == 0)
					{ /* also gets in the way */
						hard = false;
					}
				}

				if (hard && canShift(mode, encodable))
				{
					/* A shift is enough for this single character */
					int shifted = getSubTable(encodable, true);

					codewordSeq[index++] = getShiftCode(mode, shifted); /* Write the shift */
					codewordSeq[index++] = getTableCode((char) code, shifted); /* then write this char as normal */

					continue;
				}

				/* Otherwise latch to the other sub-table */
				int temp = getSubTable(encodable, false);

				// Upper and Lower have no direct latch to Punctuation, and Lower has none to
				// Upper, so these routes go through Mixed with two latch codes.
				if (mode == MODE_UPPER)
				{
					if (temp == MODE_LOWER)
					{
						codewordSeq[index++] = findInTable(LOWER_LATCH, MODE_UPPER);
					}
					else if (temp == MODE_MIXED)
					{
						codewordSeq[index++] = findInTable(MIXED_LATCH, MODE_UPPER);
					}
					else
					{
						codewordSeq[index++] = findInTable(MIXED_LATCH, MODE_UPPER);
						codewordSeq[index++] = findInTable(PUNCT_LATCH, MODE_MIXED);
					}
				}
				else if (mode == MODE_LOWER)
				{
					if (temp == MODE_UPPER)
					{
						codewordSeq[index++] = findInTable(MIXED_LATCH, MODE_LOWER);
						codewordSeq[index++] = findInTable(ALPHA_LATCH, MODE_MIXED);
					}
					else if (temp == MODE_MIXED)
					{
						codewordSeq[index++] = findInTable(MIXED_LATCH, MODE_LOWER);
					}
					else
					{
						codewordSeq[index++] = findInTable(MIXED_LATCH, MODE_LOWER);
						codewordSeq[index++] = findInTable(PUNCT_LATCH, MODE_MIXED);
					}
				}
				else if (mode == MODE_MIXED)
				{
					if (temp == MODE_UPPER)
					{
						codewordSeq[index++] = findInTable(ALPHA_LATCH, MODE_MIXED);
					}
					else if (temp == MODE_LOWER)
					{
						codewordSeq[index++] = findInTable(LOWER_LATCH, MODE_MIXED);
					}
					else
					{
						codewordSeq[index++] = findInTable(PUNCT_LATCH, MODE_MIXED);
					}
				}
				else
				{
					/* must be Punctuation mode */
					if (temp == MODE_UPPER)
					{
						codewordSeq[index++] = findInTable(ALPHA_LATCH, MODE_PUNCT);
					}
					else if (temp == MODE_LOWER)
					{
						codewordSeq[index++] = findInTable(ALPHA_LATCH, MODE_PUNCT);
						codewordSeq[index++] = findInTable(LOWER_LATCH, MODE_UPPER);
					}
					else
					{
						codewordSeq[index++] = findInTable(ALPHA_LATCH, MODE_PUNCT);
						codewordSeq[index++] = findInTable(MIXED_LATCH, MODE_UPPER);
					}
				}

				// Characters found in no table give temp 0 and code -1, so they are written as -1.
				codewordSeq[index++] = getTableCode((char) code, temp); /* write the char in the new sub-table */

				mode = temp; /* the latch changes the current mode */
			}

			// Codes are packed two per codeword, so an odd count gets the pad value 29.
			if (index % 2 != 0)
			{
				/* << Padding >> */
				codewordSeq[index++] = PAD;
			}

			/* Save data in data stream for future codeword symbols, i.e. codeword fill */
			index /= 2;

			int[] codewordStr = new int[index + 1];
			codewordStr[0] = index;

			for (int i = 0; i < index; i++)
			{
				// Example: codes 7 and 4 become 7*30+4 = 214.
				codewordStr[i + 1] = codewordSeq[i * 2] * 30 + codewordSeq[i * 2 + 1];
			}

			return codewordStr;
		}

		// Retrieve the table code value for the given character, assuming we're
		// already in the given sub-table
		private static int getTableCode(char code, int mode)
		{
			if (mode == MODE_UPPER)
			{
				return getUpperCode(code);
			}
			else if (mode == MODE_LOWER)
			{
				return getLowerCode(code);
			}
			else if (mode == MODE_MIXED)
			{
				return getMixedCode(code);
			}
			else if (mode == MODE_PUNCT)
			{
				return getPunctCode(code);
			}

			return -1;
		}

		// Retrieve the code value of a character within a given sub-table
		private static int findInTable(int code, int mode)
		{
			int index = 0;

			if (mode == MODE_UPPER)
			{
				index = 0;
			}
			else if (mode == MODE_LOWER)
			{
				index = 1;
			}
			else if (mode == MODE_MIXED)
			{
				index = 2;
			}
			else if (mode == MODE_PUNCT)
			{
				index = 3;
			}

			for (int i = 0; i < subTables[index].Length; i++)
			{
				if (subTables[index][i] == code)
				{
					return i;
				}
			}

			return -1;
		}

		// Determine for the given character, in which sub-table it can be encoded
		private static int getEncodable(char code, int mode)
		{
			int encodable = 0;

			if (isUpper(code))
			{
				encodable |= MODE_UPPER;
			}

			if (isLower(code))
			{
				encodable |= MODE_LOWER;
			}

			if (isMixed(code))
			{
				encodable |= MODE_MIXED;
			}

			if (isPunct(code))
			{
				encodable |= MODE_PUNCT;
			}

			return encodable;
		}

		// Return any sub-table that contains the given character
		private static int getSubTable(int encodable, bool shift)
		{
			if (!shift)
			{
				/* Any sub-table will do for a latch */
				if ((encodable & MODE_UPPER) > 0)
				{
					return MODE_UPPER;
				}
				if ((encodable & MODE_LOWER) > 0)
				{
					return MODE_LOWER;
				}
				if ((encodable & MODE_MIXED) > 0)
				{
					return MODE_MIXED;
				}
				if ((encodable & MODE_PUNCT) > 0)
				{
					return MODE_PUNCT;
				}
			}
			else
			{
				/* Only Uppercase and Punctuation can be reached by a shift */

				if ((encodable & MODE_UPPER) > 0)
				{
					return MODE_UPPER;
				}
				else if ((encodable & MODE_PUNCT) > 0)
				{
					return MODE_PUNCT;
				}
			}

			// Reached only when the character belongs to no table, or for a shift when it is in
			// neither Upper nor Punctuation.
			return 0; /* one of the above should have matched */
		}

		// Determine whether the given character can be reached by a shift
		private static bool canShift(int mode, int encodable)
		{
			// Punctuation can be shifted to from any table, because every table other than
			// Punctuation itself holds PUNCT_SHIFT at index 29.
			if ((encodable & MODE_PUNCT) != 0)
			{
				return true;
			}

			// Only Lower has a one-character shift to Upper (ALPHA_SHIFT at index 27).
			if (mode == MODE_LOWER)
			{
				/* From lowercase, uppercase is reached by a shift */
				return (encodable & MODE_UPPER) != 0;
			}

			return false;
		}

		// Utility to determine whether a given character is within the Uppercase sub-table
		private static bool isUpper(char code)
		{
			return (code >= 0x41 && code <= 0x5a) || code == 0x20;
		}

		// Given a character, retrieve its respective Uppercase table code value
		private static int getUpperCode(char code)
		{
			if ((code >= 0x41) && (code <= 0x5a))
			{
				return code - 65;
			}
			else if (code == 0x20)
			{
				return 26;
			}

			return -1;
		}

		// Utility to determine whether a given character is within the Lowercase sub-table
		private static bool isLower(char code)
		{
			return (code >= 0x61 && code <= 0x7a) || code == 0x20;
		}

		// Given a character, retrieve its respective Lowercase table code value
		private static int getLowerCode(char code)
		{
			if ((code >= 0x61) && (code <= 0x7a))
			{
				return code - 97;
			}
			else if (code == 0x20)
			{
				return 26;
			}

			return -1;
		}

		// Utility to determine whether a given character is within the Numeric sub-table
		private static bool isMixed(char code)
		{
			if (code >= '0' && code <= '9')
			{
				return true;
			}

			// Starts at index 10 because indexes 0 to 9 are the digits, which were already checked
			// above.
			for (int i = 10; i < subTables[2].Length; i++)
			{
				if (code == subTables[2][i])
				{
					return true;
				}
			}

			return false;
		}

		// Given a character, retrieve its respective Numeric table code value
		private static int getMixedCode(char code)
		{
			for (int i = 0; i < subTables[2].Length; i++)
			{
				if (code == subTables[2][i])
				{
					return i;
				}
			}

			return -1;
		}

		// Utility to determine whether a given character is within the Punctuation sub-table
		private static bool isPunct(char code)
		{
			for (int i = 0; i < subTables[3].Length; i++)
			{
				if (code == subTables[3][i])
				{
					return true;
				}
			}

			return false;
		}

		 // Given a character, retrieve its respective Punctuation table code value
		private static int getPunctCode(char code) {

			for (int i = 0; i < subTables[3].Length; i++) {

				if (code == subTables[3][i]) {

					return i;
				}
			}

			return -1;
		}

		// Retrieve the table code to shift to temporarily (assuming the calling code already knows that)
		private static int getShiftCode(int from, int to) {

			if (to == MODE_PUNCT) {

				return 29;
			}
			else if (to == MODE_UPPER) {

				return 27;
			}

			return -1;
		}
	}
}
