/*
 * Gathers the integer codes shared across the barcode engine: symbology identifiers, measurement
 * units, rotation steps, bearer bar and quiet zone styles, error results, ECI bounds and FNC1
 * placement. Callers compare against these values rather than literals, so a value must not change
 * once it has been stored or passed elsewhere. The class is abstract and its constructor is
 * protected, so it only holds constants.
 */
namespace BarcodeDefinitions {

    internal abstract class BarcodeConstants {
        /// <summary>
        /// The symbology identifiers are not contiguous: they run from 0 to 53 with gaps inside
        /// that run, then from 101 to 105, then from 201 to 203. Code must test exact values, not
        /// ranges, and must not use them as array indexes.
        /// </summary>
        public const int CODABAR = 0;
        public const int CODE11 = 1;
        public const int CODE2OF5 = 2;
        public const int CODE39 = 3;
        public const int CODE39EX = 4;
        public const int CODE93 = 5;
        /// <summary>
        /// Each _2 and _5 variant has its own identifier, so the add-on choice is part of the type
        /// value. ISBN_2 and ISSN_5 sit at 46 and 47, not next to their base types.
        /// </summary>
        public const int EAN8 = 7;
        public const int EAN8_2 = 8;
        public const int EAN8_5 = 9;
        public const int EAN13 = 10;
        public const int EAN13_2 = 11;
        public const int EAN13_5 = 12;
        public const int ISBN = 13;
        public const int ISBN_5 = 14;
        public const int ISSN = 15;
        public const int ISSN_2 = 16;
        public const int ITF14 = 18;
        public const int INTERLEAVED25 = 19;
        public const int IDENTCODE = 20;
        public const int LEITCODE = 21;
        public const int CODE128 = 22;
        public const int CODE128A = 23;
        public const int CODE128B = 24;
        public const int CODE128C = 25;
        public const int EAN128 = 26;
        public const int SSCC18 = 30;
        public const int MSI = 31;
        public const int MSI10 = 32;
        public const int MSI11 = 33;
        public const int MSI1010 = 34;
        public const int MSI1110 = 35;
        public const int ONECODE = 36;
        public const int PLANET = 37;
        public const int POSTNET = 38;
        public const int RM4SCC = 39;
        public const int UPCA = 40;
        public const int UPCA_2 = 41;
        public const int UPCA_5 = 42;
        public const int UPCE = 43;
        public const int UPCE_2 = 44;
        public const int UPCE_5 = 45;
        public const int ISBN_2 = 46;
        public const int ISSN_5 = 47;
        public const int RSS14 = 48;
        public const int RSS14STACKED = 49;
        public const int RSS14STACKEDOMNI = 50;
        public const int RSSLIMITED = 51;
        public const int RSSEXPANDED = 52;
        public const int RSSEXPANDEDSTACKED = 53;
        public const int PDF417 = 101;
        public const int DATAMATRIX = 102;
        public const int QRCODE = 103;
        public const int MICROPDF417 = 104;
        public const int MICROQRCODE = 105;
        public const int COMPOSITE_CCA = 201;
        public const int COMPOSITE_CCB = 202;
        public const int COMPOSITE_CCC = 203;
        /// <summary>
        /// Unit and angle values reuse 0 to 3, which are also symbology identifiers, so a bare 0
        /// means something different for each setting it is read for.
        /// </summary>
        public const int UOM_PIXEL = 0;
        public const int UOM_CM = 1;
        public const int UOM_INCH = 2;
        /// <summary>
        /// Angle values count quarter turns: ANGLE_270 is 3, not 270.
        /// </summary>
        public const int ANGLE_0 = 0;
        public const int ANGLE_90 = 1;
        public const int ANGLE_180 = 2;
        public const int ANGLE_270 = 3;
        /// <summary>
        /// The UNSPECIFIED values are -1 and NONE is 0, so "not set" and "explicitly off" remain
        /// distinguishable for bearer bars and quiet zones.
        /// </summary>
        public const int BEARERBAR_UNSPECIFIED = -1;
        public const int BEARERBAR_NONE = 0;
        public const int BEARERBAR_FRAME = 1;
        public const int BEARERBAR_TOPBOTTOM = 2;
        public const int QUIETZONE_UNSPECIFIED = -1;
        public const int QUIETZONE_NONE = 0;
        public const int QUIETZONE_ROUND = 1;
        public const int QUIETZONE_LEFTRIGHT = 2;
        /// <summary>
        /// Only ERR_NONE means success. Several codes are powers of two, but 3 and 65537 are not,
        /// so compare codes for equality rather than testing single bits.
        /// </summary>
        public const int ERR_NONE = 0;
        public const int ERR_UNACCEPTABLE_CHARACTER = 1;
        public const int ERR_INVALID_DATA_LENGTH = 2;
        public const int ERR_INVALID_DATA_INPUT = 3;
        public const int ERR_INVALID_DIMENSION_CFG = 16;
        public const int ERR_INVALID_BARCODE_DIMENSION_INPUT = 32;
        public const int ERR_DATA_ENCODE_FAILED = 256;
        public const int ERR_NO_VALID_SPEC = 4096;
        public const int ERR_UNSUPPORT_IMAGE_FORMAT = 65536;
        public const int ERR_PRINT_IMAGE_FAILED = 65537;
        public const int ERR_UNDEFINED = 1073741823;
        /// <summary>
        /// ECI_UNSPECIFIED is -1, below the 0 to ECI_MAX_VALUE range, so it cannot collide with a
        /// real ECI number.
        /// </summary>
        public const int ECI_UNSPECIFIED = -1;
        public const int ECI_DEFAULT = 3;
        public const int ECI_MAX_VALUE = 999999;
        public const int FNC1_NONE = 0;
        public const int FNC1_1ST_POS = 1;
        public const int FNC1_2ND_POS = 2;

        /// <summary>
        /// The constructor is protected on an abstract class, so no instance can be created; only a
        /// subclass could call it.
        /// </summary>
        protected BarcodeConstants() {
        }
    }
}
