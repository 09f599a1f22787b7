/*
 * Checks Data Matrix output from the Matrix control by drawing symbols and then either decoding
 * them with ZXing through the Read helpers or comparing image sizes and module dumps. DM draws
 * every symbol at 4 pixels per module, so an image width divided by 4 gives the symbol size in
 * modules. Invalid settings show up in two ways: draw throws an exception with the message
 * "Barcode Setting Error", while drawToBytes returns null.
 */
using System;
using System.Drawing;
using FenriFen.Barcode.Control;
using Xunit;
using ZXing;

namespace FenriFen.Barcode.Tests
{
    public class DataMatrixTests
    {
        /// <summary>
        /// The format is the smallest size allowed. Data that outgrows it moves to a larger size of
        /// the same shape, as SizesGrowWithinTheirShape checks.
        /// </summary>
        private static Matrix DM(string data, DMDataMode mode = DMDataMode.Auto, DMFormatMode format = DMFormatMode.F10X10)
        {
            return new Matrix { BarcodeType = MatrixBarcode.DataMatrix, Valid_Data = data, Width_X = 4, DataMode_DataMatrix = mode, FormatMode_DataMatrix = format };
        }

        private static string Text(Matrix matrix)
        {
            return Read.Text(matrix.draw(), BarcodeFormat.DATA_MATRIX);
        }

        [Fact]
        public void DataMatrixReadsBackAtTheSmallestSize()
        {
            // Six digits are three digit-pair codewords and fit the 10x10 symbol, which is 10
            // modules x 4 px = 40 pixels wide.
            Bitmap image = DM("012345").draw();
            Assert.Equal(40, image.Width);
            Assert.Equal("012345", Read.Text(image, BarcodeFormat.DATA_MATRIX));
        }

        [Fact]
        public void EachEncodationReadsBack()
        {
            foreach (DMDataMode mode in new[] { DMDataMode.Auto, DMDataMode.ASCII, DMDataMode.C40, DMDataMode.Text, DMDataMode.Base256 })
            {
                Assert.Equal("Hello, World! 2024", Text(DM("Hello, World! 2024", mode)));
            }
            // X12 and Edifact are tried at every length from 1 to 9, so every partial triple or
            // quadruple left at the end of the data must also read back.
            foreach (DMDataMode mode in new[] { DMDataMode.X12, DMDataMode.Edifact })
            {
                for (int length = 1; length <= 9; length++)
                {
                    Assert.Equal("AB1 C>2*3".Substring(0, length), Text(DM("AB1 C>2*3".Substring(0, length), mode)));
                }
            }
            // Digit pairs and C40 triples make the symbol smaller than the ASCII letters.
            Assert.Equal(20 * 4, DM("ABCDEFGHIJKLMNOPQRSTU", DMDataMode.ASCII).draw().Width);
            Assert.Equal(18 * 4, DM("ABCDEFGHIJKLMNOPQRSTU", DMDataMode.C40).draw().Width);
            // Eight digits are four pair codewords, which fit the 12x12 size: 12 x 4 = 48 pixels.
            Assert.Equal(12 * 4, DM("12345678").draw().Width);
        }

        [Fact]
        public void BytesAboveAsciiAndEciReadBack()
        {
            // With Process_Tilde set, ~NNN stands for the byte with that decimal value, so ~200
            // reads as U+00C8.
            Matrix bytes = DM("~200~201abc~255", DMDataMode.Base256);
            bytes.Process_Tilde = true;
            Assert.Equal("\u00c8\u00c9abc\u00ff", Text(bytes));
            foreach (DMDataMode mode in new[] { DMDataMode.ASCII, DMDataMode.C40, DMDataMode.Text })
            {
                Matrix upper = DM("A~200b~233C", mode);
                upper.Process_Tilde = true;
                Assert.Equal("A\u00c8b\u00e9C", Text(upper));
            }
            // ~195~188 and ~195~159 are the UTF-8 bytes of ü and ß. ECI 26 makes the reader decode
            // them as UTF-8.
            Matrix eci = DM("Gr~195~188~195~159e");
            eci.Process_Tilde = true;
            eci.ECI = 26;
            Assert.Equal("Gr\u00fc\u00dfe", Text(eci));
            // An in-data ~7 escape with the six digits 000026 selects ECI 26 and gives the same
            // text, even though the ECI property now says 3.
            eci.ECI = 3;
            eci.Valid_Data = "~7000026Gr~195~188~195~159e";
            Assert.Equal("Gr\u00fc\u00dfe", Text(eci));
        }

