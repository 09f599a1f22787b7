using System;
using System.Collections.Generic;
using System.Numerics;
using Barcode.Gs1Encoding;
using BarcodeDefinitions;
using BearerBars;

namespace Pdf417Coding
{
	/// <summary>
	/// PDF417 (ISO/IEC 15438): the message is compacted into codewords 0 to 928 (text, byte and
	/// numeric compaction), closed by Reed-Solomon check codewords over GF(929) and laid out in rows
	/// of 17-module codewords between the start pattern, the row indicators and the stop pattern.
	/// </summary>
	internal class Pdf417Encoder : Barcodes.StackedBase
	{
		protected const int TEXT = 900, BYTE = 901, NUMERIC = 902, BYTE6 = 924, PAD = 900;

		/// <summary>
		/// The standard's codeword table: for clusters 0, 3 and 6 each codeword's position among
		/// that cluster's bar-space patterns (8 elements of 1 to 6 modules, 17 in all) taken in
		/// ascending order of their module bits; 11 bits a codeword for cluster 0, 10 for the others.
		/// </summary>
		private const string CODEWORDS =
			"nvYm3s9rEW8eVPV5J6HkHnehPuxbz59WKPY849Z8nqT9Pi9Ofh8HpH2esfV6p+LfTtsJbt3s7LBu8nWdh3c6jru6Os8KeFhTuvBnedx4E7jtu/PE8WeJ4XiH" +
			"geGeV4x5DxuynNYF2M5bAHJdhOQ5DrzjnGOe7adBznaznOa7Q5hyzpu4Ok7c6J1XUThr+bx084Ddumm+bp0puXSHBdXOI4DqjfupN8b11hwjYuhm8bB0E3TX" +
			"ufNc541ptTaGzNPNxzbmjRyjrPbZocoqzNClDWUo7QSjNIlNWgpjR5SlLaMUopJUWlynKg0op5TiqNMKmVWjNlrg0YsrcCA9F7KQGotZOAtFWcScrJA1m8m6" +
			"xwMo5ZdFJN2ayZRRApE5PmeSeReT1ncnUXQQo8i0naLChM+RmUFnqMoJIxKIjUoaNKH2Rt+/qh1kH80Nse/ihj937MukvWJ/7LZLIcJVRGSqGyUsrQ0/xlRJ" +
			"yYMxkwiEl7MEQQBZeh8lpLCZsyRITJEZMURIlffQixz7qD2NfbQZ9lBX1vqJAyeSiESPsmkmhB+VCUHkdZIg5+CDSSMpQqSNlCFH6ITJChJC6Fny0DsY+SgT" +
			"46AvifCRZkUkkDkVZCgZ87IECkTQIRIjKCkEoIoBP97bHyHH/P8f1cscqsLkjiM1cccBmLiGWMoaa6Y6DSXRHMaK5xoDPGuusay6hqjZGxLmt1t25S4ra3GW" +
			"9bG4S2bfLVbcbarN3W1GwvYv5dxrL03VbBeRel4GKt6NxgBiS9L+3lbhfhhF9GQt8wYxzBDGGSYSndo7iU6tFcOnNoacWgpu2eWVa4XtmtLWqF1PrSQtbJK+" +
			"FlPGxC1WpGouAtFpxpSiW9tUs0oQyqAtFJ5bW0JOFgLlaxdBcLVSqXNtiVIaC2LiLsuwukrl1pjZ64VMLO0vs5S6lrXZW1phK1yz8JKZyrhG1qETWYQirWfG" +
			"gswqlnJHLK19ZqRoTioSKWMU5YhXLQLSK1JRaBWJJLOK9JdKrN0ps1Sik7VpVQearKmDtK4ONTg2KRZhXxRrLSAV5q6P4PihR8VxHpYUhJBszSOVDUGnifK0" +
			"jsTpWFTh1VMHRUsVQ5qkDkqMPSqosB5VSHhVAdw7B9VWHwPYfmDx/q2waPzBY+sEj4wMNSoIqD1DTIGKY9GFSAHmGdTo8mEBlDcqIfIbVQj4YYPcNYcB9hvH" +
			"1M+utuJnV0mbXOZky1+x6cavyPLjJox4cWvpxS+XEhgU2OsL8ezLDqX+pkyrjwumUHQFwc4Y1ODuDEZkdoYTMDsDIO8zVsLj2vuNa61syK5VMtlXGpdsalTF" +
			"qSvaO7hl6x2iA4WZMP6mrzh84OHoWVMDkCwpcx4417piMc4cKyYYgjhTAFscwWjIjlTIZBMdq7i2qtTMOuFR7WVGmDUVeMdXArwh24Bd8Om/w5CopYb68jFD" +
			"eCkl0xI3UuGIS2OBL1p6iVDb9DiG43DDpaSyDkHCggbg2BqD0HgOwdA/B8r1XkXVdxcV0rkF6fhILAT6I9X4jlfCNBWIwGSfxJrBEkDASIMxKSMkXIqRKtmM" +
			"SOi0xeRrFlZsVBQIkE6eiDCIBMQUQ4JSCCGBUIsFJCBFEHr5XuvUh5s19mxIWa6sYssTkQ5diSr3LMRcqCNPIhFZEBEGCE0BABBGfH+CQQpAjQ3KuTXm2teL" +
			"aSEmtIOqM1aoKuYgq1yjD4i9L7OcdJ7Gb9H6+bdFmvQ5pnvUe1QGedPP+d9NP2dT7nM+ULoHUt5Qmft3QefN1QTc0C3Dg0RoJjOBQ5it/QxiN8YbemW4lEmU" +
			"4ZkuEZBnOKZpmZbz3rZZzvq5XzmVc3lOUTrmPQTpmHPznl85ZdOM4NjPOZthPGZNfO7XTs1rWF22s9l02k9Fy2ZcNkW5ftuXzbF6XhgmBkfM+pkXMZDy+QY/" +
			"NeTc1NWSzTkk0TO083ZO002tLNjSNGWLVTeWDUle1BXFaWjVlmWRa45y2N8rjWMzJj0x47MUwtBMzPzKzzOlU0RUtCVBTlYVeL8pi2Ky/jEvS6zcwM0zJSs4" +
			"UhR4picuS2zDL35wPm33wHmX1v9879fF7yJgHByHf/BSFf0g37IEfr5JGBL3I+Ar1Iy8yKvC7jQwElDOv8kjMvwyr6Mg2MENbAjUNI3Db3fwHL3XvnJ3PvHH" +
			"3Hb3lvnl6nePw6l3u9ajd+oXdp8dXrvtNxzelNaredMxvTEbUuuUe3s664x461Ox26q3uotzpi8usfHULq6HS7K5nQLZzi0MK7HaMB2C+dYxdp7pt9n7htdk" +
			"bPY3XvOmXVvGl9rpV0aTGd20pGV2UnptJRhSK1xq6C1Ro59KuctDmiutpvisthvOiboqG4LJwiwcHX+2anXGn1tzbvo/YaNcmixdc9HxbR0WUas0XuXSDlLI" +
			"5IpLOa4omsKBqimbHWGh1dx6JcWhxXRkVUWsbkLE44nmkJxo9VcOhRTRSwuNam2+Rae2Wltdo2hDlr7dDdrQ1asMwwqkP2wqcPKlDqoqgGKrxAGCrBeqoXBa" +
			"GisBmGQa8d6A98b549cYPPF2btWG2ZtOGcfhdlYVCtnyrClnSph0pwlKSmwuxqmQsxkrMWpTFBUp4/hSpw/McPoTj4FhAhWQHzn28PzH08HynyfHE+cOni/Q" +
			"fo5+Jw5+eHZG0YRY+u+NY2uYNrcIWTKEH1LJ8HVJJ1RqRCLEKO8jDqM8bDPEEqkjuEiADsEZ/jqfwTDx8h6O78Z5nlww4eFwp6+DYuC2JrWCazBsmwZUUmVC" +
			"orCqI77CO8EQ5BCe44nt8R4HfwngWHgesQXJdQKGwbuBAN54ndXuyV5sdd11AtfwJX0BwEnsDp5Aydp0CqfgonwJgkC4Lbp5Id7mHW5VxsVvVvbtbW5AFcxM" +
			"/8Sv9EicQCrybq6myuAgnIfAeHoHB4CIf+mRDI+kQ5DbiG/J7gRPJVrbdaYlbWIv7Eb+S1EUspqraaMmrTJAaHIGEWHBFIW9CFPOhKEeiQn0oaQaGbfyPj1n" +
			"bOIa+/cQyxU6ZqyyD0gWGxCoM8yCoIQSDoGgSA1hV9XPxWL7vsmD8pelwEJiA4DATs4M7NVthVZYL6wU+kEpaoSWKCAoNgIDXlCEIOy7tVdgXA+cERQlagLA" +
			"AYMCGSLKEgR4gEkjD2Iu9aLIqRyNEajKJvUiSIkYiiIIehz5PilSUgEANZPg/SUJkAAFA4IwikwypLksIhMpK96SPckaREqk5KJMkD2o+jxJpCjqOA6JIkE+" +
			"yxPE6I5QE4Tdm7IvtmbGvll7EvdlL18jBWh8bA2f8TAWd8K/+R8zC+P8rCeMwfi9P5XTeT0vSbR1Oz9Rs2y2ptVp7TaS5WHrq42Fri4WCt9gLd767WL7y62J" +
			"7q6Ln4fwLx4S7+D0XidD0GwdHr+vWRsNj2MtFeays9drNXSyrJ7i1177a1LT4C2d/z/Pa3rVf18sNcLBW6vq97SxrF33O6wrlbK2rSuqyrBtzzoZtTxoRszu" +
			"bE7Gv65vz36xvT16pum53fsHD3RwdzzXeczzGjc3ouiT9o8+z5c249W1dy7g1Vybe1NxtRcTTmjOWftgaE4tfdE4NcZzWma1nqGpOf0+m2Zp/Q2RpNj3Bq+b" +
			"27aeZy/W8t1mg7poG5zrOjQW/trP29tjPW6ztuM4zZlTc0hkza0dwNEY7Q+kZnztMZbS9t5fK9Vn23Tey1tbWytsspbDJskYs2MyYjMGGy5jM0x9rsdazGsY" +
			"YTImCyDFWqxLEGAxbDsMOMl5sOElDfJI3Db6I6SZ6A5jl2o69pynJ5xm8nSaftE6UflEaSfdDn1Qx8nwNUjoCNMjIBRR/jOf3njZ7KBjWgXZ97yXOZrpckX5" +
			"vXXO1fe8uzfW8OxfLr3w6x50JpDvnlQbvX9QTung7h3u2MsinsMjxHqMbwno8AzHu8bn3ru7nXpuzm3m5l5OW5R2UC6Z10A6V7OidLoDEdwwuqdrqOLeG6uJ" +
			"d7h3c4TgnPP7kHM45yuMMB0OS312t7djeN2cjgHG37c3W3DbnE3TbNqGcbhlGwYhgGoadlyOaRwQ8qZyQ0pkLKRCEGF0akUFpEhYRAXkWj9Lacj1K6ajtKI5" +
			"SaNo0QEopGP8oJEPyQj6kAVkEFSSkCkmJcD18E4jwEEYhv8D4fA2HQKitI6ZByKUhBuKUfBiJQWiMFD3J6MD1CKLjzCCLQeFI+IzCT/YXvz+4Vvr+YS/eEP0" +
			"/KHUdASG0bAOGQAhb/jwiA7wIh8Bvpg2+Pngr5YI+L4ITRj7oQ+yDvqOyFPw9uBvZgT1vUgz3oK9z0YC87zII9IIxgCAHgkIEdh/HQfB6BwhAaIJOy3nROS0" +
			"Tcsk0TIdxyUAdE+HJPAYHhQqDUeoqBUWoJ/UKfVAnqeEtLCikrK6iVIoZJqEHBMBuo5LqNlHEdhk/D5Nw2S5Im9PafEibU7EeVU5ESaRCmcQEjKydEhE6ckf" +
			"EycRKGxJJ3FGQ8LkHCY/jyYU3DqX01DmRQ2lsNEcmRGw+mMPY5weN40ldMwwlULpTCxGJZDOM4wlEKpPCgBACDEYguCwAAyJsfCZHoliUCongoJxZzFnZZTC" +
			"WMwFgV4kR4W0xlqIxaAmJJb1hqlX6nV1WlZL6pVlLyolUqBUqeIpXCIqhWqnx/Y8dxtV6lmVVZjVOYFPLqmlNFymFLFqlxYIZUKdF/GcXVGX1PlxSKUUcVqT" +
			"FXFVNlpRKRFICgID8ZA8DoBhALUgizIAsCuDguA2Lc055NEzirH5ezUXgpl2DQrF9q+rTNWsy1oKRdCiq5cqtqsyVmKBcKqBADhNGYShIAwTyJIYRi+EQvZ6";
		/// <summary>Module bits (17, the first a bar) of each codeword in clusters 0, 3 and 6.</summary>
		protected static readonly int[][] patterns = new int[3][];

