/*
 * Renders GS1 DataBar, Limited and Expanded Stacked symbols through BarcodeWriter and through the
 * Linear control. Their modules are compared with zint dumps, and some symbols are decoded with
 * ZXing. Bad input must give a null image or an exception. Writer sets only the type and the data,
 * so every other writer setting keeps its default until a test changes it.
 */
using System.Drawing;
using BarcodeDefinitions;
using BarcodeWriter = BarcodeDefinitions.BarcodeWriter;
using FenriFen.Barcode.Control;
using Xunit;
using ZXing;

namespace FenriFen.Barcode.Tests
{
    public class DataBarTests
    {
        private static BarcodeWriter Writer(int type, string data)
        {
            BarcodeWriter writer = new BarcodeWriter();
            writer.setType(type);
            writer.setData(data);
            return writer;
        }

        [Fact]
        public void Gs1DataBarReadsBackAsItsGtin()
        {
            Linear linear = new Linear { BarcodeType = LinearBarcode.GS1databar, Valid_Data = "2001234567890", Left_Margin = 10, Right_Margin = 10 };
            Bitmap image = linear.draw();
            // The 13 digits given get their check digit appended, so ZXing reads 14.
            Assert.Equal("20012345678909", Read.Text(image, BarcodeFormat.RSS_14));
            // zint -b 29 --dump, from the first bar.
            Assert.Equal("111331151274111221215125121112112833212123211", Read.Runs(image, image.Height / 3, 2));
            // The same digits with 8 in place of the check digit 9 must give no image.
            linear.Valid_Data = "20012345678908";
            Assert.Null(linear.drawToBytes());
        }

        [Fact]
        public void LimitedDrawsZintsModulesAndTakesOnlyLeading0Or1()
        {
            Bitmap image = Writer(BarcodeConstants.RSSLIMITED, "1501234567890").renderBarcode();
            // zint -b 30 --dump, from the first bar.
            Assert.Equal("132223212111123112111121122112121123213222211", Read.Runs(image, image.Height / 2, 1));
            // A leading 2 is refused by an exception, not by a null result.
            Assert.ThrowsAny<System.Exception>(() => Writer(BarcodeConstants.RSSLIMITED, "2501234567890").renderBarcode());
            // Check value 88, the last of the table.
            image = Writer(BarcodeConstants.RSSLIMITED, "1000000467221").renderBarcode();
            Assert.Equal("122131211221251211111112212113111231123212311", Read.Runs(image, image.Height / 2, 1));
        }

        [Fact]
        public void ExpandedStackedDrawsZintsModulesTwoPairsARow()
        {
            BarcodeWriter writer = Writer(BarcodeConstants.RSSEXPANDEDSTACKED, "(01)98898765432106(3202)012345(15)991231");
            // Two columns put two pairs in each row. The hex dump below is compared row by row in
            // that layout.
            writer.setColumnCount(2);
            writer.setBarHeight(1);
            // zint -b 81 --cols=2 --dump: a compressed weight-and-date method, the second row backwards.
            Assert.Equal(ZintWeight, Read.Hex(writer.renderBarcode(), 1, 1, 8, " "));
            // The same writer is reused, so the two-column setting and bar height 1 still hold.
            writer.setData("(01)00012345678905(10)ABC123");
            // The general-purpose method; the last row holds one pair and runs forward.
            Assert.Equal(ZintBatch, Read.Hex(writer.renderBarcode(), 1, 1, 8, " "));
            // The bars are widened and heightened only after both hex comparisons, so that ZXing
            // can decode the symbol.
            writer.setBarWidth(2);
            writer.setBarHeight(60);
            Assert.Equal("(01)00012345678905(10)ABC123", Read.Decode(writer.renderBarcode(), BarcodeFormat.RSS_EXPANDED).Text);
            // A GTIN of only three digits must make rendering throw rather than draw.
            writer.setData("(01)123");
            Assert.ThrowsAny<System.Exception>(() => writer.renderBarcode());
        }

        /// <summary>
        /// Each space-separated group is one row in hex, matching the separator passed as the last
        /// argument of Read.Hex.
        /// </summary>
        private const string ZintWeight = "48636FF0B8651A062BF0E9C094 079C900A479AE5F9D40A163F40 05555555555555555555555540 0E84E100B961DB7C8940A620C0 A17B1CFF469E2483743F19DF28";
        /// <summary>
        /// The first part ends in a space so the joined rows keep the same separator.
        /// </summary>
        private const string ZintBatch = "5D90EFF0B117179BEBE062C374 026F100A4EE8E86414151D3C80 05555555555555555555555540 04096100A408D7B38940A14840 BBF69CFF5BF7284C743F1EB788 "
            + "04096100A408D7B38940A14840 05555555555555555555555540 0234142A4BDE80000000000000 4DCBE3C0B42110000000000000";
    }
}
