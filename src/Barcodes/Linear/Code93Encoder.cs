using System.Collections.Generic;
using BearerBars;

namespace Barcodes.Linear
{
	/// <summary>
	/// Code 93: ASCII 0 to 127, the characters outside its 43 through the shift characters a to d
	/// ($) (%) (/) (+); six elements of one to four modules each, checks C and K always, and a
	/// termination bar after the stop character.
	/// </summary>
	internal class Code93Encoder : TableEncoder
	{
		private const string Widths = "131112111213111312111411121113121212121311111114131211141111211113211212211311221112221211231111112113112212112311122112132111111123111222111321121122131121212112212211211122211221221121222111112122112221122121123111121131311112311211321111112131113121211131121221312111311121122211111141";

		public Code93Encoder()
			: base(BarcodeDefinitions.BarcodeConstants.CODE93, "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%abcd*", 0)
		{
			MANDATORY_CHECKSUM = true;
			DEFAULT_SHOW_CHECKSUM = false;
		}

		protected override bool validate(int aCharVal)
		{
			return aCharVal < 128;
		}

		/// <summary>Code 39's full ASCII pairs, with the shift characters a to d in place of $ % / +.</summary>
		public override int[] convertCodeword(Barcode.Gs1Encoding.Gs1MessageEncoder userInput)
		{
			List<int> codewords = new List<int>();
			foreach (int value in userInput.getValidMsgValSeq(true))
			{
				string pair = "$%/+".IndexOf((char)value) >= 0 ? ((char)value).ToString() : Code39ExtendedEncoder.fullAscii(value);
				if (pair.Length == 2)
				{
					codewords.Add("abcd"["$%/+".IndexOf(pair[0])]);
				}
				codewords.Add(pair[pair.Length - 1]);
			}
			return codewords.ToArray();
		}

		public override int[] appendCheckSum(int[] codewordSeq)
		{
			return appendWeighted(appendWeighted(codewordSeq, 47, 20), 47, 15);
		}

		public override BarElement[] translate(int[] codewordSeq)
		{
			return elements(widths(Widths, 6, wrap('*', codewordSeq, '*'), "") + "1");
		}
	}
}
