/*
 * Encodes a GS1 message as a stacked symbol built row by row from module bits. convertCodeword
 * checks that the writer's data parses as a GS1 message, sets the segment width from the writer's
 * column count and asks StackedSymbolEncoder for codewords. translate2D gets the element widths
 * for those codewords and writes each segment of defSegmentWidth characters into every fourth row,
 * alternating direction when the width is a multiple of 4. It fills the three rows between
 * segments with separator patterns, and insertPattern turns each bit row into BarElements. The
 * one-dimensional translate returns null, so output goes through encodeCodewordsToBarMatrix.
 */
using Barcode.Gs1Encoding;
using Arithmetic;
using BearerBars;
using Codewords;

namespace Numeric13Coding
{
	class StackedEncoder : Barcodes.StackedBase
	{
		private static int COLUMNS_COUNT = 17;
		private static int LEFT_COLUMNS_COUNT = 15;
		private static int PAIR_MODULES = 49;
		private static int SEGMENT_TYPE_FIRST = 1;
		private static int SEGMENT_TYPE_LAST = 1;

		private static int[] firstSeqType = new int[] { SEGMENT_TYPE_LAST, SEGMENT_TYPE_FIRST };
		private static int[] lastSeqType = new int[] { SEGMENT_TYPE_LAST, SEGMENT_TYPE_FIRST };

		/// <summary>
		/// Bit values in the row arrays; LINKED_SEGMENT marks unused columns after the last segment
		/// and is drawn light by insertPattern.
		/// </summary>
		private static int BAR_DARK = 1;
		private static int BAR_LIGHT = 0;
		private static int LINKED_SEGMENT = 2;

		/// <summary>
		/// Symbol characters per row; kept even and between 2 and 20 by setSegmentWidth, and 2
		/// until changed.
		/// </summary>
		private int defSegmentWidth;


		public StackedEncoder()
		{
			SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.RSSEXPANDEDSTACKED;
			OPTIONAL_CHECKSUM = false;
			MAX_MSG_LENGTH_OF_CHARSET_A = Barcodes.StackedBase.CHARSET_LENGTH_NONE;
			MAX_MSG_LENGTH_OF_CHARSET_B = Barcodes.StackedBase.CHARSET_LENGTH_ANY;
			MAX_MSG_LENGTH_OF_CHARSET_C = Barcodes.StackedBase.CHARSET_LENGTH_NONE;
			MAX_MSG_LENGTH_OF_CHARSET_D = Barcodes.StackedBase.CHARSET_LENGTH_ANY;
			MIN_MSG_LENGTH_OF_CHARSET_A = 0;
			MIN_MSG_LENGTH_OF_CHARSET_B = 0;

			defSegmentWidth = 2;
		}

		protected override bool validate(int aCharVal)
		{
			// Only character values 0 to 127 are accepted.
			return (0 <= aCharVal) && ( aCharVal  <= 127);
		}

		public override int[] validate(int[] srcValSeq)
		{
			return Gs1MessageEncoder.filterFunctionCharacter(srcValSeq);
		}
       
        public override int[] convertCodeword(Gs1MessageEncoder userInput)
        {
            // A message the GS1 parser rejects gives null before the segment width is touched.
            if (Gs1Parsing.Gs1Parser.parseStringToGS1Message(writer.data) == null)
            {
                return null;
            }
            // Example: a column count of 3 sets a width of 6; counts giving a width outside 2 to
            // 20 are ignored by setSegmentWidth, and the previous width stays.
            setSegmentWidth(2 * writer.columnCount);
            return StackedSymbolEncoder.encodeMessage(userInput.getValidMsgValSeq(true), defSegmentWidth);
        }

		public override int[] appendCheckSum(int[] codewordSeq)
		{			
			// Returns the sequence unchanged, so the checksum branch in convertToHRI adds nothing
			// to the text.
			return codewordSeq; 
		}

        public override BarElement[] translate(int[] codewordSeq)
        {
            return null;
        }

