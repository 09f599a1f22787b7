namespace Arithmetic
{
	/// <summary>
	/// Big number whose operations all take big numbers.
	/// </summary>
	internal class BigNumber2
	{
		public BigNumber2(string str)
		{
			throw new System.NotImplementedException();
		}

		public static BigNumber2 add(BigNumber2 num1, BigNumber2 num2)
		{
			throw new System.NotImplementedException();
		}

		public static BigNumber2 div(BigNumber2 num1, BigNumber2 num2)
		{
			throw new System.NotImplementedException();
		}

		public static BigNumber2 mod(BigNumber2 num1, BigNumber2 num2)
		{
			throw new System.NotImplementedException();
		}

		public long longValue()
		{
			throw new System.NotImplementedException();
		}
	}
}
