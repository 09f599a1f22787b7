using System.Drawing;

namespace BearerBars
{
	/// <summary>
	/// One bar or space of a symbol row. Type 0 is a dark bar and type 1 a light space. The width
	/// is in modules: 1 is the narrow element; in a two-width symbology any wider element is drawn
	/// ElementRatio times the narrow one. An interval element is an inter-character gap whose
	/// width is the writer's I. In a single row (translate) the height and offset are fractions of
	/// the bar height, 0 meaning the whole; in a row of a matrix the height is in modules, 0 meaning
	/// the bar height.
	/// </summary>
	internal class BarElement : BarBase
	{
		public int type;

		public float moduleWidth;

		public float moduleHeight;

		public float moduleOffset;

		public bool interval;

		public BarElement()
			: base(Color.Black)
		{
			moduleWidth = 1;
		}

		public BarElement(int type, float moduleWidth)
			: this()
		{
			this.type = type;
			this.moduleWidth = moduleWidth;
		}

		public void setType(int type)
		{
			this.type = type;
		}

		public void setModuleWidth(float moduleWidth)
		{
			this.moduleWidth = moduleWidth;
		}

		public void setModuleHeight(float moduleHeight)
		{
			this.moduleHeight = moduleHeight;
		}

		/// <summary>Distance of the bar's top from the row's top, as a fraction of the bar height.</summary>
		public void setModuleOffset(float moduleOffset)
		{
			this.moduleOffset = moduleOffset;
		}

		public void setInterval(bool interval)
		{
			this.interval = interval;
		}
	}
}
