/*
 * Shows a linear barcode as a Windows Forms control that keeps its own copy of every setting and
 * hands them to one Linear object only when drawing. Each draw path (painting, a bitmap, a file or
 * a stream) first runs setupBarcodeGeneration, which copies every field onto that object, and then
 * lets it render. Property setters only store values, so nothing is redrawn until the next paint
 * or draw call. When painting, drawToGraphics also resizes the control to the generated image,
 * swapping width and height for Rotate values other than Rotate0 and Rotate180.
 */
namespace FenriFen.Barcode.Control {

    /// <summary>
    /// The toolbox icon is looked up as a resource named logo.bmp in the namespace and assembly of
    /// LinearWinForm.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(LinearWinForm), "logo.bmp")]
    public class LinearWinForm : System.Windows.Forms.UserControl {
        /// <summary>
        /// The fields below mirror the Linear settings one for one. They hold values only and are
        /// not checked here; setupBarcodeGeneration copies every one of them on each draw, whatever
        /// the BarcodeType.
        /// </summary>
        private bool add_Checksum;

        private bool auto_Resize;

        private AlignmentHori bar_Alignment;

        private System.Drawing.Color back_Color;

        private float barcode_Height;

        private float barcode_Width;

        private FenriFen.Barcode.Control.LinearBarcode barcodeType;

        private float bearerBar_Hori;

        private float bearerBar_Vert;

        private float bottom_Margin;

        private CodabarStartStopChar codabar_StartChar;

        private CodabarStartStopChar codabar_StopChar;

        private string valid_Data;

        private System.Drawing.Color fore_Color;

        private System.Drawing.Imaging.ImageFormat image_Format;

        private float characterSpacing;

        private float left_Margin;

        private float wideToNarrowRatio;

        private bool process_Tilde;

        /// <summary>
        /// Used by draw, drawToFile and drawToStream; drawToGraphics replaces it with the device
        /// DPI for that call only.
        /// </summary>
        private int resolution;

        private float right_Margin;

        private Rotate rotate;

        private float shortTall_Ratio;

        private bool display_Text;

        private bool display_StartStop;

        private bool display_Checksum;

        private string supplement_Data;

        private float supplement_Height;

        private float supplement_Space;

        private System.Drawing.Color text_Color;

        private System.Drawing.Font text_Font;

        private float text_Margin;

        private float top_Margin;

        private UnitOfMeasure uom;

        private float height_Y;

        private float width_X;
        /// <summary>
        /// This single Linear instance is reused by every draw call. Its settings are overwritten
        /// from the fields before each render, so anything set on it directly would not survive to
        /// the next draw.
        /// </summary>
        private Linear barcodeObj;

