using System.Collections.Generic;

namespace Barcodes.Linear
{
	/// <summary>
	/// Code 39 extended: ASCII 0 to 127, each character outside Code 39's set written as a pair of a
	/// shift character ($ % / +) and a letter.
	/// </summary>
	internal class Code39ExtendedEncoder : Code39Encoder
	{
		public Code39ExtendedEncoder()
		{
			SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.CODE39EX;
		}

		protected override bool validate(int aCharVal)
		{
			return aCharVal < 128;
		}

		protected override int[] expand(int[] msgSeqVal)
		{
			List<int> expanded = new List<int>();
			foreach (int value in msgSeqVal)
			{
				foreach (char c in fullAscii(value))
				{
					expanded.Add(c);
				}
			}
			return expanded.ToArray();
		}

		/// <summary>The Code 39 characters of one ASCII character: itself, or a shift character and a letter.</summary>
		internal static string fullAscii(int c)
		{
			if (c == ' ' || c == '-' || c == '.' || c >= '0' && c <= '9' || c >= 'A' && c <= 'Z')
			{
				return ((char)c).ToString();
			}
			if (c == 0 || c == '@' || c == '`')
			{
				return "%" + (c == 0 ? 'U' : c == '@' ? 'V' : 'W');
			}
			if (c < 32)
			{
				return c < 27 ? "$" + (char)('A' + c - 1) : "%" + (char)('A' + c - 27);
			}
			if (c <= ':')
			{
				return "/" + (char)('A' + c - '!');
			}
			if (c < '@')
			{
				return "%" + (char)('F' + c - ';');
			}
			if (c < '`')
			{
				return "%" + (char)('K' + c - '[');
			}
			return c <= 'z' ? "+" + (char)(c - 32) : "%" + (char)('P' + c - '{');
		}
	}
}
