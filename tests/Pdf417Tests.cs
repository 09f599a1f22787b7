/*
 * Draws PDF417 and MicroPDF417 with the Matrix control and checks them by ZXing read-back, by
 * image size in modules and rows, and by module dumps compared with reference strings. Rows
 * returns the row count, or 0 when the symbol cannot be drawn, so capacity limits are easy to
 * assert. Each row count follows from the codewords the data mode produces plus the level's check
 * codewords, spread over the columns. Macro PDF417 segments are checked through ZXing's PDF417
 * metadata.
 */
using System;
using System.Drawing;
using System.Linq;
using FenriFen.Barcode.Control;
using Xunit;
using ZXing;
using ZXing.PDF417;

namespace FenriFen.Barcode.Tests
{
    public class Pdf417Tests
    {
        /// <summary>
        /// The defaults are ECL 3 and 6 data columns.
        /// </summary>
        private static Matrix Pdf(string data, PDFECL ecl = PDFECL.ECL_3, int columns = 6)
        {
            return new Matrix { BarcodeType = MatrixBarcode.PDF_417, Valid_Data = data, ECL_PDF417 = ecl, Column_Count = columns };
        }

        /// <summary>
        /// 20 characters repeated 50 times make 1000 characters.
        /// </summary>
        private static readonly string Text1000 = string.Concat(Enumerable.Repeat("PDF417 stacks rows; ", 50));
        private static readonly string Digits1000 = string.Concat(Enumerable.Repeat("0123456789", 100));

        [Fact]
        public void Pdf417ReadsBackAtEveryLevel()
        {
            foreach (PDFECL ecl in new[] { PDFECL.ECL_0, PDFECL.ECL_3, PDFECL.ECL_8 })
            {
                // 1000 characters take 10 columns; at ECL 8 (512 check codewords) only digits fit.
                Assert.Equal("Hello, PDF417!", Read.Text(Pdf("Hello, PDF417!", ecl).draw(), BarcodeFormat.PDF_417));
                Assert.Equal("1234567890123456789012345678901234567890", Read.Text(Pdf("1234567890123456789012345678901234567890", ecl).draw(), BarcodeFormat.PDF_417));
                Assert.Equal("\u00c8\u00e9 caf\u00e9 \u00ff", Read.Text(Pdf("~200~233 caf~233 ~255", ecl).draw(), BarcodeFormat.PDF_417));
                Assert.Equal(Digits1000, Read.Text(Pdf(Digits1000, ecl, 10).draw(), BarcodeFormat.PDF_417));
                if (ecl != PDFECL.ECL_8)
                {
                    Assert.Equal(Text1000, Read.Text(Pdf(Text1000, ecl, 10).draw(), BarcodeFormat.PDF_417));
                }
            }
        }

        [Fact]
        public void DefaultRowsAreThreeModulesTallAndTruncatedReads()
        {
            // 6 data columns, 6 rows; modules 2 px wide, rows 6 px tall.
            Bitmap image = Pdf("012345").draw();
            // Each row has 69 modules of start, stop and row indicators plus 17 modules per data
            // column: (69 + 102) x 2 px = 342.
            Assert.Equal((69 + 17 * 6) * 2, image.Width);
            Assert.Equal(6, image.Height / 6);
            // Pixel rows 0 and 5 match and row 6 differs, so the first row is 6 pixels (3 modules)
            // tall.
            Assert.True(Read.Runs(image, 0, 2) == Read.Runs(image, 5, 2) && Read.Runs(image, 5, 2) != Read.Runs(image, 6, 2));
            Assert.Equal("012345", Read.Text(image, BarcodeFormat.PDF_417));
            Matrix truncated = Pdf("Compact PDF417");
            truncated.Truncated = true;
            image = truncated.draw();
            // Truncated drops the right row indicator and shortens the stop pattern to one module,
            // so a row has 35 fixed modules instead of 69.
            Assert.Equal((35 + 17 * 6) * 2, image.Width);
            Assert.Equal("Compact PDF417", Read.Text(image, BarcodeFormat.PDF_417));
        }

