using System.Drawing;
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
        public void LimitedDrawsZintsModulesAndTakesOnlyLeading0Or1()
        {
            Bitmap image = Writer(51, "1501234567890").renderBarcode();
            // zint -b 30 --dump, from the first bar.
            Assert.Equal("132223212111123112111121122112121123213222211", Read.Runs(image, image.Height / 2, 1));
            Assert.ThrowsAny<System.Exception>(() => Writer(51, "2501234567890").renderBarcode());
        }
    }
}
