/*
 * Splits a bonus win into exactly stripLength entries, each worth one of a set of allowed reward
 * sizes. It first fills a list with bonusWin divided by the smallest size copies of that size. It
 * then merges random pairs whose sum is also an allowed size until the count falls to stripLength,
 * so the total never changes. The four-argument overload builds the sizes by doubling
 * lowestDenominator. The reward list is stored in a field because the merge check reads it, so it
 * must be set before mixing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {
	//--------------------------------------------------------------------------------------------------------------------
	// FixedLengthBonusResultGenerator
	public class FixedLengthBonusResultGenerator : IBonusResultsGenerator {

		//--------------------------------------------------------------------------------------------------------------------
		private List<int> mPossibleRewardsPerItem;

		//--------------------------------------------------------------------------------------------------------------------
		public FixedLengthBonusResultGenerator ()
		{
		}

		//--------------------------------------------------------------------------------------------------------------------
		public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int stripLength, int lowestDenominator){
			// The three-argument form required by the interface is refused here and gives callers
			// null.
			LogManager.sharedManager.LogError("This method not allowed in FixedLengthBonusGenerator!!!");
			return null;
		}

		//--------------------------------------------------------------------------------------------------------------------
		public List<BonusResultEntry> GenerateBonusResults (int bonusWin, int stripLength, int lowestDenominator, int numOfItemTypes)
		{
			List<int> possibleRewardsPerItem = new List<int>();
			possibleRewardsPerItem.Add(lowestDenominator);
			// Each size doubles the previous one: lowestDenominator 5 with 4 item types gives 5,
			// 10, 20, 40. With 1 or fewer types the list is just [5].
			for(int i = 0; i < numOfItemTypes-1; i++)
			{
				possibleRewardsPerItem.Add(possibleRewardsPerItem[i] * 2 );
			}
			return GenerateBonusResults(bonusWin, stripLength, possibleRewardsPerItem);
		}

		//--------------------------------------------------------------------------------------------------------------------
		public List<BonusResultEntry> GenerateBonusResults (int bonusWin, int stripLength, List<int> possibleRewardsPerItem)
		{
			// The first entry is the unit the win is split into, so the list must hold at least
			// one value.
			int smallestItem = possibleRewardsPerItem[0];

			// Kept for AreMergableValues, which MixResultValues calls on every attempt.
			mPossibleRewardsPerItem = possibleRewardsPerItem;

			List<int> rewardsReturned = new List<int>();

			// Integer division drops any remainder: bonusWin 42 with unit 5 gives eight 5s,
			// totalling 40.
			for(int i = 0; i < bonusWin / smallestItem; i++)
			{
				rewardsReturned.Add(smallestItem);
			}
		
			MixResultValues(rewardsReturned, stripLength);

			List<BonusResultEntry> returnList = new List<BonusResultEntry>();

			foreach(int result in rewardsReturned)
			{
				returnList.Add(new BonusResultEntry(BonusEntryType.DecimalValue, result));
			}

			return returnList;
		}

		//--------------------------------------------------------------------------------------------------------------------
		private void MixResultValues(List<int> outputMixList, int stripLength)
		{
			// Each merge lowers the count by one, so the loop ends only when merges bring the list
			// down to exactly stripLength. For example, eight 5s with sizes 5, 10, 20, 40 and
			// stripLength 3 can become four 10s and then 10, 10, 20.
			while(outputMixList.Count != stripLength)
			{
				int randomIndexOfValToBeEaten = Random.Range(0, outputMixList.Count);
				int randomIndexOfHungryValue = Random.Range(0, outputMixList.Count);

				// Equal indices would merge a value with itself and double it, so the pick is
				// redrawn.
				if(randomIndexOfValToBeEaten == randomIndexOfHungryValue)
					continue;

				if(AreMergableValues(outputMixList[randomIndexOfValToBeEaten], outputMixList[randomIndexOfHungryValue]))
				{
					MergeValues(outputMixList, randomIndexOfValToBeEaten, randomIndexOfHungryValue);
				}
			}
		}

		//--------------------------------------------------------------------------------------------------------------------
		private void MergeValues(List<int> outputMixList, int randomIndexOfValToBeEaten, int randomIndexOfHungryValue)
		{
			int smallerPrize = outputMixList[randomIndexOfValToBeEaten];
			int biggerPrize = outputMixList[randomIndexOfHungryValue];
			
			int mergedResult = smallerPrize + biggerPrize;
			
			// Remove deletes the first matching value and not the picked index, but equal values
			// are interchangeable, so the contents end up the same. The merged value is appended
			// at the end.
			outputMixList.Remove(smallerPrize);
			outputMixList.Remove(biggerPrize);
			outputMixList.Add(mergedResult);
		}
		
		//--------------------------------------------------------------------------------------------------------------------
		private bool AreMergableValues(int valueThatWillBeEaten, int bigggerValue)
		{
			// A merge is allowed only when the sum is an allowed size. With doubling sizes only
			// equal values qualify: 5+5=10 passes, 5+10=15 does not.
			return mPossibleRewardsPerItem.Contains(valueThatWillBeEaten + bigggerValue);
		}
	}
}
