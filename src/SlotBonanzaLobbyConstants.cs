/*
 * Holds the lobby's fixed layout. GetMachinesForPage returns the machine entries for each of pages
 * 0 through 8, and GetFirstPage and GetLastPage report those bounds. getMachineTypeFromName maps a
 * machine name to a feature type by testing it against private name lists in a fixed order, and
 * those lists are read only by that method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public static class SlotBonanzaLobbyConstants
{
	// Child of a machine button holding its download progress (SlotBonanzaLobbyStageDownloadProgress._stageDownloadGroup)
	public const string STAGE_DOWNLOAD_GROUP_NAME = "StageDownloadGroup";

	/// <summary>
	/// Names are matched as exact strings, so "350" matches but "0350" does not.
	/// </summary>
	private static List<string> ExpandingWildMachines = new List<string>
	{
		"350",
		"356",
		"358"
	};

	/// <summary>
	/// Always-wild is tested first in getMachineTypeFromName, so a name added both here and to
	/// another list resolves to ALWAYS_WILD.
	/// </summary>
	private static List<string> AlwaysWildMachines = new List<string>
	{
		"3",
		"121"
	};

	private static List<string> ComboMachines = new List<string>
	{
		"1"
	};

	private static List<string> BurstingMachines = new List<string>
	{
		"301",
		"2",
		"300"
	};

	/// <summary>
	/// Names such as "4" on page 0 resolve to CASCADING through this list, because no earlier list
	/// holds them.
	/// </summary>
	private static List<string> CascadingMachines = new List<string>
	{
		"80",
		"5",
		"310",
		"125",
		"4",
		"297",
		"303",
		"360",
		"361"
	};

	private static List<string> ExtremeWildMachines = new List<string>
	{
		"312"
	};

	private static List<string> BonusWildMachines = new List<string>
	{
		"101",
		"324"
	};

	/// <summary>
	/// Both of these lists start empty and nothing in the class adds to them, so
	/// getMachineTypeFromName never returns SUPERSONIC or LUCKY_SHUFFLE.
	/// </summary>
	private static List<string> SupersonicMachines = new List<string>();

	private static List<string> LuckyShuffleMachines = new List<string>();

	/// <summary>
	/// Each call builds a new ArrayList, so a caller can modify the result without affecting later
	/// calls. Any index outside 0 to 8, including a negative one, yields an empty list.
	/// </summary>
	public static ArrayList GetMachinesForPage(int index)
	{
		// Pages 0 through 7 each hold six entries at BlockSizeOne. The same machine can appear on
		// several pages, for example "350" on pages 0, 3, 5 and 6.
		if (index == 0)
		{
			return new ArrayList
			{
				new SlotBonanzaMachineData("363", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("1", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("4", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("2", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("350", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("5", SlotBonanzaMachineBlockSize.BlockSizeOne)
			};
		}
		if (index == 1)
		{
			return new ArrayList
			{
				new SlotBonanzaMachineData("361", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("356", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("80", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("310", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("121", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("125", SlotBonanzaMachineBlockSize.BlockSizeOne)
			};
		}
		if (index == 2)
		{
			return new ArrayList
			{
				new SlotBonanzaMachineData("361", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("125", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("310", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("121", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("205", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("101", SlotBonanzaMachineBlockSize.BlockSizeOne)
			};
		}
		if (index == 3)
		{
			return new ArrayList
			{
				new SlotBonanzaMachineData("312", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("350", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("5", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("297", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("101", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("362", SlotBonanzaMachineBlockSize.BlockSizeOne)
			};
		}
		if (index == 4)
		{
			return new ArrayList
			{
				new SlotBonanzaMachineData("300", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("80", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("358", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("324", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("358", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("61", SlotBonanzaMachineBlockSize.BlockSizeOne)
			};
		}
		if (index == 5)
		{
			return new ArrayList
			{
				new SlotBonanzaMachineData("62", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("303", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("3", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("350", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("205", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("80", SlotBonanzaMachineBlockSize.BlockSizeOne)
			};
		}
		if (index == 6)
		{
			return new ArrayList
			{
				new SlotBonanzaMachineData("203", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("125", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("3", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("350", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("301", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("312", SlotBonanzaMachineBlockSize.BlockSizeOne)
			};
		}
		if (index == 7)
		{
			return new ArrayList
			{
				new SlotBonanzaMachineData("356", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("300", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("310", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("324", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("360", SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("360", SlotBonanzaMachineBlockSize.BlockSizeOne)
			};
		}
		// The last page has a different shape: three entries at BlockSizeTwo instead of six at
		// BlockSizeOne.
		if (index == 8)
		{
			return new ArrayList
			{
				new SlotBonanzaMachineData("358", SlotBonanzaMachineBlockSize.BlockSizeTwo),
				new SlotBonanzaMachineData("360", SlotBonanzaMachineBlockSize.BlockSizeTwo),
				new SlotBonanzaMachineData("361", SlotBonanzaMachineBlockSize.BlockSizeTwo)
			};
		}
		return new ArrayList();
	}

	/// <summary>
	/// This must agree with the first branch of GetMachinesForPage, so changing the page range
	/// means updating these bounds and the branches together.
	/// </summary>
	public static int GetFirstPage()
	{
		return 0;
	}

	/// <summary>
	/// Returns 8 to match the final non-empty branch; index 9 already gives an empty list.
	/// </summary>
	public static int GetLastPage()
	{
		return 8;
	}

	/// <summary>
	/// The lists are checked in turn, and the first one containing the name decides the type. The
	/// lists share no names, so the order matters only once a name is added to two of them. For
	/// example, "356" misses AlwaysWildMachines, is found in ExpandingWildMachines, and returns
	/// EXPANDING_WILD.
	/// </summary>
	public static e_SlotBonanzaMachineType getMachineTypeFromName(string machineName)
	{
		if (SlotBonanzaLobbyConstants.AlwaysWildMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.ALWAYS_WILD;
		}
		if (SlotBonanzaLobbyConstants.ExpandingWildMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.EXPANDING_WILD;
		}
		if (SlotBonanzaLobbyConstants.ComboMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.COMBO;
		}
		if (SlotBonanzaLobbyConstants.BurstingMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.BURSTING;
		}
		if (SlotBonanzaLobbyConstants.CascadingMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.CASCADING;
		}
		if (SlotBonanzaLobbyConstants.ExtremeWildMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.EXTREME_WILD;
		}
		if (SlotBonanzaLobbyConstants.SupersonicMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.SUPERSONIC;
		}
		if (SlotBonanzaLobbyConstants.BonusWildMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.BONUS_WILD;
		}
		if (SlotBonanzaLobbyConstants.LuckyShuffleMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.LUCKY_SHUFFLE;
		}
		// Names in no list, such as "363", "205" or "61" from the pages, and also null, fall
		// through to REGULAR.
		return e_SlotBonanzaMachineType.REGULAR;
	}
}