		/// <summary>Data columns and rows of the symbol, set when the check codewords are added.</summary>
		protected int columns, rows;

		/// <summary>The Macro PDF417 control block, which follows the pad codewords.</summary>
		protected int[] macro = new int[0];

		static Pdf417Encoder()
		{
			List<int>[] sorted = { new List<int>(), new List<int>(), new List<int>() };
			for (int bits = 0x10000; bits < 0x20000; bits += 2)
			{
				int[] w = runs(bits, 17);
				if (w != null && w.Length == 8)
				{
					int cluster = (w[0] - w[2] + w[4] - w[6] + 9) % 9;
					if (cluster % 3 == 0)
					{
						sorted[cluster / 3].Add(bits);
					}
				}
			}
			byte[] table = Convert.FromBase64String(CODEWORDS);
			int position = 0;
			for (int k = 0; k < 3; k++)
			{
				patterns[k] = new int[929];
				for (int cw = 0; cw < 929; cw++)
				{
					int index = 0;
					for (int b = k == 0 ? 11 : 10; b > 0; b--, position++)
					{
						index = index << 1 | table[position >> 3] >> (7 - (position & 7)) & 1;
					}
					patterns[k][cw] = sorted[k][index];
				}
			}
		}

		public Pdf417Encoder()
		{
			SYMBOLOGY_TYPE = BarcodeConstants.PDF417;
			OPTIONAL_CHECKSUM = false;
			MANDATORY_CHECKSUM = true;
		}

