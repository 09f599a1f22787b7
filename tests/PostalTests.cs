/*
 * Draws the height-modulated postal symbols and reduces each image to a string of bar states,
 * compared with reference strings. Intelligent Mail is also decoded with ZXing, and its BigNumber
 * arithmetic is checked directly. Wrong lengths or characters must make draw throw the setting
 * error.
 */
using System;
using System.Drawing;
using System.Text;
using FenriFen.Barcode.Control;
using Xunit;
using ZXing;

namespace FenriFen.Barcode.Tests
{
    public class PostalTests
    {
        private static Bitmap Draw(LinearBarcode type, string data)
        {
            // Margins of 10 on every side keep each bar off the image edge. States relies on this
            // to close the last bar on a light pixel.
            return new Linear { BarcodeType = type, Valid_Data = data, Left_Margin = 10, Right_Margin = 10, Top_Margin = 10, Bottom_Margin = 10, Display_Text = false }.draw();
        }

        /// <summary>Each bar's state from rows near its top and bottom: 1 ascender, 2 descender, 3 full, 0 tracker.</summary>
        private static string States(Bitmap image)
        {
            // The first pass finds the topmost and bottommost rows holding any dark pixel in the
            // whole image.
            int middle = -1, top = -1, bottom = 0;
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    if (Read.Dark(image, x, y)) { if (top < 0) top = y; bottom = y; }
                }
            }
            StringBuilder states = new StringBuilder();
            // The scan row lies three fifths of the way down, and each dark run along it counts as
            // one bar.
            int mid = top + (bottom - top) * 3 / 5;
            for (int x = 0; x < image.Width; x++)
            {
                bool dark = Read.Dark(image, x, mid);
                if (dark && middle < 0) middle = x;
                if (!dark && middle >= 0)
                {
                    // Worked example: a run from x = 20 to 23 ends at light x = 24, so c = (20 +
                    // 24 - 1) / 2 = 21. Dark at top + 1 adds 1, and dark at bottom - 1 adds 2.
                    int c = (middle + x - 1) / 2;
                    states.Append((Read.Dark(image, c, top + 1) ? 1 : 0) + (Read.Dark(image, c, bottom - 1) ? 2 : 0));
                    middle = -1;
                }
            }
            return states.ToString();
        }

        [Fact]
        public void IntelligentMailReadsBackWithZintsBars()
        {
            Bitmap image = Draw(LinearBarcode.Intelligentmail, "01234567094987654321");
            Assert.Equal("01234567094987654321", Read.Text(image, BarcodeFormat.IMB));
            // The reference holds 65 bar states.
            Assert.Equal(ZintImb, States(image));
            // A 20-digit tracking code followed by an 11-digit routing code, 31 digits in all.
            Assert.Equal("0123456709498765432101234567891", Read.Text(Draw(LinearBarcode.Intelligentmail, "0123456709498765432101234567891"), BarcodeFormat.IMB));
            // The value's arithmetic carries out of the low limb, into the top one and borrows back.
            Arithmetic.BigNumber big = new Arithmetic.BigNumber("100000000000000000000000000000000000");
            Assert.Equal("0x0013426172C74D822B878FE800000000", big.toString());
            // The int constructor and the decimal-string constructor give the same value.
            Assert.Equal(new Arithmetic.BigNumber(65536).toString(), new Arithmetic.BigNumber("65536").toString());
            // Subtracting a number from itself gives zero.
            Assert.Equal(new Arithmetic.BigNumber(0).toString(), Arithmetic.BigNumber.sub(big, big).toString());
        }

        [Fact]
        public void PostnetMatchesZint()
        {
            // Postnet bars are either full (3) or short along the bottom (2). A frame bar, 5
            // digits of 5 bars, a check digit of 5 and a closing frame bar make 32.
            Assert.Equal("32223322323223322322323232232323", States(Draw(LinearBarcode.Postnet, "12345")));
        }

        [Fact]
        public void PlanetMatchesZint()
        {
            Assert.Equal("33332233232332233233232323322332333223323232332233333322323323", States(Draw(LinearBarcode.Planet, "12345678901")));
        }

        [Fact]
        public void Rm4sccMatchesZint()
        {
            // A start bar of state 1, six characters and a check character of 4 bars each, and a
            // stop bar of state 3 make 30 states.
            Assert.Equal("113200213120300333210301232013", States(Draw(LinearBarcode.RM4SCC, "W1J0TR")));
        }

        [Fact]
        public void WrongLengthOrCharacterFails()
        {
            // Intelligent Mail data is 20, 25, 29 or 31 digits, and the second digit of its
            // barcode identifier runs 0 to 4, so 23 digits and a leading "05" both fail.
            foreach (var bad in new[] { Tuple.Create(LinearBarcode.Postnet, "1234"), Tuple.Create(LinearBarcode.Planet, "123456789012"),
                Tuple.Create(LinearBarcode.RM4SCC, "W1J-0"), Tuple.Create(LinearBarcode.Intelligentmail, "01234567094987654321012"),
                Tuple.Create(LinearBarcode.Intelligentmail, "05234567094987654321") })
            {
                Assert.Equal("Barcode Setting Error", Assert.ThrowsAny<Exception>(() => Draw(bad.Item1, bad.Item2)).Message);
            }
        }

        private const string ZintImb = "10031002001201100202010021322312323033333010311110233021123032020";
    }
}
