/*
 * Builds the default per-symbol odds for a machine from its settings. getDefaultOdds either hands
 * off to the symbol-table path or picks a builder by board type. Sticky wilds, bonus, machine
 * type, stacked symbols and tall wilds decide between variants. Every builder appends five
 * OddsData entries to the list of a fresh OddsTypeData, with fixed values per symbol and a jackpot
 * value of zero when there is no jackpot. The machine tag is kept in a static field because
 * get_4x5X4x5Odds reads it to pick its table, so it must be assigned before any builder runs.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia 
{
	public static partial class DefaultOddsData
	{
		/// <summary>
		/// Shared by all calls to this static class; each call overwrites it, and get_4x5X4x5Odds
		/// reads whichever tag was stored last.
		/// </summary>
		private static string machineTag;

        /// <summary>
        /// Stores the tag first, then returns odds from the symbol table when useSymbolOddsTable is
        /// set. Otherwise it passes the relevant settings to defaultOdds, which stores the tag
        /// again.
        /// </summary>
        public static OddsTypeData getDefaultOdds(MachineSettings settings)
        {
            machineTag = settings.MACHINE_TAG;

            if (settings.symbolOddsTable.useSymbolOddsTable)
            {
                return getOddsFromSymbolTable(settings);
            }
            else
            {
                return defaultOdds(settings.MACHINE_TABLE_TYPE,
                               settings.ENABLE_STICKY_WILDS,
                               settings.data.bonusConfiguration.hasBonus,
                               settings.MACHINE_TYPE,
                               settings.HEIGHT_CONFIGURATION,
                               settings.IsTallWilds(),
                               settings.data.jackpotConfiguration.hasJackpot,
						settings.MACHINE_TAG);
            }
            
        }

		/// <summary>
		/// Creates a fresh OddsTypeData, whose Odds list starts empty, and lets exactly one builder
		/// fill it with five entries; the other fields keep the constructor's values.
		/// </summary>
		private static OddsTypeData defaultOdds(MachineTableType boardType, bool isStickyWilds,
		                                        bool hasBonus, MachineType machineType, 
		                                        HeightConfiguration heightConfiguration,
		                                        bool isTallWilds,
		                                        bool hasJackpot, string machineTag)
		{
			OddsTypeData oddsTypeData = new OddsTypeData();
			
			// Set before the switch because the general 4x5 builder, which several branches fall
			// back to, reads it.
			DefaultOddsData.machineTag = machineTag;
			
			switch (boardType)
			{
			// Board types not listed below get the general 4x5 odds.
			default:
				get_4x5X4x5Odds(oddsTypeData.Odds, hasJackpot);
				break;
				
			// Sticky wilds choose the bonus table; otherwise the general 4x5 odds are used.
			case MachineTableType.TABLE_3X5:
				if (isStickyWilds)
				{
					get_3x5WithBonusOdds(oddsTypeData.Odds, hasJackpot);
				}
				else
				{
					get_4x5X4x5Odds(oddsTypeData.Odds, hasJackpot);	
				}
				
				break;
				
			// With a bonus the Branson table is used, and without one the sales-associate table.
			case MachineTableType.TABLE_3X3:
				if (hasBonus)
				{
					get_3x3X3Branson(oddsTypeData.Odds, hasJackpot);
				}
				else
				{
					get_3x3X3SalesAssocOdds(oddsTypeData.Odds, hasJackpot);
				}
				break;
				
			// Only classic machines get the grape table; any other 1x3 machine falls back to the
			// general 4x5 odds.
			case MachineTableType.TABLE_1X3:
				if (machineType == MachineType.CLASSIC)
				{
					get_1x3GrapeOdds(oddsTypeData.Odds, hasJackpot);
				}
				else
				{
					get_4x5X4x5Odds(oddsTypeData.Odds, hasJackpot);
				}
				break;
				
			case MachineTableType.TABLE_4X5:
				
				// Checks run in order, so a cascade machine uses cascade odds even when its
				// symbols are stacked or its wilds are tall, and stacked symbols take priority
				// over tall wilds.
				if (machineType == MachineType.CASCADE)
				{
					get_4x5CascadeOdds(oddsTypeData.Odds, hasJackpot);
				}
                else if (heightConfiguration.isStackedSymbols())
                {
                    getStackedSymbolOdds(oddsTypeData.Odds, hasJackpot);
                }
				else if (isTallWilds)
				{
					// Tall wilds on a 4x5 board reuse the same table as sticky-wild 3x5 boards.
					get_3x5WithBonusOdds(oddsTypeData.Odds, hasJackpot);
				}
				else
				{
					get_4x5X4x5Odds(oddsTypeData.Odds, hasJackpot);
				}
				break;
				
			case MachineTableType.TABLE_4X4X4X3X2:
				
				// Tall wilds select the Revolvo table, which sets wilds to zero on the last two
				// entries.
				if (isTallWilds)
				{
					get_WRCRevolvoOdds(oddsTypeData.Odds, hasJackpot);
				}
				else
				{
					get_4x5X4x5Odds(oddsTypeData.Odds, hasJackpot);
				}
				
				break;
				
			case MachineTableType.TABLE_3X4X4X4X3:
				
				// This board type has a single table, whatever the other settings are.
				get_SecretsOfSherwoodOdds(oddsTypeData.Odds, hasJackpot);
				
				break;
				
			}
			
			return oddsTypeData;
		}
		
		/// <summary>
		/// Appends five entries. When the machine's definition is DEFINITION_3_2_1_SACK, each index
		/// gets its own hand-set values. For any other definition all five entries are identical.
		/// </summary>
		private static void get_4x5X4x5Odds(List<OddsData> odds, bool hasJackpot)
		{
			// Depends on machineTag already holding the current machine's tag, which both entry
			// methods assign before reaching here.
			if (MachineDefiner.getMachineDefinition(machineTag).Equals(eMachineDefinition.DEFINITION_3_2_1_SACK)) 
			{
				// i selects which hand-set block applies, from 0 through 4.
				for (int i = 0; i < 5; i++)
				{	
					OddsData od = new OddsData();
				
					if (i == 0)
					{
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 15);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 22);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 30);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 50);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 50);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 110);
						od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.WILD, 8);
					}
					else if (i == 1)
					{
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 10);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 10);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 10);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 20);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 10);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 50);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 110);
						od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.WILD, 13);
					}
					else if (i == 2)
					{
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 5);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 7);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 30);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 50);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 50);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 90);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 130);
						od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.WILD, 10);
					}
					else if (i == 3)
					{
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 15);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 22);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 8);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 10);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 50);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 10);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 110);
						od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.WILD, 13);
					}
					else if (i == 4)
					{
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 50);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 22);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 30);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 50);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 40);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
						od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 110);
						od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 23);
						od.setOddForSymbol(OddsData.SYMBOLS.WILD, 13);
					}
					
					// Outside the index branches, so all five entries get a jackpot value of 5
					// with a jackpot and 0 without.
					if (hasJackpot)
					{
						od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
					}
					else
					{
						od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
					}
					
					// Appended in index order, so list position matches i; the other builders
					// follow the same pattern.
					odds.Add(od);
				}
			}
			else 
			{
				// The same values are used for each of the five entries.
				for (int i = 0; i < 5; i++)
				{	
					OddsData od = new OddsData();
					
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 30);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 30);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 80);
					od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
					od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
					od.setOddForSymbol(OddsData.SYMBOLS.WILD, 16);
					
					if (hasJackpot)
					{
						od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
					}
					else
					{
						od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
					}
					
					odds.Add(od);
				}
			}
		}
		
		/// <summary>
		/// Five identical entries, used for 3x3 boards with a bonus.
		/// </summary>
		private static void get_3x3X3Branson(List<OddsData> odds, bool hasJackpot)
		{
			for (int i = 0; i < 5; i++)
			{
				OddsData od = new OddsData();
			
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 10);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 15);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 20);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 43);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 80);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 80);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 120);
				od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 50);
				od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 50);
				od.setOddForSymbol(OddsData.SYMBOLS.WILD, 30);
				
				if (hasJackpot)
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
				}
				else
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
				}
				
				odds.Add(od);
			}
		}
		
		/// <summary>
		/// Five identical entries. This is the only table that sets NORMAL_9, and it gives BONUS 0
		/// while SCATTER and WILD stay non-zero.
		/// </summary>
		private static void get_3x3X3SalesAssocOdds(List<OddsData> odds, bool hasJackpot)
		{
			for (int i = 0; i < 5; i++)
			{
				OddsData od = new OddsData();
			
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 73);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 82);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 85);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 85);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 85);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 90);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 95);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 100);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_9, 110);
				od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 0);
				od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 21);
				od.setOddForSymbol(OddsData.SYMBOLS.WILD, 25);
				
				if (hasJackpot)
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
				}
				else
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
				}
				
				odds.Add(od);
			}
		}
		
		/// <summary>
		/// Five identical entries for cascade machines. Its jackpot value is 3 instead of the 5
		/// most tables use.
		/// </summary>
		private static void get_4x5CascadeOdds(List<OddsData> odds, bool hasJackpot)
		{
			for (int i = 0; i < 5; i++)
			{
				OddsData od = new OddsData();
				
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 20);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 20);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 25);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 40);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
				od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 13);
				od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 13);
				od.setOddForSymbol(OddsData.SYMBOLS.WILD, 12);
				
				if (hasJackpot)
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 3);
				}
				else
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
				}
				
				odds.Add(od);
			}
		}
		
		/// <summary>
		/// Five entries for stacked-symbol boards. The first two entries get much higher NORMAL_1
		/// to NORMAL_3 values; for example, NORMAL_3 is 130 there against 20 on entries 2 to 4. All
		/// other symbols match across entries.
		/// </summary>
		private static void getStackedSymbolOdds(List<OddsData> odds, bool hasJackpot)
		{
			for (int i = 0; i < 5; i++)
			{
				OddsData od = new OddsData();
				
				if (i < 2)
				{
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 70);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 80);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 130);
				}
				else
				{
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 15);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 15);
					od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 20);
				}
                od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 60);
                od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 63);
                od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 80);
                od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 90);
                od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 120);
                od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 40);
                od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 40);
                od.setOddForSymbol(OddsData.SYMBOLS.WILD, 25);
                
				if (hasJackpot)
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
				}
				else
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
				}
				
				odds.Add(od);
			}
		}
		
		/// <summary>
		/// Five identical entries, shared by sticky-wild 3x5 boards and tall-wild 4x5 boards.
		/// </summary>
		private static void get_3x5WithBonusOdds(List<OddsData> odds, bool hasJackpot)
		{
			for (int i = 0; i < 5; i++)
			{
				OddsData od = new OddsData();
				
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
				od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
				od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
				od.setOddForSymbol(OddsData.SYMBOLS.WILD, 13);
				
				if (hasJackpot)
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
				}
				else
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
				}
				
				odds.Add(od);
			}
		}
		
		/// <summary>
		/// Builds five identical entries, then sets WILD to 0 on entries 3 and 4 after the loop.
		/// </summary>
		private static void get_WRCRevolvoOdds(List<OddsData> odds, bool hasJackpot)
		{
			for (int i = 0; i < 5; i++)
			{
				OddsData od = new OddsData();
				
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 70);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 90);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 80);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 30);
				od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
				od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
				od.setOddForSymbol(OddsData.SYMBOLS.WILD, 8);
				
				if (hasJackpot)
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
				}
				else
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
				}
				
				odds.Add(od);
			}
			
			// Indexes 3 and 4 are this method's own entries only because the list arrives empty; a
			// list with earlier entries would have other entries zeroed instead.
			odds[3].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
			odds[4].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
		}
		
		/// <summary>
		/// Five identical entries, except entry 1, which gets an extra NORMAL_1 setting.
		/// </summary>
		private static void get_SecretsOfSherwoodOdds(List<OddsData> odds, bool hasJackpot)
		{
			for (int i = 0; i < 5; i++)
			{
				OddsData od = new OddsData();
				
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 18);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 42);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 100);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 110);
				
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 80);
				od.setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
				od.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 16);
				od.setOddForSymbol(OddsData.SYMBOLS.WILD, 14);
				od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, hasJackpot ? 5 : 0);
				
				if (i == 1)
				{
					// Uses setOddsForSymbol with the "SYMBOL_ODDS" key instead of setOddForSymbol,
					// on entry 1 only, after that entry's base NORMAL_1 value of 18 was set.
					od.setOddsForSymbol(OddsData.SYMBOLS.NORMAL_1, "SYMBOL_ODDS", 7);
				}
				
				odds.Add(od);
			}
		}
		
		/// <summary>
		/// Five identical entries for classic 1x3 machines. Only NORMAL_1 to NORMAL_5, WILD and
		/// JACKPOT are set, and the jackpot value is 1 instead of 5.
		/// </summary>
		private static void get_1x3GrapeOdds(List<OddsData> odds, bool hasJackpot){
			for (int i = 0; i < 5; i++)
			{
				OddsData od = new OddsData();
				
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 1);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 5);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 40);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 80);
				od.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 120);
				od.setOddForSymbol(OddsData.SYMBOLS.WILD, 3);
				if (hasJackpot)
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 1);
				}
				else
				{
					od.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
				}
				
				odds.Add(od);
			}
		}
	}
}
