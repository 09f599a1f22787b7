using System.Drawing;

namespace BearerBars
{
	/// <summary>
	/// A drawn shape's size and colour; BearerBar and BarElement build on it.
	/// </summary>
	internal class BarBase
	{
		public float width;

		public float height;

		public Color color;

		public BarBase(Color color)
		{
			this.color = color;
		}
	}
}
