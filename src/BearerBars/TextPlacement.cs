namespace BearerBars
{
	/// <summary>
	/// A piece of human-readable text. distanceY is the gap to the bars, added to Text_Margin.
	/// Without a module range the text is centred under the whole row; with one (startModule and
	/// endModule counted in modules from the row's left edge, negative to the left of it) it is
	/// centred in that range. Text marked above stands over the bars it belongs to; text of
	/// supplement marks the add-on row.
	/// </summary>
	internal class TextPlacement
	{
		public string textStr;

		public float distanceY;

		public float startModule = float.NaN;

		public float endModule = float.NaN;

		public bool above;

		public bool supplement;
	}
}