		/// <summary>The widths of the elements of a pattern of n module bits, or null when one is wider than 6.</summary>
		private static int[] runs(int bits, int n)
		{
			List<int> widths = new List<int>();
			for (int i = n - 1; i >= 0; i--)
			{
				if (i == n - 1 || (bits >> i & 1) != (bits >> (i + 1) & 1))
				{
					widths.Add(0);
				}
				if (++widths[widths.Count - 1] > 6)
				{
					return null;
				}
			}
			return widths.ToArray();
		}

		/// <summary>Module bits of element widths given as digits, beginning with a bar.</summary>
		protected static int bitsOf(string widths)
		{
			int bits = 0;
			for (int i = 0; i < widths.Length; i++)
			{
				for (int m = widths[i] - '0'; m > 0; m--)
				{
					bits = bits << 1 | (i + 1) % 2;
				}
			}
			return bits;
		}

		protected override bool validate(int aCharVal)
		{
			return aCharVal < 256;
		}

		public override int[] validate(int[] srcValSeq)
		{
			return srcValSeq.Length > 0 && Array.TrueForAll(srcValSeq, v => v < 256) ? srcValSeq : null;
		}

		/// <summary>
		/// The ECI header, then the message compacted in the data mode set, part by part between the
		/// ECIs given in it (~7nnnnnn), each ECI at its place; the macro block aside.
		/// </summary>
		public override int[] convertCodeword(Gs1MessageEncoder userInput)
		{
			int[] all = userInput.getValidMsgValSeq(true);
			ControlFunctionManager ctrl = userInput.getCtrlFuncMgr();
			List<int> cw = new List<int>();
			if (writer.eci >= 0 && writer.eci != BarcodeConstants.ECI_DEFAULT)
			{
				cw.AddRange(eciCodewords(writer.eci));
			}
			int mode = 0;
			for (int from = 0, to; from < all.Length; from = to)
			{
				EciControlItem eci = ctrl.getECICtrlItem(from);
				if (eci != null)
				{
					cw.AddRange(eciCodewords(eci.getValue()));
					mode = 0;
				}
				for (to = from + 1; to < all.Length && ctrl.getECICtrlItem(to) == null; to++)
				{
				}
				int[] msg = new int[to - from];
				Array.Copy(all, from, msg, 0, msg.Length);
				if (!compact(msg, cw, ref mode))
				{
					return null;
				}
			}
			macro = writer.structuredAppend ? macroBlock() : new int[0];
			return cw.ToArray();
		}

