namespace Barcode.Gs1Encoding
{
	/// <summary>
	/// The message options that Gs1MessageEncoder reads: tilde escapes, FNC1 in first position
	/// (GS1 data written with its AIs in parentheses) and the supplement's length.
	/// </summary>
	internal class FeatureSupport
	{
		private bool tilde;

		private bool fnc1In1stPos;

		private int supplementaryLen;

		public bool IsTilde()
		{
			return tilde;
		}

		public void setTilde(bool tilde)
		{
			this.tilde = tilde;
		}

		public bool isFNC1In1stPos()
		{
			return fnc1In1stPos;
		}

		public void setFNC1In1stPos(bool fnc1In1stPos)
		{
			this.fnc1In1stPos = fnc1In1stPos;
		}

		public int getSupplementaryLen()
		{
			return supplementaryLen;
		}

		public void setSupplementaryLen(int supplementaryLen)
		{
			this.supplementaryLen = supplementaryLen;
		}
	}
}
