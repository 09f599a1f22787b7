/*
 * Holds every setting for a two-dimensional barcode (QR, PDF417, DataMatrix and their micro forms)
 * and passes them to a BarcodeWriter at draw time. Each draw method first calls ApplySettings,
 * which builds a fresh writer from the current field values, then has it render to a Bitmap, a
 * Graphics, a file or a stream. Properties only store values, so nothing is checked or sent until
 * the next draw. Changing UOM rescales the stored lengths. The pixel-size getters report on the
 * writer left by the most recent draw.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using BarcodeDefinitions;
using FenriFen.Barcode;

namespace FenriFen.Barcode.Control
{
    /// <summary>
    /// Matrix barcode control 
    /// </summary>
    public class Matrix
    {
        /*
         * Common properties
         */
        private bool autoResize;
        private Color backColor;
        private AlignmentHori barAlignment;
        private float barcodeHeight;
        private float barcodeWidth;
        private float bottomMargin;
        /// <summary>
        /// Row and column counts are sent to the writer for every barcode type.
        /// </summary>
        private int columnCount;

        /// <summary>
        /// Each symbology has its own data-mode, ECL and version fields; ApplySettings sends only
        /// those that match barcodeType.
        /// </summary>
        private QRDataMode qrDataMode;
        private PDFDataMode pdfDataMode;
        private DMDataMode dmDataMode;
        private int eci;
        private PDFECL pdfEcl;
        private QRECL qrEcl;
        private FNC1 fnc1Mode;
        private Color foreColor;
        private DMFormatMode dmFormatMode;
        private ImageFormat imageFormat;
        private float leftMargin;
        private bool processTilde;
        private int resolution;
        private float rightMargin;
        private Rotate rotate;
        private int rowCount;
        private bool structuredAppend;
        private int symbolCount;
        private int symbolIndex;
        private float topMargin;
        private bool truncated;
        private UnitOfMeasure uom;
        /// <summary>
        /// Text to encode, passed to the writer unchanged.
        /// </summary>
        private string validData;
        private QRVersion qrVersion;
        private MicroQRCodeVersion microQrVersion;
        private MicroPDFVersion microPdfVersion;

        /*
         * Extended Property
         */
        private float widthX;
        /// <summary>
        /// Divisor for the bar height: ApplySettings sends widthX / wToHRatio, so a zero ratio
        /// yields an infinite or NaN height.
        /// </summary>
        private float wToHRatio;
        private MatrixBarcode barcodeType;
        /// <summary>
        /// Replaced on every ApplySettings call and null before the first draw, so the pixel-size
        /// getters throw NullReferenceException until something is drawn.
        /// </summary>
        private BarcodeWriter writer;

        /// <summary>
        /// Construct a matrix control with default values
        /// </summary>
        public Matrix()
        {
            // The static defaults are copied at construction, so later changes to them do not
            // reach existing instances.
            autoResize = DefaultAutoResize;
            backColor = DefaultBackColor;
            barAlignment = DefaultBarAlignment;
            barcodeHeight = DefaultBarcodeHeight;
            barcodeWidth = DefaultBarcodeWidth;
            barcodeType = DefaultBarcodeType;
            bottomMargin = DefaultBottomMargin;
            columnCount = DefaultColumnCount;
            dmDataMode = DefaultDmDataMode;
            pdfDataMode = DefaultPdfDataMode;
            qrDataMode = DefaultQrDataMode;
            eci = DefaultEci;
            pdfEcl = DefaultPdfEcl;
            qrEcl = DefaultQrEcl;
            fnc1Mode = DefaultFnc1Mode;
            foreColor = DefaultForeColor;
            dmFormatMode = DefaultDmFormatMode;
            imageFormat = DefaultImageFormat;
            leftMargin = DefaultLeftMargin;
            processTilde = DefaultProcessTilde;
            resolution = DefaultResolution;
            rightMargin = DefaultRightMargin;
            rotate = DefaultRotate;
            rowCount = DefaultRowCount;
            structuredAppend = DefaultStructuredAppend;
            symbolCount = DefaultSymbolCount;
            symbolIndex = DefaultSymbolIndex;
            topMargin = DefaultTopMargin;
            truncated = DefaultTruncated;
            uom = DefaultUom;
            validData = DefaultValidData;
            microPdfVersion = DefaultMicroPdfVersion;
            microQrVersion = DefaultMicroQrVersion;
            qrVersion = DefaultQrVersion;
            widthX = DefaultWidthX;
            wToHRatio = DefaultWToHRatio;
        }

        /// <summary>
        /// Builds a new writer on each call, so settings changed between draws take effect and
        /// nothing carries over from an earlier writer.
        /// </summary>
        internal void ApplySettings()
        {
            writer = new BarcodeWriter();

            // Type and data go first; GetSymbologyType sends unknown types to QR.
            writer.setType(GetSymbologyType(barcodeType));
            writer.setData(validData);
            writer.setUOM(BarcodeUtils.convertToInt(uom));
            writer.setAutoResizing(autoResize);
            writer.setBackgroundColor(backColor);
            writer.setBarAlignment((int)barAlignment);
            writer.setBarcodeHeight(barcodeHeight);
            writer.setBarcodeWidth(barcodeWidth);
            writer.setBottomMargin(bottomMargin);
            writer.setColumnCount(columnCount);

            // QR gets data mode, ECL and version; PDF417 gets data mode and ECL; DataMatrix gets
            // data mode only; the micro types get version only.
            if (barcodeType == MatrixBarcode.QRcode)
            {
                // QRcode Properties
                writer.setDataMode((int)qrDataMode);
                writer.setEcl((int)qrEcl);
                writer.setVersion((int)qrVersion);
            }
            else if (barcodeType == MatrixBarcode.PDF_417)
            {
                // PDF417 Propertys
                writer.setDataMode((int)pdfDataMode);
                writer.setEcl((int)pdfEcl);
            }
            else if (barcodeType == MatrixBarcode.DataMatrix)
            {
                // DataMatrix
                writer.setDataMode((int)dmDataMode);
            }
            else if (barcodeType == MatrixBarcode.MicroQRcode)
            {
                // MicroQR
                writer.setVersion((int)microQrVersion);
            }
            else if (barcodeType == MatrixBarcode.MicroPDF417)
            {
                // MicroPDF
                writer.setVersion((int)microPdfVersion);
            }

            // From here on, settings are sent for every type, including the DataMatrix format
            // mode.
            writer.setEci(eci);
            writer.setFnc1Mode((int)fnc1Mode);
            writer.setForeColor(foreColor);
            writer.setFormatMode((int)dmFormatMode);
            writer.setImageFormat(imageFormat);
            writer.setLeftMargin(leftMargin);
            writer.setProcessTilde(processTilde);
            writer.setResolution(resolution);
            writer.setRightMargin(rightMargin);
            writer.setRotate(BarcodeUtils.convertToInt(rotate));
            writer.setRowCount(rowCount);
            writer.setStructuredAppend(structuredAppend);
            writer.setSymbolCount(symbolCount);
            writer.setSymbolIndex(symbolIndex);
            writer.setTopMargin(topMargin);
            writer.setTruncated(truncated);
            // Module width in the current unit; the bar height below is derived from it.
            writer.setBarWidth(widthX);
            // Bar height is derived from the module width and the width-to-height ratio. Defaults:
            // 2.0 / 0.333333 = 6, rows three modules tall.
            writer.setBarHeight(widthX/wToHRatio);

            // The writer also gets a fixed exception mode, message and position, none of which is
            // exposed as a property.
            writer.setExceptionMode(2);
            writer.setExceptionMessage("Barcode Setting Error");
            writer.setExceptionPosition(0);
        }

        /// <summary>
        /// Draw to MemoryStream to get byte[] of image of barcode.
        /// </summary>
        /// <returns>Generated barcode image stream</returns>
        public byte[] drawToBytes()
        {
            // Renders through drawToStream into memory; any exception from settings or rendering
            // is caught, and the caller gets null.
            try
            {
                var ms = new System.IO.MemoryStream();
                drawToStream(ms);

                // ToArray copies the whole buffer regardless of the stream position.
                return ms.ToArray();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Draw to Graphics object of System.Drawing.Graphics
        /// </summary>
        /// <param name="graphics">Graphic object</param>
        public void drawToGraphics(Graphics graphics)
        {
            // Applying settings on each call means the Graphics receives the current
            // configuration.
            ApplySettings();

            writer.renderBarcode(graphics);
        }

        /// <summary>
        /// Draw to Bitmap of image of barcode.
        /// </summary>
        /// <returns>Bitmap object which contains barcode image</returns>
        public Bitmap draw()
        {
            ApplySettings();

            // Unlike drawToBytes, exceptions from here propagate to the caller.
            return writer.renderBarcode();
        }

        /// <summary>
        /// Draw to image file
        /// </summary>
        /// <param name="filename">Image File name(fullpath)</param>
        public void drawToFile(String filename)
        {
            ApplySettings();

            // The format is passed again just before rendering to the file, after ApplySettings
            // has set the same value.
            writer.setImageFormat(imageFormat);
            writer.renderBarcode(filename);
        }

        /// <summary>
        /// Draw to Image stream
        /// </summary>
        /// <param name="fileStream">image stream to be generated</param>
        public void drawToStream(System.IO.Stream fileStream)
        {
            ApplySettings();

            // imageFormat is passed with the stream as well as through ApplySettings.
            writer.renderBarcode(fileStream, imageFormat);
        }

        /// <summary>
        /// Convert matrix barcode type to internal barcode symbology
        /// </summary>
        /// <param name="type">Matrix barcode object</param>
        /// <returns>internal barcode type number</returns>
        private static int GetSymbologyType(MatrixBarcode type)
        {
            // These are the writer's internal symbology codes. Unknown values fall back to
            // QR, matching DefaultBarcodeType.
            switch (type)
            {
                case MatrixBarcode.DataMatrix:
                    return BarcodeConstants.DATAMATRIX;
                case MatrixBarcode.PDF_417:
                    return BarcodeConstants.PDF417;
                case MatrixBarcode.QRcode:
                    return BarcodeConstants.QRCODE;
                case MatrixBarcode.MicroPDF417:
                    return BarcodeConstants.MICROPDF417;
                case MatrixBarcode.MicroQRcode:
                    return BarcodeConstants.MICROQRCODE;
                default:
                    return BarcodeConstants.QRCODE;
            }
        }

        /// <summary>
        /// Rescales stored lengths from src to dest using the current resolution; widthX passes
        /// false and the margins and overall size pass true as the last argument. wToHRatio is a
        /// ratio and is not converted, so the derived bar height follows widthX.
        /// </summary>
        private void ConvertUnits(UnitOfMeasure src, UnitOfMeasure dest)
        {
            widthX = BarcodeUtils.getSize(src, dest, widthX, resolution, false);

            leftMargin = BarcodeUtils.getSize(src, dest, leftMargin, resolution, true);
            rightMargin = BarcodeUtils.getSize(src, dest, rightMargin, resolution, true);
            topMargin = BarcodeUtils.getSize(src, dest, topMargin, resolution, true);
            bottomMargin = BarcodeUtils.getSize(src, dest, bottomMargin, resolution, true);
            barcodeWidth = BarcodeUtils.getSize(src, dest, barcodeWidth, resolution, true);
            barcodeHeight = BarcodeUtils.getSize(src, dest, barcodeHeight, resolution, true);
        }

        /// <summary>
        /// Width of generated barcode 
        /// </summary>
        /// <returns>integer value in pixel</returns>
        public int getGeneratedImageWidthInPixel()
        {
            // Reads from the writer made by the last draw, so it describes that image, not the
            // current settings.
            return writer.getGeneratedBarcodeImageWidthInPixel();
        }

        /// <summary>
        /// Height of generated barcode 
        /// </summary>
        /// <returns>integer value in pixel</returns>
        public int getGeneratedImageHeightInPixel()
        {
            return writer.getGeneratedBarcodeImageHeightInPixel();
        }

        /// <summary>
        /// Barcode type (QR, PDF417, ...)
        /// </summary>
        public MatrixBarcode BarcodeType
        {
            get { return barcodeType; }
            // The type decides which per-symbology fields the next ApplySettings sends.
            set { barcodeType = value; }
        }

        /// <summary>
        /// Width to Height ratio
        /// </summary>
        public float WtoH_Ratio
        {
            // Width_X divided by this ratio gives the bar height sent to the writer.
            get { return wToHRatio; }
            set { wToHRatio = value; }
        }

        /// <summary>
        /// Module width
        /// </summary>
        public float Width_X
        {
            get { return widthX; }
            // Kept in the current UOM; setting it does no conversion, only a UOM change does.
            set { widthX = value; }
        }

        /// <summary>
        ///MiroPDF417 Version
        /// </summary>
        public MicroPDFVersion Version_microPDF417
        {
            get { return microPdfVersion; }
            // Sent only when BarcodeType is MicroPDF417.
            set { microPdfVersion = value; }
        }

        /// <summary>
        /// Microcode Version
        /// </summary>
        public MicroQRCodeVersion Version_MicroQRcode
        {
            get { return microQrVersion; }
            // Sent only when BarcodeType is MicroQRcode.
            set { microQrVersion = value; }
        }

        /// <summary>
        /// QR code version
        /// </summary>
        public QRVersion Version_QRcode
        {
            get { return qrVersion; }
            // Sent only when BarcodeType is QRcode.
            set { qrVersion = value; }
        }

        /// <summary>
        /// Data to encode
        /// </summary>
        public string Valid_Data
        {
            get { return validData; }
            // Stored without checks; the writer receives it on the next draw.
            set { validData = value; }
        }

        public UnitOfMeasure UOM
        {
            get { return uom; }
            set
            {
                // Converts only on a real change, before storing the new unit, so ConvertUnits
                // still knows the old one. Lengths set before the switch are rescaled, and lengths
                // set afterwards are taken in the new unit.
                if (uom != value)
                {
                    ConvertUnits(uom, value);
                }
                uom = value;
            }
        }

        public bool Truncated
        {
            get { return truncated; }
            set { truncated = value; }
        }

        public float Top_Margin
        {
            get { return topMargin; }
            // Margins and overall sizes are in the current UOM and are rescaled when UOM changes.
            set { topMargin = value; }
        }

        public int Symbol_Index
        {
            get { return symbolIndex; }
            // Index and count are sent for every type alongside Structured_Append, with no range
            // check here.
            set { symbolIndex = value; }
        }

        public int Symbol_Count
        {
            get { return symbolCount; }
            set { symbolCount = value; }
        }

        public bool Structured_Append
        {
            get { return structuredAppend; }
            set { structuredAppend = value; }
        }

        public int Row_Count
        {
            get { return rowCount; }
            set { rowCount = value; }
        }

        public Rotate Rotate
        {
            get { return rotate; }
            // Passed to the writer as an integer through BarcodeUtils.convertToInt.
            set { rotate = value; }
        }

        public float Right_Margin
        {
            get { return rightMargin; }
            set { rightMargin = value; }
        }

        public int Resolution
        {
            get { return resolution; }
            // Also used by ConvertUnits; changing it later does not rescale lengths already
            // converted.
            set { resolution = value; }
        }

        public bool Process_Tilde
        {
            get { return processTilde; }
            set { processTilde = value; }
        }

        public float Left_Margin
        {
            get { return leftMargin; }
            set { leftMargin = value; }
        }

        public ImageFormat Image_Format
        {
            get { return imageFormat; }
            // Used by ApplySettings and again by drawToFile and drawToStream.
            set { imageFormat = value; }
        }

        public DMFormatMode FormatMode_DataMatrix
        {
            get { return dmFormatMode; }
            // Sent to the writer whatever the barcode type.
            set { dmFormatMode = value; }
        }

        public Color Fore_Color
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        public FNC1 Fnc1Mode
        {
            get { return fnc1Mode; }
            set { fnc1Mode = value; }
        }

        public QRECL ECL_QRcode
        {
            get { return qrEcl; }
            // Used only when BarcodeType is QRcode.
            set { qrEcl = value; }
        }

        public PDFECL ECL_PDF417
        {
            get { return pdfEcl; }
            // Used only when BarcodeType is PDF_417.
            set { pdfEcl = value; }
        }

        public int ECI
        {
            get { return eci; }
            set { eci = value; }
        }

        public DMDataMode DataMode_DataMatrix
        {
            get { return dmDataMode; }
            // Used only when BarcodeType is DataMatrix.
            set { dmDataMode = value; }
        }

        public PDFDataMode DataMode_PDF417
        {
            get { return pdfDataMode; }
            // Used only when BarcodeType is PDF_417.
            set { pdfDataMode = value; }
        }

        public QRDataMode DataMode_QRcode
        {
            get { return qrDataMode; }
            // Used only when BarcodeType is QRcode.
            set { qrDataMode = value; }
        }

        public int Column_Count
        {
            get { return columnCount; }
            set { columnCount = value; }
        }

        public float Bottom_Margin
        {
            get { return bottomMargin; }
            set { bottomMargin = value; }
        }

        public float Barcode_Width
        {
            get { return barcodeWidth; }
            set { barcodeWidth = value; }
        }

        public float Barcode_Height
        {
            get { return barcodeHeight; }
            set { barcodeHeight = value; }
        }

        public AlignmentHori Bar_Alignment
        {
            get { return barAlignment; }
            // Passed to the writer as the enum's underlying integer.
            set { barAlignment = value; }
        }

        public Color Back_Color
        {
            get { return backColor; }
            set { backColor = value; }
        }

        public bool Auto_Resize
        {
            get { return autoResize; }
            set { autoResize = value; }
        }

        /// <summary>
        /// Defaults are mutable static fields; assigning one changes what later Matrix instances
        /// start with, not existing ones.
        /// </summary>
        internal static bool DefaultAutoResize = false;
        internal static Color DefaultBackColor = Color.White;
        internal static AlignmentHori DefaultBarAlignment = AlignmentHori.Center;
        /// <summary>
        /// Zero sizes and margins are passed to the writer as zero.
        /// </summary>
        internal static float DefaultBarcodeHeight = 0f;
        internal static float DefaultBarcodeWidth = 0f;
        internal static int DefaultColumnCount = 6;
        internal static QRDataMode DefaultQrDataMode = QRDataMode.Auto;
        internal static PDFDataMode DefaultPdfDataMode = PDFDataMode.Auto;
        internal static DMDataMode DefaultDmDataMode = DMDataMode.Auto;
        internal static int DefaultEci = BarcodeConstants.ECI_DEFAULT;
        internal static PDFECL DefaultPdfEcl = PDFECL.ECL_3;
        internal static QRECL DefaultQrEcl = QRECL.ECL_L;
        internal static FNC1 DefaultFnc1Mode = FNC1.FNC1_0;
        internal static Color DefaultForeColor = Color.Black;
        internal static DMFormatMode DefaultDmFormatMode = DMFormatMode.F10X10;
        internal static ImageFormat DefaultImageFormat = ImageFormat.Png;
        internal static float DefaultLeftMargin = 0f;
        internal static bool DefaultProcessTilde = true;
        /// <summary>
        /// Starting resolution, which unit conversion also uses.
        /// </summary>
        internal static int DefaultResolution = 72;
        internal static float DefaultRightMargin = 0f;
        internal static Rotate DefaultRotate = Rotate.Rotate0;
        internal static int DefaultRowCount = 6;
        internal static bool DefaultStructuredAppend = false;
        internal static int DefaultSymbolCount = 0;
        internal static int DefaultSymbolIndex = 0;
        internal static bool DefaultTruncated = false;
        internal static float DefaultTopMargin = 0f;
        internal static UnitOfMeasure DefaultUom = UnitOfMeasure.Pixel;
        /// <summary>
        /// Data encoded when Valid_Data is never set.
        /// </summary>
        internal static String DefaultValidData = "012345";
        internal static QRVersion DefaultQrVersion = QRVersion.V1;
        internal static MicroQRCodeVersion DefaultMicroQrVersion = MicroQRCodeVersion.M4_L;
        internal static MicroPDFVersion DefaultMicroPdfVersion = MicroPDFVersion.V1X11;
        internal static float DefaultWidthX = 2.0f;
        internal static float DefaultWToHRatio = 0.333333f;
        internal static float DefaultBottomMargin = 0;
        internal static MatrixBarcode DefaultBarcodeType = MatrixBarcode.QRcode;
    }
}
