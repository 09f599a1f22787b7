using System.Text;
using BearerBars;

namespace Barcodes.Linear
{
	/// <summary>
	/// A symbology whose characters are places in one table: the message values are characters of
	/// charset, and each stands for size element widths of the table, bar first, where 1 is narrow
	/// and a wider digit is the wide element (or that many modules).
	/// </summary>
	internal abstract class TableEncoder : Barcodes.StackedBase
	{
		protected string charset;

		/// <summary>How many characters at the front of charset the data may hold.</summary>
		private int dataChars;

		protected TableEncoder(int type, string charset, int dataChars)
		{
			SYMBOLOGY_TYPE = type;
			this.charset = charset;
			this.dataChars = dataChars;
		}

		protected override bool validate(int aCharVal)
		{
			int place = index(aCharVal);
			return place >= 0 && place < dataChars;
		}

		/// <summary>The place of a character in charset, or -1.</summary>
		protected int index(int value)
		{
			return value < 128 ? charset.IndexOf((char)value) : -1;
		}

		/// <summary>The message without function characters; null when nothing is left.</summary>
		public override int[] validate(int[] srcValSeq)
		{
			srcValSeq = Barcode.Gs1Encoding.Gs1MessageEncoder.filterFunctionCharacter(srcValSeq);
			return srcValSeq.Length > 0 ? srcValSeq : null;
		}

		/// <summary>The values with a start character before them and a stop character after.</summary>
		protected static int[] wrap(int start, int[] values, int stop)
		{
			int[] wrapped = new int[values.Length + 2];
			values.CopyTo(wrapped, 1);
			wrapped[0] = start;
			wrapped[values.Length + 1] = stop;
			return wrapped;
		}

		/// <summary>The table's widths of each value, joined by gap ("i" for an inter-character gap).</summary>
		protected string widths(string table, int size, int[] values, string gap)
		{
			StringBuilder widths = new StringBuilder();
			foreach (int value in values)
			{
				if (widths.Length > 0)
				{
					widths.Append(gap);
				}
				widths.Append(table, index(value) * size, size);
			}
			return widths.ToString();
		}

		/// <summary>The elements of a row of widths, bar first; 'i' is a narrow inter-character gap.</summary>
		internal static BarElement[] elements(string widths)
		{
			BarElement[] row = new BarElement[widths.Length];
			for (int i = 0; i < row.Length; i++)
			{
				row[i] = new BarElement(i % 2, widths[i] == 'i' ? 1 : widths[i] - '0');
				row[i].setInterval(widths[i] == 'i');
			}
			return row;
		}

		/// <summary>The check character whose place in charset is the weighted sum of values modulo modulus.</summary>
		protected int[] appendWeighted(int[] values, int modulus, int maxWeight)
		{
			int sum = 0;
			for (int i = 0; i < values.Length; i++)
			{
				sum += index(values[values.Length - 1 - i]) * (i % maxWeight + 1);
			}
			return Codewords.StringCodec.appendChecksum(values, charset[sum % modulus]);
		}
	}
}
