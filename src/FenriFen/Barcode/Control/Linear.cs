/*
 * Keeps every rendering setting of a linear barcode in an instance field seeded from internal
 * static defaults and exposed through matching properties. Each draw method first calls
 * buildWriter, which creates a fresh BarcodeWriter and copies all settings into it. The writer
 * then renders to a Bitmap, a Graphics, a file or a stream, so settings changed after a draw take
 * effect on the next draw. Setting UOM rescales the stored sizes to the new unit at the current
 * resolution. The generated-size getters read from the writer built by the most recent draw.
 */
using System.Text;

using FenriFen.Barcode;

namespace FenriFen.Barcode.Control
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using FenriFen.Barcode;
    using BarcodeDefinitions;

    public class Linear
    {
        #region Implementation globals 

        // General settings
        internal static bool defaultAddChecksum = false;
        /// <summary>
        /// The defaults are mutable static fields: code in this assembly that changes one alters
        /// the starting value of every Linear constructed afterwards, while existing instances keep
        /// the value they copied.
        /// </summary>
        internal static bool defaultAutoResize = false;
        internal static AlignmentHori defaultBarAlignment = AlignmentHori.Center;
        internal static Color defaultBackColor = Color.White;
        internal static float defaultBarcodeHeight = 0;
        internal static float defaultBarcodeWidth = 0;

        // Bear Bar
        internal static float defaultBearerBarHori = 1;
        /// <summary>
        /// Bearer bar widths reach the writer only when the type is ITF14; buildWriter skips them
        /// for every other type.
        /// </summary>
        internal static float defaultBearerBarVert = 1;
        internal static float defaultBottomMargin = 0;

        // Codabar
        internal static CodabarStartStopChar defaultCodabarStartChar = CodabarStartStopChar.A;
        internal static CodabarStartStopChar defaultCodabarStopChar = CodabarStartStopChar.A;

        // Encoding
        internal static string defaultValidData = "012345";

        // draw
        internal static Color defaultForeColor = Color.Black;
        /// <summary>
        /// Used by drawToFile and drawToStream to choose the encoded image format.
        /// </summary>
        internal static ImageFormat defaultImageFormat = ImageFormat.Png;
        /// <summary>
        /// Magnification is handed to the writer through setI.
        /// </summary>
        internal static float defaultMagnification = 1;
        internal static float defaultLeftMargin = 0;
        /// <summary>
        /// The element ratio is handed to the writer through setN.
        /// </summary>
        internal static float defaultElementRatio = 2;
        internal static bool defaultProcessTilde = true;
        /// <summary>
        /// Also the resolution setNewUOMvalue uses when converting sizes between units.
        /// </summary>
        internal static int defaultResolution = 72;
        internal static float defaultRightMargin = 0;
        internal static Rotate defaultRotate = Rotate.Rotate0;
        /// <summary>
        /// The short-tall ratio is sent through setShortTallRatio and is never converted when the
        /// unit changes.
        /// </summary>
        internal static float defaultShortTallRatio = 0.5f;

        // Shows
        internal static bool defaultDisplayChecksum = true;
        internal static bool defaultDisplayStartStop = true;
        internal static bool defaultDisplayText = true;
        internal static string defaultSupplementData = "";
        /// <summary>
        /// Supplement height, unlike supplement space, is not rescaled when the unit changes.
        /// </summary>
        internal static float defaultSupplementHeight = 0.7f;
        internal static float defaultSupplementSpace = 15;
        internal static Color defaultTextColor = Color.Black;
        internal static float defaultTextMargin = 0;
        /// <summary>
        /// Font is a reference type, so every Linear built from this default holds the same Font
        /// object rather than a copy of it.
        /// </summary>
        internal static Font defaultTextFont = new Font("Arial", 9, FontStyle.Regular);
        internal static float defaultTopMargin = 0;
        /// <summary>
        /// With the default unit of pixels, the bar width of 2 and bar height of 60 below are pixel
        /// values.
        /// </summary>
        internal static UnitOfMeasure defaultUom = UnitOfMeasure.Pixel;
        internal static float defaultBarWidth = 2;
        internal static float defaultBarHeight = 60;

        /// <summary>
        /// Code 128 is also the type convertTypeConstant falls back to for an unlisted enum value.
        /// </summary>
        internal static LinearBarcode defaultBarcodeType = LinearBarcode.Code128;

        #endregion

        /// <summary>
        /// Each field below starts from the default of the same meaning and is sent to the writer
        /// in buildWriter.
        /// </summary>
        private bool add_CheckSum;
        private bool auto_Resize;
        private AlignmentHori bar_Alignment;
        private Color back_Color;
        private float barcode_Height;
        private float barcode_Width;

        private float bearerBar_Hori;
        private float bearerBar_Vert;
        private float bottom_Margin;

        private CodabarStartStopChar codabar_StartChar;
        private CodabarStartStopChar codabar_StopChar;
        private string valid_Data;

        private Color fore_Color;
        private ImageFormat image_Format;
        private float magnification;
        private float left_Margin;
        private float elementRatio;
        private bool process_Tilde;
        private int resolution;
        private float right_Margin;
        private Rotate rotate;
        private float shortTall_Ratio;

        private bool showCheckSumChar;
        private bool show_StartStopInText;
        private bool showTextInBarcode;
        private string supplement_Data;
        private float supplement_Height;
        private float supplement_Space;
        private Color text_Color;
        private float text_Margin;
        private Font text_Font;
        private float top_Margin;
        private UnitOfMeasure uOM;
        /// <summary>
        /// width_X feeds setBarWidth and height_Y feeds setBarHeight; both are rescaled by
        /// setNewUOMvalue.
        /// </summary>
        private float width_X;
        private float height_Y;

        private LinearBarcode barcodeType;

        /// <summary>
        /// Null until the first draw call; buildWriter replaces it on every draw.
        /// </summary>
        private BarcodeDefinitions.BarcodeWriter m_Barcode = null; // hilfs instance for rendering

        /// <summary>
        /// Barcode constructor: 
        /// all value will be initiated with the default values
        /// </summary>
        public Linear()
        {
            add_CheckSum = defaultAddChecksum;
            auto_Resize = defaultAutoResize;
            back_Color = defaultBackColor;
            bar_Alignment = defaultBarAlignment;
            barcode_Height = defaultBarcodeHeight;
            barcode_Width = defaultBarcodeWidth;
            bearerBar_Hori = defaultBearerBarHori;
            bearerBar_Vert = defaultBearerBarVert;
            codabar_StartChar = defaultCodabarStartChar;
            codabar_StopChar = defaultCodabarStopChar;
            showCheckSumChar = defaultDisplayChecksum;
            show_StartStopInText = defaultDisplayStartStop;
            showTextInBarcode = defaultDisplayText;
            fore_Color = defaultForeColor;
            // height_Y and width_X take the bar height and bar width defaults, not
            // defaultBarcodeHeight and defaultBarcodeWidth, which feed barcode_Height and
            // barcode_Width.
            height_Y = defaultBarHeight;
            image_Format = defaultImageFormat;
            magnification = defaultMagnification;
            left_Margin = defaultLeftMargin;
            elementRatio = defaultElementRatio;
            process_Tilde = defaultProcessTilde;
            resolution = defaultResolution;
            right_Margin = defaultRightMargin;
            rotate = defaultRotate;
            shortTall_Ratio = defaultShortTallRatio;
            supplement_Data = defaultSupplementData;
            supplement_Height = defaultSupplementHeight;
            supplement_Space = defaultSupplementSpace;
            text_Color = defaultTextColor;
            text_Font = defaultTextFont;
            text_Margin = defaultTextMargin;
            top_Margin = defaultTopMargin;
            bottom_Margin = defaultBottomMargin;
            width_X = defaultBarWidth;
            uOM = defaultUom;
            valid_Data = defaultValidData;
            barcodeType = defaultBarcodeType;
        }

        /// <summary>
        /// Creating a new writer on each call means no setting from an earlier render carries over;
        /// every value sent comes from the current fields.
        /// </summary>
        internal void buildWriter()
        {
            m_Barcode = new BarcodeDefinitions.BarcodeWriter();
            m_Barcode.setType(convertTypeConstant(barcodeType));
            m_Barcode.setAddCheckSum(add_CheckSum);
            m_Barcode.setAutoResizing(auto_Resize);
            m_Barcode.setBarAlignment((int)bar_Alignment);
            m_Barcode.setBackgroundColor(back_Color);
            m_Barcode.setBarcodeHeight(barcode_Height);
            m_Barcode.setBarcodeWidth(barcode_Width);


            // Only ITF14 gets a bearer bar frame; every other type is set to no bearer bar and the
            // horizontal and vertical widths are not sent.
            if (barcodeType == LinearBarcode.ITF14)
            {
                m_Barcode.setBearerBar(BarcodeConstants.BEARERBAR_FRAME);
                m_Barcode.setBearerBarHori(bearerBar_Hori);
                m_Barcode.setBearerBarVert(bearerBar_Vert);
            }
            else
            {
                m_Barcode.setBearerBar(BarcodeConstants.BEARERBAR_NONE);
            }

            m_Barcode.setBottomMargin(bottom_Margin);

            // Codabar start and stop characters are sent for every type, not only Codabar.
            m_Barcode.setStartChar(convertCodabarStartStopChar(codabar_StartChar));
            m_Barcode.setStopChar(convertCodabarStartStopChar(codabar_StopChar));

            m_Barcode.setData(valid_Data);
            m_Barcode.setForeColor(fore_Color);
            m_Barcode.setImageFormat(image_Format);

            m_Barcode.setI(magnification);
            m_Barcode.setLeftMargin(left_Margin);
            m_Barcode.setN(elementRatio);

            m_Barcode.setProcessTilde(process_Tilde);
            m_Barcode.setResolution(resolution);

            m_Barcode.setRightMargin(right_Margin);
            // Rotation and unit go through convertToInt, while bar alignment above is passed as a
            // plain int cast of the enum.
            m_Barcode.setRotate(rotate.convertToInt());
            m_Barcode.setShortTallRatio(shortTall_Ratio);
            m_Barcode.setShowCheckSumChar(showCheckSumChar);
            m_Barcode.setShowStartStopInText(show_StartStopInText);
            m_Barcode.setShowText(showTextInBarcode);
            m_Barcode.setSData(supplement_Data);
            m_Barcode.setSupHeight(supplement_Height);
            m_Barcode.setSupSpace(supplement_Space);
            m_Barcode.setTextColor(text_Color);
            m_Barcode.setTextMargin(text_Margin);
            m_Barcode.setTextFont(text_Font);
            m_Barcode.setTopMargin(top_Margin);
            m_Barcode.setUOM(uOM.convertToInt());
            m_Barcode.setBarWidth(width_X);
            m_Barcode.setBarHeight(height_Y);

            // The writer's exception mode, message and position are fixed here and cannot be
            // changed through any property of this class.
            m_Barcode.setExceptionMode(2);
            m_Barcode.setExceptionMessage("Barcode Setting Error");
            m_Barcode.setExceptionPosition(0);
        }

        public byte[] drawToBytes()
        {
            // Any exception thrown while building the writer or rendering is caught and turned
            // into a null result, so callers must check for null instead of catching.
            try
            {
                MemoryStream ms = new MemoryStream();
                drawToStream(ms);

                // MemoryStream.ToArray returns the whole content written, whatever the stream
                // position is after rendering.
                return ms.ToArray();
            }
            catch
            {
                return null;
            }
        }

        public void drawToGraphics(Graphics graphics)
        {
            buildWriter();
            m_Barcode.renderBarcode(graphics);
        }

        public Bitmap draw()
        {
            buildWriter();
            return m_Barcode.renderBarcode();
        }

        public void drawToFile(string filename)
        {
            // Renders to the named file; the image format comes from image_Format.
            buildWriter();
            m_Barcode.setImageFormat(image_Format);
            m_Barcode.renderBarcode(filename);
        }

        public void drawToStream(Stream fileStream)
        {
            buildWriter();
            // The stream comes from the caller, and the format is passed explicitly along with it.
            m_Barcode.renderBarcode(fileStream, image_Format);
        }

        /// <summary>
        /// Maps the public enum to the writer's numeric type codes. The codes are not contiguous or
        /// in enum order, so each case must be kept by hand. Unknown values fall back to Code 128.
        /// </summary>
        private static int convertTypeConstant(LinearBarcode barcodeType)
        {
            switch (barcodeType)
            {
                case LinearBarcode.Codabar:
                    return BarcodeConstants.CODABAR;
                case LinearBarcode.Code11:
                    return BarcodeConstants.CODE11;
                case LinearBarcode.Code25:
                    return BarcodeConstants.CODE2OF5;
                case LinearBarcode.Interleaved2of5:
                    return BarcodeConstants.INTERLEAVED25;
                case LinearBarcode.Code39:
                    return BarcodeConstants.CODE39;
                case LinearBarcode.Code39extension:
                    return BarcodeConstants.CODE39EX;
                case LinearBarcode.Code93:
                    return BarcodeConstants.CODE93;
                case LinearBarcode.Code128:
                    return BarcodeConstants.CODE128;
                // Several public names differ from the writer constant they map to, as here
                // GS1_128 to EAN128, and also Intelligentmail to ONECODE, MSIplessey to MSI and
                // GS1databar to RSS14.
                case LinearBarcode.GS1_128:
                    return BarcodeConstants.EAN128;
                case LinearBarcode.EAN8:
                    return BarcodeConstants.EAN8;
                case LinearBarcode.EAN8_2:
                    return BarcodeConstants.EAN8_2;
                case LinearBarcode.EAN8_5:
                    return BarcodeConstants.EAN8_5;
                case LinearBarcode.EAN13:
                    return BarcodeConstants.EAN13;
                case LinearBarcode.EAN13_2:
                    return BarcodeConstants.EAN13_2;
                case LinearBarcode.EAN13_5:
                    return BarcodeConstants.EAN13_5;
                case LinearBarcode.ISBN:
                    return BarcodeConstants.ISBN;
                case LinearBarcode.ISBN_2:
                    return BarcodeConstants.ISBN_2;
                case LinearBarcode.ISBN_5:
                    return BarcodeConstants.ISBN_5;
                case LinearBarcode.ISSN:
                    return BarcodeConstants.ISSN;
                case LinearBarcode.ISSN_2:
                    return BarcodeConstants.ISSN_2;
                case LinearBarcode.ISSN_5:
                    return BarcodeConstants.ISSN_5;
                case LinearBarcode.ITF14:
                    return BarcodeConstants.ITF14;
                case LinearBarcode.MSIplessey:
                    return BarcodeConstants.MSI;
                case LinearBarcode.MSIplessey_10:
                    return BarcodeConstants.MSI10;
                case LinearBarcode.MSIplessey_11:
                    return BarcodeConstants.MSI11;
                case LinearBarcode.MSIplessey_1010:
                    return BarcodeConstants.MSI1010;
                case LinearBarcode.MSIplessey_1110:
                    return BarcodeConstants.MSI1110;
                case LinearBarcode.Intelligentmail:
                    return BarcodeConstants.ONECODE;
                case LinearBarcode.Planet:
                    return BarcodeConstants.PLANET;
                case LinearBarcode.Postnet:
                    return BarcodeConstants.POSTNET;
                case LinearBarcode.RM4SCC:
                    return BarcodeConstants.RM4SCC;
                case LinearBarcode.UPCA:
                    return BarcodeConstants.UPCA;
                case LinearBarcode.UPCA_2:
                    return BarcodeConstants.UPCA_2;
                case LinearBarcode.UPCA_5:
                    return BarcodeConstants.UPCA_5;
                case LinearBarcode.UPCE:
                    return BarcodeConstants.UPCE;
                case LinearBarcode.UPCE_2:
                    return BarcodeConstants.UPCE_2;
                case LinearBarcode.UPCE_5:
                    return BarcodeConstants.UPCE_5;
                case LinearBarcode.GS1databar:
                    return BarcodeConstants.RSS14;
                default:
                    return BarcodeConstants.CODE128;
            }
        }

        /// <summary>
        /// Maps the four Codabar enum values to their letters; any other value falls back to 'A',
        /// the same as the default start and stop character.
        /// </summary>
        private static char convertCodabarStartStopChar(CodabarStartStopChar codabarStartStopChar)
        {
            switch (codabarStartStopChar)
            {
                case CodabarStartStopChar.A:
                    return 'A';
                case CodabarStartStopChar.B:
                    return 'B';
                case CodabarStartStopChar.C:
                    return 'C';
                case CodabarStartStopChar.D:
                    return 'D';
                default:
                    return 'A';
            }
        }

        /// <summary>
        /// Converts every stored length from oldUOM to uom at the current resolution. The last
        /// argument is false for bar width and height and true for margins, overall size, text
        /// margin and supplement space. Bearer bar widths, supplement height and the short-tall
        /// ratio are left unchanged.
        /// </summary>
        private void setNewUOMvalue(UnitOfMeasure oldUOM, UnitOfMeasure uom)
        {
           
            width_X = BarcodeUtils.getSize(oldUOM, uom, width_X, resolution, false);
            height_Y = BarcodeUtils.getSize(oldUOM, uom, height_Y, resolution, false);
            left_Margin = BarcodeUtils.getSize(oldUOM, uom, left_Margin, resolution, true);
            right_Margin = BarcodeUtils.getSize(oldUOM, uom, right_Margin, resolution, true);
            top_Margin = BarcodeUtils.getSize(oldUOM, uom, top_Margin, resolution, true);
            bottom_Margin = BarcodeUtils.getSize(oldUOM, uom, bottom_Margin, resolution, true);
            barcode_Width = BarcodeUtils.getSize(oldUOM, uom, barcode_Width, resolution, true);
            barcode_Height = BarcodeUtils.getSize(oldUOM, uom, barcode_Height, resolution, true);
            text_Margin = BarcodeUtils.getSize(oldUOM, uom, text_Margin, resolution, true);
            supplement_Space = BarcodeUtils.getSize(oldUOM, uom, supplement_Space, resolution, true);
        }

        #region Properties

        public float Height_Y
        {
            get { return height_Y; }
            set { height_Y = value; }
        }

        public float Width_X
        {
            get { return width_X; }
            set { width_X = value; }
        }

        public UnitOfMeasure UOM
        {
            get
            {
                return uOM;
            }

            set
            {
                // Sizes are converted only when the unit actually changes; the old unit is passed
                // in before uOM is overwritten, so the conversion knows its starting unit.
                if (uOM != value)
                {
                    setNewUOMvalue(uOM, value);
                }
                uOM = value;
            }
        }

        public float Top_Margin
        {
            get { return top_Margin; }
            set { top_Margin = value; }
        }

        public System.Drawing.Font Text_Font
        {
            get { return text_Font; }
            set { text_Font = value; }
        }

        public float Text_Margin
        {
            get { return text_Margin; }
            set { text_Margin = value; }
        }

        public System.Drawing.Color Text_Color
        {
            get { return text_Color; }
            set { text_Color = value; }
        }
        public float Supplement_Space
        {
            get { return supplement_Space; }
            set { supplement_Space = value; }
        }

        public float Supplement_Height
        {
            get { return supplement_Height; }
            set { supplement_Height = value; }
        }

        public string Supplement_Data
        {
            get { return supplement_Data; }
            set { supplement_Data = value; }
        }

        public bool Display_Text
        {
            get { return showTextInBarcode; }
            set { showTextInBarcode = value; }
        }

        public bool Display_StartStop
        {
            get { return show_StartStopInText; }
            set { show_StartStopInText = value; }
        }

        public bool Display_Checksum
        {
            get { return showCheckSumChar; }
            set { showCheckSumChar = value; }
        }
        
        public float ShortTall_Ratio
        {
            get { return shortTall_Ratio; }
            set { shortTall_Ratio = value; }
        }

        public Rotate Rotate
        {
            get { return rotate; }
            set { rotate = value; }
        }
        public float Right_Margin
        {
            get { return right_Margin; }
            set { right_Margin = value; }
        }

        /// <summary>
        /// Changing the resolution does not rescale any stored size; it only affects later unit
        /// conversions and what the writer is given.
        /// </summary>
        public int Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }

        public bool Process_Tilde
        {
            get { return process_Tilde; }
            set { process_Tilde = value; }
        }

        public float ElementRatio
        {
            get { return elementRatio; }
            set { elementRatio = value; }
        }

        public float Left_Margin
        {
            get { return left_Margin; }
            set { left_Margin = value; }
        }

        public float Magnification
        {
            get { return magnification; }
            set { magnification = value; }
        }

        public System.Drawing.Imaging.ImageFormat Image_Format
        {
            get { return image_Format; }
            set { image_Format = value; }
        }

        public System.Drawing.Color Fore_Color
        {
            get { return fore_Color; }
            set { fore_Color = value; }
        }

        /// <summary>
        /// The text that buildWriter passes to setData for encoding.
        /// </summary>
        public string Valid_Data
        {
            get { return valid_Data; }
            set { valid_Data = value; }
        }

        public CodabarStartStopChar Codabar_StopChar
        {
            get { return codabar_StopChar; }
            set { codabar_StopChar = value; }
        }

        public CodabarStartStopChar Codabar_StartChar
        {
            get { return codabar_StartChar; }
            set { codabar_StartChar = value; }
        }

        public float Bottom_Margin
        {
            get { return bottom_Margin; }
            set { bottom_Margin = value; }
        }

        public float BearerBar_Vert
        {
            get { return bearerBar_Vert; }
            set { bearerBar_Vert = value; }
        }

        public float BearerBar_Hori
        {
            get { return bearerBar_Hori; }
            set { bearerBar_Hori = value; }
        }

        public float Barcode_Width
        {
            get { return barcode_Width; }
            set { barcode_Width = value; }
        }

        public float Barcode_Height
        {
            get { return barcode_Height; }
            set { barcode_Height = value; }
        }

        public System.Drawing.Color Back_Color
        {
            get { return back_Color; }
            set { back_Color = value; }
        }

        /// <summary>
        /// Sent to the writer as the integer value of the enum.
        /// </summary>
        public AlignmentHori Bar_Alignment
        {
            get { return bar_Alignment; }
            set { bar_Alignment = value; }
        }

        public bool Auto_Resize
        {
            get { return auto_Resize; }
            set { auto_Resize = value; }
        }

        public bool Add_Checksum
        {
            get { return add_CheckSum; }
            set { add_CheckSum = value; }
        }

        /// <summary>
        /// Selects the symbology; convertTypeConstant maps it to the writer's code, and ITF14 also
        /// switches on the bearer bar frame.
        /// </summary>
        public LinearBarcode BarcodeType
        {
            get { return this.barcodeType; }
            set { this.barcodeType = value; }
        }

        /// <summary>
        /// Reads from the writer built by the most recent draw, so a draw call must come first;
        /// m_Barcode is only created inside buildWriter.
        /// </summary>
        public int getGeneratedImageWidthInPixel()
        {
            return m_Barcode.getGeneratedBarcodeImageWidthInPixel();
        }

        /// <summary>
        /// Same requirement as the width getter: call it after a draw.
        /// </summary>
        public int getGeneratedImageHeightInPixel()
        {
            return m_Barcode.getGeneratedBarcodeImageHeightInPixel();
        }

        #endregion
    }
}
