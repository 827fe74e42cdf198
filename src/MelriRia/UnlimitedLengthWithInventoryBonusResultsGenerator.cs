/*
 * Builds the ordered lists of bonus entries that spell out how a bonus win is paid. Each list is a
 * series of amounts drawn at random from a pool of item values, and the amounts always add up to
 * exactly the win. The amounts can be mixed with AGAIN markers and, in one variant, a single X2
 * marker. GenerateBonusResultWithX2Item uses GenerateBonusResultWithRepetitions for the amounts
 * and then reorders them around the X2 marker and inserts AGAIN markers. All randomness comes from
 * UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    public class UnlimitedLengthWithInventoryBonusResultsGenerator : IBonusResultsGenerator
    {
        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {
            // This interface member only logs an error and returns null, so callers of this class
            // use the item-list methods below.
            LogManager.sharedManager.LogError("WRONG METHOD DON'T USE FOR UNLIMTED GENERATOR!!!!");

            return null;

        }

        public List<BonusResultEntry> GenerateBonusResult(int bonusWin, List<int> items)
        {
            List<BonusResultEntry> bonusResult = new List<BonusResultEntry>();
            int tmpBonus = bonusWin;

            // The pool is a copy, so removing drawn values does not change the caller's list, and
            // items.Min() below still sees every value.
            List<int> listItems = new List<int>(items);

            while (tmpBonus != 0)
            {

                int randomPos = UnityEngine.Random.Range(0, listItems.Count);
                int bonus = listItems[randomPos];
                // When the remainder is smaller than every item, it is paid as a single final
                // amount; for example a remainder of 3 with items {5,10,20} becomes an entry of 3.
                // The loop therefore ends only when tmpBonus reaches exactly zero.
                if (tmpBonus < items.Min()) bonus = tmpBonus;

                // A drawn value larger than the remainder is skipped and stays in the pool, and
                // the loop draws again. For example, with 25 left and items {20,10,5}, drawing 20
                // leaves 5, drawing 10 is skipped, and drawing 5 finishes.
                if (bonus <= tmpBonus)
                {
                    tmpBonus -= bonus;
                    listItems.RemoveAt(randomPos);
                    bonusResult.Add(new BonusResultEntry(BonusEntryType.DecimalValue, bonus));
                }

                // An AGAIN entry is added and the pool refilled when the pool runs out, and also
                // by chance with odds of 1 in twice the item count. This also keeps Random.Range
                // from being called on an empty pool.
                if (listItems.Count == 0 || UnityEngine.Random.Range(0, items.Count * 2) == 0)
                {
                    bonusResult.Add(new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.AGAIN));
                    listItems = new List<int>(items);

                }
            }
            return bonusResult;
        }

        /// <summary>
        /// Works the same way as GenerateBonusResult, but values are never removed from the pool,
        /// so the same amount can appear many times, and no AGAIN entries are added.
        /// </summary>
        public List<BonusResultEntry> GenerateBonusResultWithRepetitions(int bonusWin, List<int> items)
        {
            List<BonusResultEntry> bonusResult = new List<BonusResultEntry>();
            int tmpBonus = bonusWin;

            List<int> listItems = new List<int>(items);

            while (tmpBonus != 0)
            {

                int randomPos = UnityEngine.Random.Range(0, listItems.Count);
                int bonus = listItems[randomPos];
                if (tmpBonus < items.Min()) bonus = tmpBonus;

                if (bonus <= tmpBonus)
                {
                    tmpBonus -= bonus;
                    bonusResult.Add(new BonusResultEntry(BonusEntryType.DecimalValue, bonus));
                }
            }
            return bonusResult;
        }

        public List<BonusResultEntry> GenerateBonusResultWithX2Item(int bonusWin, List<int> items, int numberOfElementsOnScreen)
        {
            // The X2 variant is chosen with odds of 1 in numberOfElementsOnScreen.
            bool shouldEnableDouble = UnityEngine.Random.Range(0, numberOfElementsOnScreen) == 0;

            int newBonusNumberOfAgain = 1;
            int newBonusNumberOfX2 = 1;

            List<BonusResultEntry> results;


            List<int> duplicatedItems = new List<int>();
            duplicatedItems.AddRange(items);

            if (shouldEnableDouble)
            {
                List<int> additionalItems = new List<int>();
                List<int> firstPeriod = new List<int>();
                List<int> secondPeriod = new List<int>();

                // set a new list of items with double bonus

                for (int i = 0; i < duplicatedItems.Count; i++)
                {
                    int item = duplicatedItems[i];
                    additionalItems.Add(item * 2);
                }

                //sets up the lists of items that will run before or after the double was inserted
                firstPeriod = _notContain(duplicatedItems, additionalItems);
                // For items {5,10,20} the doubled list is {10,20,40}, so firstPeriod is {5} and
                // secondPeriod is {40}. Only 5 may sit before the X2 marker and only 40 after it.
                secondPeriod = _notContain(additionalItems, duplicatedItems);

                //add all the new items to the list
                duplicatedItems.AddRange(additionalItems);

                // The amounts are drawn from the combined pool, so both original and doubled
                // values can appear, and they still sum to bonusWin.
                results = GenerateBonusResultWithRepetitions(bonusWin, duplicatedItems);
                // insert the doubler to a random spot
                int positionOfX2 = UnityEngine.Random.Range(0, results.Count - 1);
                // Random.Range with ints excludes the upper bound, so the marker goes at an index
                // from 0 to Count-2.
                results.Insert(positionOfX2, new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.X2));
                bool IsCorrectList = false;

                // Each pass moves at most one misplaced amount across the marker and then starts
                // over. The loop stops after a pass finds nothing to move.
                while (!IsCorrectList)
                {
                    IsCorrectList = true;

                    for (int i = 0; i < positionOfX2; i++)
                    {

                        BonusResultEntry tmpBonusEntryElement = results[i];

                        if (tmpBonusEntryElement.EntryType == BonusEntryType.DecimalValue)
                        {
                            int bonusValue = (int)tmpBonusEntryElement.EntryValue;

                            if (secondPeriod.Contains(bonusValue))
                            {
                                IsCorrectList = false;
                                results.RemoveAt(i);
                                // Removing an entry ahead of the marker shifts the marker down by
                                // one. The amount is then put back at a random spot after the
                                // marker.
                                positionOfX2 -= 1;
                                int newPosition = UnityEngine.Random.Range(positionOfX2 + 1, results.Count - 1);
                                results.Insert(newPosition, tmpBonusEntryElement);
                                break;
                            }
                        }
                    }
                    for (int i = positionOfX2; i < results.Count; i++)
                    {

                        BonusResultEntry tmpBonusEntryElement = results[i];

                        if (tmpBonusEntryElement.EntryType == BonusEntryType.DecimalValue)
                        {
                            int bonusValue = (int)tmpBonusEntryElement.EntryValue;

                            if (firstPeriod.Contains(bonusValue))
                            {
                                IsCorrectList = false;
                                results.RemoveAt(i);
                                // The amount is removed from after the marker, which leaves the
                                // marker's index unchanged. The increment accounts for the
                                // reinsertion ahead of it, which pushes the marker forward by one.
                                positionOfX2 += 1;

                                if (positionOfX2 == results.Count - 1)
                                {
                                    results.Insert(positionOfX2 - 1, tmpBonusEntryElement);
                                }
                                else if (positionOfX2 == 0)
                                {
                                    results.Insert(0, tmpBonusEntryElement);
                                }
                                else
                                {
                                    int newPosition = UnityEngine.Random.Range(0, positionOfX2 - 1);
                                    results.Insert(newPosition, tmpBonusEntryElement);
                                }
                                break;

                            }

                        }



                    }
                }
            }
            else
            {
                results = GenerateBonusResultWithRepetitions(bonusWin, duplicatedItems);

            }

            // Tracks the index of the most recent AGAIN, whether it was already in the list or
            // inserted below.
            int lastAgainIndex = 0;

            //determines when the list repeats itself
            int numberOfCycles = 0;
            //goes through and adds extra again entries
            //should not exceed the "again" parameters throughout a single cycle
            for (int fixedListIndex = 0; fixedListIndex < results.Count; fixedListIndex++)
            {

                BonusResultEntry tmpResultEntryElement = results[fixedListIndex];

                if (tmpResultEntryElement.EntryType == BonusEntryType.EnumValue)
                {
                    if ((int)tmpResultEntryElement.EntryValue == (int)UnlimitedLengthEnum.AGAIN)
                    {
                        lastAgainIndex = fixedListIndex;
                    }
                }

                //set a high percent to get an again
                bool shouldContinue = UnityEngine.Random.Range(0, numberOfElementsOnScreen * 2) == 0;

                //calculation of how many extra entries before we need to add an "again" regardless 
                int numOfEntires = fixedListIndex - lastAgainIndex;
                // With the AGAIN and X2 reserves of 1 each, 5 elements on screen give a cap of 3.
                // If the last AGAIN is at index 0, an AGAIN is forced once fixedListIndex reaches
                // 3.
                int extremNumberOfEntries = numberOfElementsOnScreen - newBonusNumberOfAgain - newBonusNumberOfX2;

                //if we reach the cap then force the again
                if (extremNumberOfEntries <= numOfEntires)
                {
                    shouldContinue = true;
                }
                //else let the randomNumber decide
                if (shouldContinue)
                {
                    // The AGAIN is inserted in front of the current entry. The extra increment
                    // then moves the index past the AGAIN just inserted, and results.Count grows
                    // by one to match.
                    results.Insert(fixedListIndex, new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.AGAIN));
                    numberOfCycles++;
                    lastAgainIndex = fixedListIndex;
                    fixedListIndex++;
                }

            }

            return results;

        }

        /// <summary>
        /// Returns the items of firstList that do not appear anywhere in secondList, keeping their
        /// order and any duplicates.
        /// </summary>
        private List<int> _notContain(List<int> firstList, List<int> secondList)
        {
            List<int> returnedList = new List<int>();

            for (int i = 0; i < firstList.Count; i++)
            {

                int tmpItem = firstList[i];

                if (!secondList.Contains(tmpItem))
                {
                    returnedList.Add(firstList[i]);
                }
            }

            return returnedList;
        }

        private void printResult(List<BonusResultEntry> results)
        {
            // Builds one log message with a separator line followed by each entry's type and
            // value, one entry per line.
            string printString = string.Format("---------------------\n");

            for (int i = 0; i < results.Count; i++)
            {
                printString += string.Format("type, {0} , val {1}\n", results[i].EntryType, results[i].EntryValue);
            }

            LogManager.sharedManager.Log(printString);

        }
    }
}
