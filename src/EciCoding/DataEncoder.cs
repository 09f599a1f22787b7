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
			int[] tmpStrData = new int[dataLen * 4 + 10];
			// Each character gives at most four values (a two-value FNC4 prefix plus up to two
			// mapped values), hence four slots per character plus spare room.
			int hlds = 0;

			for (int i = 0; i < dataLen; i++)
			{
				int cv = srcStream[i + offset];

				// Values 0x80 to 0xff get a two-value prefix and are then mapped as their value
				// minus 0x80.
				if (cv >= 0x80 && cv <= 0xff)
				{
					// FNC4, then latch 0
					tmpStrData[hlds++] = 1;
					tmpStrData[hlds++] = 30;
					cv -= 0x80;
				}

				int[] subStrCh = mapCharacter(cv);

				// Values that mapCharacter does not cover return null and are dropped without
				// output.
				if (subStrCh != null)
				{
					if (subStrCh.Length == 1)
					{
						tmpStrData[hlds++] = subStrCh[0];
					}
					else
					{
						tmpStrData[hlds++] = subStrCh[0];
						tmpStrData[hlds++] = subStrCh[1];
					}
				}
			}

			// Collapse all but the last three values into a list of codewords
			// Here is where we put temporary shifts for an ECI assignment
			int hdt = hlds;
			int[] outData = new int[2 * hdt + 4];
			hlds = 0;

			for (int i = 0; i < hdt / 3; i++)
			{
				// ECI items are looked up by source offset plus three times the triple number, and
				// their codewords go in before that triple.
				EciControlItem eciCtrlItem = ctrlFuncMgr.getECICtrlItem(offset + i * 3);

				if (eciCtrlItem != null)
				{
					int[] codeword = EciEncoder.getECICodewordSeq(eciCtrlItem.getValue());
					Array.Copy(codeword, 0, outData, hlds + 1, codeword.Length);
					hlds += codeword.Length;
				}

				// Every triple of values below 40 packs into 16 bits. Example: 3, 4, 14 gives
				// 4800+160+14+1 = 4975, written as 19 and 111. The largest possible value is
				// 64000, so the high byte never exceeds 250.
				int value = tmpStrData[i * 3] * 1600 + tmpStrData[i * 3 + 1] * 40 + tmpStrData[i * 3 + 2] + 1;
				outData[++hlds] = value / 256;
				outData[++hlds] = value % 256;
			}

			int remainder = hdt % 3;

			// Any remaining or unused tmpStrData are encoded as an unlatch
			if (remainder == 1)
			{
				// A single leftover value is not packed. Instead 254 is written, followed by the
				// last source character mod 128 plus 1.
				outData[++hlds] = 254;
				outData[++hlds] = srcStream[offset + dataLen - 1] % 128 + 1;
			}
			else if (remainder == 2)
			{
				// Two leftover values are packed as if the third were 0.
				int value = tmpStrData[hdt - 2] * 1600 + tmpStrData[hdt - 1] * 40 + 1;
				outData[++hlds] = value / 256;
				outData[++hlds] = value % 256;
				outData[++hlds] = 254;
			}
			else
			{
				outData[++hlds] = 254;
			}

			// Index 0 holds the count of codewords that follow it.
			outData[0] = hlds; // The length of the codewords
			return outData;
		}

		/// <summary>
		/// Maps a character to one value from the base set, or to two values: a set selector (0, 1
		/// or 2) followed by the value's position within that set.
		/// </summary>
		private static int[] mapCharacter(int cSet)
		{
			int[] subStrCh = null;

			// Single letters
			if (cSet == 0x20)
			{
				subStrCh = new int[1];
				subStrCh[0] = 3;
			}
			else if (cSet >= 0x30 && cSet <= 0x39)
			{ // digits
				subStrCh = new int[1];
				subStrCh[0] = cSet - 44;
			}
			else if (cSet >= 0x61 && cSet <= 0x7a) //  lower case
			{
				subStrCh = new int[1];
				subStrCh[0] = cSet - 83;
			}

				// Values for multiple letters
				// Control characters
			else if (cSet >= 0x00 && cSet <= 0x1f)
			{
				subStrCh = new int[2];
				subStrCh[0] = 0;
				subStrCh[1] = cSet;
			}
				// [!\"#$%&\'()*,+-./]
			else if (cSet >= 0x21 && cSet <= 0x2f)
			{
				subStrCh = new int[2];
				subStrCh[0] = 1;
				subStrCh[1] = cSet - 33;
			}
			else if (cSet >= 0x3a && cSet <= 0x40)
			{
				subStrCh = new int[2];
				subStrCh[0] = 1;
				subStrCh[1] = cSet - 43;
			}
			else if (cSet >= 0x5b && cSet <= 0x5f)
			{
				subStrCh = new int[2];
				subStrCh[0] = 1;
				subStrCh[1] = cSet - 69;
			}
			else if (cSet >= 0x1a0102 && cSet <= 0x1a0107)
			{
				subStrCh = new int[2];
				subStrCh[0] = 1;
				subStrCh[1] = 27;
			}
			else if (cSet == 0x60) // `
			{
				subStrCh = new int[2];
				subStrCh[0] = 2;
				subStrCh[1] = 0;
			}
				// upper case
			else if (cSet >= 0x41 && cSet <= 0x5a)
			{ // A-Z
				subStrCh = new int[2];
				subStrCh[0] = 2;
				subStrCh[1] = cSet - 64;
			}
				// [{|}~(\x7f)]
			else if (cSet >= 0x7b && cSet <= 0x7f)
			{
				subStrCh = new int[2];
				subStrCh[0] = 2;
				subStrCh[1] = cSet - 96;
			}

			return subStrCh;
		}

	}
}