		/// <summary>The ECI codewords of value eci: 927 below 900, 926 below 810900, 925 below 811800.</summary>
		private static int[] eciCodewords(int eci)
		{
			return eci < 900 ? new[] { 927, eci } : eci < 810900 ? new[] { 926, eci / 900 - 1, eci % 900 }
				: eci < 811800 ? new[] { 925, eci - 810900 } : null;
		}

		/// <summary>Compacts msg in the data mode set onto cw, false when that mode can't hold it.</summary>
		private bool compact(int[] msg, List<int> cw, ref int mode)
		{
			for (int i = 0; i < msg.Length;)
			{
				int d = digits(msg, i), t = text(msg, i), n;
				if (writer.dataMode == 3 || writer.dataMode == 0 && d >= 13)
				{
					n = writer.dataMode == 3 ? msg.Length : d;
					if (d < n)
					{
						return false;
					}
					cw.Add(NUMERIC);
					numeric(msg, i, n, cw);
					mode = NUMERIC;
				}
				else if (writer.dataMode == 1 || writer.dataMode == 0 && (t >= 5 || t > 0 && (i + t == msg.Length || digits(msg, i + t) >= 13)))
				{
					n = writer.dataMode == 1 ? msg.Length : t;
					if (writer.dataMode == 1 && !Array.TrueForAll(msg, isText))
					{
						return false;
					}
					if (mode != TEXT)
					{
						cw.Add(TEXT);
					}
					int[] packed = TextCompaction.TextCompactor.convert(msg, i, n);
					cw.AddRange(new ArraySegment<int>(packed, 1, packed[0]));
					mode = TEXT;
				}
				else
				{
					n = i + 1;
					while (writer.dataMode == 2 ? n < msg.Length : n < msg.Length && digits(msg, n) < 13 && text(msg, n) < 5)
					{
						n++;
					}
					n -= i;
					cw.Add(n % 6 == 0 ? BYTE6 : BYTE);
					bytes(msg, i, n, cw);
					mode = BYTE;
				}
				i += n;
			}
			return true;
		}

