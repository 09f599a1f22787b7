using BearerBars;

namespace Barcodes.Numeric
{
	/// <summary>
	/// ITF-14: Interleaved 2 of 5 of 13 digits and their check digit; 14 digits must end with the
	/// right check digit. The writer frames it with bearer bars.
	/// </summary>
	internal class Itf14Encoder : WeightedDigitEncoder
	{
		public Itf14Encoder()
		{
			SYMBOLOGY_TYPE = BarcodeDefinitions.BarcodeConstants.ITF14;
			MANDATORY_CHECKSUM = true;
		}

		/// <summary>The 13 data digits, or null for another length or a wrong check digit.</summary>
		public override int[] validate(int[] srcValSeq)
		{
			int[] digits = base.validate(srcValSeq);
			if (digits.Length == 14)
			{
				int[] data = new int[13];
				System.Array.Copy(digits, data, 13);
				return appendCheckSum(data)[13] == digits[13] ? data : null;
			}
			return digits.Length == 13 ? digits : null;
		}

		/// <summary>The 14 digits: the check digit always stands in the text.</summary>
		public override TextPlacement[] convertToHRI(int[] msgSeqVal, bool hasChecksum)
		{
			return base.convertToHRI(msgSeqVal, true);
		}
	}
}
