using BearerBars;

namespace Barcodes.Postal
{
	/// <summary>
	/// The base of the postal symbologies, whose bars differ in height, not width: every bar and
	/// space is one module. A bar's state gives its extent: bit 1 reaches the top (ascender), bit 2
	/// the bottom (descender); 3 is the full bar and 0 the tracker alone.
	/// </summary>
	internal abstract class PostalEncoder : Barcodes.StackedBase
	{
		protected PostalEncoder(int type)
		{
			SYMBOLOGY_TYPE = type;
			OPTIONAL_CHECKSUM = false;
			MANDATORY_CHECKSUM = true;
		}

		protected override bool validate(int aCharVal)
		{
			return aCharVal >= '0' && aCharVal <= '9';
		}

		/// <summary>
		/// The bars of the states with one-module spaces between them; the tracker runs from
		/// trackerTop to 1 - trackerTop of the bar height.
		/// </summary>
		protected BarElement[] toBars(int[] states, float trackerTop)
		{
			BarElement[] bars = new BarElement[states.Length * 2 - 1];
			for (int i = 0; i < bars.Length; i++)
			{
				int state = states[i / 2];
				float top = (state & 1) != 0 ? 0 : trackerTop;
				bars[i] = new BarElement(i % 2, 1);
				bars[i].setModuleOffset(top);
				bars[i].setModuleHeight(((state & 2) != 0 ? 1 : 1 - trackerTop) - top);
			}
			return bars;
		}
	}
}
