/*
 * Turns a codeword sequence into the 42 element widths of a two-character symbol with a check
 * pattern between the characters. getSegmentUnit joins the codes into a string that BigNumber2
 * parses and optionally adds a linkage offset. It then splits the number by quotient and remainder
 * into two values. getSymbolSegment finds each value's range in the SR table and builds 14
 * interleaved widths from its odd and even parts. A mod 89 checksum over those 28 widths selects
 * the check pattern that appendChecksum places in the middle.
 */
using Arithmetic;
using Barcode.Gs1Encoding;
using BearerBars;

namespace Numeric13Coding
{
	class RssElementWidths
	{
		private static  int ELEMENT_COUNT = 42;
		private static  int COLUMN_WIDTH = 14;
		private static  int ELEMENTS_PER_SET = 7;
		private static  int MESSAGE_CHAR_COUNT = 14;

		private static  int[] CHECK_VALUES = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 45, 52, 57, 63, 64, 65, 66, 73, 74, 75, 76, 77, 78, 79, 82, 126, 127, 128, 129, 130, 132, 141, 142, 143, 144, 145, 146, 210, 211, 212, 213, 214, 215, 216, 217, 220, 316, 317, 318, 319, 320, 322, 323, 326, 337 };

        /// <summary>
        /// Column indexes into each SR row: the range bounds, then module counts, widest-element
        /// limits and combination counts for the odd and even sets.
        /// </summary>
        private static  int MINIMUM_VALUE = 0;
		private static  int MAXIMUM_VALUE = 1;
		private static  int ODD_MODULES = 2;
		private static  int EVEN_MODULES = 3;
		private static  int ODD_WIDEST = 4;
		private static  int EVEN_WIDEST = 5;
		private static  int ODD_COMBINATIONS = 6;
		private static  int EVEN_COMBINATIONS = 7;

        /// <summary>
        /// The rows cover one unbroken range from 0 to 2013570 in ascending order, so the first row
        /// whose maximum is at least the value is the range holding it.
        /// </summary>
        private static long[][] SR = new long[][] 
		{
			new long[] { 0, 183063, 17, 9, 6, 3, 6538, 28 },
			new long[] { 183064, 820063, 13, 13, 5, 4, 875, 728 },
			new long[] { 820064, 1000775, 9, 17, 3, 6, 28, 6454 },
			new long[] { 1000776, 1491020, 15, 11, 5, 4, 2415, 203 },
			new long[] { 1491021, 1979844, 11, 15, 4, 5, 203, 2408 },
			new long[] { 1979845, 1996938, 19, 7, 8, 1, 17094, 1 },
			new long[] { 1996939, 2013570, 7, 19, 1, 8, 1, 16632 }
		};

		private static int SEGMENT_UNIT = 2;

		private static string VALUES_PER_CHARACTER = "2013571";

		private static string LINKAGE_OFFSET = "2015133531096";

		public static int[] getSymbolElementWidths(int[] codewordSeq, bool isComposit)
		{
			long[] values = getSegmentUnit(codewordSeq, isComposit);

			int[][] symbolUnit = getSymbolSegment(values);

			int checksum = getChecksumValue(symbolUnit);
			return appendChecksum(symbolUnit, checksum);
		}

		private static long[] getSegmentUnit(int[] codewordSeq, bool isComposit)
		{
			string strVal = "";
			for (int i = 0; i < codewordSeq.Length; i++)
			{
				strVal += (char)codewordSeq[i];
			}

			BigNumber2 value = new BigNumber2(strVal);

			if (isComposit)
			{
				value = BigNumber2.add(value, new BigNumber2(LINKAGE_OFFSET));
			}

			// Example: a value of 5000000 gives quotient 2 and remainder 972858, since 2013571 × 2
			// is 4027142. A remainder is at most 2013570, the top of the last SR row.
			BigNumber2 quotient = BigNumber2.div(value, new BigNumber2(VALUES_PER_CHARACTER));
			BigNumber2 remainder = BigNumber2.mod(value, new BigNumber2(VALUES_PER_CHARACTER));

            long[] values = new long[SEGMENT_UNIT];
			values[0] = quotient.longValue();
			values[1] = remainder.longValue();

			return values;
		}

