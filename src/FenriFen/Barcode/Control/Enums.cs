namespace FenriFen.Barcode.Control
{
    /// <summary>Linear symbologies that Linear and LinearWinForm draw.</summary>
    public enum LinearBarcode
    {
        Codabar, Code11, Code25, Interleaved2of5, Code39, Code39extension, Code93, Code128, GS1_128,
        EAN8, EAN8_2, EAN8_5, EAN13, EAN13_2, EAN13_5, ISBN, ISBN_2, ISBN_5, ISSN, ISSN_2, ISSN_5, ITF14,
        MSIplessey, MSIplessey_10, MSIplessey_11, MSIplessey_1010, MSIplessey_1110,
        Intelligentmail, Planet, Postnet, RM4SCC, UPCA, UPCA_2, UPCA_5, UPCE, UPCE_2, UPCE_5, GS1databar
    }

    /// <summary>Two-dimensional symbologies that Matrix and MatrixWinForm draw.</summary>
    public enum MatrixBarcode
    {
        QRcode, DataMatrix, PDF_417, MicroPDF417, MicroQRcode
    }

    /// <summary>The unit of every length setting; the values are the writer's UOM codes.</summary>
    public enum UnitOfMeasure
    {
        Pixel = 0, CM = 1, Inch = 2
    }

    /// <summary>Clockwise rotation of the drawn image; the values are the writer's angle codes.</summary>
    public enum Rotate
    {
        Rotate0 = 0, Rotate90 = 1, Rotate180 = 2, Rotate270 = 3
    }

    /// <summary>Horizontal place of the symbol inside a wider image.</summary>
    public enum AlignmentHori
    {
        Left = 0, Center = 1, Right = 2
    }

    public enum CodabarStartStopChar
    {
        A, B, C, D
    }

    /// <summary>The smallest QR Code version used; larger data takes a larger one.</summary>
    public enum QRVersion
    {
        V1 = 1, V2, V3, V4, V5, V6, V7, V8, V9, V10, V11, V12, V13, V14, V15, V16, V17, V18, V19, V20,
        V21, V22, V23, V24, V25, V26, V27, V28, V29, V30, V31, V32, V33, V34, V35, V36, V37, V38, V39, V40
    }

    public enum QRECL
    {
        ECL_L = 0, ECL_M = 1, ECL_Q = 2, ECL_H = 3
    }

    public enum QRDataMode
    {
        Auto = 0, Numeric = 1, AlphaNumeric = 2, Byte = 3
    }

    /// <summary>PDF417 error correction level: 2^(level+1) check codewords.</summary>
    public enum PDFECL
    {
        ECL_0 = 0, ECL_1, ECL_2, ECL_3, ECL_4, ECL_5, ECL_6, ECL_7, ECL_8
    }

    public enum PDFDataMode
    {
        Auto = 0, Text = 1, Byte = 2, Numeric = 3
    }

    public enum DMDataMode
    {
        Auto = 0, ASCII = 1, C40 = 2, Text = 3, X12 = 4, Edifact = 5, Base256 = 6
    }

    /// <summary>The smallest Data Matrix size used (rows x columns); larger data takes the next size of the same shape.</summary>
    public enum DMFormatMode
    {
        F10X10 = 0, F12X12, F14X14, F16X16, F18X18, F20X20, F22X22, F24X24, F26X26, F32X32, F36X36, F40X40,
        F44X44, F48X48, F52X52, F64X64, F72X72, F80X80, F88X88, F96X96, F104X104, F120X120, F132X132, F144X144,
        F8X18, F8X32, F12X26, F12X36, F16X36, F16X48
    }

    /// <summary>The smallest Micro QR version and error level used.</summary>
    public enum MicroQRCodeVersion
    {
        M1 = 0, M2_L, M2_M, M3_L, M3_M, M4_L, M4_M, M4_Q
    }

    /// <summary>The smallest MicroPDF417 size used: data columns x rows.</summary>
    public enum MicroPDFVersion
    {
        V1X11 = 0, V1X14, V1X17, V1X20, V1X24, V1X28,
        V2X8, V2X11, V2X14, V2X17, V2X20, V2X23, V2X26,
        V3X6, V3X8, V3X10, V3X12, V3X15, V3X20, V3X26, V3X32, V3X38, V3X44,
        V4X4, V4X6, V4X8, V4X10, V4X12, V4X15, V4X20, V4X26, V4X32, V4X38, V4X44
    }

    /// <summary>Where FNC1 stands: none, first position (GS1) or second position.</summary>
    public enum FNC1
    {
        FNC1_0 = 0, FNC1_1 = 1, FNC1_2 = 2
    }
}
