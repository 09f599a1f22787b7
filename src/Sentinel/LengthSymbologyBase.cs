using BearerBars;

namespace Sentinel
{
	/// <summary>
	/// The EAN/UPC family with its supplements: the digits of the main symbol and the 2- or
	/// 5-digit add-on.
	/// </summary>
	internal abstract class LengthSymbologyBase : aa.StackedBase
	{
		protected override bool validate(int aCharVal)
		{
			return aCharVal >= '0' && aCharVal <= '9';
		}

		/// <summary>The bars of an EAN/UPC symbol, or of an add-on when the text has 2 or 5 digits.</summary>
		protected BarElement[] translateEANUPC(string digits)
		{
			throw new System.NotImplementedException();
		}
	}
}
