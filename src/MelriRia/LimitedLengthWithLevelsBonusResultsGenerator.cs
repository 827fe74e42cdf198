using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// This builds a strip of values that sum to roughly bonusWin. It may add one LEVEL_UP wild
	/// entry. By default there is 1 level and 6 items per level.
	/// </summary>
	public class LimitedLengthWithLevelsBonusResultsGenerator : IBonusResultsGenerator
		//===========================================================================
		//							Properties
		//===========================================================================
	{
		//amount of max levels
		private int m_maxLevels;
		public int m_MaxLevels
		{
			get
			{
				return m_maxLevels;
			}
			set
			{
				m_maxLevels = value;
			}
		}
		//amount of objects per level
		private int m_levelItemsAmount;
		public int m_LevelItemsAmount
		{
			get
			{
				return m_levelItemsAmount;
			}
			set
			{
				m_levelItemsAmount = value;
			}
		}

		//========================================================================
		//							Constructor
		//========================================================================
		public LimitedLengthWithLevelsBonusResultsGenerator()
		{
			m_MaxLevels = 1;

			m_LevelItemsAmount = 6;

		}
		//===========================================================================
		//							<MockMethodName> methods
		//===========================================================================

		public List<BonusResultEntry> GenerateBonusResults (int bonusWin, int maxStripLength, int lowestDenominator)
		{
			//return value of strip with all the objects
			List<BonusResultEntry> resultStrip = new List<BonusResultEntry>();

			//caps the max strip length that can be achieved with the score
			maxStripLength = Mathf.Min(maxStripLength, bonusWin / lowestDenominator);

			//scales down to non factor
			bonusWin /= lowestDenominator;
			//random number of items
			int itemsAmount = Random.Range(1, maxStripLength - 1); //starts at 1 so each item will have something, will not be zero
			//item list with random values (Also before factor)
			List<float> itemsList = new List<float>();
			//helps with factoring down
			float factoringDownHelper = 0.0f;
			//random numbers and setup the helper
			for(int i =0; i < itemsAmount; i++)
			{
				// The int overload gives weights from 1 to bonusWin - 1. They are stored as floats
				// for the scaling below.
				itemsList.Insert(i, Random.Range(1, bonusWin));
				factoringDownHelper += itemsList[i];
			

			}
			//factor the amount down to the "score"
			for(int i = 0; i < itemsAmount; i++)
			{
				// Ceiling each share can overshoot. For example, 3 equal weights with bonusWin 10
				// give 4,4,4 = 12.
				itemsList[i] = Mathf.CeilToInt((itemsList[i] / factoringDownHelper) * bonusWin);
			}
			//reset
			factoringDownHelper = 0;
			//factoring up to the denominator
			for(int i = 0; i < itemsAmount; i++)
			{
				itemsList[i] *= lowestDenominator;
				//counter to see if there is space to subtract
				factoringDownHelper += itemsList[i];
			}
			//factor up sets it to higher value
			bonusWin *= lowestDenominator;

			//if it manage to go over the limit then subtract one from it when possible
			for(int i = 0; factoringDownHelper > bonusWin && i < itemsAmount; i++)
			{
				if(itemsList[i] > lowestDenominator)
				{
					factoringDownHelper -= lowestDenominator;
					itemsList[i] -= lowestDenominator;
				}

			}
			
			//determine if will have a wild
			bool isWild = false;
			int turnOfWild = 0;
			if(itemsAmount >= m_LevelItemsAmount)
			{
				isWild = true;
				turnOfWild = Random.Range(itemsAmount - m_LevelItemsAmount + 1, m_LevelItemsAmount - 1);
			}

			else if(Random.Range(0,2) == 0)
			{
				isWild = true;
				// This places the wild at an index from 0 to itemsAmount - 2.
				turnOfWild = Random.Range(0, itemsAmount - 1);
			}

			if(isWild)
			{
				// The ascending sort puts the smaller values before the wild and the larger ones
				// after it. The shuffles below then mix each side only.
				itemsList.Sort();
			}
			//make the entrys
			for(int i = 0; i < itemsAmount; i++)
			{
				BonusResultEntry newBonus = new BonusResultEntry(BonusEntryType.DecimalValue, Mathf.CeilToInt(itemsList[i]));
				resultStrip.Add(newBonus);
			}

			//put the wild
			if(isWild)
			{
				BonusResultEntry wildEntry = new BonusResultEntry(BonusEntryType.EnumValue, BonusLevelsEnum.LEVEL_UP);
				// Inserting the wild shifts every later value one index right.
				resultStrip.Insert(turnOfWild, wildEntry);
			
				shuffleBonusResultArray(resultStrip, 0, turnOfWild - 1);
				
				//save from end of end array to wild
				shuffleBonusResultArray(resultStrip, turnOfWild + 1, resultStrip.Count - 1);
			}

			return resultStrip;
		}


		//===========================================================================
		//							Private Methods
		//===========================================================================


		List<BonusResultEntry> getBonusResultEntryListFromIntList(int[] bonusAmountList)
		{
			List<BonusResultEntry> bonus_results = new List<BonusResultEntry>();

			for (int i = 0; i < bonusAmountList.Length; i++)
			{

				BonusResultEntry nextBonus = new BonusResultEntry(BonusEntryType.DecimalValue, Mathf.CeilToInt(bonusAmountList[i]));
				bonus_results.Add(nextBonus);
			}

			return bonus_results;
		}

		/// <summary>
		/// Only indices startFrom..toWhere-1 are swapped, because Random.Range excludes toWhere.
		/// The element at toWhere never moves.
		/// </summary>
		private List<T> shuffleBonusResultArray<T>(List<T> inputList, int startFrom, int toWhere)
		{
			for(int i = startFrom; i < toWhere; i++)
			{
				T temp = inputList[i];
				int randomIndex = Random.Range(i, toWhere);
				inputList[i] = inputList[randomIndex];
				inputList[randomIndex] = temp;
			}
			
			return inputList;
			
		}
		
	}
}
