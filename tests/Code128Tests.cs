/*
 * Draws Code 128 and GS1-128 symbols with the Linear control. Each image is read back with ZXing,
 * and some are also checked bar by bar against zint dumps. Invalid data must make drawToBytes
 * return null.
 */
using System;
using System.Drawing;
using FenriFen.Barcode.Control;
using Xunit;
using ZXing;

namespace FenriFen.Barcode.Tests
{
    public class Code128Tests
    {
        private static Bitmap Draw(LinearBarcode type, string data)
        {
            return new Linear { BarcodeType = type, Valid_Data = data }.draw();
        }

        [Fact]
        public void ANewLinearDrawsCode128Of012345()
        {
            // With no type and no data set, the control is expected to draw Code 128 holding
            // 012345, with runs matching zint's.
            Bitmap image = new Linear().draw();
            Assert.Equal("012345", Read.Text(image, BarcodeFormat.CODE_128));
            Assert.Equal(Zint012345, Read.Runs(image, image.Height / 4, 2));
        }

        [Fact]
        public void Code128ReadsBackWhatItWasGiven()
        {
            // Tab, newline, character 1 and DEL must come back unchanged. A tilde not followed by
            // three digits stays a plain tilde.
            foreach (string data in new[] { "Code 128 test!", "\tab\ncD\u0001e~\u007f", "\r" })
            {
                Assert.Equal(data, Read.Text(Draw(LinearBarcode.Code128, data), BarcodeFormat.CODE_128));
            }
            Bitmap digits = Draw(LinearBarcode.Code128, "1234567890");
            Assert.Equal("1234567890", Read.Text(digits, BarcodeFormat.CODE_128));
            Assert.Equal(Zint1234567890, Read.Runs(digits, digits.Height / 4, 2));
            // A tilde and three decimal digits stand for the character of that code, so 065 gives
            // A.
            Assert.Equal("ABC", Read.Text(Draw(LinearBarcode.Code128, "~065BC"), BarcodeFormat.CODE_128));
        }

        [Fact]
        public void Gs1128PutsFnc1FirstAndAfterVariableFields()
        {
            // 01 and 17 are fixed-length fields and 10 comes last, so no GS appears.
            Assert.Equal("]C101095011015300031725010110ABC123",
                Read.Decode(Draw(LinearBarcode.GS1_128, "(01)09501101530003(17)250101(10)ABC123"), BarcodeFormat.CODE_128, true).Text);
            // Variable fields 10 and 21 are each ended by a GS because another field follows them.
            Assert.Equal("]C110ABC123\u001d010950110153000321A1\u001d17250101",
                Read.Decode(Draw(LinearBarcode.GS1_128, "(10)ABC123(01)09501101530003(21)A1(17)250101"), BarcodeFormat.CODE_128, true).Text);
            global::Barcode.Gs1Encoding.Gs1MessageEncoder message = new global::Barcode.Gs1Encoding.Gs1MessageEncoder();
            message.getFeatureSupport().setFNC1In1stPos(true);
            message.assignDataMessage("(01)09501101530003(10)ABC123", "", "");
            // The text under the bars keeps the parentheses, which the decoded data above lacks.
            Assert.Equal("(01)09501101530003(10)ABC123", new Code128Coding.Gs1Code128Symbol().convertToHRI(message.getMsgValSeq(), false)[0].textStr);
        }

        [Fact]
        public void InvalidDataFails()
        {
            // Each of these fails: a GTIN too short, AIs without parentheses, a non-ASCII
            // character and an unclosed AI.
            foreach (string data in new[] { "(01)123", "0109501101530003", "(10)\u00e9", "(01)09501101530003(10" })
            {
                Assert.Null(new Linear { BarcodeType = LinearBarcode.GS1_128, Valid_Data = data }.drawToBytes());
            }
            // The default Code 128 refuses code 200 and é, both above 127, and it refuses empty
            // data.
            foreach (string data in new[] { "~200", "\u00e9", "" })
            {
                Assert.Null(new Linear { Valid_Data = data }.drawToBytes());
            }
        }

        // zint -b 20 -d DATA --dump
        private const string Zint012345 = "2112322221223121311131231211422331112";
        private const string Zint1234567890 = "2112321122321311233311212411122141211242112331112";
    }
}
