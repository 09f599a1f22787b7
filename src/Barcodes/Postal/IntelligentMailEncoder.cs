using Arithmetic;
using Barcode.Gs1Encoding;
using BarcodeDefinitions;
using BearerBars;

namespace Barcodes.Postal
{
	/// <summary>
	/// Intelligent Mail: a 20-digit tracking code (second digit 0 to 4) and a routing code of 0, 5,
	/// 9 or 11 digits become a 102-bit value, its 11-bit CRC, ten codewords, ten 13-bit characters
	/// and 65 four-state bars.
	/// </summary>
	internal class IntelligentMailEncoder : PostalEncoder
	{
		/// <summary>
		/// For each bar its descender and then its ascender: the character (A to J) and its bit (hex).
		/// </summary>
		private const string BarBits = "H2E3BaA0JcC8F5GbI9D1A1FcC5B8E4JbG3IaD9H6FbB4I5CcJaA2H1G7D6E9A3I6G4C7B1J9HaF2E0D8G2A4IbB0J8DcC6H7F1EaBcG9H3I0F8J7E6CaD4A5I4F7HbB9G0J6A6E8C1D2F9IcEbG1J5H4D3B2A7C0B3E1GaD5I7J4CbF6A8HcE2I1FaD0J3A9G5C4H8B7F0E5C3AaGcJ2DbB6I8H9F4AbB5C2J1EcI3G6H0D7E7H5AcBbC9J0G8F3DaI2";

		/// <summary>The character of each codeword: the 5-of-13 values (0 to 1286), then the 2-of-13 ones.</summary>
		private static readonly int[] Characters = buildCharacters();

		public IntelligentMailEncoder()
			: base(BarcodeConstants.ONECODE)
		{
			MANDATORY_CHECKSUM = false;
		}

		/// <summary>
		/// The 13-bit values with five (then two) bits set: a value and its bit reversal stand side by
		/// side from the front, a value equal to its reversal from the back of its part.
		/// </summary>
		private static int[] buildCharacters()
		{
			int[] table = new int[1365];
			for (int part = 0; part < 2; part++)
			{
				int lower = part * 1287, upper = part == 0 ? 1286 : 1364;
				for (int value = 0; value < 8192; value++)
				{
					int reverse = 0, bits = 0;
					for (int bit = 0; bit < 13; bit++)
					{
						bits += value >> bit & 1;
						reverse |= (value >> bit & 1) << (12 - bit);
					}
					if (bits != 5 - 3 * part || reverse < value)
					{
						continue;
					}
					if (reverse == value)
					{
						table[upper--] = value;
					}
					else
					{
						table[lower++] = value;
						table[lower++] = reverse;
					}
				}
			}
			return table;
		}

		public override int[] validate(int[] srcValSeq)
		{
			srcValSeq = Gs1MessageEncoder.filterFunctionCharacter(srcValSeq);
			int length = srcValSeq.Length;
			return (length == 20 || length == 25 || length == 29 || length == 31) && srcValSeq[1] <= '4' ? srcValSeq : null;
		}

		public override BarElement[] translate(int[] codewordSeq)
		{
			string routing = Codewords.StringCodec.convertToString(codewordSeq).Substring(20);
			long start = routing.Length == 0 ? 0 : long.Parse(routing) + (routing.Length == 11 ? 1000100001 : routing.Length == 9 ? 100001 : 1);
			BigNumber value = new BigNumber(start.ToString());
			for (int i = 0; i < 20; i++)
			{
				value = BigNumber.add(BigNumber.mul(value, new BigNumber(i == 1 ? 5 : 10)), new BigNumber(codewordSeq[i] - '0'));
			}

			int crc = 0x7FF;
			for (int bit = 101; bit >= 0; bit--)
			{
				int next = crc >> 10 ^ value.getInt(7 - bit / 16) >> bit % 16;
				crc = (crc << 1 ^ ((next & 1) != 0 ? 0xF35 : 0)) & 0x7FF;
			}

			int[] codewords = new int[10];
			codewords[9] = BigNumber.mod(value, 636) * 2;
			value = BigNumber.div(value, 636);
			for (int i = 8; i > 0; i--)
			{
				codewords[i] = BigNumber.mod(value, 1365);
				value = BigNumber.div(value, 1365);
			}
			codewords[0] = value.getInt(7) + (crc >> 10) * 659;

			int[] states = new int[65];
			for (int i = 0; i < 260; i += 2)
			{
				int character = Characters[codewords[BarBits[i] - 'A']] ^ (crc >> BarBits[i] - 'A' & 1) * 0x1FFF;
				states[i / 4] |= (character >> System.Convert.ToInt32(BarBits.Substring(i + 1, 1), 16) & 1) << (i % 4 == 0 ? 1 : 0);
			}
			return toBars(states, (1 - writer.shortTallRatio) / 2);
		}
	}
}
