public enum SlotBonanzaMachineBlockSize
{
	BlockSizeOne,
	BlockSizeTwo
}

// One machine tile of a Slot Bonanza lobby page: the machine's tag and how many slots it takes
public class SlotBonanzaMachineData
{
	private string m_MachineTag;
	private SlotBonanzaMachineBlockSize m_BlockSize;

	/// <summary>
	/// Both values are stored as given; the tag is not checked.
	/// </summary>
	public SlotBonanzaMachineData(string machineTag, SlotBonanzaMachineBlockSize blockSize)
	{
		m_MachineTag = machineTag;
		m_BlockSize = blockSize;
	}

	public string GetMachineTag()
	{
		return m_MachineTag;
	}

	public SlotBonanzaMachineBlockSize GetBlockSize()
	{
		return m_BlockSize;
	}
}