		/// <summary>Digits in a row from position i.</summary>
		private static int digits(int[] msg, int i)
		{
			int n = 0;
			while (i + n < msg.Length && msg[i + n] >= '0' && msg[i + n] <= '9')
			{
				n++;
			}
			return n;
		}

		private static bool isText(int c)
		{
			return c >= 32 && c < 127 || c == 9 || c == 10 || c == 13;
		}

		/// <summary>Characters of the text sub-tables in a row from position i, ending before 13 digits.</summary>
		private static int text(int[] msg, int i)
		{
			int n = 0;
			while (i + n < msg.Length && isText(msg[i + n]) && digits(msg, i + n) < 13)
			{
				n++;
			}
			return n;
		}

		/// <summary>Numeric compaction: groups of up to 44 digits, each with a leading 1, in base 900.</summary>
		private static void numeric(int[] msg, int offset, int length, List<int> cw)
		{
			for (int g = 0; g < length; g += 44)
			{
				BigInteger value = 1;
				for (int i = g; i < length && i < g + 44; i++)
				{
					value = value * 10 + msg[offset + i] - '0';
				}
				int at = cw.Count;
				for (; value > 0; value /= 900)
				{
					cw.Insert(at, (int)(value % 900));
				}
			}
		}

		/// <summary>Byte compaction: six bytes give five codewords in base 900, the rest one each.</summary>
		private static void bytes(int[] msg, int offset, int length, List<int> cw)
		{
			int i = 0;
			for (; i + 6 <= length; i += 6)
			{
				long value = 0;
				for (int j = 0; j < 6; j++)
				{
					value = value << 8 | (long)msg[offset + i + j];
				}
				int at = cw.Count;
				for (int j = 0; j < 5; j++, value /= 900)
				{
					cw.Insert(at, (int)(value % 900));
				}
			}
			for (; i < length; i++)
			{
				cw.Add(msg[offset + i]);
			}
		}

		/// <summary>
		/// Macro PDF417 control block: segment index (Symbol_Index 1 to Symbol_Count, written from 0),
		/// file ID 000 (the standard asks for one), the segment count field and, in the last symbol,
		/// the terminator.
		/// </summary>
		private int[] macroBlock()
		{
			int index = writer.symbolIndex, count = writer.symbolCount;
			if (index < 1 || index > count || count > 99999)
			{
				throw new ArgumentException("Invalid Symbol_Index or Symbol_Count");
			}
			List<int> block = new List<int> { 928, (99999 + index) / 900, (99999 + index) % 900, 0, 923, 1, (100000 + count) / 900, (100000 + count) % 900 };
			if (index == count)
			{
				block.Add(922);
			}
			return block.ToArray();
		}

