/*
 * Draws the remaining one-dimensional symbologies with the Linear control and checks them in two
 * ways. Either ZXing reads the text back, with options for start/stop characters, check characters
 * and full ASCII, or the bar and space widths are compared with reference strings. Check-digit
 * variants are verified by the characters they append. Characters outside each symbology's set
 * must make drawToBytes return null.
 */
using System.Collections.Generic;
using System.Drawing;
using FenriFen.Barcode.Control;
using Xunit;
using ZXing;
using ZXing.Common;

namespace FenriFen.Barcode.Tests
{
    public class LinearSymbologiesTests
    {
        /// <summary>
        /// Margins of 10 on each side give the reader a quiet zone.
        /// </summary>
        private static Linear Symbol(LinearBarcode type, string data)
        {
            return new Linear { BarcodeType = type, Valid_Data = data, Left_Margin = 10, Right_Margin = 10 };
        }

        /// <summary>What ZXing reads with the options given.</summary>
        private static string Text(Linear linear, BarcodeFormat format, DecodingOptions options)
        {
            // The caller's options are completed here, so each test only sets its
            // symbology-specific flag. Limiting the reader to one format keeps ZXing from taking
            // the image for another symbology.
            options.PossibleFormats = new List<BarcodeFormat> { format };
            options.TryHarder = true;
            Result result = new BarcodeReader { Options = options }.Decode(linear.draw());
            // A failed read returns null instead of throwing, so the test fails on its assert.
            return result == null ? null : result.Text;
        }

        [Fact]
        public void CodabarReadsWithItsStartStopAndCheck()
        {
            Linear linear = Symbol(LinearBarcode.Codabar, "40156-$:/.+");
            linear.Codabar_StartChar = CodabarStartStopChar.B;
            linear.Codabar_StopChar = CodabarStartStopChar.D;
            // ReturnCodabarStartEnd keeps the B start and D stop characters in the returned text.
            Assert.Equal("B40156-$:/.+D", Text(linear, BarcodeFormat.CODABAR, new DecodingOptions { ReturnCodabarStartEnd = true }));
            linear = Symbol(LinearBarcode.Codabar, "12345");
            linear.Add_Checksum = true;
            Assert.Equal("123451", Read.Text(linear.draw(), BarcodeFormat.CODABAR));
        }

        [Fact]
        public void Code39ReadsWithItsMod43Check()
        {
            Linear linear = Symbol(LinearBarcode.Code39, "HELLO/WORLD%+ 1");
            linear.Add_Checksum = true;
            // AssumeCode39CheckDigit makes ZXing verify the mod 43 character and strip it, so the
            // text equals the input.
            Assert.Equal("HELLO/WORLD%+ 1", Text(linear, BarcodeFormat.CODE_39, new DecodingOptions { AssumeCode39CheckDigit = true }));
        }

        [Fact]
        public void Code39ExtendedAndCode93ReadFullAscii()
        {
            // UseCode39ExtendedMode turns the shift pairs back into lower case and punctuation.
            Assert.Equal("Hello, world! ~{}", Text(Symbol(LinearBarcode.Code39extension, "Hello, world! ~{}"), BarcodeFormat.CODE_39, new DecodingOptions { UseCode39ExtendedMode = true }));
            Assert.Equal("Hello, $%/+ world!", Read.Text(Symbol(LinearBarcode.Code93, "Hello, $%/+ world!").draw(), BarcodeFormat.CODE_93));
        }

        [Fact]
        public void Itf14ReadsWithItsCheckDigitInsideBearerBars()
        {
            // The 13 digits gain the check digit 3, because weights 3,1,3,… from the left sum to
            // 97.
            Linear linear = Symbol(LinearBarcode.ITF14, "1540014128876");
            linear.BearerBar_Hori = 3;
            Bitmap image = linear.draw();
            Assert.Equal("15400141288763", Read.Text(image, BarcodeFormat.ITF));
            // Top bearer 3 modules (6 px), left bearer 1 module after the 10 px margin, then the quiet zone.
            Assert.True(Read.Dark(image, image.Width / 2, 5) && Read.Dark(image, 11, 20) && !Read.Dark(image, 12, 20));
            // Fourteen digits are accepted only when the last one is the correct check digit. A
            // wrong check digit or a 12-digit input fails.
            Assert.Equal("15400141288763", Read.Text(Symbol(LinearBarcode.ITF14, "15400141288763").draw(), BarcodeFormat.ITF));
            Assert.Null(Symbol(LinearBarcode.ITF14, "15400141288764").drawToBytes());
            Assert.Null(Symbol(LinearBarcode.ITF14, "154001412887").drawToBytes());
        }