        [Fact]
        public void Gs1DataStartsWithFnc1()
        {
            Matrix gs1 = DM("(01)09501101530003(17)140704(10)AB-123(21)7");
            gs1.Fnc1Mode = FNC1.FNC1_1;
            // ]d2 is the symbology identifier reported for a Data Matrix that begins with FNC1.
            Result result = Read.Decode(gs1.draw(), BarcodeFormat.DATA_MATRIX, true);
            Assert.Equal("]d2", result.ResultMetadata[ResultMetadataType.SYMBOLOGY_IDENTIFIER]);
            // A separator only after the variable-length AI 10.
            Assert.Equal("01095011015300031714070410AB-123\u001d217", result.Text.TrimStart('\u001d'));
        }

        [Fact]
        public void SizesGrowWithinTheirShape()
        {
            string text = "THIS IS A RECTANGLE 0123456789";
            // F8X18 is rectangular. The 30 characters outgrow it, so the symbol moves to the 12x36
            // rectangle rather than to a square.
            Bitmap rectangle = DM(text, DMDataMode.Auto, DMFormatMode.F8X18).draw();
            Assert.Equal(new Size(36 * 4, 12 * 4), rectangle.Size);
            Assert.Equal(text, Read.Text(rectangle, BarcodeFormat.DATA_MATRIX));
            // A format larger than the data needs is kept, so AB12 still draws at 16x48 and at
            // 26x26.
            Assert.Equal(new Size(48 * 4, 16 * 4), DM("AB12", DMDataMode.Auto, DMFormatMode.F16X48).draw().Size);
            Assert.Equal(26 * 4, DM("AB12", DMDataMode.Auto, DMFormatMode.F26X26).draw().Width);
            // 3116 digits are 1558 digit pairs, exactly the data capacity of 144x144, the largest
            // size. One more digit no longer fits, and draw throws.
            string digits = new string('9', 3116);
            Bitmap largest = DM(digits).draw();
            Assert.Equal(144 * 4, largest.Width);
            Assert.Equal(digits, Read.Text(largest, BarcodeFormat.DATA_MATRIX));
            Assert.Equal("Barcode Setting Error", Assert.ThrowsAny<Exception>(() => DM(digits + "9").draw()).Message);
            // 16x48 holds 49 data codewords. 98 digits fill them as pairs, while 99 need a 50th
            // codeword, so drawToBytes returns null.
            Assert.Null(DM(new string('9', 99), DMDataMode.Auto, DMFormatMode.F16X48).drawToBytes());
            Assert.NotNull(DM(new string('9', 98), DMDataMode.Auto, DMFormatMode.F16X48).drawToBytes());
            // The euro sign lies outside the single-byte range and cannot be drawn here.
            Assert.Null(DM("\u20ac").drawToBytes());
        }

        [Fact]
        public void StructuredAppendWritesItsHeader()
        {
            Matrix part = DM("123456");
            part.Structured_Append = true;
            part.Symbol_Index = 2;
            part.Symbol_Count = 3;
            // zint -b 71 --square --structapp=2,3 -d 123456 --dump
            Assert.Equal(ZintStructuredAppend, Read.Hex(part.draw(), 4, 4, 8, " "));
            // A structured-append count of 1 is rejected.
            part.Symbol_Count = 1;
            Assert.Null(part.drawToBytes());
        }

        [Fact]
        public void MacroAndReaderProgrammingLeadTheSymbol()
        {
            // ~m5 and ~m6 wrap the data in the 05 and 06 macro header and trailer, which the
            // reader expands in full.
            Assert.Equal("[)>\u001e05\u001dABC\u001e\u0004", Text(DM("~m5ABC")));
            Assert.Equal("[)>\u001e06\u001dABC\u001e\u0004", Text(DM("~m6ABC")));
            // zint -b 71 --square --init -d ABC --dump
            Assert.Equal("AAA AC7 8A4 A03 C22 B51 822 BA7 8CC A05 86A FFF", Read.Hex(DM("~rpABC").draw(), 4, 4, 12, " "));
            // The macro escape is accepted only at the start of the data; anywhere later it fails.
            Assert.Equal("Barcode Setting Error", Assert.ThrowsAny<Exception>(() => DM("A~m5BC").draw()).Message);
        }

        private const string ZintStructuredAppend = "AAA8 8404 B8F0 E3C4 ECE8 E01C A528 F23C C390 CF24 E0E8 F21C C600 FFFC";
    }
}