        [Fact]
        public void MacroPdf417SetCarriesIndexAndCount()
        {
            for (int i = 1; i <= 3; i++)
            {
                Matrix part = Pdf("Part " + i);
                part.Structured_Append = true;
                part.Symbol_Index = i;
                part.Symbol_Count = 3;
                Result result = Read.Decode(part.draw(), BarcodeFormat.PDF_417);
                PDF417ResultMetadata macro = (PDF417ResultMetadata)result.ResultMetadata[ResultMetadataType.PDF417_EXTRA_METADATA];
                Assert.Equal("Part " + i, result.Text);
                // Symbol_Index counts from 1, while ZXing's SegmentIndex counts from 0.
                Assert.Equal(i - 1, macro.SegmentIndex);
                Assert.Equal(3, macro.SegmentCount);
                Assert.Equal(i == 3, macro.IsLastSegment);
            }
            Matrix wrong = Pdf("Part");
            wrong.Structured_Append = true;
            wrong.Symbol_Index = 4;
            wrong.Symbol_Count = 3;
            // An index above the count fails.
            Assert.Null(wrong.drawToBytes());
        }

        /// <summary>Rows of the symbol (6 px each) for data in a mode, with 2 columns and ECL 0.</summary>
        private static int Rows(string data, PDFDataMode mode, int rowCount = 3, int columns = 2, PDFECL ecl = PDFECL.ECL_0)
        {
            Matrix m = Pdf(data, ecl);
            m.DataMode_PDF417 = mode;
            m.Column_Count = columns;
            // Row_Count is a minimum; the symbol grows past it when the data needs more rows.
            m.Row_Count = rowCount;
            byte[] png = m.drawToBytes();
            if (png == null)
            {
                return 0;
            }
            // The PNG bytes are decoded so the symbol's read-back is checked before its height is
            // measured.
            using (Bitmap image = new Bitmap(new System.IO.MemoryStream(png)))
            {
                Assert.Equal(data, Read.Text(image, BarcodeFormat.PDF_417));
                return image.Height / 6;
            }
        }

        [Fact]
        public void CompactionFollowsTheDataMode()
        {
            string digits = "1234567890123456789012345678901234567890";
            // Numeric: descriptor, 902, 14 codewords; text: 900 and 21; byte: 901, 30 and 4; 2 check codewords.
            Assert.Equal(9, Rows(digits, PDFDataMode.Auto));
            Assert.Equal(9, Rows(digits, PDFDataMode.Numeric));
            // Text mode: 1 + 1 + 21 + 2 = 25 codewords need 13 rows. Byte mode: 1 + 1 + 30 + 4 + 2
            // = 38 codewords need 19 rows.
            Assert.Equal(13, Rows(digits, PDFDataMode.Text));
            Assert.Equal(19, Rows(digits, PDFDataMode.Byte));
            // Auto: text, 13 digits as numeric, bytes: 900 and 3, 902 and 5, 901 and 3.
            Assert.Equal(9, Rows("Lot 1234567890123 \u00e9\u00e8", PDFDataMode.Auto));
            Matrix utf8 = Pdf("~195~169t~195~169");
            // ECI 26 makes the UTF-8 bytes of é read back as é.
            utf8.ECI = 26;
            Assert.Equal("\u00e9t\u00e9", Read.Text(utf8.draw(), BarcodeFormat.PDF_417));
            // An ECI escape inside the data takes effect from that point, after the plain "ab".
            Assert.Equal("abcaf\u00e9", Read.Text(Pdf("ab~7000026caf~195~169").draw(), BarcodeFormat.PDF_417));
            Matrix eci = Micro("caf~195~169", MicroPDFVersion.V1X11);
            eci.ECI = 26;
            // Setting ECI 26 on the property and placing the escape at the start of the data give
            // identical modules.
            Assert.Equal(Read.Hex(eci.draw(), 2, 6, 4, ","), Read.Hex(Micro("~7000026caf~195~169", MicroPDFVersion.V1X11).draw(), 2, 6, 4, ","));
            // Data that the forced mode cannot encode fails, so Rows returns 0.
            Assert.Equal(0, Rows("12A", PDFDataMode.Numeric));
            Assert.Equal(0, Rows("A\u00e9", PDFDataMode.Text));
        }

