/*
 * Draws each EAN/UPC family from digits without their check digit and decodes them with ZXing. The
 * tests check the computed check digit, the ISBN or ISSN prefix and the add-on reported in the
 * extension metadata. Further tests compare UPC-E bar widths with a reference and confirm that
 * wrong lengths, characters, number systems or add-on sizes make the symbol fail.
 */
using System.Drawing;
using FenriFen.Barcode.Control;
using Xunit;
using ZXing;

namespace FenriFen.Barcode.Tests
{
    public class EanUpcTests
    {
        /// <summary>
        /// Margins of 20 on each side leave room around both the main symbol and its add-on for the
        /// reader.
        /// </summary>
        private static Linear Ean(LinearBarcode type, string data, string addOn)
        {
            return new Linear { BarcodeType = type, Valid_Data = data, Supplement_Data = addOn, Width_X = 2, Left_Margin = 20, Right_Margin = 20 };
        }

        /// <summary>
        /// Expected values carry the check digit. For EAN-8 1234567 the weighted sum
        /// 1x3+2+3x3+4+5x3+6+7x3 = 60 gives 0. ISBN and ISSN data gain the 978 and 977 prefixes and
        /// a new EAN-13 check digit.
        /// </summary>
        [Theory]
        [InlineData(LinearBarcode.EAN8, "1234567", "", BarcodeFormat.EAN_8, "12345670")]
        [InlineData(LinearBarcode.EAN8_5, "5512345", "90000", BarcodeFormat.EAN_8, "55123457")]
        [InlineData(LinearBarcode.EAN13, "400638133393", "", BarcodeFormat.EAN_13, "4006381333931")]
        [InlineData(LinearBarcode.EAN13_2, "590123412345", "07", BarcodeFormat.EAN_13, "5901234123457")]
        [InlineData(LinearBarcode.UPCA, "03600029145", "", BarcodeFormat.UPC_A, "036000291452")]
        [InlineData(LinearBarcode.UPCA_2, "72527273070", "53", BarcodeFormat.UPC_A, "725272730706")]
        [InlineData(LinearBarcode.UPCE, "0123453", "", BarcodeFormat.UPC_E, "01234531")]
        [InlineData(LinearBarcode.UPCE_5, "0654328", "24680", BarcodeFormat.UPC_E, "06543280")]
        [InlineData(LinearBarcode.ISBN, "030640615", "", BarcodeFormat.EAN_13, "9780306406157")]
        [InlineData(LinearBarcode.ISBN_5, "020137962", "51299", BarcodeFormat.EAN_13, "9780201379624")]
        [InlineData(LinearBarcode.ISSN, "031743200", "", BarcodeFormat.EAN_13, "9770317432009")]
        [InlineData(LinearBarcode.ISSN_2, "144355200", "05", BarcodeFormat.EAN_13, "9771443552005")]
        public void EachFamilyReadsBackWithItsCheckDigitAndAddOn(LinearBarcode type, string data, string addOn, BarcodeFormat format, string expected)
        {
            Result result = Read.Decode(Ean(type, data, addOn).draw(), format);
            Assert.Equal(expected, result.Text);
            // TryGetValue leaves extension null when no add-on was read, and ?? "" turns that null
            // into the empty add-on of the rows without one.
            object extension = null;
            result.ResultMetadata.TryGetValue(ResultMetadataType.UPC_EAN_EXTENSION, out extension);
            Assert.Equal(addOn, extension ?? "");
        }

        [Fact]
        public void UpcEOfNumberSystem1HasZintsBarsAndLongerGuards()
        {
            // A number system 1 UPC-E with text off, so the rows below the data bars hold only
            // guard bars.
            Linear linear = new Linear { BarcodeType = LinearBarcode.UPCE, Valid_Data = "1654321", Display_Text = false };
            Bitmap image = linear.draw();
            // zint -b 37 -d 1654321 --dump; below the data bars only the guards: 101, 43 light modules, 010101.
            Assert.Equal("111111413211132141122121222111111", Read.Runs(image, 30, 2));
            Assert.Equal("1114311111", Read.Runs(image, 65, 2));
            // The check digit 4 is appended to the seven digits.
            Assert.Equal("16543214", Read.Text(image, BarcodeFormat.UPC_E));
        }

        [Fact]
        public void WrongDigitsOrAddOnFailWithTheSettingError()
        {
            Assert.Equal("Barcode Setting Error", Assert.ThrowsAny<System.Exception>(() => Ean(LinearBarcode.EAN13, "12345678901A", "").draw()).Message);
            // EAN-13 takes 12 digits; a 13-digit input is rejected.
            Assert.Null(Ean(LinearBarcode.EAN13, "1234567890123", "").drawToBytes());
            // The add-on length must match the type: none for EAN8, 5 for UPCA_5, 2 for EAN13_2
            // and 5 for ISSN_5.
            Assert.Null(Ean(LinearBarcode.EAN8, "1234567", "12").drawToBytes());
            Assert.Null(Ean(LinearBarcode.UPCA_5, "01234567890", "").drawToBytes());
            Assert.Null(Ean(LinearBarcode.EAN13_2, "123456789012", "123").drawToBytes());
            Assert.Null(Ean(LinearBarcode.ISSN_5, "031743200", "12").drawToBytes());
            // A leading UPC-E digit of 2 fails, while 1 is accepted.
            Assert.Null(Ean(LinearBarcode.UPCE, "2123456", "").drawToBytes());
            Assert.NotNull(Ean(LinearBarcode.UPCE_2, "1123456", "12").drawToBytes());
        }
    }
}
