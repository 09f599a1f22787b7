/*
 * Bearer bar frame with per-side widths that expand scales by separate horizontal and vertical
 * multipliers; BuildDescription formats all sizes for display.
 */
using System.Drawing;

namespace BearerBars
{
	internal class BearerBar : BarBase
	{
		public int leftWidth;

		public int rightWidth;

		public int topWidth;

		public int bottomWidth;

		public BearerBar()
			: base(Color.Black)
		{
			leftWidth = 0;
			rightWidth = 0;
			topWidth = 0;
			bottomWidth = 0;
		}

		public void expand(int multiplierX, int multiplierY)
		{
			// Left and right take the X multiplier, top and bottom the Y one.
			leftWidth *= multiplierX;
			rightWidth *= multiplierX;
			topWidth *= multiplierY;
			bottomWidth *= multiplierY;
		}

		protected string BuildDescription()
		{
			return "[Bearer Bar]: W=" + width + "; H=" + height + "; Color=" + color.ToString() + "; L=" + leftWidth + "; R=" + rightWidth + "; T=" + topWidth + "; B=" + bottomWidth;
		}
	}
}
