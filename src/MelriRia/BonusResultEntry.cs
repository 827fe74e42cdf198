using System;

namespace MelriRia {
	public enum BonusEntryType
	{
		DecimalValue,		// a prize amount (or a bucket number for bucket filling)
		EnumValue			// a special item: UnlimitedLengthEnum, BonusLevelsEnum
	}

	//--------------------------------------------------------------------------------------------------------------------
	// One pick of a bonus strip: a prize or a special item
	public class BonusResultEntry {

		/// <summary>
		/// Tells whether EntryValue is an amount or a special item's enum value.
		/// </summary>
		public BonusEntryType EntryType { get; private set; }
		public uint EntryValue { get; private set; }

		//--------------------------------------------------------------------------------------------------------------------
		public BonusResultEntry (BonusEntryType entryType, int entryValue)
		{
			EntryType = entryType;
			// The cast does not check range, so a negative value wraps to a large uint: -1 is
			// stored as 4294967295.
			EntryValue = (uint)entryValue;
		}

		//--------------------------------------------------------------------------------------------------------------------
		public BonusResultEntry (BonusEntryType entryType, Enum entryValue)
		{
			EntryType = entryType;
			// Stores the enum's underlying number, so BonusLevelsEnum.LEVEL_UP is stored as 0.
			EntryValue = Convert.ToUInt32(entryValue);
		}

		public override string ToString ()
		{
			return string.Format("{0}:{1}", EntryType, EntryValue);
		}
	}
}
