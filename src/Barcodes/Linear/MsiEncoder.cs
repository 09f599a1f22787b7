using BarcodeDefinitions;
using BearerBars;

namespace Barcodes.Linear
{
	/// <summary>
	/// MSI Plessey: digits, four bits each (a narrow bar and wide space for 0, the reverse for 1).
	/// The type gives the check digits: 31 one mod-10 digit when Add_Checksum, 32 mod 10, 33 mod 11,
	/// 34 mod 10 twice, 35 mod 11 then mod 10. A mod-11 check of 10 is written "10".
	/// </summary>
	internal class MsiEncoder : TableEncoder
	{
		private const string Widths = "12121212121212211212211212122121122112121221122112212112122121212112121221121221";

		public MsiEncoder(int type)
			: base(type, "0123456789", 10)
		{
			TWO_WIDTH_ELEMENTS = true;
			MANDATORY_CHECKSUM = type != BarcodeConstants.MSI;
		}

		public override int[] appendCheckSum(int[] codewordSeq)
		{
			int type = SYMBOLOGY_TYPE;
			if (type == BarcodeConstants.MSI11 || type == BarcodeConstants.MSI1110)
			{
				codewordSeq = appendCheckDigit(codewordSeq, 11);
			}
			if (type != BarcodeConstants.MSI11)
			{
				codewordSeq = appendCheckDigit(codewordSeq, 10);
			}
			return type == BarcodeConstants.MSI1010 ? appendCheckDigit(codewordSeq, 10) : codewordSeq;
		}

		/// <summary>
		/// Mod 10 doubles every other digit from the rightmost and adds the digits of the products;
		/// mod 11 weighs the digits 2 to 7 from the rightmost.
		/// </summary>
		private static int[] appendCheckDigit(int[] digits, int modulus)
		{
			int sum = 0;
			for (int i = 0; i < digits.Length; i++)
			{
				int digit = digits[digits.Length - 1 - i] - '0';
				int product = modulus == 11 ? digit * (i % 6 + 2) : digit * (2 - i % 2);
				sum += modulus == 11 ? product : product / 10 + product % 10;
			}
			int check = (modulus - sum % modulus) % modulus;
			if (check == 10)
			{
				digits = Codewords.StringCodec.appendChecksum(digits, '1');
				check = 0;
			}
			return Codewords.StringCodec.appendChecksum(digits, check + '0');
		}

		public override BarElement[] translate(int[] codewordSeq)
		{
			return elements("21" + widths(Widths, 8, codewordSeq, "") + "121");
		}
	}
}
