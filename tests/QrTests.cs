/*
 * Checks the QR Code and Micro QR Code output of Matrix by drawing symbols and reading them back
 * with ZXing, or by comparing their size and modules with known values. Most tests set properties
 * on a Matrix, call draw, and check the decoded text and metadata or the image width. Others call
 * drawToBytes and expect null when the data cannot fit or does not suit the chosen settings.
 */
using System;
using System.Linq;
using FenriFen.Barcode.Control;
using Xunit;
using ZXing;

namespace FenriFen.Barcode.Tests
{
	public class QrTests
	{
		/// <summary>
		/// Sets an 8-unit margin on every side, which gives the decoder the quiet zone around the
		/// symbol.
		/// </summary>
		private static Matrix Qr(string data)
		{
			return new Matrix { Valid_Data = data, Left_Margin = 8, Right_Margin = 8, Top_Margin = 8, Bottom_Margin = 8 };
		}

		private static Result Decode(Matrix qr)
		{
			return Read.Decode(qr.draw(), BarcodeFormat.QR_CODE);
		}

		[Fact]
		public void NewMatrixDrawsAQrCode()
		{
			Assert.Equal("012345", Read.Text(new Matrix().draw(), BarcodeFormat.QR_CODE));
		}

		[Fact]
		public void TheControlPaintsTheSymbolAndTakesItsSize()
		{
			MatrixWinForm control = new MatrixWinForm();
			Assert.Equal("012345", Read.Text(Read.Paint(control.drawToGraphics), BarcodeFormat.QR_CODE));
			// The control takes the symbol's size, so it must be square and must fit inside the
			// 300x300 image that Paint draws on.
			Assert.True(control.Width < 300 && control.Width > 20 && control.Width == control.Height);
			// Lengths in centimetres are taken as such from the first paint on.
			control = new MatrixWinForm { UOM = UnitOfMeasure.CM, Left_Margin = 1, Width_X = 0.1f };
			Read.Paint(control.drawToGraphics);
			int first = control.Width;
			Read.Paint(control.drawToGraphics);
			// A second paint must not rescale the width again.
			Assert.Equal(control.Width, first);
		}

		[Fact]
		public void QrReadsBackAtEveryLevel()
		{
			string text600 = string.Concat(Enumerable.Repeat("Lorem ipsum 12345, DOLOR sit; ", 20)).Substring(0, 600);
			// The fourth and fifth entries are tilde escapes, and their decoded text is listed in
			// expected; the fourth uses ECI 26 and the rest use ECI 3.
			string[] data = { "01234567890123", "HELLO WORLD 123", "Mixed: lower & UPPER, 42!?", "~071~114~195~188~195~159e", "~935519~936506", text600 };
			string[] expected = { data[0], data[1], data[2], "Grüße", "漢字", text600 };
			foreach (QRECL ecl in Enum.GetValues(typeof(QRECL)))
			{
				for (int i = 0; i < data.Length; i++)
				{
					Matrix qr = Qr(data[i]);
					qr.ECL_QRcode = ecl;
					qr.ECI = i == 3 ? 26 : 3;
					Result result = Decode(qr);
					Assert.Equal(expected[i], result.Text);
					// Drops the first four characters of the enum name, so the rest must equal
					// ZXing's name for the level.
					Assert.Equal(ecl.ToString().Substring(4), result.ResultMetadata[ResultMetadataType.ERROR_CORRECTION_LEVEL].ToString());
				}
			}
		}

		[Fact]
		public void VersionIsTheSmallestFromTheOneSet()
		{
			Matrix qr = new Matrix { Width_X = 1, Version_QRcode = QRVersion.V10 };
			// Each QR version is 17 + 4v modules wide, so with Width_X 1, V10 gives 57, V1 gives
			// 21, V2 gives 25 and V40 gives 177.
			Assert.Equal(57, qr.draw().Width);
			qr.Version_QRcode = QRVersion.V1;
			// 25 alphanumerics fill V1 at level L, and the 26th moves the symbol up to V2; 2953
			// bytes fill V40, so one more byte is refused.
			qr.Valid_Data = new string('A', 25);
			Assert.Equal(21, qr.draw().Width);
			qr.Valid_Data = new string('A', 26);
			Assert.Equal(25, qr.draw().Width);
			qr.Valid_Data = new string('a', 2953);
			Assert.Equal(177, qr.draw().Width);
			qr.Valid_Data = new string('a', 2954);
			Assert.Null(qr.drawToBytes());
		}

		[Fact]
		public void ModesTakeOnlyTheirCharacters()
		{
			Matrix qr = new Matrix { Width_X = 1, Valid_Data = new string('7', 41) };
			Assert.Equal(21, qr.draw().Width);
			qr.DataMode_QRcode = QRDataMode.Byte;
			// 41 digits fit V1 in numeric mode, but as bytes they need V3, which is 29 modules
			// wide.
			Assert.Equal(29, qr.draw().Width);
			qr = Qr("12AB");
			qr.DataMode_QRcode = QRDataMode.Numeric;
			Assert.Null(qr.drawToBytes());
			qr.DataMode_QRcode = QRDataMode.AlphaNumeric;
			Assert.Equal("12AB", Decode(qr).Text);
			qr.Valid_Data = "12ab";
			Assert.Null(qr.drawToBytes());
		}