        public BarElement[][] translate2D(int[] codewordSeq)
        {
            if (codewordSeq == null || codewordSeq.Length == 0)
            {
                return null;
            }

            // Segments are the codeword count plus one, divided by the width and rounded up.
            // Example: 5 codewords with width 4 give 6 / 4 = 1 with remainder 2, so 2 segments.
            int segmentsCount = (codewordSeq.Length + 1) / this.defSegmentWidth;
            bool isIncomplete = (codewordSeq.Length + 1) % this.defSegmentWidth != 0;

            if (isIncomplete)
            {
                segmentsCount++;
            }

            // Each segment row but the last is followed by three separator rows, so 2 segments
            // give 5 rows, with rows 0 and 4 holding data.
            int rowCount = segmentsCount * 4 - 3;
            // Example: width 4 gives 4 / 2 × 49 + 4 = 102 columns.
            int displayColumns = defSegmentWidth / 2 * PAIR_MODULES + 4;
            int columnWidth = getColumnWidth(defSegmentWidth);

            BarElement[][] msgBarElements = new BarElement[rowCount][];
            int[][] bits = new int[rowCount][];

            for (int i = 0; i < msgBarElements.Length; i++)
            {
                msgBarElements[i] = new BarElement[displayColumns];

                for (int j = 0; j < msgBarElements[i].Length; j++)
                {
                    msgBarElements[i][j] = new BarElement();
                }

                bits[i] = new int[displayColumns];
            }

            int[] symbolCharacter = StackedSymbolEncoder.getSymbolElementWidths(codewordSeq);

            for (int i = 0; i < segmentsCount; i++)
            {
                bool needsReverse = false;
                bool extraGuard = false;

                // Direction alternates only for widths that are a multiple of 4; then odd-numbered
                // segments run right to left.
                if (defSegmentWidth % 4 == 0)
                {
                    needsReverse = i % 2 != 0;
                }
                // A final incomplete segment of an odd count of pairs that would run backwards
                // runs forward instead and starts with an extra guard pattern, which moves x on by one.
                if (i == segmentsCount - 1)
                {
                    if (isIncomplete && needsReverse && (codewordSeq.Length + 2) % defSegmentWidth / 2 % 2 == 1)
                    {
                        needsReverse = false;
                        extraGuard = true;
                    }
                }

                // Every segment row opens with two modules: light then dark for even segments,
                // dark then light for odd ones.
                bits[i * 4][0] = (i % 2 == 0) ? BAR_LIGHT : BAR_DARK;
                bits[i * 4][1] = (i % 2 == 0) ? BAR_DARK : BAR_LIGHT;

                int x = 2;
                if (extraGuard)
                {
                    bits[i * 4][0] = BAR_LIGHT;
                    bits[i * 4][1] = BAR_LIGHT;
                    bits[i * 4][2] = BAR_DARK;
                    x++;
                }

                // A backward segment mirrors its elements within its own width: 17 modules a
                // character and 15 a finder pattern of each pair.
                int inRow = System.Math.Min(defSegmentWidth, codewordSeq.Length + 1 - i * defSegmentWidth);

                // Segment i reads columnWidth - 4 widths from symbolCharacter, starting at i times
                // that count; with width 4 that is 42 widths a segment. Indices past the end are
                // skipped, so a short last segment stops early.
                for (int j = 0; j < columnWidth - 4; j++)
                {
                    if ((i * (columnWidth - 4) + j) < symbolCharacter.Length)
                    {
                        for (int k = (i * (columnWidth - 4) + j), l = 0; l < symbolCharacter[k]; l++)
                        {
                            int index;
                            if (needsReverse)
                            {
                                // Example: a full width-4 row has inRow 4, so the base is 17 × 4 +
                                // 15 × 2 + 3 = 101, and the first module, with x at 2, lands at
                                // column 99, filling leftwards.
                                index = 17 * inRow + 15 * ((inRow + 1) / 2) + 3 - x++;
                            }
                            else
                            {
                                index = x++;
                            }
                            // Elements even-indexed in the whole symbol come out light (0) and
                            // odd-indexed ones dark (1). The neighbouring separator rows get the
                            // inverse, except below the last segment and above the first.
                            bits[i * 4][index] = k % 2;
                            if (i != segmentsCount - 1)
                            {
                                bits[i * 4 + 1][index] = bits[i * 4][index] == BAR_LIGHT ? BAR_DARK : BAR_LIGHT;
                            }
                            if (i != 0)
                            {
                                bits[i * 4 - 1][index] = bits[i * 4][index] == BAR_LIGHT ? BAR_DARK : BAR_LIGHT;
                            }
                            // For elements at offsets 8, 10 and 32 within each 42-element block,
                            // the separator module is instead the inverse of the neighbour written
                            // just before it: index - 1 going forward, index + 1 going backward.
                            if (k % 42 == 8 || k % 42 == 10 || k % 42 == 32)
                            {
                                int neighbourIndex = (!needsReverse) ? index - 1 : index + 1;

                                if (i != segmentsCount - 1)
                                {
                                    bits[i * 4 + 1][index] = bits[i * 4 + 1][neighbourIndex] == BAR_LIGHT ? BAR_DARK : BAR_LIGHT;
                                }
                                if (i != 0)
                                {
                                    bits[i * 4 - 1][index] = bits[i * 4 - 1][neighbourIndex] == BAR_LIGHT ? BAR_DARK : BAR_LIGHT;
                                }
                            }
                        }
                    }
                }

                if (extraGuard)
                {
                    // The separator keeps its first four columns after the extra one light.
                    bits[i * 4 - 1][4] = BAR_LIGHT;
                }
                // C# evaluates the left index before the right side, so x - 2 here is the last
                // element module: the next column gets its inverse and the column after that gets
                // a copy of it.
                bits[i * 4][x++] = (bits[i * 4][x - 2] == BAR_DARK) ? BAR_LIGHT : BAR_DARK;
                bits[i * 4][x] = (bits[i * 4][x - 2] == BAR_DARK) ? BAR_DARK : BAR_LIGHT;

                // Only the last segment row marks its unused tail, which the separator loop below
                // reads.
                if (i == segmentsCount - 1)
                {
                    for (int j = x + 1; j < displayColumns; j++)
                    {
                        bits[i * 4][j] = LINKED_SEGMENT;
                    }
                }

                insertPattern(msgBarElements[i * 4], 0, bits[i * 4], false);
            }

            // Between segments j and j + 1 the three separator rows keep their first and last four
            // columns light; the middle row alternates, light on even columns and dark on odd.
            for (int j = 0; j < segmentsCount - 1; j++)
            {
                for (int i = 0; i < displayColumns; i++)
                {
                    if (i < 4 || i >= displayColumns - 4)
                    {
                        bits[j * 4 + 1][i] = BAR_LIGHT;
                        bits[j * 4 + 2][i] = BAR_LIGHT;
                        bits[j * 4 + 3][i] = BAR_LIGHT;
                    }
                    else
                    {
                        bits[j * 4 + 2][i] = (i % 2 == 0) ? BAR_LIGHT : BAR_DARK;
                        // Where the segment row below is unused, the lower separator row is
                        // cleared to light from here back four columns.
                        if (bits[j * 4 + 4][i] == LINKED_SEGMENT)
                        {
                            // Writes to i-k with k up to 4, so that the last four columns of the
                            // row below stay free too. This is in range because the check only
                            // runs when i is 4 or more.
                            for (int k = 0; k <= 4; k++)
                            {
                                bits[j * 4 + 3][i - k] = BAR_LIGHT;
                            }
                        }
                    }
                }

                // Separator rows pass true so their modules get a height of 1; segment rows leave
                // the height unset here.
                insertPattern(msgBarElements[j * 4 + 1], 0, bits[j * 4 + 1], true);
                insertPattern(msgBarElements[j * 4 + 2], 0, bits[j * 4 + 2], true);
                insertPattern(msgBarElements[j * 4 + 3], 0, bits[j * 4 + 3], true);
            }

            return msgBarElements;
        }