		/// <summary>Reed-Solomon check codewords over GF(929), the generator's roots 3^1 to 3^k.</summary>
		private static int[] errorCorrection(int[] data, int length, int k)
		{
			int[] g = new int[k + 1];
			g[0] = 1;
			for (int i = 1, a = 3; i <= k; i++, a = a * 3 % 929)
			{
				for (int j = i; j > 0; j--)
				{
					g[j] = (g[j] + 929 * 929 - g[j - 1] * a) % 929;
				}
			}
			int[] r = new int[k];
			for (int i = 0; i < length; i++)
			{
				int t = (data[i] + r[0]) % 929;
				for (int j = 0; j < k; j++)
				{
					r[j] = ((j + 1 < k ? r[j + 1] : 0) + 929 * 929 - t * g[j + 1]) % 929;
				}
			}
			for (int j = 0; j < k; j++)
			{
				r[j] = (929 - r[j]) % 929;
			}
			return r;
		}

		/// <summary>
		/// The symbol's codewords: length descriptor, data, pad codewords, macro block and
		/// 2^(ECL+1) check codewords, in Column_Count columns and at least Row_Count rows.
		/// </summary>
		public override int[] appendCheckSum(int[] codewordSeq)
		{
			int ecl = writer.ecl, k = 2 << ecl;
			columns = writer.columnCount;
			if (ecl < 0 || ecl > 8 || columns < 1 || columns > 30)
			{
				throw new ArgumentException("Invalid ECL or Column_Count");
			}
			int n = 1 + codewordSeq.Length + macro.Length;
			rows = Math.Max(Math.Max(writer.rowCount, 3), (n + k + columns - 1) / columns);
			if (rows > 90 || rows * columns > 928)
			{
				throw new ArgumentException("Data too long");
			}
			return fill(codewordSeq, 1, rows * columns - k, k);
		}

		/// <summary>
		/// The length descriptor (when the data starts at 1), data, pad codewords, the macro block up
		/// to length, then the check codewords.
		/// </summary>
		protected int[] fill(int[] data, int at, int length, int k)
		{
			int[] all = new int[length + k];
			all[0] = length;
			for (int i = at; i < length - macro.Length; i++)
			{
				all[i] = i - at < data.Length ? data[i - at] : PAD;
			}
			Array.Copy(macro, 0, all, length - macro.Length, macro.Length);
			int[] ec = errorCorrection(all, length, k);
			Array.Copy(ec, 0, all, length, k);
			return all;
		}

		/// <summary>Appends a pattern of n module bits to a row, a bar for each 1.</summary>
		protected static void add(List<BarElement> row, int bits, int n)
		{
			for (int i = n - 1; i >= 0; i--)
			{
				int type = 1 - (bits >> i & 1);
				if (row.Count > 0 && row[row.Count - 1].type == type)
				{
					row[row.Count - 1].moduleWidth++;
				}
				else
				{
					row.Add(new BarElement(type, 1));
				}
			}
		}

		/// <summary>
		/// Each row: start 81111113, left row indicator, the data columns, right row indicator and
		/// stop 711311121; Truncated (compact PDF417) leaves out the right indicator and ends with a
		/// one-module bar. Rows take the bar height.
		/// </summary>
		public override BarElement[][] encodeCodewordsToBarMatrix(int[] codewordSeq)
		{
			BarElement[][] matrix = new BarElement[rows][];
			for (int r = 0; r < rows; r++)
			{
				int cluster = r % 3, b = 30 * (r / 3);
				int[] indicator = { b + (rows - 1) / 3, b + writer.ecl * 3 + (rows - 1) % 3, b + columns - 1 };
				List<BarElement> row = new List<BarElement>();
				add(row, bitsOf("81111113"), 17);
				add(row, patterns[cluster][indicator[cluster]], 17);
				for (int j = 0; j < columns; j++)
				{
					add(row, patterns[cluster][codewordSeq[r * columns + j]], 17);
				}
				if (writer.truncated)
				{
					add(row, 1, 1);
				}
				else
				{
					add(row, patterns[cluster][indicator[(cluster + 2) % 3]], 17);
					add(row, bitsOf("711311121"), 18);
				}
				matrix[r] = row.ToArray();
			}
			return matrix;
		}
	}
}
