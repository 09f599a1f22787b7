using Barcode.Gs1Encoding;
using BearerBars;

namespace Barcodes
{
	/// <summary>
	/// The base of every symbology. The writer hands the message through validate, convertCodeword,
	/// appendCheckSum (when asked for, or always where MANDATORY_CHECKSUM), translate or
	/// encodeCodewordsToBarMatrix, and convertToHRI.
	/// </summary>
	internal abstract class StackedBase
	{
		/// <summary>A character set that the symbology does not use.</summary>
		public const int CHARSET_LENGTH_NONE = 0;

		/// <summary>A character set of any length.</summary>
		public const int CHARSET_LENGTH_ANY = -1;

		/// <summary>A character set of one fixed length.</summary>
		public const int CHARSET_LENGTH_FIXED = -2;

		/// <summary>The symbology's type code (BarcodeConstants).</summary>
		public int SYMBOLOGY_TYPE;

		/// <summary>The message may carry function characters.</summary>
		public bool ALLOW_FUNCTION_CHARACTER;

		public int MAX_MSG_LENGTH_OF_CHARSET_A = CHARSET_LENGTH_ANY;

		public int MAX_MSG_LENGTH_OF_CHARSET_B = CHARSET_LENGTH_ANY;

		public int MAX_MSG_LENGTH_OF_CHARSET_C = CHARSET_LENGTH_ANY;

		public int MAX_MSG_LENGTH_OF_CHARSET_D = CHARSET_LENGTH_ANY;

		public int MIN_MSG_LENGTH_OF_CHARSET_A;

		public int MIN_MSG_LENGTH_OF_CHARSET_B;

		/// <summary>The symbology offers the optional check character that Add_Checksum asks for.</summary>
		public bool OPTIONAL_CHECKSUM = true;

		/// <summary>The standard requires the check character: it is added whatever Add_Checksum says.</summary>
		public bool MANDATORY_CHECKSUM;

		/// <summary>Elements are narrow (width 1) or wide; the wide ones are drawn ElementRatio times the narrow.</summary>
		public bool TWO_WIDTH_ELEMENTS;

		/// <summary>The check character may stand in the text.</summary>
		public bool DEFAULT_SHOW_CHECKSUM = true;

		/// <summary>Gap between bars and text, added to the writer's Text_Margin.</summary>
		public float DEFAULT_TEXT_MARGIN;

		/// <summary>A wide-to-narrow ratio that the standard fixes; 0 leaves it to ElementRatio.</summary>
		public float FIXED_ELEMENT_RATIO;

		/// <summary>The writer that drives this symbology, with the settings it was given.</summary>
		public BarcodeDefinitions.BarcodeWriter writer;

		/// <summary>One character of the message is in the symbology's set.</summary>
		protected virtual bool validate(int aCharVal)
		{
			return true;
		}

		/// <summary>The whole message, as the symbology takes it, or null when it is invalid.</summary>
		public abstract int[] validate(int[] srcValSeq);

		/// <summary>Every character below the control-function values is in the symbology's set.</summary>
		public bool validateCharacters(int[] srcValSeq)
		{
			foreach (int value in srcValSeq)
			{
				if (value < Gs1MessageEncoder.ENCODE_SPECIAL_CODE_BASE && !validate(value))
				{
					return false;
				}
			}
			return true;
		}

		public virtual int[] convertCodeword(Gs1MessageEncoder userInput)
		{
			return userInput.getValidMsgValSeq(true);
		}

		public virtual int[] appendCheckSum(int[] codewordSeq)
		{
			return codewordSeq;
		}

		public virtual BarElement[] translate(int[] codewordSeq)
		{
			return null;
		}

		/// <summary>The bars of part index of the message: 0 the main symbol, 1 the supplement.</summary>
		public virtual BarElement[] translate(int[] codewordSeq, int index)
		{
			return translate(codewordSeq);
		}

		public virtual BarElement[][] encodeCodewordsToBarMatrix(int[] codewordSeq)
		{
			return null;
		}

		public virtual TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum)
		{
			if (hasChecksum && DEFAULT_SHOW_CHECKSUM)
			{
				msgSeqVal = appendCheckSum(msgSeqVal);
			}
			TextPlacement[] text = new TextPlacement[1];
			text[0] = new TextPlacement();
			text[0].textStr = Codewords.StringCodec.convertToString(msgSeqVal);
			text[0].distanceY = DEFAULT_TEXT_MARGIN;
			return text;
		}
	}
}
