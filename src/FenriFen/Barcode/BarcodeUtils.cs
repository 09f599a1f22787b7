using FenriFen.Barcode.Control;

namespace FenriFen.Barcode
{
    /// <summary>
    /// Conversions between the public enums and the writer's numeric codes, and between units.
    /// </summary>
    internal static class BarcodeUtils
    {
        public static int convertToInt(this Rotate rotate)
        {
            return (int)rotate;
        }

        public static int convertToInt(this UnitOfMeasure uom)
        {
            return (int)uom;
        }

        /// <summary>
        /// Converts a length between units at the given resolution (dots per inch). Whole-pixel
        /// results are rounded when wholePixels is set; bar sizes keep their fraction.
        /// </summary>
        public static float getSize(UnitOfMeasure from, UnitOfMeasure to, float value, int resolution, bool wholePixels)
        {
            if (from == to)
            {
                return value;
            }
            float inches = from == UnitOfMeasure.Pixel ? value / resolution : from == UnitOfMeasure.CM ? value / 2.54f : value;
            float result = to == UnitOfMeasure.Pixel ? inches * resolution : to == UnitOfMeasure.CM ? inches * 2.54f : inches;
            return to == UnitOfMeasure.Pixel && wholePixels ? (float)System.Math.Round(result) : result;
        }
    }
}
