namespace Numeric13Coding
{
	/// <summary>
	/// GS1 DataBar widths: the element widths of a value.
	/// </summary>
	internal class RSSExpandedCalculations
	{
		/// <summary>
		/// The widths of the elements'th set, in the standard's order, of elements widths that add up to n
		/// modules, none wider than maxWidth; unless noNarrow, every set holds a width of 1.
		/// </summary>
		public static int[] getRSSwidths(int val, int n, int elements, int maxWidth, bool noNarrow)
		{
			int[] widths = new int[elements];
			bool narrowSeen = false;
			int i;
			for (i = 0; i < elements - 1; i++)
			{
				int rest = elements - i - 1;
				int width = 1;
				while (true)
				{
					// Sets that start with this width: every split of the remaining modules ...
					int count = choose(n - width - 1, rest - 1);
					// ... less those without a narrow element when one is still owed ...
					if (!noNarrow && !narrowSeen && width > 1 && n - width - rest >= rest)
					{
						count -= choose(n - width - rest - 1, rest - 1);
					}
					// ... and less those with an element wider than maxWidth.
					if (rest > 1)
					{
						int tooWide = 0;
						for (int widest = n - width - rest + 1; widest > maxWidth; widest--)
						{
							tooWide += choose(n - width - widest - 1, rest - 2);
						}
						count -= tooWide * rest;
					}
					else if (n - width > maxWidth)
					{
						count--;
					}
					if (val < count)
					{
						break;
					}
					val -= count;
					width++;
				}
				narrowSeen |= width == 1;
				widths[i] = width;
				n -= width;
			}
			widths[i] = n;
			return widths;
		}

		/// <summary>
		/// The eight widths of a character, odd and even elements in turn. Its group, a row of {first
		/// value, odd modules, widest odd, T}, splits the value into the odd set's value / T and the even
		/// set's value % T (the other way round when oddByRemainder).
		/// </summary>
		public static int[] getCharacterWidths(int value, int[][] groups, int modules, bool oddByRemainder, bool oddNoNarrow)
		{
			int g = groups.Length - 1;
			while (value < groups[g][0])
			{
				g--;
			}
			int[] group = groups[g];
			int rest = value - group[0];
			int quotient = rest / group[3], remainder = rest % group[3];
			int[] odd = getRSSwidths(oddByRemainder ? remainder : quotient, group[1], 4, group[2], oddNoNarrow);
			int[] even = getRSSwidths(oddByRemainder ? quotient : remainder, modules - group[1], 4, 9 - group[2], !oddNoNarrow);
			int[] widths = new int[8];
			for (int i = 0; i < 4; i++)
			{
				widths[2 * i] = odd[i];
				widths[2 * i + 1] = even[i];
			}
			return widths;
		}

		private static int choose(int n, int r)
		{
			if (r < 0 || r > n)
			{
				return 0;
			}
			long result = 1;
			for (int k = 1; k <= r; k++)
			{
				result = result * (n - r + k) / k;
			}
			return (int)result;
		}
	}
}
