namespace QrCode
{
	/// <summary>
	/// QR Code and Micro QR symbol facts.
	/// </summary>
	internal class QRCodeAPI
	{
		public static int[] VersWidth
		{
			get { throw new System.NotImplementedException(); }
		}
	}
}
