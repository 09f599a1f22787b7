/*
 * Builds a square map telling which data byte and bit each module of a small symbol carries.
 * GetBytePosMatrix sizes the matrix from QRCodeAPI.VersWidth and marks every cell -1. It then
 * writes format bits, the separator, timing patterns and one finder at the top left. Next it
 * zigzags through column pairs from the right and labels each cell still at -1 with its byte and
 * bit. All helpers write the same static fields, so each call replaces the matrix of the one
 * before, and the returned array is that shared field.
 */
namespace QrCode
{
    class QrMatrixBuilder
    {
        private static int m_nVersion;
        private static int[][] m_matrix;
        private static int m_versWidth;
        private static int m_versHeight;

        // Micro QR format information (symbol number, mask), masked with 0x4445, not QR Code's 0x5412.
        static int[] FORMAT = { 
						 0x4445, 0x4172, 0x4E2B, 0x4B1C, 0x55AE, 0x5099, 0x5FC0, 0x5AF7, 0x6793, 0x62A4, 0x6DFD, 0x68CA, 0x7678, 0x734F, 0x7C16, 0x7921,
						 0x06DE, 0x03E9, 0x0CB0, 0x0987, 0x1735, 0x1202, 0x1D5B, 0x186C, 0x2508, 0x203F, 0x2F66, 0x2A51, 0x34E3, 0x31D4, 0x3E8D, 0x3BBA
                };

        /// <summary>
        /// Writes the cells row,j and j,row for j from from up to to, so a line is set together
        /// with its mirror across the diagonal.
        /// </summary>
        private static void SetMirroredLine(int row, int from, int to, int val)
        {
            for (int j = from; j < to; j++)
            {
                m_matrix[row][j] = val;
                m_matrix[j][row] = val;
            }
        }

        /// <summary>
        /// Sets a cell and its mirror across the diagonal.
        /// </summary>
        private static void SetDot(int y, int x, int val)
        {
            m_matrix[y][x] = val;
            m_matrix[x][y] = val;
        }

        /// <summary>
        /// Bits 0 to 7 of the chosen format word go down column 8, rows 1 to 8; bits 8 to 14 go
        /// along row 8 from column 7 back to column 1.
        /// </summary>
        private static void AppendTopLeftFormat(int formatIndex)
        {
            for (int i = 0; i < 8; i++)
            {
                m_matrix[i + 1][8] = (FORMAT[formatIndex] >> i) & 1;
            }

            for (int i = 8; i < 15; i++)
            {
                m_matrix[8][15 - i] = (FORMAT[formatIndex] >> i) & 1;
            }
        }

        private static void AppendFinderSeparator()
        {
            SetMirroredLine(7, 0, 8, 0);
        }

        /// <summary>
        /// Row 0 and column 0 alternate, starting with 1 at index 0; the finder placed afterwards
        /// overwrites their first seven cells.
        /// </summary>
        private static void SetTimingPatterns()
        {
            for (int j = 0; j < m_versWidth; j++)
            {
                m_matrix[0][j] = (j % 2 == 0) ? 1 : 0;
                m_matrix[j][0] = (j % 2 == 0) ? 1 : 0;
            }
        }

        private static void AppendFinderCenter(int x, int y)
        {
            // Cells whose larger offset from the centre is exactly 2 become 0 and all others in
            // the 7 × 7 block become 1, giving a dark 3 × 3 centre, a light ring and a dark
            // border.
            for (int yy = (x - 3); yy <= (x + 3); yy++)
            {
                for (int xx = (y - 3); xx <= (y + 3); xx++)
                {
                    int xx1 = yy - x;
                    int yy1 = xx - y;
                    m_matrix[yy][xx] = (
                        (xx1 == 2 || xx1 == -2) && (yy1 <= 2 && yy1 >= -2) ||
                        (yy1 == 2 || yy1 == -2) && (xx1 <= 2 && xx1 >= -2)
                        ) ? 0 : 1;
                }
            }
        }

        private static void AppendAlignCenter(int x, int y)
        {
            // Same rule on a 5 × 5 block at offset 1: a dark centre cell, a light ring and a dark
            // border.
            for (int yy = (x - 2); yy <= (x + 2); yy++)
            {
                for (int xx = (y - 2); xx <= (y + 2); xx++)
                {
                    int xx1 = yy - x;
                    int yy1 = xx - y;
                    m_matrix[yy][xx] = (
                        (xx1 == 1 || xx1 == -1) && (yy1 <= 1 && yy1 >= -1) ||
                        (yy1 == 1 || yy1 == -1) && (xx1 <= 1 && xx1 >= -1)
                        ) ? 0 : 1;
                }
            }
        }

        public static int[][] GetBytePosMatrix(int nVer, int maskPattern, int nSize)
        {
            m_nVersion = nVer;
            m_versWidth = QRCodeAPI.VersWidth[m_nVersion];
            // Height also comes from VersWidth, so the matrix is always square.
            m_versHeight = QRCodeAPI.VersWidth[m_nVersion];

            m_matrix = new int[m_versWidth][];

            for (int j = 0; j < m_versWidth; j++)
            {
                m_matrix[j] = new int[m_versHeight];

                for (int xx = 0; xx < m_versHeight; xx++)
                {
                    m_matrix[j][xx] = -1;
                }
            }

            // The format word index is nVer × 4 + maskPattern; nVer 2 with mask 1 selects entry 9,
            // and the table has 32 entries.
            AppendTopLeftFormat(nVer * 4 + maskPattern);
            AppendFinderSeparator();
            SetTimingPatterns();

            AppendFinderCenter(3, 3);

            int bitNumber = 8;
            int bytenum = 1;

            // Column pairs are taken from the right edge; when x is a multiple of 4 the pair is
            // read bottom to top, otherwise top to bottom, and within a row the right column comes
            // before the left.
            for (int x = 0; x < (m_versHeight - 2); x += 2)
            {
                for (int y = 0; y < m_versWidth; y++)
                {
                    int yy = (x % 4 == 0) ? (m_versWidth - 1 - y) : y;
                    int xx = m_versHeight - x - 1;

                    for (int b = 0; b < 2; b++)
                    {
                        if (m_matrix[yy][xx] == -1)
                        {
                            // Labels are byte number × 10 + bit number, with bits counting down
                            // from 8; byte 3 bit 5 gives 35. Cells after the last of nSize bytes
                            // get 9.
                            m_matrix[yy][xx] = (bytenum <= nSize) ? bytenum * 10 + bitNumber : 9;
                            bitNumber--;
                            if (bitNumber == 0)
                            {
                                bitNumber = 8;
                                // For these versions the byte after the one just finished gets
                                // only 4 bits: byte 3 for version 0, byte 11 for version 3 and
                                // byte 9 for version 4.
                                if (nVer == 0 && bytenum == 2)
                                {
                                    bitNumber = 4;
                                }
                                if (nVer == 3 && bytenum == 10)
                                {
                                    bitNumber = 4;
                                }
                                if (nVer == 4 && bytenum == 8)
                                {
                                    bitNumber = 4;
                                }
                                bytenum++;
                            }
                        }
                        xx--;
                    }
                }
            }

            return m_matrix;
        }

    }
}