        /// <summary>
        /// Seeds every field from the static defaults on Linear. barcodeObj only receives these
        /// values on the first setupBarcodeGeneration call, not here.
        /// </summary>
        public LinearWinForm() {
            add_Checksum = FenriFen.Barcode.Control.Linear.defaultAddChecksum;
            auto_Resize = FenriFen.Barcode.Control.Linear.defaultAutoResize;
            back_Color = FenriFen.Barcode.Control.Linear.defaultBackColor;
            bar_Alignment = FenriFen.Barcode.Control.Linear.defaultBarAlignment;
            barcode_Height = FenriFen.Barcode.Control.Linear.defaultBarcodeHeight;
            barcode_Width = FenriFen.Barcode.Control.Linear.defaultBarcodeWidth;
            bearerBar_Hori = FenriFen.Barcode.Control.Linear.defaultBearerBarHori;
            bearerBar_Vert = FenriFen.Barcode.Control.Linear.defaultBearerBarVert;
            bottom_Margin = FenriFen.Barcode.Control.Linear.defaultBottomMargin;
            codabar_StartChar = FenriFen.Barcode.Control.Linear.defaultCodabarStartChar;
            codabar_StopChar = FenriFen.Barcode.Control.Linear.defaultCodabarStopChar;
            display_Checksum = FenriFen.Barcode.Control.Linear.defaultDisplayChecksum;
            display_StartStop = FenriFen.Barcode.Control.Linear.defaultDisplayStartStop;
            display_Text = FenriFen.Barcode.Control.Linear.defaultDisplayText;
            fore_Color = FenriFen.Barcode.Control.Linear.defaultForeColor;
            height_Y = FenriFen.Barcode.Control.Linear.defaultBarHeight;
            characterSpacing = FenriFen.Barcode.Control.Linear.defaultMagnification;
            image_Format = FenriFen.Barcode.Control.Linear.defaultImageFormat;
            left_Margin = FenriFen.Barcode.Control.Linear.defaultLeftMargin;
            wideToNarrowRatio = FenriFen.Barcode.Control.Linear.defaultElementRatio;
            process_Tilde = FenriFen.Barcode.Control.Linear.defaultProcessTilde;
            resolution = FenriFen.Barcode.Control.Linear.defaultResolution;
            right_Margin = FenriFen.Barcode.Control.Linear.defaultRightMargin;
            rotate = FenriFen.Barcode.Control.Linear.defaultRotate;
            shortTall_Ratio = FenriFen.Barcode.Control.Linear.defaultShortTallRatio;
            supplement_Data = FenriFen.Barcode.Control.Linear.defaultSupplementData;
            supplement_Height = FenriFen.Barcode.Control.Linear.defaultSupplementHeight;
            supplement_Space = FenriFen.Barcode.Control.Linear.defaultSupplementSpace;
            text_Color = FenriFen.Barcode.Control.Linear.defaultTextColor;
            text_Font = FenriFen.Barcode.Control.Linear.defaultTextFont;
            text_Margin = FenriFen.Barcode.Control.Linear.defaultTextMargin;
            top_Margin = FenriFen.Barcode.Control.Linear.defaultTopMargin;
            uom = FenriFen.Barcode.Control.Linear.defaultUom;
            valid_Data = FenriFen.Barcode.Control.Linear.defaultValidData;
            width_X = FenriFen.Barcode.Control.Linear.defaultBarWidth;
            barcodeType = FenriFen.Barcode.Control.Linear.defaultBarcodeType;
            barcodeObj = new Linear();
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        public override void Refresh() {
            base.Refresh();
        }

        /// <summary>
        /// Painting draws through drawToGraphics with the paint Graphics. base.OnPaint is not
        /// called, so handlers attached to the Paint event do not run. Each paint also resizes the
        /// control to the generated image.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
            drawToGraphics(e.Graphics);
        }

        /// <summary>
        /// Runs before every render, so a property change is picked up on the next draw without any
        /// other call.
        /// </summary>
        private void setupBarcodeGeneration() {
            // The unit goes first: changing it converts the lengths already set.
            barcodeObj.UOM = uom;
            barcodeObj.Add_Checksum = add_Checksum;
            barcodeObj.Auto_Resize = auto_Resize;
            barcodeObj.Back_Color = back_Color;
            barcodeObj.Bar_Alignment = bar_Alignment;
            barcodeObj.Barcode_Height = barcode_Height;
            barcodeObj.Barcode_Width = barcode_Width;
            barcodeObj.BarcodeType = barcodeType;
            barcodeObj.BearerBar_Hori = bearerBar_Hori;
            barcodeObj.BearerBar_Vert = bearerBar_Vert;
            barcodeObj.Bottom_Margin = bottom_Margin;
            barcodeObj.Codabar_StartChar = codabar_StartChar;
            barcodeObj.Codabar_StopChar = codabar_StopChar;
            barcodeObj.Display_Checksum = display_Checksum;
            barcodeObj.Display_StartStop = display_StartStop;
            barcodeObj.Display_Text = display_Text;
            barcodeObj.Fore_Color = fore_Color;
            barcodeObj.Height_Y = height_Y;
            barcodeObj.Magnification = characterSpacing;
            barcodeObj.Image_Format = image_Format;
            barcodeObj.Left_Margin = left_Margin;
            barcodeObj.ElementRatio = wideToNarrowRatio;
            barcodeObj.Process_Tilde = process_Tilde;
            barcodeObj.Resolution = resolution;
            barcodeObj.Right_Margin = right_Margin;
            barcodeObj.Rotate = rotate;
            barcodeObj.ShortTall_Ratio = shortTall_Ratio;
            barcodeObj.Supplement_Data = supplement_Data;
            barcodeObj.Supplement_Height = supplement_Height;
            barcodeObj.Supplement_Space = supplement_Space;
            barcodeObj.Text_Color = text_Color;
            barcodeObj.Text_Font = text_Font;
            barcodeObj.Text_Margin = text_Margin;
            barcodeObj.Top_Margin = top_Margin;
            barcodeObj.Valid_Data = valid_Data;
            barcodeObj.Width_X = width_X;
        }