		[Fact]
		public void EmptyDataIsRefused()
		{
			foreach (MatrixBarcode type in new[] { MatrixBarcode.QRcode, MatrixBarcode.MicroQRcode, MatrixBarcode.DataMatrix })
			{
				// Every symbology must throw with the same message when the data is empty.
				Assert.Equal("Barcode Setting Error", Assert.ThrowsAny<Exception>(() => new Matrix { BarcodeType = type, Valid_Data = "" }.draw()).Message);
			}
		}

		[Fact]
		public void Gs1DataReadsAsGs1()
		{
			Matrix qr = Qr("(01)09501101530003(10)AB-12%(21)x");
			qr.Fnc1Mode = FNC1.FNC1_1;
			Result result = Decode(qr);
			Assert.Equal("]Q3", result.ResultMetadata[ResultMetadataType.SYMBOLOGY_IDENTIFIER]);
			// The parentheses are removed, and a GS character ends the variable-length (10) field
			// before (21) begins.
			Assert.Equal("010950110153000310AB-12%\u001d21x", result.Text);
		}

		[Fact]
		public void StructuredAppendSymbolsShareTheParity()
		{
			string text = "";
			for (int i = 1; i <= 3; i++)
			{
				Matrix qr = Qr("ABCDEFGHIJKLM");
				qr.Structured_Append = true;
				qr.Symbol_Index = i;
				qr.Symbol_Count = 3;
				Result result = Decode(qr);
				text += result.Text;
				// The sequence value holds the zero-based index in the high nibble and the count
				// minus one (here 2) in the low nibble, so i = 2 gives 0x12.
				Assert.Equal((i - 1) << 4 | 2, result.ResultMetadata[ResultMetadataType.STRUCTURED_APPEND_SEQUENCE]);
				// The parity is the XOR of every character of the whole message, and all three
				// symbols carry the same value.
				Assert.Equal("ABCDEFGHIJKLM".Aggregate(0, (p, c) => p ^ c), result.ResultMetadata[ResultMetadataType.STRUCTURED_APPEND_PARITY]);
			}
			Assert.Equal("ABCDEFGHIJKLM", text);
			Matrix wrong = Qr("ABC");
			wrong.Structured_Append = true;
			wrong.Symbol_Count = 3;
			// With only Symbol_Count set, drawToBytes returns null.
			Assert.Null(wrong.drawToBytes());
		}

		private static Matrix Micro(string data, MicroQRCodeVersion version)
		{
			return new Matrix { BarcodeType = MatrixBarcode.MicroQRcode, Valid_Data = data, Version_MicroQRcode = version, Width_X = 1 };
		}

		[Fact]
		public void MicroQrDrawsZintsModules()
		{
			Assert.Equal(ZintM1, Read.Hex(Micro("12345", MicroQRCodeVersion.M1).draw(), 1, 1, 4, ","));
			Assert.Equal(ZintM2L, Read.Hex(Micro("HELLO", MicroQRCodeVersion.M2_L).draw(), 1, 1, 4, ","));
			// A byte character takes M3: the version grows at level L.
			Assert.Equal(ZintM3L, Read.Hex(Micro("A1b2", MicroQRCodeVersion.M2_L).draw(), 1, 1, 4, ","));
		}

		[Fact]
		public void MicroQrGrowsOnlyAtItsLevel()
		{
			// M1 is 11 modules wide and each larger version adds 2, so 35 digits give M4 (17) and
			// 36 digits are refused.
			Assert.Equal(17, Micro(new string('1', 35), MicroQRCodeVersion.M1).draw().Width);
			Assert.Null(Micro(new string('1', 36), MicroQRCodeVersion.M1).drawToBytes());
			Assert.Null(Micro(new string('1', 22), MicroQRCodeVersion.M4_Q).drawToBytes());
			// Ten characters are too many for M2 at level M, so the symbol becomes M3 (15 modules
			// wide).
			Assert.Equal(15, Micro("HELLO12345", MicroQRCodeVersion.M2_M).draw().Width);
			Matrix eci = Micro("1", MicroQRCodeVersion.M1);
			eci.ECI = 26;
			Assert.Null(eci.drawToBytes());
		}

		// zint -b 97 --vers=N --secure=1 -d DATA --dump, rows joined by commas.
		private const string ZintM1 = "FEA,82C,BA8,BA0,BAE,826,FE8,006,CE6,518,F06";
		private const string ZintM2L = "FEA8,8230,BAB8,BAB8,BAE0,8208,FEE8,0010,D5F8,4528,D648,5390,B140";
		private const string ZintM3L = "FEAA,8206,BAEE,BAF6,BA5E,82F0,FE78,000E,FC08,590A,BB3A,14E4,C6F6,74D2,D36E";
	}
}