        [Fact]
        public void MsiTypesAddTheirCheckDigits()
        {
            // Plain MSI adds no check digit unless Add_Checksum is set, which adds the mod 10
            // digit 4. The odd places from the right form 1357, doubled to 2714 with digit sum 14;
            // adding 6+4+2 gives 26, so the check is 4.
            Assert.Equal("1234567", Read.Text(Symbol(LinearBarcode.MSIplessey, "1234567").draw(), BarcodeFormat.MSI));
            Linear plain = Symbol(LinearBarcode.MSIplessey, "1234567");
            plain.Add_Checksum = true;
            Assert.Equal("12345674", Read.Text(plain.draw(), BarcodeFormat.MSI));
            Assert.Equal("12345674", Read.Text(Symbol(LinearBarcode.MSIplessey_10, "1234567").draw(), BarcodeFormat.MSI));
            // Mod 11 for "6": 6x2 = 12, 12 mod 11 = 1 and 11 - 1 = 10, which is written as the two
            // digits 10.
            Assert.Equal("610", Read.Text(Symbol(LinearBarcode.MSIplessey_11, "6").draw(), BarcodeFormat.MSI));
            // The 1010 variant appends mod 10 twice: 4 for 1234567, then 1 for 12345674.
            Assert.Equal("123456741", Read.Text(Symbol(LinearBarcode.MSIplessey_1010, "1234567").draw(), BarcodeFormat.MSI));
            // The 1110 variant appends mod 11, then mod 10. For 19, 9x2+1x3 = 21 gives 1; for 191,
            // the doubled 11 gives 2+2, plus 9 makes 13, so the second check is 7.
            Assert.Equal("1917", Read.Text(Symbol(LinearBarcode.MSIplessey_1110, "19").draw(), BarcodeFormat.MSI));
        }
    

        /// <summary>The bar and space widths of the middle of the bars, in narrow modules (2 pixels).</summary>
        private static string Runs(Linear linear)
        {
            Bitmap image = linear.draw();
            // A row a quarter of the way down crosses the bars.
            return Read.Runs(image, image.Height / 4, 2);
        }

        [Fact]
        public void Code11AndCode25DrawZintsBars()
        {
            // zint -b 1 -d 123-45 --vers=1 (check C only) and -b 1 -d 12345678901 (C and K).
            Assert.Equal("11221121112112112122111111211111212121211121211111221", Runs(Symbol(LinearBarcode.Code11, "123-45")));
            Assert.Equal("11221121112112112122111111212121211112211111122121121121111111112121112111212111211111221", Runs(Symbol(LinearBarcode.Code11, "12345678901")));
            // zint -b 7 -d 1234 --vers=1, wide bars 3 modules.
            Linear code25 = Symbol(LinearBarcode.Code25, "1234");
            // Both the check digit and a wide-to-narrow ratio of 3 are needed to match the
            // reference widths.
            code25.Add_Checksum = true;
            code25.ElementRatio = 3;
            Assert.Equal("3131113111111131113111113131311111111111311131311111311131113", Runs(code25));
        }

        [Fact]
        public void CharactersOutsideTheSetFail()
        {
            // Each symbology rejects a character outside its set, and drawToBytes reports that as
            // null.
            Assert.Null(Symbol(LinearBarcode.Codabar, "12A3").drawToBytes());
            Assert.Null(Symbol(LinearBarcode.Code11, "12.3").drawToBytes());
            Assert.Null(Symbol(LinearBarcode.Code25, "12-3").drawToBytes());
            Assert.Null(Symbol(LinearBarcode.Code39, "abc").drawToBytes());
            Assert.Null(Symbol(LinearBarcode.Code39extension, "\u00e9").drawToBytes());
            Assert.Null(Symbol(LinearBarcode.Code93, "\u00e9").drawToBytes());
            Assert.Null(Symbol(LinearBarcode.MSIplessey_11, "12A").drawToBytes());
            // Empty data also fails; here draw throws instead of returning null.
            Assert.Equal("Barcode Setting Error", Assert.ThrowsAny<System.Exception>(() => Symbol(LinearBarcode.Code39, "").draw()).Message);
        }
    }
}