        /// <summary>
        /// Renders onto any Graphics using that surface's horizontal DPI instead of the stored
        /// Resolution, then sizes this control to the generated image. Because it sets Width and
        /// Height, calling it for another surface such as a printer also resizes the control.
        /// </summary>
        public void drawToGraphics(System.Drawing.Graphics graphics) {
            setupBarcodeGeneration();
            // Resets any page unit or scale the caller left on graphics, so that one drawing unit
            // is one device pixel.
            graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            graphics.PageScale = 1.0F;
            // The device DPI, truncated to int (96.0 gives 96), is swapped in for this render
            // only, and the stored value is put back so that draw, drawToFile and drawToStream
            // keep the user's Resolution. If the render throws, the swap is not undone here, but
            // the next setupBarcodeGeneration writes the stored value back anyway.
            int temp = barcodeObj.Resolution;
            barcodeObj.Resolution = (int) graphics.DpiX;
            barcodeObj.drawToGraphics(graphics);
            barcodeObj.Resolution = temp;
            // For Rotate0 and Rotate180 the generated width and height are used as they are; for
            // any other rotation they are swapped. For example, a reported 200 by 80 gives a
            // control 80 wide and 200 high.
            if (this.Rotate == Rotate.Rotate0 || this.Rotate == Rotate.Rotate180) {
                this.Width = barcodeObj.getGeneratedImageWidthInPixel();
                this.Height = barcodeObj.getGeneratedImageHeightInPixel();
            } else {
                this.Width = barcodeObj.getGeneratedImageHeightInPixel();
                this.Height = barcodeObj.getGeneratedImageWidthInPixel();
            }
        }

        /// <summary>
        /// Returns the Bitmap that Linear produces from the current settings, at the stored
        /// Resolution rather than a screen DPI.
        /// </summary>
        public System.Drawing.Bitmap draw() {
            setupBarcodeGeneration();
            return barcodeObj.draw();
        }

        /// <summary>
        /// Writes the image through Linear at the stored Resolution; Linear also receives
        /// Image_Format during setup.
        /// </summary>
        public void drawToFile(string filename) {
            setupBarcodeGeneration();
            barcodeObj.drawToFile(filename);
        }

        /// <summary>
        /// Same as drawToFile but writes into the given stream; the stream is passed on as it is
        /// and is not closed by this method.
        /// </summary>
        public void drawToStream(System.IO.Stream fileStream) {
            setupBarcodeGeneration();
            barcodeObj.drawToStream(fileStream);
        }