		public override BarElement[][] encodeCodewordsToBarMatrix(int[] codewordSeq)
		{
			return translate2D(codewordSeq);
		}

		private int getColumnWidth(int segmentWidth)
		{
			// 8 modules per character, 5 per pair of characters, and 4 more. Example: width 4
			// gives 32 + 10 + 4 = 46.
			return segmentWidth * 8 + segmentWidth / 2 * 5 + 2 + 2;
		}

		/// <summary>
		/// A source value of 1 becomes element type 0 (drawn dark) and anything else becomes type 1
		/// (drawn light), so LINKED_SEGMENT renders like BAR_LIGHT. Returns the next free position.
		/// </summary>
		private int insertPattern(BarElement[] toBits, int position, int[] fromBits, bool separatorRow)
		{
			int index = position;
			for (int i = 0; i < fromBits.Length; i++)
			{
				if (fromBits[i] == 1)
				{
					toBits[index].setType(0);
				}
				else
				{
					toBits[index].setType(1);
				}

				toBits[index].setModuleWidth(1f);
				if (separatorRow)
				{
					toBits[index].setModuleHeight(1f);
				}
				toBits[index].setInterval(false);			
				index++;
			}
			return index;
		}

		public override TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum)
		{
			// Gives one text line built from the message values; values at or above 0x7F are left
			// out by convertToString.
			TextPlacement[] bcHRI = new TextPlacement[1];
			bcHRI[0] = new TextPlacement();

			if (hasChecksum && DEFAULT_SHOW_CHECKSUM)
			{
				msgSeqVal = appendCheckSum(msgSeqVal);
			}

			bcHRI[0].textStr = StringCodec.convertToString(msgSeqVal);
			bcHRI[0].distanceY = DEFAULT_TEXT_MARGIN;

			return bcHRI;
		}

		public int getSegmentWidth()
		{
			return defSegmentWidth;
		}

		public void setSegmentWidth(int segmentWidth)
		{
			// Out-of-range or odd widths are ignored without error, leaving the current width.
			if (segmentWidth < 2 || segmentWidth > 20)
			{				
				return;
			}

			if (segmentWidth % 2 != 0)
			{
				return;
			}

			defSegmentWidth = segmentWidth;
		}
	}
}
