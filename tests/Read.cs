using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ZXing;
using ZXing.Common;

// libgdiplus measures fonts through Pango, which is not safe on two threads at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FenriFen.Barcode.Tests
{
    /// <summary>Reads what the library draws: ZXing's decoders, and the bars of one pixel row.</summary>
    internal static class Read
    {
        /// <summary>The text ZXing reads from the image, or null.</summary>
        public static Result Decode(Bitmap image, BarcodeFormat format, bool gs1 = false)
        {
            BarcodeReader reader = new BarcodeReader();
            reader.Options = new DecodingOptions { PossibleFormats = new List<BarcodeFormat> { format }, TryHarder = true, AssumeGS1 = gs1 };
            reader.Options.PureBarcode = false;
            using (Bitmap framed = new Bitmap(image.Width + 40, image.Height + 40))
            using (Graphics g = Graphics.FromImage(framed))
            {
                g.Clear(Color.White);
                g.DrawImage(image, 20, 20, image.Width, image.Height);
                return reader.Decode(framed);
            }
        }

        public static string Text(Bitmap image, BarcodeFormat format)
        {
            Result result = Decode(image, format);
            return result == null ? null : result.Text;
        }

        /// <summary>
        /// The runs of dark and light pixels along row y, from the first dark pixel to the last,
        /// each divided by the narrow width: "1131..." starting with a bar.
        /// </summary>
        public static string Runs(Bitmap image, int y, int narrow)
        {
            StringBuilder runs = new StringBuilder();
            int first = -1, last = -1;
            for (int x = 0; x < image.Width; x++)
            {
                if (Dark(image, x, y)) { if (first < 0) first = x; last = x; }
            }
            int run = 0;
            for (int x = first; x <= last + 1; x++)
            {
                if (x > first && (x > last || Dark(image, x, y) != Dark(image, x - 1, y)))
                {
                    runs.Append((run + narrow / 2) / narrow);
                    run = 0;
                }
                run++;
            }
            return runs.ToString();
        }

        /// <summary>
        /// The modules as zint's --dump prints them in hex: each row's modules, read at their centres
        /// and padded with light ones to whole groups of padBits, four to a hex digit; rows joined by separator.
        /// </summary>
        public static string Hex(Bitmap image, int module, int rowHeight, int padBits, string separator)
        {
            int modules = (image.Width / module + padBits - 1) / padBits * padBits;
            string[] rows = new string[image.Height / rowHeight];
            for (int y = 0; y < rows.Length; y++)
            {
                StringBuilder hex = new StringBuilder();
                for (int x = 0; x < modules; x += 4)
                {
                    int nibble = 0;
                    for (int b = x; b < x + 4; b++)
                    {
                        nibble = nibble * 2 + (b * module < image.Width && Dark(image, b * module + module / 2, y * rowHeight + rowHeight / 2) ? 1 : 0);
                    }
                    hex.Append(nibble.ToString("X"));
                }
                rows[y] = hex.ToString();
            }
            return string.Join(separator, rows);
        }

        public static bool Dark(Bitmap image, int x, int y)
        {
            return image.GetPixel(x, y).GetBrightness() < 0.5f;
        }

        /// <summary>A control's drawToGraphics onto a white 300x300 image; the Graphics stays the caller's to use.</summary>
        public static Bitmap Paint(System.Action<Graphics> draw)
        {
            Bitmap image = new Bitmap(300, 300);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                draw(g);
                Xunit.Assert.Equal(GraphicsUnit.Pixel, g.PageUnit);
            }
            return image;
        }
    }
}
