namespace Arithmetic
{
	/// <summary>
	/// Big number whose operations all take big numbers. BigNumber's short division stops below
	/// 32768, so this one holds its value in a long: enough for the 13 digits and offsets of DataBar.
	/// </summary>
	internal class BigNumber2
	{
		private readonly long value;

		public BigNumber2(string str)
		{
			value = long.Parse(str);
		}

		private BigNumber2(long value)
		{
			this.value = value;
		}

		public static BigNumber2 add(BigNumber2 num1, BigNumber2 num2)
		{
			return new BigNumber2(num1.value + num2.value);
		}

		public static BigNumber2 div(BigNumber2 num1, BigNumber2 num2)
		{
			return new BigNumber2(num1.value / num2.value);
		}

		public static BigNumber2 mod(BigNumber2 num1, BigNumber2 num2)
		{
			return new BigNumber2(num1.value % num2.value);
		}

		public long longValue()
		{
			return value;
		}
	}
}
