using System.Collections.Generic;

namespace Barcode.Gs1Encoding
{
	/// <summary>
	/// One control function read from the message: its function code, its value and its
	/// position in the value sequence.
	/// </summary>
	internal class ControlItem
	{
		public int code;

		public int value;

		public int position;

		public int getValue()
		{
			return value;
		}
	}

	/// <summary>An ECI escape (~7nnnnnn) and the ECI value it selects.</summary>
	internal class EciControlItem : ControlItem
	{
	}

	/// <summary>
	/// Keeps the control functions (ECI, AI, byte, Shift JIS and macro escapes) that
	/// Gs1MessageEncoder reads, with the position each stands at.
	/// </summary>
	internal class ControlFunctionManager
	{
		private readonly List<ControlItem> items = new List<ControlItem>();

		public void addCtrlItem(int code, int value, int position)
		{
			ControlItem item = code == Gs1MessageEncoder.ENCODE_ECI_VALUE ? new EciControlItem() : new ControlItem();
			item.code = code;
			item.value = value;
			item.position = position;
			items.Add(item);
		}

		/// <summary>The ECI item at the position, or null.</summary>
		public EciControlItem getECICtrlItem(int position)
		{
			foreach (ControlItem item in items)
			{
				if (item.position == position && item is EciControlItem)
				{
					return (EciControlItem)item;
				}
			}
			return null;
		}

		public List<ControlItem> getCtrlItems()
		{
			return items;
		}
	}
}
