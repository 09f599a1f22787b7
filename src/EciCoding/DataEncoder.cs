using System;
using Barcode.Gs1Encoding;

namespace EciCoding
{
	internal class DataEncoder
	{
		/// <summary>
		/// Convert the input data stream to data code word sequence
		/// </summary>
		/// <param name="srcStream">Source stream of irrespective type.</param>
		/// <param name="offset">Data start offset index.</param>
		/// <param name="dataLen">Total length of data to be encoded.</param>
		public static int[] convert(int[] srcStream, int offset, int dataLen, ControlFunctionManager ctrlFuncMgr)
		{
			// The high level data string
			// Leave room for ECI
			int[] values = new int[dataLen * 4 + 10];
			// Each character gives at most four values (a two-value FNC4 prefix plus up to two
			// mapped values), hence four slots per character plus spare room.
			int count = 0;

			for (int i = 0; i < dataLen; i++)
			{
				int charValue = srcStream[i + offset];

				// Values 0x80 to 0xff get a two-value prefix and are then mapped as their value
				// minus 0x80.
				if (charValue >= 0x80 && charValue <= 0xff)
				{
					// FNC4, then latch 0
					values[count++] = 1;
					values[count++] = 30;
					charValue -= 0x80;
				}

				int[] mapped = mapCharacter(charValue);

				// Values that mapCharacter does not cover return null and are dropped without
				// output.
				if (mapped != null)
				{
					if (mapped.Length == 1)
					{
						values[count++] = mapped[0];
					}
					else
					{
						values[count++] = mapped[0];
						values[count++] = mapped[1];
					}
				}
			}

			// Collapse all but the last three values into a list of codewords
			// Here is where we put temporary shifts for an ECI assignment
			int valueCount = count;
			int[] outData = new int[2 * valueCount + 4];
			count = 0;

			for (int i = 0; i < valueCount / 3; i++)
			{
				// ECI items are looked up by source offset plus three times the triple number, and
				// their codewords go in before that triple.
				EciControlItem eciCtrlItem = ctrlFuncMgr.getECICtrlItem(offset + i * 3);

				if (eciCtrlItem != null)
				{
					int[] codeword = EciEncoder.getECICodewordSeq(eciCtrlItem.getValue());
					Array.Copy(codeword, 0, outData, count + 1, codeword.Length);
					count += codeword.Length;
				}

				// Every triple of values below 40 packs into 16 bits. Example: 3, 4, 14 gives
				// 4800+160+14+1 = 4975, written as 19 and 111. The largest possible value is
				// 64000, so the high byte never exceeds 250.
				int value = values[i * 3] * 1600 + values[i * 3 + 1] * 40 + values[i * 3 + 2] + 1;
				outData[++count] = value / 256;
				outData[++count] = value % 256;
			}

			int remainder = valueCount % 3;

			// Any remaining or unused values are encoded as an unlatch
			if (remainder == 1)
			{
				// A single leftover value is not packed. Instead 254 is written, followed by the
				// last source character mod 128 plus 1.
				outData[++count] = 254;
				outData[++count] = srcStream[offset + dataLen - 1] % 128 + 1;
			}
			else if (remainder == 2)
			{
				// Two leftover values are packed as if the third were 0.
				int value = values[valueCount - 2] * 1600 + values[valueCount - 1] * 40 + 1;
				outData[++count] = value / 256;
				outData[++count] = value % 256;
				outData[++count] = 254;
			}
			else
			{
				outData[++count] = 254;
			}

			// Index 0 holds the count of codewords that follow it.
			outData[0] = count; // The length of the codewords
			return outData;
		}

		/// <summary>
		/// Maps a character to one value from the base set, or to two values: a set selector (0, 1
		/// or 2) followed by the value's position within that set.
		/// </summary>
		private static int[] mapCharacter(int charValue)
		{
			int[] subStrCh = null;

			// Single letters
			if (charValue == 0x20)
			{
				subStrCh = new int[1];
				subStrCh[0] = 3;
			}
			else if (charValue >= 0x30 && charValue <= 0x39)
			{ // digits
				subStrCh = new int[1];
				subStrCh[0] = charValue - 44;
			}
			else if (charValue >= 0x61 && charValue <= 0x7a) //  lower case
			{
				subStrCh = new int[1];
				subStrCh[0] = charValue - 83;
			}

				// Values for multiple letters
				// Control characters
			else if (charValue >= 0x00 && charValue <= 0x1f)
			{
				subStrCh = new int[2];
				subStrCh[0] = 0;
				subStrCh[1] = charValue;
			}
				// [!\"#$%&\'()*,+-./]
			else if (charValue >= 0x21 && charValue <= 0x2f)
			{
				subStrCh = new int[2];
				subStrCh[0] = 1;
				subStrCh[1] = charValue - 33;
			}
			else if (charValue >= 0x3a && charValue <= 0x40)
			{
				subStrCh = new int[2];
				subStrCh[0] = 1;
				subStrCh[1] = charValue - 43;
			}
			else if (charValue >= 0x5b && charValue <= 0x5f)
			{
				subStrCh = new int[2];
				subStrCh[0] = 1;
				subStrCh[1] = charValue - 69;
			}
			else if (charValue >= Gs1MessageEncoder.ENCODE_GS1_AI_2 && charValue <= Gs1MessageEncoder.ENCODE_GS1_AI_7)
			{
				subStrCh = new int[2];
				subStrCh[0] = 1;
				subStrCh[1] = 27;
			}
			else if (charValue == 0x60) // `
			{
				subStrCh = new int[2];
				subStrCh[0] = 2;
				subStrCh[1] = 0;
			}
				// upper case
			else if (charValue >= 0x41 && charValue <= 0x5a)
			{ // A-Z
				subStrCh = new int[2];
				subStrCh[0] = 2;
				subStrCh[1] = charValue - 64;
			}
				// [{|}~(\x7f)]
			else if (charValue >= 0x7b && charValue <= 0x7f)
			{
				subStrCh = new int[2];
				subStrCh[0] = 2;
				subStrCh[1] = charValue - 96;
			}

			return subStrCh;
		}

	}
}
