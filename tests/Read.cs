using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ZXing;
using ZXing.Common;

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

        public static bool Dark(Bitmap image, int x, int y)
        {
            return image.GetPixel(x, y).GetBrightness() < 0.5f;
        }
    }
}