        /// <summary>
        /// Like every property of this control, the setter only stores the value. It does no range
        /// check and calls no Invalidate, so the control shows the change at its next paint.
        /// </summary>
        [System.ComponentModel.Description("The barcode narrowest bar height.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Height_Y {
            get {
                return height_Y;
            }
            set {
                height_Y = value;
            }
        }

        [System.ComponentModel.Description("The barcode narrowest bar width.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Width_X {
            get {
                return width_X;
            }
            set {
                width_X = value;
            }
        }

        /// <summary>
        /// Changing the unit here converts none of the stored lengths. Each draw passes the unit to
        /// Linear first and the stored numbers after it, so a Width_X of 0.03 is still 0.03 after
        /// UOM changes.
        /// </summary>
        [System.ComponentModel.Description("The unit of measure for all barcode property settings.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public UnitOfMeasure UOM {
            get {
                return uom;
            }
            set {
                uom = value;
            }
        }

        [System.ComponentModel.Description("The barcode top margin height.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Top_Margin {
            get {
                return top_Margin;
            }
            set {
                top_Margin = value;
            }
        }

        /// <summary>
        /// The Font reference is stored and forwarded as it is; this control's Dispose does not
        /// dispose it.
        /// </summary>
        [System.ComponentModel.Description("The barcode human-readable text interpretation font style.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public System.Drawing.Font Text_Font {
            get {
                return text_Font;
            }
            set {
                text_Font = value;
            }
        }

        [System.ComponentModel.Description("The space between the barcode symbol and its human-readable text.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Text_Margin {
            get {
                return text_Margin;
            }
            set {
                text_Margin = value;
            }
        }

        [System.ComponentModel.Description("The human-readable text color.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public System.Drawing.Color Text_Color {
            get {
                return text_Color;
            }
            set {
                text_Color = value;
            }
        }

        [System.ComponentModel.Description("The separation between the end of the main barcode and the beginning of the supplement symbol.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Supplement_Space {
            get {
                return supplement_Space;
            }
            set {
                supplement_Space = value;
            }
        }

        [System.ComponentModel.Description("The bar height of the supplement symbol.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Supplement_Height {
            get {
                return supplement_Height;
            }
            set {
                supplement_Height = value;
            }
        }

        /// <summary>
        /// Forwarded together with Supplement_Height and Supplement_Space on every draw, whether or
        /// not the chosen BarcodeType takes a supplement.
        /// </summary>
        [System.ComponentModel.Description("The supplement data.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public string Supplement_Data {
            get {
                return supplement_Data;
            }
            set {
                supplement_Data = value;
            }
        }

        [System.ComponentModel.Description("Show the human-readable interpretation.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public bool Display_Text {
            get {
                return display_Text;
            }
            set {
                display_Text = value;
            }
        }

        [System.ComponentModel.Description("Display the start and stop characters (*).")]
        [System.ComponentModel.Category("Barcode Settings")]
        public bool Display_StartStop {
            get {
                return display_StartStop;
            }
            set {
                display_StartStop = value;
            }
        }

        [System.ComponentModel.Description("Display the checksum in the human-readable text.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public bool Display_Checksum {
            get {
                return display_Checksum;
            }
            set {
                display_Checksum = value;
            }
        }

        [System.ComponentModel.Description("Set the proportion of the short bar to the tall one.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float ShortTall_Ratio {
            get {
                return shortTall_Ratio;
            }
            set {
                shortTall_Ratio = value;
            }
        }

        /// <summary>
        /// Besides being forwarded, this value decides in drawToGraphics whether the control's
        /// width and height are swapped.
        /// </summary>
        [System.ComponentModel.Description("Set the orientation of the barcode image.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public Rotate Rotate {
            get {
                return rotate;
            }
            set {
                rotate = value;
            }
        }

        [System.ComponentModel.Description("The barcode right margin width.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Right_Margin {
            get {
                return right_Margin;
            }
            set {
                right_Margin = value;
            }
        }

        /// <summary>
        /// Applies to draw, drawToFile and drawToStream only. Painting and drawToGraphics use the
        /// DPI of the target Graphics and leave this stored value as it was.
        /// </summary>
        [System.ComponentModel.Description("Image resolution for generating a more accurate barcode.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public int Resolution {
            get {
                return resolution;
            }
            set {
                resolution = value;
            }
        }

        [System.ComponentModel.Description("Be enabled to encode GS1 Application Identifiers, specific ASCII characters or several additional options.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public bool Process_Tilde {
            get {
                return process_Tilde;
            }
            set {
                process_Tilde = value;
            }
        }

        /// <summary>
        /// The public name differs from Linear's: the value is forwarded as Linear.ElementRatio and
        /// defaults to Linear.defaultElementRatio.
        /// </summary>
        [System.ComponentModel.Description("The ratio of the wide bar module to the narrowest one.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float WideToNarrowRatio {
            get {
                return wideToNarrowRatio;
            }
            set {
                wideToNarrowRatio = value;
            }
        }

        [System.ComponentModel.Description("The barcode left margin width.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Left_Margin {
            get {
                return left_Margin;
            }
            set {
                left_Margin = value;
            }
        }

        /// <summary>
        /// The public name differs from Linear's: the value is forwarded as Linear.Magnification
        /// and defaults to Linear.defaultMagnification.
        /// </summary>
        [System.ComponentModel.Description("The space between characters of Code 39.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float CharacterSpacing {
            get {
                return characterSpacing;
            }
            set {
                characterSpacing = value;
            }
        }

        /// <summary>
        /// Forwarded to Linear with the other settings; this control does not read it anywhere
        /// else.
        /// </summary>
        [System.ComponentModel.Description("The image format of the barcode.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public System.Drawing.Imaging.ImageFormat Image_Format {
            get {
                return image_Format;
            }
            set {
                image_Format = value;
            }
        }

        [System.ComponentModel.Description("Foreground color of the generated barcode.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public System.Drawing.Color Fore_Color {
            get {
                return fore_Color;
            }
            set {
                fore_Color = value;
            }
        }

        /// <summary>
        /// No check is made here, so any string, null included, reaches Linear as Valid_Data on the
        /// next draw.
        /// </summary>
        [System.ComponentModel.Description("The valid characters to be encoded.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public string Valid_Data {
            get {
                return valid_Data;
            }
            set {
                valid_Data = value;
            }
        }

        /// <summary>
        /// Forwarded on every draw, even when BarcodeType is not Codabar; the same holds for the
        /// start character below.
        /// </summary>
        [System.ComponentModel.Description("The stop character of Codabar. ")]
        [System.ComponentModel.Category("Barcode Settings")]
        public CodabarStartStopChar Codabar_StopChar {
            get {
                return codabar_StopChar;
            }
            set {
                codabar_StopChar = value;
            }
        }

        [System.ComponentModel.Description("The start character of Codabar.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public CodabarStartStopChar Codabar_StartChar {
            get {
                return codabar_StartChar;
            }
            set {
                codabar_StartChar = value;
            }
        }

        [System.ComponentModel.Description("The barcode bottom margin height.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Bottom_Margin {
            get {
                return bottom_Margin;
            }
            set {
                bottom_Margin = value;
            }
        }

        /// <summary>
        /// Forwarded on every draw regardless of BarcodeType, like the horizontal bearer bar width
        /// below.
        /// </summary>
        [System.ComponentModel.Description("The ITF-14 vertical bearer bars width.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float BearerBar_Vert {
            get {
                return bearerBar_Vert;
            }
            set {
                bearerBar_Vert = value;
            }
        }

        [System.ComponentModel.Description("The ITF-14 horizontal bearer bars width.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float BearerBar_Hori {
            get {
                return bearerBar_Hori;
            }
            set {
                bearerBar_Hori = value;
            }
        }

        /// <summary>
        /// Only forwarded as a setting. After a paint, the control's own Width comes from the size
        /// Linear reports for the generated image.
        /// </summary>
        [System.ComponentModel.Description("The whole barcode image width.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Barcode_Width {
            get {
                return barcode_Width;
            }
            set {
                barcode_Width = value;
            }
        }

        [System.ComponentModel.Description("The whole barcode image height.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public float Barcode_Height {
            get {
                return barcode_Height;
            }
            set {
                barcode_Height = value;
            }
        }

        [System.ComponentModel.Description("Background color of the generated barcode.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public System.Drawing.Color Back_Color {
            get {
                return back_Color;
            }
            set {
                back_Color = value;
            }
        }

        [System.ComponentModel.Description("Horizontal bar alignment of the displayed barcode.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public AlignmentHori Bar_Alignment {
            get {
                return bar_Alignment;
            }
            set {
                bar_Alignment = value;
            }
        }

        /// <summary>
        /// Forwarded to Linear only. drawToGraphics resizes the control after every paint whatever
        /// this value is.
        /// </summary>
        [System.ComponentModel.Description("Reset the barcode size.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public bool Auto_Resize {
            get {
                return auto_Resize;
            }
            set {
                auto_Resize = value;
            }
        }

        [System.ComponentModel.Description("Calculate and attach the check digit.")]
        [System.ComponentModel.Category("Barcode Settings")]
        public bool Add_Checksum {
            get {
                return add_Checksum;
            }
            set {
                add_Checksum = value;
            }
        }

        /// <summary>
        /// The Description is empty, so the property grid shows no help text for this property.
        /// </summary>
        [System.ComponentModel.Description("")]
        [System.ComponentModel.Category("Barcode Settings")]
        public LinearBarcode BarcodeType {
            get {
                return barcodeType;
            }
            set {
                barcodeType = value;
            }
        }
    }
}
