/*
 * Turns the settings stored by the setters into a bitmap. renderBarcode calls encode and then
 * draw. encode picks a symbology object by type code, runs the text through Gs1MessageEncoder,
 * validates it, converts it to codewords, may append a check character, and returns either matrix
 * rows or one row with an optional supplement, plus text placements. draw converts every length to
 * pixels, lays out bars, bearer bars and text, optionally rescales the module to fit
 * Barcode_Width, paints a new bitmap and rotates it. The last unrotated pixel size is kept for the
 * getters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Barcode.Gs1Encoding;
using BearerBars;

namespace BarcodeDefinitions
{
	/// <summary>
	/// Renders one symbol from its settings: the message goes through Gs1MessageEncoder and the
	/// symbology of the type code, and the bars, rows and text it gives are drawn with
	/// System.Drawing. Every length is in the unit of UOM at the resolution set.
	/// </summary>
	internal class BarcodeWriter
	{
		/// <summary>The symbology class of each type code (BarcodeConstants).</summary>
		private static readonly Dictionary<int, Func<Barcodes.StackedBase>> symbologies = new Dictionary<int, Func<Barcodes.StackedBase>>
		{
			{ BarcodeConstants.INTERLEAVED25, () => new Barcodes.Numeric.WeightedDigitEncoder() },
			{ BarcodeConstants.IDENTCODE, () => new Barcodes.Numeric.ElevenDigitEncoder() },
			{ BarcodeConstants.EAN8, () => new Sentinel.SentinelCode(BarcodeConstants.EAN8, 7, 0, "") },
			{ BarcodeConstants.EAN8_2, () => new Sentinel.SentinelCodeA() },
			{ BarcodeConstants.EAN8_5, () => new Sentinel.SentinelCode(BarcodeConstants.EAN8_5, 7, 5, "") },
			{ BarcodeConstants.EAN13, () => new Sentinel.SentinelCode(BarcodeConstants.EAN13, 12, 0, "") },
			{ BarcodeConstants.EAN13_2, () => new Sentinel.SentinelCode(BarcodeConstants.EAN13_2, 12, 2, "") },
			{ BarcodeConstants.EAN13_5, () => new Sentinel.SentinelCodeC() },
			{ BarcodeConstants.UPCA, () => new Sentinel.SentinelCode(BarcodeConstants.UPCA, 11, 0, "") },
			{ BarcodeConstants.UPCA_2, () => new Sentinel.SentinelCode(BarcodeConstants.UPCA_2, 11, 2, "") },
			{ BarcodeConstants.UPCA_5, () => new Sentinel.SentinelCodeB() },
			{ BarcodeConstants.UPCE, () => new Sentinel.SentinelCode(BarcodeConstants.UPCE, 7, 0, "") },
			{ BarcodeConstants.UPCE_2, () => new Sentinel.SentinelCode(BarcodeConstants.UPCE_2, 7, 2, "") },
			{ BarcodeConstants.UPCE_5, () => new Sentinel.SentinelCode(BarcodeConstants.UPCE_5, 7, 5, "") },
			{ BarcodeConstants.ISBN, () => new Sentinel.SentinelCode(BarcodeConstants.ISBN, 9, 0, "978") },
			{ BarcodeConstants.ISBN_2, () => new Sentinel.SentinelCode(BarcodeConstants.ISBN_2, 9, 2, "978") },
			{ BarcodeConstants.ISBN_5, () => new Sentinel.SentinelCode(BarcodeConstants.ISBN_5, 9, 5, "978") },
			{ BarcodeConstants.ISSN, () => new Sentinel.SentinelCode(BarcodeConstants.ISSN, 9, 0, "977") },
			{ BarcodeConstants.ISSN_2, () => new Sentinel.PrefixValidator() },
			{ BarcodeConstants.ISSN_5, () => new Sentinel.SentinelCode(BarcodeConstants.ISSN_5, 9, 5, "977") },
			{ BarcodeConstants.POSTNET, () => new Barcodes.Postal.PostnetEncoder(BarcodeConstants.POSTNET) },
			{ BarcodeConstants.PLANET, () => new Barcodes.Postal.PostnetEncoder(BarcodeConstants.PLANET) },
			{ BarcodeConstants.RM4SCC, () => new Barcodes.Postal.RoyalMailEncoder() },
			{ BarcodeConstants.ONECODE, () => new Barcodes.Postal.IntelligentMailEncoder() },
			{ BarcodeConstants.CODABAR, () => new Barcodes.Linear.CodabarEncoder() },
			{ BarcodeConstants.CODE11, () => new Barcodes.Linear.Code11Encoder() },
			{ BarcodeConstants.CODE2OF5, () => new Barcodes.Numeric.Code25Encoder() },
			{ BarcodeConstants.CODE39, () => new Barcodes.Linear.Code39Encoder() },
			{ BarcodeConstants.CODE39EX, () => new Barcodes.Linear.Code39ExtendedEncoder() },
			{ BarcodeConstants.CODE93, () => new Barcodes.Linear.Code93Encoder() },
			{ BarcodeConstants.ITF14, () => new Barcodes.Numeric.Itf14Encoder() },
			{ BarcodeConstants.MSI, () => new Barcodes.Linear.MsiEncoder(BarcodeConstants.MSI) },
			{ BarcodeConstants.MSI10, () => new Barcodes.Linear.MsiEncoder(BarcodeConstants.MSI10) },
			{ BarcodeConstants.MSI11, () => new Barcodes.Linear.MsiEncoder(BarcodeConstants.MSI11) },
			{ BarcodeConstants.MSI1010, () => new Barcodes.Linear.MsiEncoder(BarcodeConstants.MSI1010) },
			{ BarcodeConstants.MSI1110, () => new Barcodes.Linear.MsiEncoder(BarcodeConstants.MSI1110) },
			{ BarcodeConstants.PDF417, () => new Pdf417Coding.Pdf417Encoder() },
			{ BarcodeConstants.MICROPDF417, () => new Pdf417Coding.MicroPdf417Encoder() },
			{ BarcodeConstants.QRCODE, () => new QrCode.QrCodeEncoder(false) },
			{ BarcodeConstants.MICROQRCODE, () => new QrCode.QrCodeEncoder(true) },
			{ BarcodeConstants.DATAMATRIX, () => new DataMatrixCoding.DataMatrixEncoder() },
			{ BarcodeConstants.CODE128, () => new Code128Coding.Code128Symbol() },
			{ BarcodeConstants.EAN128, () => new Code128Coding.Gs1Code128Symbol() },
			{ BarcodeConstants.RSS14, () => new Numeric13Coding.DataBarOmni() },
			{ BarcodeConstants.RSSLIMITED, () => new Numeric13Coding.Numeric13Symbol() },
			{ BarcodeConstants.RSSEXPANDEDSTACKED, () => new Numeric13Coding.StackedEncoder() },
		};

		internal int type = BarcodeConstants.CODE128;
		internal string data = "";
		internal string sData = "";
		internal bool addCheckSum;
		internal bool autoResizing;
		/// <summary>
		/// Multiplied by half the spare width in draw, so 0 puts the symbol left, 1 centres it and
		/// 2 puts it right.
		/// </summary>
		internal int barAlignment = 1;
		internal Color backColor = Color.White;
		internal Color foreColor = Color.Black;
		internal Color textColor = Color.Black;
		/// <summary>
		/// When above zero, this is both the minimum image width and the width that auto-resizing
		/// fits to.
		/// </summary>
		internal float barcodeWidth;
		internal float barcodeHeight;
		/// <summary>
		/// Any value above zero draws the bearer frame and adds a 10-module quiet zone on each side
		/// of the bars.
		/// </summary>
		internal int bearerBar;
		/// <summary>
		/// Both are rounded to whole numbers in bearerFrame and then passed with the module to
		/// BearerBar.expand.
		/// </summary>
		internal float bearerBarHori = 1;
		internal float bearerBarVert = 1;
		internal float leftMargin;
		internal float rightMargin;
		internal float topMargin;
		internal float bottomMargin;
		internal char startChar = 'A';
		internal char stopChar = 'A';
		internal ImageFormat imageFormat = ImageFormat.Png;
		internal float I = 1;
		internal float N = 2;
		internal bool processTilde;
		/// <summary>
		/// Dots per inch; it is used for the cm and inch conversions, for the bitmap's resolution
		/// and for measuring text.
		/// </summary>
		internal int resolution = 72;
		internal int rotate;
		internal float shortTallRatio = 0.5f;
		internal bool showCheckSumChar = true;
		internal bool showStartStopInText = true;
		internal bool showText;
		/// <summary>
		/// The supplement's bars are this fraction of the bar height and are aligned to the bottom
		/// of the main bars; supSpace is the gap before them, in the current unit.
		/// </summary>
		internal float supHeight = 0.7f;
		internal float supSpace = 15;
		internal float textMargin;
		internal Font textFont;
		/// <summary>
		/// UOM_CM and UOM_INCH are converted by px; any other value means pixels.
		/// </summary>
		internal int uom;
		internal float barWidth = 1;
		internal float barHeight = 60;
		internal int exceptionMode;
		internal string exceptionMessage = "";
		internal int exceptionPosition;
		internal int columnCount;
		internal int rowCount;
		internal int dataMode;
		internal int ecl;
		internal int version;
		internal int eci = BarcodeConstants.ECI_DEFAULT;
		internal int fnc1Mode;
		internal int formatMode;
		internal bool structuredAppend;
		internal int symbolCount;
		internal int symbolIndex;
		internal bool truncated;

		/// <summary>
		/// Both sizes are set by draw before rotation, and stay 0 until a render has run.
		/// </summary>
		private int generatedWidth;
		private int generatedHeight;

		/// <summary>
		/// The setters only store their values; nothing is checked until renderBarcode encodes and
		/// draws.
		/// </summary>
		public void setType(int type) { this.type = type; }
		public void setData(string data) { this.data = data; }
		public void setSData(string sData) { this.sData = sData; }
		public void setAddCheckSum(bool addCheckSum) { this.addCheckSum = addCheckSum; }
		public void setAutoResizing(bool autoResizing) { this.autoResizing = autoResizing; }
		public void setBarAlignment(int barAlignment) { this.barAlignment = barAlignment; }
		public void setBackgroundColor(Color backColor) { this.backColor = backColor; }
		public void setForeColor(Color foreColor) { this.foreColor = foreColor; }
		public void setTextColor(Color textColor) { this.textColor = textColor; }
		public void setBarcodeWidth(float barcodeWidth) { this.barcodeWidth = barcodeWidth; }
		public void setBarcodeHeight(float barcodeHeight) { this.barcodeHeight = barcodeHeight; }
		public void setBearerBar(int bearerBar) { this.bearerBar = bearerBar; }
		public void setBearerBarHori(float bearerBarHori) { this.bearerBarHori = bearerBarHori; }
		public void setBearerBarVert(float bearerBarVert) { this.bearerBarVert = bearerBarVert; }
		public void setLeftMargin(float leftMargin) { this.leftMargin = leftMargin; }
		public void setRightMargin(float rightMargin) { this.rightMargin = rightMargin; }
		public void setTopMargin(float topMargin) { this.topMargin = topMargin; }
		public void setBottomMargin(float bottomMargin) { this.bottomMargin = bottomMargin; }
		public void setStartChar(char startChar) { this.startChar = startChar; }
		public void setStopChar(char stopChar) { this.stopChar = stopChar; }
		public void setImageFormat(ImageFormat imageFormat) { this.imageFormat = imageFormat; }
		public void setI(float i) { I = i; }
		public void setN(float n) { N = n; }
		public void setProcessTilde(bool processTilde) { this.processTilde = processTilde; }
		public void setResolution(int resolution) { this.resolution = resolution; }
		public void setRotate(int rotate) { this.rotate = rotate; }
		public void setShortTallRatio(float shortTallRatio) { this.shortTallRatio = shortTallRatio; }
		public void setShowCheckSumChar(bool showCheckSumChar) { this.showCheckSumChar = showCheckSumChar; }
		public void setShowStartStopInText(bool showStartStopInText) { this.showStartStopInText = showStartStopInText; }
		public void setShowText(bool showText) { this.showText = showText; }
		public void setSupHeight(float supHeight) { this.supHeight = supHeight; }
		public void setSupSpace(float supSpace) { this.supSpace = supSpace; }
		public void setTextMargin(float textMargin) { this.textMargin = textMargin; }
		public void setTextFont(Font textFont) { this.textFont = textFont; }
		public void setUOM(int uom) { this.uom = uom; }
		public void setBarWidth(float barWidth) { this.barWidth = barWidth; }
		public void setBarHeight(float barHeight) { this.barHeight = barHeight; }
		public void setExceptionMode(int exceptionMode) { this.exceptionMode = exceptionMode; }
		public void setExceptionMessage(string exceptionMessage) { this.exceptionMessage = exceptionMessage; }
		public void setExceptionPosition(int exceptionPosition) { this.exceptionPosition = exceptionPosition; }
		public void setColumnCount(int columnCount) { this.columnCount = columnCount; }
		public void setRowCount(int rowCount) { this.rowCount = rowCount; }
		public void setDataMode(int dataMode) { this.dataMode = dataMode; }
		public void setEcl(int ecl) { this.ecl = ecl; }
		public void setVersion(int version) { this.version = version; }
		public void setEci(int eci) { this.eci = eci; }
		public void setFnc1Mode(int fnc1Mode) { this.fnc1Mode = fnc1Mode; }
		public void setFormatMode(int formatMode) { this.formatMode = formatMode; }
		public void setStructuredAppend(bool structuredAppend) { this.structuredAppend = structuredAppend; }
		public void setSymbolCount(int symbolCount) { this.symbolCount = symbolCount; }
		public void setSymbolIndex(int symbolIndex) { this.symbolIndex = symbolIndex; }
		public void setTruncated(bool truncated) { this.truncated = truncated; }

		public int getGeneratedBarcodeImageWidthInPixel()
		{
			return generatedWidth;
		}

		public int getGeneratedBarcodeImageHeightInPixel()
		{
			return generatedHeight;
		}

		/// <summary>
		/// Each call encodes and draws afresh and returns a new bitmap, which the caller must
		/// dispose.
		/// </summary>
		public Bitmap renderBarcode()
		{
			Bitmap image;
			try
			{
				image = draw(encode());
			}
			catch (Exception e)
			{
				// Exception mode 2 hands every failure to the caller under the message set.
				if (exceptionMode == 2)
				{
					// The original exception is kept as the inner exception.
					throw new Exception(exceptionMessage, e);
				}
				// A bare throw keeps the original stack trace.
				throw;
			}
			return image;
		}

		public void renderBarcode(Graphics graphics)
		{
			using (Bitmap image = renderBarcode())
			{
				// Passing the bitmap's own width and height draws it at its pixel size, so GDI+
				// does not rescale it for a resolution that differs from the target's.
				graphics.DrawImage(image, 0, 0, image.Width, image.Height);
			}
		}

		public void renderBarcode(string file)
		{
			using (Bitmap image = renderBarcode())
			{
				// The file is written in the Image_Format setting, not by its extension.
				image.Save(file, imageFormat);
			}
		}

		public void renderBarcode(Stream stream, ImageFormat format)
		{
			// Here the caller's format is used instead of imageFormat.
			using (Bitmap image = renderBarcode())
			{
				image.Save(stream, format);
			}
		}

		/// <summary>What the symbology gives for the message: its rows of bars and its text.</summary>
		private class Symbol
		{
			public Barcodes.StackedBase symbology;
			/// <summary>
			/// rows holds all rows of a matrix symbol or just one row; supplement is only set for a
			/// single row; text stays null when showText is off.
			/// </summary>
			public BarElement[][] rows;
			public BarElement[] supplement;
			public TextPlacement[] text;
			public bool matrix;
		}

		private Symbol encode()
		{
			Func<Barcodes.StackedBase> create;
			if (!symbologies.TryGetValue(type, out create))
			{
				throw new ArgumentException("No symbology for type " + type);
			}
			Symbol symbol = new Symbol();
			Barcodes.StackedBase symbology = create();
			// Gives the symbology access to the settings; for example, Codabar reads startChar and
			// stopChar from here.
			symbology.writer = this;
			symbol.symbology = symbology;

			Gs1MessageEncoder encoder = new Gs1MessageEncoder();
			encoder.getFeatureSupport().setTilde(processTilde);
			// FNC1 in first position is always used for EAN128 and RSSEXPANDEDSTACKED, and for
			// every type code numbered from PDF417 up when fnc1Mode is FNC1_1ST_POS.
			encoder.getFeatureSupport().setFNC1In1stPos(type == BarcodeConstants.EAN128 || type == BarcodeConstants.RSSEXPANDEDSTACKED
				|| type >= BarcodeConstants.PDF417 && fnc1Mode == BarcodeConstants.FNC1_1ST_POS);
			// Null data counts as empty, and the supplement text is only passed for
			// LengthSymbologyBase symbologies.
			encoder.assignDataMessage(data ?? "", symbology is Sentinel.LengthSymbologyBase ? sData : "", "");

			int[] message = encoder.getMsgValSeq();
			// validate only runs once validateCharacters accepts the sequence; a failure in either
			// step gives null.
			int[] valid = symbology.validateCharacters(message) ? symbology.validate(message) : null;
			if (valid == null)
			{
				throw new ArgumentException("Invalid data");
			}
			// Stored back in the encoder, because convertCodeword takes the encoder rather than
			// the array.
			encoder.setValidMsgValSeq(valid);
			int[] codewords = symbology.convertCodeword(encoder);
			if (codewords == null)
			{
				throw new ArgumentException("Invalid data");
			}
			// && binds tighter than ||, so a mandatory check character is always added, and an
			// optional one only when Add_CheckSum is set.
			bool hasChecksum = symbology.MANDATORY_CHECKSUM || addCheckSum && symbology.OPTIONAL_CHECKSUM;
			if (hasChecksum)
			{
				codewords = symbology.appendCheckSum(codewords);
			}

			// A null result marks a single-row symbology, which goes through translate instead.
			symbol.rows = symbology.encodeCodewordsToBarMatrix(codewords);
			symbol.matrix = symbol.rows != null;
			if (symbol.rows == null)
			{
				BarElement[] row = symbology.translate(codewords, 0);
				if (row == null)
				{
					throw new ArgumentException("Invalid data");
				}
				symbol.rows = new BarElement[][] { row };
				// The supplement's sequence, or null when there is none; it is translated with 1
				// as the second argument, the main row with 0.
				int[] supplement = encoder.getValidMsgValSeq(false);
				if (supplement != null)
				{
					symbol.supplement = symbology.translate(supplement, 1);
				}
			}
			if (showText)
			{
				// Check characters are shown only when they were appended and showCheckSumChar is
				// set.
				symbol.text = symbology.convertToHRI(encoder.getValidMsgValSeq(true), hasChecksum && showCheckSumChar);
			}
			return symbol;
		}

		/// <summary>A length of the current unit in pixels.</summary>
		private float px(float value)
		{
			// For example, 1 cm at 72 dpi gives 1 / 2.54 × 72 ≈ 28.35 px, and 2 inches give 144
			// px.
			if (uom == BarcodeConstants.UOM_CM)
			{
				return value / 2.54f * resolution;
			}
			if (uom == BarcodeConstants.UOM_INCH)
			{
				return value * resolution;
			}
			return value;
		}

		private float elementWidth(Barcodes.StackedBase symbology, BarElement element, float x)
		{
			// An interval element is a gap scaled by I. In a two-width symbology any element wider
			// than one module is simply "wide": with N = 2 and a 3 px module it is 6 px whatever
			// its moduleWidth.
			if (element.interval)
			{
				return element.moduleWidth * I * x;
			}
			if (symbology.TWO_WIDTH_ELEMENTS && element.moduleWidth > 1)
			{
				return (symbology.FIXED_ELEMENT_RATIO > 0 ? symbology.FIXED_ELEMENT_RATIO : N) * x;
			}
			return element.moduleWidth * x;
		}

		private float rowWidth(Barcodes.StackedBase symbology, BarElement[] row, float x)
		{
			float width = 0;
			foreach (BarElement element in row)
			{
				width += elementWidth(symbology, element, x);
			}
			return width;
		}

		/// <summary>Height of a row of a matrix: its tallest element in modules, else the bar height.</summary>
		private float matrixRowHeight(BarElement[] row, float x, float barHeightPx)
		{
			// A row whose elements all have zero height falls back to the bar height. With a
			// tallest element of 2 modules and a 3 px module, the row is 6 px high.
			float modules = 0;
			foreach (BarElement element in row)
			{
				modules = Math.Max(modules, element.moduleHeight);
			}
			return modules > 0 ? modules * x : barHeightPx;
		}

		/// <summary>Bottom of a single row's bars as a fraction of the bar height.</summary>
		private static float rowDepth(BarElement[] row)
		{
			// A zero height counts as the full bar height, and the result is at least 1. An
			// element with offset 0.5 and height 0.8 gives 1.3, so the bars reach 1.3 times the
			// bar height.
			float depth = 1;
			foreach (BarElement element in row)
			{
				depth = Math.Max(depth, element.moduleOffset + (element.moduleHeight > 0 ? element.moduleHeight : 1));
			}
			return depth;
		}

		private Bitmap draw(Symbol symbol)
		{
			Barcodes.StackedBase symbology = symbol.symbology;
			float x = px(barWidth);
			float height = px(barHeight);
			float left = px(leftMargin), right = px(rightMargin), top = px(topMargin), bottom = px(bottomMargin);
			// The main rows, then the supplement after its space.
			float mainWidth = 0;
			foreach (BarElement[] row in symbol.rows)
			{
				mainWidth = Math.Max(mainWidth, rowWidth(symbology, row, x));
			}
			// The supplement starts after the widest main row plus supSpace.
			float supplementLeft = symbol.supplement != null ? mainWidth + px(supSpace) : mainWidth;
			float width = symbol.supplement != null ? supplementLeft + rowWidth(symbology, symbol.supplement, x) : mainWidth;
			float quiet = bearerBar > 0 ? 10 * x : 0;
			float barcodeWidthPx = px(barcodeWidth);

			// The text is measured at the resolution it is drawn at.
			Bitmap scratch = new Bitmap(1, 1);
			scratch.SetResolution(resolution, resolution);
			using (scratch)
			using (Graphics measure = Graphics.FromImage(scratch))
			{
				Font font = textFont ?? SystemFonts.DefaultFont;
				float textHeight = font.GetHeight(measure);
				float textGap = px(textMargin);
				BearerBar bearer;
				float bearerV, bearerH, barsHeight, minX, maxX, minY, maxY;
				List<RectangleF> places;
				// Laid out at the module; with Auto_Resize again at the module fitted, twice, as the
				// second fit takes in the bearer bars' whole-pixel width at the first.
				for (int pass = 0; ; pass++)
				{
					// Recomputed on every pass because the bearer widths depend on the module
					// rounded to whole pixels.
					bearer = bearerFrame(x);
					bearerV = bearer.leftWidth;
					bearerH = bearer.topWidth;

					barsHeight = 0;
					if (symbol.matrix)
					{
						foreach (BarElement[] row in symbol.rows)
						{
							barsHeight += matrixRowHeight(row, x, height);
						}
					}
					else
					{
						// A single row's height is its deepest element times the bar height; see
						// rowDepth.
						barsHeight = rowDepth(symbol.rows[0]) * height;
					}

					// Places relative to the top left corner of the bars; the frame of bearer bars
					// stands around the bars and their quiet zones.
					float frame = quiet + bearerV;
					places = new List<RectangleF>();
					// The bounds start as the bars, their quiet zones and the bearer frame, with
					// the bars' top left corner at the origin, so the left and top edges are
					// negative.
					minX = -frame;
					maxX = width + frame;
					minY = -bearerH;
					maxY = barsHeight + bearerH;
					foreach (TextPlacement text in symbol.text ?? new TextPlacement[0])
					{
						if (string.IsNullOrEmpty(text.textStr))
						{
							// Empty text keeps an empty placeholder, so that places[i] still
							// matches symbol.text[i] when the text is drawn.
							places.Add(RectangleF.Empty);
							continue;
						}
						float textWidth = measure.MeasureString(text.textStr, font).Width;
						float from = text.supplement ? supplementLeft : 0;
						// A NaN start or end means the edge of the bars. The text is centred
						// between start and end: with start 0, end 100 and a text 40 px wide it
						// starts at 30.
						float start = float.IsNaN(text.startModule) ? from : from + text.startModule * x;
						float end = float.IsNaN(text.endModule) ? (text.supplement ? width : mainWidth) : from + text.endModule * x;
						// Text above sits over the bars' top, which for the supplement is lowered
						// by the part cut from its height. Text below a single row goes under the
						// bar height rather than the row's depth.
						float textY = text.above
							? (text.supplement ? (1 - supHeight) * height : 0) - textGap - text.distanceY - textHeight
							: (symbol.matrix ? barsHeight : height) + bearerH + textGap + text.distanceY;
						RectangleF place = new RectangleF((start + end - textWidth) / 2, textY, textWidth, textHeight);
						places.Add(place);
						minX = Math.Min(minX, place.Left);
						maxX = Math.Max(maxX, place.Right);
						minY = Math.Min(minY, place.Top);
						maxY = Math.Max(maxY, place.Bottom);
					}
					// There is no fit without auto-resizing, a target width or any bars, and
					// passes 0 and 1 are the only ones that can rescale.
					if (!autoResizing || barcodeWidthPx <= 0 || width <= 0 || pass == 2)
					{
						break;
					}
					// Auto_Resize: the largest module at which everything fits between the margins. Each
					// right edge against each left edge is a line in the scale: the frame's, whose bearer
					// bars stay as they are, and each text's, whose centre scales and width does not.
					List<PointF> rights = new List<PointF> { new PointF(width + quiet, bearerV) }, lefts = new List<PointF> { new PointF(-quiet, -bearerV) };
					foreach (RectangleF place in places)
					{
						if (place != RectangleF.Empty)
						{
							rights.Add(new PointF(place.X + place.Width / 2, place.Width / 2));
							lefts.Add(new PointF(place.X + place.Width / 2, -place.Width / 2));
						}
					}
					float fit = float.MaxValue;
					foreach (PointF r in rights)
					{
						foreach (PointF l in lefts)
						{
							// Pairs whose distance does not grow with the scale are skipped; the
							// smallest fit wins, and it can be below 1.
							if (r.X > l.X)
							{
								fit = Math.Min(fit, (barcodeWidthPx - left - right - r.Y + l.Y) / (r.X - l.X));
							}
						}
					}
					// Only the module-based widths are scaled; the bar height, margins and text
					// gap stay as they are.
					x *= fit;
					quiet *= fit;
					mainWidth *= fit;
					supplementLeft *= fit;
					width *= fit;
				}

				float imageWidth = left + (maxX - minX) + right;
				// Barcode_Height only raises the image height and never crops it.
				float imageHeight = Math.Max(top + (maxY - minY) + bottom, px(barcodeHeight));
				float offsetX = left;
				if (barcodeWidthPx > imageWidth)
				{
					// A wider image places the symbol by Bar_Alignment: left, centre or right.
					offsetX += (barcodeWidthPx - imageWidth) * barAlignment / 2;
					imageWidth = barcodeWidthPx;
				}
				// The origin is where the bars' top left corner lands in the image; the negative
				// minimum moves everything right and down to make room for the frame and text.
				float originX = offsetX - minX;
				float originY = top - minY;

				// The 0.01 tolerance stops a rounding error such as 300.004 from adding a pixel,
				// and each side is at least 1 px.
				Bitmap image = new Bitmap(Math.Max(1, (int)Math.Ceiling(imageWidth - 0.01f)), Math.Max(1, (int)Math.Ceiling(imageHeight - 0.01f)));
				image.SetResolution(resolution, resolution);
				using (Graphics g = Graphics.FromImage(image))
				using (SolidBrush bars = new SolidBrush(foreColor))
				{
					g.Clear(backColor);
					if (symbol.matrix)
					{
						// Matrix rows are stacked from the top, each as high as matrixRowHeight
						// gives.
						float y = originY;
						foreach (BarElement[] row in symbol.rows)
						{
							float rowHeight = matrixRowHeight(row, x, height);
							drawRow(g, bars, symbology, row, originX, y, x, rowHeight, false);
							y += rowHeight;
						}
					}
					else
					{
						drawRow(g, bars, symbology, symbol.rows[0], originX, originY, x, height, true);
						if (symbol.supplement != null)
						{
							// The supplement's top is lowered so that its shorter bars end level
							// with the main bars.
							drawRow(g, bars, symbology, symbol.supplement, originX + supplementLeft, originY + (1 - supHeight) * height, x, supHeight * height, true);
						}
					}
					if (bearerBar > 0)
					{
						// The bearer bars frame the bars and their quiet zones.
						float frameRight = originX + width + quiet;
						// The top and bottom bars span the whole frame, corners included, and the
						// side bars fill the space between them.
						fill(g, bars, originX - quiet - bearerV, originY - bearerH, frameRight + bearerV, originY);
						fill(g, bars, originX - quiet - bearerV, originY + barsHeight, frameRight + bearerV, originY + barsHeight + bearerH);
						fill(g, bars, originX - quiet - bearerV, originY, originX - quiet, originY + barsHeight);
						fill(g, bars, frameRight, originY, frameRight + bearerV, originY + barsHeight);
					}
					using (SolidBrush brush = new SolidBrush(textColor))
					{
						for (int i = 0; i < places.Count; i++)
						{
							if (places[i] != RectangleF.Empty)
							{
								// Text places were computed relative to the bars' corner, so the
								// origin is added here.
								g.DrawString(symbol.text[i].textStr, font, brush, originX + places[i].X, originY + places[i].Y);
							}
						}
					}
				}
				// The size reported is the symbol's before rotation; the controls swap it at 90 and 270.
				generatedWidth = image.Width;
				generatedHeight = image.Height;
				// Any rotate value other than the three angles leaves the image unrotated.
				image.RotateFlip(rotate == BarcodeConstants.ANGLE_90 ? RotateFlipType.Rotate90FlipNone
					: rotate == BarcodeConstants.ANGLE_180 ? RotateFlipType.Rotate180FlipNone
					: rotate == BarcodeConstants.ANGLE_270 ? RotateFlipType.Rotate270FlipNone : RotateFlipType.RotateNoneFlipNone);
				return image;
			}
		}

		/// <summary>The bearer bars in pixels: BearerBar_Vert modules left and right, BearerBar_Hori above and below; none when off.</summary>
		private BearerBar bearerFrame(float x)
		{
			// The BearerBar is returned as constructed when bearer bars are off.
			BearerBar bearer = new BearerBar();
			if (bearerBar > 0)
			{
				bearer.leftWidth = bearer.rightWidth = (int)Math.Round(bearerBarVert);
				bearer.topWidth = bearer.bottomWidth = (int)Math.Round(bearerBarHori);
				// The module passed on is rounded to whole pixels and is at least 1.
				int module = Math.Max(1, (int)Math.Round(x));
				bearer.expand(module, module);
			}
			return bearer;
		}

		/// <summary>
		/// Draws the dark elements of a row. In a single row an element's height and offset are
		/// fractions of the bar height; in a row of a matrix every element fills the row.
		/// </summary>
		private void drawRow(Graphics g, Brush bars, Barcodes.StackedBase symbology, BarElement[] row, float left, float top, float x, float height, bool single)
		{
			float position = left;
			foreach (BarElement element in row)
			{
				float elementWidthPx = elementWidth(symbology, element, x);
				// Only dark (type 0) elements that are not intervals are painted, but every
				// element advances the position.
				if (element.type == 0 && !element.interval)
				{
					float barTop = single ? top + element.moduleOffset * height : top;
					// An element with zero height fills the whole row.
					float barHeight = single && element.moduleHeight > 0 ? element.moduleHeight * height : height;
					fill(g, bars, position, barTop, position + elementWidthPx, barTop + barHeight);
				}
				position += elementWidthPx;
			}
		}

		/// <summary>Fills a rectangle whose edges are rounded to whole pixels, so that equal elements stay equal.</summary>
		private static void fill(Graphics g, Brush brush, float x0, float y0, float x1, float y1)
		{
			// Rounding both edges, rather than the width, lets adjacent elements share their edges
			// exactly: from 10.4 to 13.6 gives left 10 and width 4. Rectangles that round to zero
			// width or height are skipped.
			int left = (int)Math.Round(x0), top = (int)Math.Round(y0);
			int width = (int)Math.Round(x1) - left, height = (int)Math.Round(y1) - top;
			if (width > 0 && height > 0)
			{
				g.FillRectangle(brush, left, top, width, height);
			}
		}
	}
}