        [Fact]
        public void RowsGrowWithDataAndLevel()
        {
            // "AB" needs fewer rows than the default minimum of 3, so 3 rows are drawn; a minimum
            // of 10 gives 10.
            Assert.Equal(3, Rows("AB", PDFDataMode.Auto));
            Assert.Equal(10, Rows("AB", PDFDataMode.Auto, 10));
            // ECL 2 uses 8 check codewords instead of 2, which doubles the rows.
            Assert.Equal(6, Rows("AB", PDFDataMode.Auto, 3, 2, PDFECL.ECL_2));
            // 250 digits in one column: 5 groups of 44 digits make 75 codewords and the last 30
            // digits make 11. Adding 902, the descriptor and 2 check codewords gives 90, the most
            // rows a symbol has. 270 digits need 97 codewords and fail.
            Assert.Equal(90, Rows(Digits1000.Substring(0, 250), PDFDataMode.Auto, 3, 1));
            Assert.Equal(0, Rows(Digits1000.Substring(0, 270), PDFDataMode.Auto, 3, 1));
            // 1000 text characters need more codewords than the 928-codeword limit leaves after
            // ECL 8's 512 check codewords.
            Assert.Equal(0, Rows(Text1000, PDFDataMode.Auto, 3, 30, PDFECL.ECL_8));
            // 31 columns exceeds the 30-column maximum.
            Assert.Equal(0, Rows("AB", PDFDataMode.Auto, 3, 31));
        }

        private static Matrix Micro(string data, MicroPDFVersion version)
        {
            return new Matrix { BarcodeType = MatrixBarcode.MicroPDF417, Valid_Data = data, Version_microPDF417 = version };
        }

        [Fact]
        public void MicroPdf417DrawsZintsModules()
        {
            // zint -b 84 --cols=N -d DATA --dump
            Assert.Equal(Zint12345, Read.Hex(Micro("12345", MicroPDFVersion.V1X11).draw(), 2, 6, 4, ","));
            Assert.Equal(ZintText, Read.Hex(Micro("MicroPDF417 text", MicroPDFVersion.V2X8).draw(), 2, 6, 4, ","));
            Assert.Equal(Zint60, Read.Hex(Micro("MicroPDF417 is a compact two dimensional barcode type 123456", MicroPDFVersion.V4X4).draw(), 2, 6, 4, ","));
        }

        [Fact]
        public void MicroPdf417GrowsToTheNextSizeAndFailsBeyondTheLargest()
        {
                        // 902 and 14 codewords: 1X24 is the first 1-column size with 16 data codewords.
            Assert.Equal(24, Micro(Digits1000.Substring(0, 40), MicroPDFVersion.V1X11).draw().Height / 6);
            // Data smaller than the chosen version keeps that version, 8 rows for 2X8.
            Assert.Equal(8, Micro("12345", MicroPDFVersion.V2X8).draw().Height / 6);
            // 300 text characters exceed every MicroPDF417 size, so the symbol fails.
            Assert.Null(Micro(Text1000.Substring(0, 300), MicroPDFVersion.V1X11).drawToBytes());
        }

        private const string Zint12345 = "C8A18C9CD4,E8BC115ED4,ECA99F1E54,CCB4161C54,DCA37D1854,DEB247D8D4,CEB9D41894,EEB8CE5C94,E6A0A3DE94,F6B5181EB4,F2BEB71EA4";
        private const string ZintText = "C8A18C9F35EE6A,E8B2E1189D0F6A,ECA0E997046F2A,CCBED794306E2A,DCBCBB986F4C2A,DEBF2C978CCC6A,CEA18C9DD40C4A,EEB9761CCE4E4A,E6AE4610E46F4A,F6B3199A3BCF5A,F2BC28541E8F52";
        private const string Zint60 = "DD218C9F35EB13B21931A0DD2,D92FB3DB07AB1B4389E8A0D92,D9ACDE13EECA1AF211FAE6D9A,DBB44C18B1CA3BEAF98518DBA,DB377D161F2A334E11ECE6DB2,DA26271C8FAA72237DBA70DA2,D235EF9EE6EA626E3194C0D22,D6311C5E2A0AE305D1EB9CD62,D72883DF2F6AC31F258F92D72,D7A18C90C64A4218C96304D7A,D3BCCC5C468B43CEE5785ED3A,D32F411857C942D879113CD32,D13DD310B9C96270E98EC8D12,D1B9BCD1DFA973D42193C6D1A,D0A50F1FA68B72117915E0D0A";
    }
}