		private static int[][] getSymbolSegment(long[] values)
		{
			int[][] modules = new int[SEGMENT_UNIT][];
			for (int i = 0; i < SEGMENT_UNIT; i++)
			{
				modules[i] = new int[MESSAGE_CHAR_COUNT];
			}

			for (int i = 0; i < SEGMENT_UNIT; i++)
			{
				long val1 = 0;
				long val2 = 0;

				int index = getMatchIndex(values[i]);

				long minimum = SR[index][MINIMUM_VALUE];

				// Within a range, the value minus the range minimum is divided by
				// EVEN_COMBINATIONS, giving the two half-values. For example, 183100 in row 1 gives
				// 36, which splits into 0 and 36 when divided by 728.
				val1 = (values[i] - minimum) / SR[index][EVEN_COMBINATIONS];
				val2 = (values[i] - minimum) % SR[index][EVEN_COMBINATIONS];

				int[] rssWidths1;
				int[] rssWidths2;

				// The odd set comes from the quotient part with true as the last argument, and the
				// even set from the remainder part with false.
				rssWidths1 = RSSExpandedCalculations.getRSSwidths((int)val1, (int)SR[index][ODD_MODULES], ELEMENTS_PER_SET, (int)SR[index][ODD_WIDEST], true);
                rssWidths2 = RSSExpandedCalculations.getRSSwidths((int)val2, (int)SR[index][EVEN_MODULES], ELEMENTS_PER_SET, (int)SR[index][EVEN_WIDEST], false);
	
				// Odd-set widths fill positions 0, 2, ... 12 and even-set widths fill positions 1,
				// 3, ... 13.
				for (int j = 0; j < ELEMENTS_PER_SET; j++)
				{
					modules[i][(j * 2)] = rssWidths1[j];
					modules[i][(j * 2) + 1] = rssWidths2[j];
				}
			}

			return modules;
		}

		private static int getMatchIndex(long value)
		{
			for (int i = 0; i < SR.Length; i++)
			{
				if (value <= SR[i][MAXIMUM_VALUE])
				{
					return i;
				}
			}

			// Returned when the value is above every row's maximum.
			return -1;
		}

		/// <summary>
		/// Weighted sum mod 89 over all 28 widths, with the weights running 1, 3, 9, ... mod 89.
		/// The result is 0 to 88, which indexes the 89-entry CHECK_VALUES table.
		/// </summary>
		private static int getChecksumValue(int[][] modules)
		{
			int checksum = 0;
			int j = 1;
			for (int i = 0; i < SEGMENT_UNIT; i++)
			{
				for (int w = 0; w < COLUMN_WIDTH; w++)
				{
					checksum += modules[i][w] * j;
					j *= 3;
					j %= 89;
					checksum %= 89;
				}
			}

			return checksum;
		}

		private static int[] appendChecksum(int[][] modules, int checksum)
		{
			// Layout: 14 widths of the first character, 14 of the check pattern, then 14 of the
			// second character.
			int[] symbolCharacter = new int[ELEMENT_COUNT];
            int w = 0;
            
            for (int j = 0; j < COLUMN_WIDTH; j++)
			{
                symbolCharacter[w++] = modules[0][j];
			}

			int[] rssWidths = getChecksumModules(checksum);
	
			for (int j = 0; j < MESSAGE_CHAR_COUNT; j++)
			{
                symbolCharacter[w++] = rssWidths[j];
			}

            for (int j = 0; j < COLUMN_WIDTH; j++)
			{
                symbolCharacter[w++] = modules[1][j];
			}

			
			return symbolCharacter;
		}

		private static int[] getChecksumModules(int checksum)
		{
			int checkValue = CHECK_VALUES[checksum];
			// Example: checksum 44 selects CHECK_VALUES[44], which is 45, giving 45 / 21 = 2 and
			// 45 % 21 = 3 as the two values each turned into six widths over 8 modules.
			int evenVal = checkValue / 21;
			int oddVal = checkValue % 21;

			int[] evenSeqVal = RSSExpandedCalculations.getRSSwidths(evenVal, 8, 6, 3, true);
			int[] oddSeqVal = RSSExpandedCalculations.getRSSwidths(oddVal, 8, 6, 3, true);

			int[] buffer = new int[MESSAGE_CHAR_COUNT];
			for (int i = 0; i < 6; i++)
			{
				buffer[(i * 2)] = evenSeqVal[i];
				buffer[(i * 2) + 1] = oddSeqVal[i];
			}
            
			// The final two widths are fixed at 1, so the 12 computed widths plus these make the
			// 14 the layout expects.
			buffer[MESSAGE_CHAR_COUNT - 2] = 1;
			buffer[MESSAGE_CHAR_COUNT - 1] = 1;

			return buffer;
		}


	}
}
