/*
 * Checks the Linear control, mostly on Interleaved 2 of 5. The tests cover read-back with a check
 * digit, rotation, conversion of centimetres to pixels, auto-resize to a fixed width and the error
 * path. Further tests cover the lower-level BarcodeWriter and the LinearWinForm control painting
 * and sizing itself. Images are decoded with ZXing or measured as bar and space runs through the
 * Read helpers.
 */
using System.Drawing;
using System.Linq;
using FenriFen.Barcode.Control;
using Xunit;
using ZXing;

namespace FenriFen.Barcode.Tests
{
    public class LinearTests
    {
        private static Linear I25(string data)
        {
            return new Linear { BarcodeType = LinearBarcode.Interleaved2of5, Valid_Data = data, Left_Margin = 10, Right_Margin = 10 };
        }

        [Fact]
        public void Interleaved2of5ReadsBackWithItsCheckDigit()
        {
            Assert.Equal("1234567890", Read.Text(I25("1234567890").draw(), BarcodeFormat.ITF));
            Linear checksum = I25("1234567890");
            // Add_Checksum appends 5: weighted 3,1,3,… from the right, the digits sum to 85. A
            // leading 0 then makes the digit count even, because the format encodes digits in
            // pairs.
            checksum.Add_Checksum = true;
            Assert.Equal("012345678905", Read.Text(checksum.draw(), BarcodeFormat.ITF));
        }

        [Fact]
        public void RotationTurnsTheImage()
        {
            Linear linear = I25("1234567890");
            linear.Rotate = Rotate.Rotate90;
            Bitmap image = linear.draw();
            // Rotate90 turns the drawing a quarter turn, so the horizontal symbol comes out taller
            // than it is wide. Turning it back by 270 degrees lets the reader scan it again.
            Assert.True(image.Height > image.Width);
            image.RotateFlip(RotateFlipType.Rotate270FlipNone);
            Assert.Equal("1234567890", Read.Text(image, BarcodeFormat.ITF));
        }

        [Fact]
        public void UnitsTurnIntoPixelsAtTheResolution()
        {
            Linear linear = I25("12");
            linear.Display_Text = false;
            // 254 dots per inch is 100 dots per centimetre, so a 0.05 cm module is 5 pixels.
            linear.Resolution = 254;
            linear.UOM = UnitOfMeasure.CM;
            linear.Width_X = 0.05f;
            Bitmap image = linear.draw();
            // Start 1111, the pair 1 and 2 as 2112111122 (wide = 2 narrow), stop 211: 5 pixels a module.
            Assert.Equal("11112112111122211", Read.Runs(image, image.Height / 2, 5));
        }

        [Fact]
        public void AutoResizeFillsTheBarcodeWidth()
        {
            Bitmap upca = new Linear { BarcodeType = LinearBarcode.UPCA, Valid_Data = "03600029145", Barcode_Width = 400, Auto_Resize = true }.draw();
            // Auto_Resize scales the drawing so the image is exactly Barcode_Width pixels wide.
            Assert.Equal(400, upca.Width);
            Assert.Equal("036000291452", Read.Text(upca, BarcodeFormat.UPC_A));
            // The digits outside the guard bars reach both edges.
            Assert.Contains(Enumerable.Range(0, upca.Height), y => Enumerable.Range(0, 3).Any(x => Read.Dark(upca, x, y)));
            Assert.Contains(Enumerable.Range(0, upca.Height), y => Enumerable.Range(397, 3).Any(x => Read.Dark(upca, x, y)));
            // Without bearer bars the bars run from the first column to the last.
            Bitmap code39 = new Linear { BarcodeType = LinearBarcode.Code39, Valid_Data = "AB12", Barcode_Width = 400, Auto_Resize = true, Display_Text = false }.draw();
            Assert.True(code39.Width == 400 && Read.Dark(code39, 0, 30) && Read.Dark(code39, 399, 30));
            // The ITF14 check digit is 1, because the weighted sum of 1234567890123 is 109.
            Bitmap itf14 = new Linear { BarcodeType = LinearBarcode.ITF14, Valid_Data = "1234567890123", Barcode_Width = 400, Auto_Resize = true }.draw();
            Assert.True(itf14.Width == 400 && Read.Dark(itf14, 0, 30) && Read.Dark(itf14, 399, 30));
            Assert.Equal("12345678901231", Read.Text(itf14, BarcodeFormat.ITF));
        }

        [Fact]
        public void InvalidDataFailsWithTheSettingError()
        {
            Linear linear = I25("12A4");
            // For the same settings with a letter in the data, draw throws while drawToBytes
            // returns null.
            Assert.Equal("Barcode Setting Error", Assert.ThrowsAny<System.Exception>(() => linear.draw()).Message);
            Assert.Null(linear.drawToBytes());
            Assert.NotNull(I25("1234").drawToBytes());
        }

        [Fact]
        public void IdentcodeDrawsItsCheckDigit()
        {
            BarcodeDefinitions.BarcodeWriter writer = new BarcodeDefinitions.BarcodeWriter();
            // The lower-level writer is given the type, the 11 data digits and setN(3) before
            // renderBarcode draws it. The runs are then read at 1 pixel per module.
            writer.setType(BarcodeDefinitions.BarcodeConstants.IDENTCODE);
            writer.setData("12345678901");
            writer.setN(3);
            Bitmap image = writer.renderBarcode();
            // zint -b 22 -d 12345678901 --dump, wide elements 3 modules.
            Assert.Equal(ZintIdentcode, Read.Runs(image, image.Height / 2, 1));
        }

        [Fact]
        public void TheControlPaintsTheSymbolAndTakesItsSize()
        {
            LinearWinForm control = new LinearWinForm { BarcodeType = LinearBarcode.Interleaved2of5, Valid_Data = "123456", Left_Margin = 10, Right_Margin = 10 };
            // Read.Paint runs the control's paint routine. After painting, the control has sized
            // itself to the symbol, within these bounds.
            Assert.Equal("123456", Read.Text(Read.Paint(control.drawToGraphics), BarcodeFormat.ITF));
            Assert.True(control.Width < 300 && control.Width > 60 && control.Height > 60);
            // Lengths in centimetres are taken as such from the first paint on.
            control = new LinearWinForm { UOM = UnitOfMeasure.CM, Left_Margin = 1, Width_X = 0.05f, Height_Y = 1 };
            Read.Paint(control.drawToGraphics);
            Size first = control.Size;
            // A second paint must not change the size set by the first.
            Read.Paint(control.drawToGraphics);
            Assert.Equal(control.Size, first);
        }

        private const string ZintIdentcode = "1111311311113331311311133113331111131111333111311333113113131131311";
    }
}
