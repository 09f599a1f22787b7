/*
 * Wraps a barcode renderer in a Windows Forms control. Every setting lives in a field of the
 * control, seeded from the renderer's static defaults, and nothing reaches the renderer until a
 * draw is requested. Each drawing entry point first copies all fields onto the single owned Matrix
 * through applySettings, then calls the matching Matrix method, so a property change takes effect
 * on the next paint, bitmap, file or stream output. On-screen painting also uses the surface's DPI
 * for that one draw and resizes the control to the generated image.
 */
namespace FenriFen.Barcode.Control
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// Gives the designer toolbox an icon, read from the embedded resource logo.bmp found through
	/// this type.
	/// </summary>
	[ToolboxBitmap(typeof (FenriFen.Barcode.Control.MatrixWinForm), "logo.bmp")]
	public class MatrixWinForm : UserControl
	{
		/// <summary>
		/// Each field backs one public property and is copied to the matching Matrix property in
		/// applySettings. The fields, not the Matrix, hold the control's state between draws, and
		/// the renderer is set up again from them on every draw.
		/// </summary>
		private bool autoResize;
		/// <summary>
		/// This is separate from the inherited Control.BackColor. Only this field, exposed as
		/// Back_Color, colours the barcode.
		/// </summary>
		private Color backColor;
		private AlignmentHori barAlignment;
		private float barcodeHeight;
		private float barcodeWidth;
		private float bottomMargin;
		private int columnCount;
		private QRDataMode qrDataMode;
		private PDFDataMode pdfDataMode;
		private DMDataMode dmDataMode;
		private int eci;
		private PDFECL pdfEcl;
		private QRECL qrEcl;
		private FNC1 fnc1;
		/// <summary>
		/// Separate from the inherited Control.ForeColor, as with backColor above.
		/// </summary>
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
		private string validData;
		private QRVersion qrVersion;
		private MicroQRCodeVersion microQrVersion;
		private MicroPDFVersion microPdfVersion;
		private float widthX;
		private float wToHRatio;
		private MatrixBarcode barcodeType;
		/// <summary>
		/// The one renderer this control owns. It is created once in the constructor and reused,
		/// and its settings are overwritten from the fields before every draw.
		/// </summary>
		private Matrix matrix;

		/// <summary>
		/// Seeds every setting field from the static Default members of Matrix, so reading a
		/// property before any assignment returns that default.
		/// </summary>
		public MatrixWinForm()
		{
			this.autoResize = Matrix.DefaultAutoResize;
			this.backColor = Matrix.DefaultBackColor;
			this.barAlignment = Matrix.DefaultBarAlignment;
			this.barcodeHeight = Matrix.DefaultBarcodeHeight;
			this.barcodeWidth = Matrix.DefaultBarcodeWidth;
			this.barcodeType = Matrix.DefaultBarcodeType;
			this.bottomMargin = Matrix.DefaultBottomMargin;
			this.columnCount = Matrix.DefaultColumnCount;
			this.dmDataMode = Matrix.DefaultDmDataMode;
			this.pdfDataMode = Matrix.DefaultPdfDataMode;
			this.qrDataMode = Matrix.DefaultQrDataMode;
			this.eci = Matrix.DefaultEci;
			this.pdfEcl = Matrix.DefaultPdfEcl;
			this.qrEcl = Matrix.DefaultQrEcl;
			this.fnc1 = Matrix.DefaultFnc1Mode;
			this.foreColor = Matrix.DefaultForeColor;
			this.dmFormatMode = Matrix.DefaultDmFormatMode;
			this.imageFormat = Matrix.DefaultImageFormat;
			this.leftMargin = Matrix.DefaultLeftMargin;
			this.processTilde = Matrix.DefaultProcessTilde;
			this.resolution = Matrix.DefaultResolution;
			this.rightMargin = Matrix.DefaultRightMargin;
			this.rotate = Matrix.DefaultRotate;
			this.rowCount = Matrix.DefaultRowCount;
			this.structuredAppend = Matrix.DefaultStructuredAppend;
			this.symbolCount = Matrix.DefaultSymbolCount;
			this.symbolIndex = Matrix.DefaultSymbolIndex;
			this.topMargin = Matrix.DefaultTopMargin;
			this.truncated = Matrix.DefaultTruncated;
			this.uom = Matrix.DefaultUom;
			this.validData = Matrix.DefaultValidData;
			this.microPdfVersion = Matrix.DefaultMicroPdfVersion;
			this.microQrVersion = Matrix.DefaultMicroQrVersion;
			this.qrVersion = Matrix.DefaultQrVersion;
			this.widthX = Matrix.DefaultWidthX;
			this.wToHRatio = Matrix.DefaultWToHRatio;
			this.matrix = new Matrix();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		public override void Refresh()
		{
			base.Refresh();
		}

		/// <summary>
		/// Paint the whole barcode.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Paints through the public drawing path, which also sets Width and Height. The
			// control's size therefore follows the current settings after each repaint.
			drawToGraphics(e.Graphics);
		}

		/// <summary>
		/// Copies every setting field onto the renderer. Every drawing method calls this first, so
		/// the output reflects the current properties, including Resolution, which drawToGraphics
		/// then replaces for one draw.
		/// </summary>
		private void applySettings()
		{
			// The unit goes first: changing it converts the lengths already set.
			this.matrix.UOM = this.uom;
			this.matrix.Auto_Resize = this.autoResize;
			this.matrix.Back_Color = this.backColor;
			this.matrix.Bar_Alignment = this.barAlignment;
			this.matrix.Barcode_Height = this.barcodeHeight;
			this.matrix.Barcode_Width = this.barcodeWidth;
			this.matrix.BarcodeType = this.barcodeType;
			this.matrix.Bottom_Margin = this.bottomMargin;
			this.matrix.Column_Count = this.columnCount;
			this.matrix.DataMode_DataMatrix = this.dmDataMode;
			this.matrix.DataMode_PDF417 = this.pdfDataMode;
			this.matrix.DataMode_QRcode = this.qrDataMode;
			this.matrix.ECI = this.eci;
			this.matrix.ECL_PDF417 = this.pdfEcl;
			this.matrix.ECL_QRcode = this.qrEcl;
			this.matrix.Fnc1Mode = this.fnc1;
			this.matrix.Fore_Color = this.foreColor;
			this.matrix.FormatMode_DataMatrix = this.dmFormatMode;
			this.matrix.Image_Format = this.imageFormat;
			this.matrix.Left_Margin = this.leftMargin;
			this.matrix.Process_Tilde = this.processTilde;
			this.matrix.Resolution = this.resolution;
			this.matrix.Right_Margin = this.rightMargin;
			this.matrix.Rotate = this.rotate;
			this.matrix.Row_Count = this.rowCount;
			this.matrix.Structured_Append = this.structuredAppend;
			this.matrix.Symbol_Count = this.symbolCount;
			this.matrix.Symbol_Index = this.symbolIndex;
			this.matrix.Top_Margin = this.topMargin;
			this.matrix.Truncated = this.truncated;
			this.matrix.Valid_Data = this.validData;
			this.matrix.Version_microPDF417 = this.microPdfVersion;
			this.matrix.Version_MicroQRcode = this.microQrVersion;
			this.matrix.Version_QRcode = this.qrVersion;
			this.matrix.Width_X = this.widthX;
			this.matrix.WtoH_Ratio = this.wToHRatio;
		}

		/// <summary>
		/// Paint the matrix barcode on a given graphics.
		/// </summary>
		/// <param name="graphics">Graphics</param>
		public void drawToGraphics(Graphics graphics)
		{
			// Settings must be applied before the resolution swap below. Otherwise applySettings
			// would put the configured Resolution back over the surface DPI.
			this.applySettings();
			// Pixel units at scale 1 make one page unit one device pixel. The caller's PageUnit
			// and PageScale stay changed after this call.
			graphics.PageUnit = GraphicsUnit.Pixel;
			graphics.PageScale=1;
			// The renderer draws at the surface's horizontal DPI, cast to int, and the configured
			// value is restored afterwards for bitmap and file output. Example: with Resolution
			// 300 on a 96 DPI screen, the renderer draws at 96 and then holds 300 again.
			int savedResolution=this.matrix.Resolution;
			this.matrix.Resolution=(int)graphics.DpiX;
			this.matrix.drawToGraphics(graphics);
			this.matrix.Resolution=savedResolution;

			// Width and height are read from the renderer after this draw. For Rotate0 or
			// Rotate180 they are used as reported. For any other rotation they are swapped, so a
			// reported 120 by 40 pixel image makes the control 40 wide and 120 high.
			if ((this.Rotate == Rotate.Rotate0) || (this.Rotate == Rotate.Rotate180))
			{
				this.Width = this.matrix.getGeneratedImageWidthInPixel();
				this.Height = this.matrix.getGeneratedImageHeightInPixel();
				return;
			}
			this.Width = this.matrix.getGeneratedImageHeightInPixel();
			this.Height = this.matrix.getGeneratedImageWidthInPixel();
		}

		/// <summary>
		/// Generate a barcode bitmap
		/// </summary>
		public System.Drawing.Bitmap draw()
		{
			// Unlike drawToGraphics, the bitmap uses the configured Resolution, and the control's
			// size is left unchanged.
			this.applySettings();
			return this.matrix.draw();
		}

		public void drawToFile(String filename)
		{
			// Settings are applied first here too, then the renderer writes the file. The
			// control's size is not touched.
			this.applySettings();
			this.matrix.drawToFile(filename);
		}

		public void drawToStream(Stream fileStream)
		{
			// The stream is passed on as given; this method neither opens nor closes it.
			this.applySettings();
			this.matrix.drawToStream(fileStream);
		}

		#region Encode Barcode

		/// <summary>
		/// Selects the symbology. The mode, version and error-correction properties of the other
		/// symbologies are still copied to the renderer, whatever type is chosen.
		/// </summary>
		[Category("Barcode Settings"), Description("")]
		public MatrixBarcode BarcodeType
		{
			get
			{
				return this.barcodeType;
			}
			// Like every setter here, this only stores the value, with no validation and no
			// repaint. The value reaches the renderer at the next draw.
			set
			{
				this.barcodeType = value;
			}
		}

		[Category("Barcode Settings"), Description("The bar width to bar height ratio of PDF-417.")]
		public float WtoH_Ratio
		{
			get
			{
				return this.wToHRatio;
			}
			set
			{
				this.wToHRatio = value;
			}
		}

		[Category("Barcode Settings"), Description("The barcode bar module width.")]
		public float Width_X
		{
			get
			{
				return this.widthX;
			}
			set
			{
				this.widthX = value;
			}
		}

		[Category("Barcode Settings"), Description("")]
		public MicroPDFVersion Version_microPDF417
		{
			get
			{
				return this.microPdfVersion;
			}
			set
			{
				this.microPdfVersion = value;
			}
		}

		[Category("Barcode Settings"), Description("Set the version of Micro QRcode. ")]
		public MicroQRCodeVersion Version_MicroQRcode
		{
			get
			{
				return this.microQrVersion;
			}
			set
			{
				this.microQrVersion = value;
			}
		}

		[Category("Barcode Settings"), Description("Set the version of QR Code. ")]
		public QRVersion Version_QRcode
		{
			get
			{
				return this.qrVersion;
			}
			set
			{
				this.qrVersion = value;
			}
		}

		[Category("Barcode Settings"), Description("The valid characters to be encoded.")]
		public String Valid_Data
		{
			get
			{
				return this.validData;
			}
			set
			{
				this.validData = value;
			}
		}

		/// <summary>
		/// Copied to the renderer before any length in applySettings. The margins, widths and
		/// heights in this control are held as plain numbers and are not converted when the unit
		/// changes.
		/// </summary>
		[Category("Barcode Settings"), Description("The unit of measure for all barcode property settings.")]
		public UnitOfMeasure UOM
		{
			get
			{
				return this.uom;
			}
			set
			{
				this.uom = value;
			}
		}

		[Category("Barcode Settings"), Description("Determine whether to encode a truncated PDF-417 barcode for space concern.")]
		public bool Truncated
		{
			get
			{
				return this.truncated;
			}
			set
			{
				this.truncated = value;
			}
		}

		[Category("Barcode Settings"), Description("The barcode top margin height.")]
		public float Top_Margin
		{
			get
			{
				return this.topMargin;
			}
			set
			{
				this.topMargin = value;
			}
		}

		/// <summary>
		/// Symbol_Index and Symbol_Count are only stored. Nothing here ties them to each other or
		/// to Structured_Append before they are passed on.
		/// </summary>
		[Category("Barcode Settings"), Description("The position of current symbol in the sequence.")]
		public int Symbol_Index
		{
			get
			{
				return this.symbolIndex;
			}
			set
			{
				this.symbolIndex = value;
			}
		}

		[Category("Barcode Settings"), Description("The number of total symbols which consist of the sequence.")]
		public int Symbol_Count
		{
			get
			{
				return this.symbolCount;
			}
			set
			{
				this.symbolCount = value;
			}
		}

		[Category("Barcode Settings"), Description("Enable barcode symbol to be divided into up to 16 symbols and its all information can be reconstructed from these symbols.")]
		public bool Structured_Append
		{
			get
			{
				return this.structuredAppend;
			}
			set
			{
				this.structuredAppend = value;
			}
		}

		[Category("Barcode Settings"), Description("Select the number of rows for Pdf417.")]
		public int Row_Count
		{
			get
			{
				return this.rowCount;
			}
			set
			{
				this.rowCount = value;
			}
		}

		/// <summary>
		/// drawToGraphics also reads this to decide whether the control's width and height are
		/// swapped.
		/// </summary>
		[Category("Barcode Settings"), Description("Set the orientation of the barcode image.")]
		public Rotate Rotate
		{
			get
			{
				return this.rotate;
			}
			set
			{
				this.rotate = value;
			}
		}

		[Category("Barcode Settings"), Description("The barcode right margin width.")]
		public float Right_Margin
		{
			get
			{
				return this.rightMargin;
			}
			set
			{
				this.rightMargin = value;
			}
		}

		/// <summary>
		/// Used by draw, drawToFile and drawToStream. On-screen painting replaces it with the
		/// surface DPI for that draw only.
		/// </summary>
		[Category("Barcode Settings"), Description("Image resolution for generating a more accurate barcode.")]
		public int Resolution
		{
			get
			{
				return this.resolution;
			}
			set
			{
				this.resolution = value;
			}
		}

		[Category("Barcode Settings"), Description("Be enabled to encode GS1 Application Identifiers, specific ASCII characters or several additional options.")]
		public bool Process_Tilde
		{
			get
			{
				return this.processTilde;
			}
			set
			{
				this.processTilde = value;
			}
		}

		[Category("Barcode Settings"), Description("The barcode left margin width.")]
		public float Left_Margin
		{
			get
			{
				return this.leftMargin;
			}
			set
			{
				this.leftMargin = value;
			}
		}

		[Category("Barcode Settings"), Description("The image format of the barcode.")]
		public ImageFormat Image_Format
		{
			get
			{
				return this.imageFormat;
			}
			set
			{
				this.imageFormat = value;
			}
		}

		[Category("Barcode Settings"), Description("Choose Data Matrix barcode format mode. ")]
		public DMFormatMode FormatMode_DataMatrix
		{
			get
			{
				return this.dmFormatMode;
			}
			set
			{
				this.dmFormatMode = value;
			}
		}

		[Category("Barcode Settings"), Description("Foreground color of the generated barcode.")]
		public Color Fore_Color
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				this.foreColor = value;
			}
		}

		[Category("Barcode Settings"), Description("The Function Code 1 symbol character enables GS1 compatible barcode to be encoded.")]
		public FNC1 FNC1
		{
			get
			{
				return this.fnc1;
			}
			set
			{
				this.fnc1 = value;
			}
		}

		[Category("Barcode Settings"), Description("Choose the error correction level. ")]
		public QRECL ECL_QRcode
		{
			get
			{
				return this.qrEcl;
			}
			set
			{
				this.qrEcl = value;
			}
		}

		[Category("Barcode Settings"), Description("Choose the error correction level. ")]
		public PDFECL ECL_PDF417
		{
			get
			{
				return this.pdfEcl;
			}
			set
			{
				this.pdfEcl = value;
			}
		}

		/// <summary>
		/// Any int is accepted and forwarded unchanged.
		/// </summary>
		[Category("Barcode Settings"), Description("The Extended Channel Interpretations.")]
		public int ECI
		{
			get
			{
				return this.eci;
			}
			set
			{
				this.eci = value;
			}
		}

		[Category("Barcode Settings"), Description("Specify how the information is encoded.")]
		public DMDataMode DataMode_DataMatrix
		{
			get
			{
				return this.dmDataMode;
			}
			set
			{
				this.dmDataMode = value;
			}
		}

		[Category("Barcode Settings"), Description("Specify how the information is encoded.")]
		public PDFDataMode DataMode_PDF417
		{
			get
			{
				return this.pdfDataMode;
			}
			set
			{
				this.pdfDataMode = value;
			}
		}

		[Category("Barcode Settings"), Description("Specify how the information is encoded.")]
		public QRDataMode DataMode_QRcode
		{
			get
			{
				return this.qrDataMode;
			}
			set
			{
				this.qrDataMode = value;
			}
		}

		[Category("Barcode Settings"), Description("Choose the number of columns for barcode.")]
		public int Column_Count
		{
			get
			{
				return this.columnCount;
			}
			set
			{
				this.columnCount = value;
			}
		}

		[Category("Barcode Settings"), Description("The barcode bottom margin height.")]
		public float Bottom_Margin
		{
			get
			{
				return this.bottomMargin;
			}
			set
			{
				this.bottomMargin = value;
			}
		}

		[Category("Barcode Settings"), Description("The whole barcode image width.")]
		public float Barcode_Width
		{
			get
			{
				return this.barcodeWidth;
			}
			set
			{
				this.barcodeWidth = value;
			}
		}

		[Category("Barcode Settings"), Description("The whole barcode image height.")]
		public float Barcode_Height
		{
			get
			{
				return this.barcodeHeight;
			}
			set
			{
				this.barcodeHeight = value;
			}
		}

		[Category("Barcode Settings"), Description("Horizontal bar alignment of the displayed barcode.")]
		public AlignmentHori Bar_Alignment
		{
			get
			{
				return this.barAlignment;
			}
			set
			{
				this.barAlignment = value;
			}
		}

		[Category("Barcode Settings"), Description("Background color of the generated barcode.")]
		public Color Back_Color
		{
			get
			{
				return this.backColor;
			}
			set
			{
				this.backColor = value;
			}
		}

		/// <summary>
		/// Forwarded to the renderer only. The control resizes itself after each paint whatever
		/// this holds, because drawToGraphics always sets Width and Height.
		/// </summary>
		[Category("Barcode Settings"), Description("Reset the barcode size.")]
		public bool Auto_Resize
		{
			get
			{
				return this.autoResize;
			}
			set
			{
				this.autoResize = value;
			}
		}
		#endregion Encode Barcode
	}
}
