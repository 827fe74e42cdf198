/*
 * Builds a bonus strip of bucket indices. One bucket, chosen from the bonus amount, always
 * contributes exactly its size in entries, while any other bucket of size one or more stays at
 * least one short. _GetBucketIndexByBonusAmount maps the win onto ratio-weighted score ranges to
 * pick that bucket. The four-argument GenerateBonusResults mixes random draws and then tops the
 * chosen bucket up. The six-argument overload may then swap one entry of each bucket for a single
 * wild entry via isFullResult and insertWild.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class LimitedLengthBucketFillingBonusResultsGenerator : IBonusResultsGenerator
	{
		//===========================================================================
		//							Data members
		//===========================================================================
		
		//presets
		
		private int m_MaxScoreMultiplayer;
		private int m_MinScoreMultiplayer;

		private bool m_IsWild = false;


		//===========================================================================
		//							Constructor
		//===========================================================================
		
		public LimitedLengthBucketFillingBonusResultsGenerator()
		{
			m_MaxScoreMultiplayer = BonusScoreGenerator.MAX_SCORE_MULTIPLYIER;
			m_MinScoreMultiplayer = BonusScoreGenerator.MIN_SCORE_MULTIPLYIER;
		}
		public LimitedLengthBucketFillingBonusResultsGenerator(bool i_IsWild)
		{
			m_MaxScoreMultiplayer = BonusScoreGenerator.MAX_SCORE_MULTIPLYIER;
			m_MinScoreMultiplayer = BonusScoreGenerator.MIN_SCORE_MULTIPLYIER;
			Debug.Log ("I am in special creation full program");
			m_IsWild = i_IsWild;
		}
		
		//===========================================================================
		//							<MockMethodName> methods
		//===========================================================================
		
		public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
		{
			Debug.LogError ("no longer in use!");
			return null;
		}

		public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, List<int> bucketsSizesList,
		                                                   List<int> bucketRangeRatios, bool hasWild, int wildRatio)
		{
			List<BonusResultEntry> results = GenerateBonusResults (bonusWin, maxStripLength, bucketsSizesList,
			                                                       bucketRangeRatios);
			if(hasWild)
			{
				// Range(0,100) yields 0 to 99 and the test uses <=, so a wildRatio of 30 passes on
				// 31 of 100 values, and 99 or more always passes.
				int currentRnd = UnityEngine.Random.Range(0,100);
				if(currentRnd <= wildRatio)
				{
					bool isFull = isFullResult(results, bucketsSizesList.Count);
					if(isFull)
					{
						// insertWild edits results itself, removing the first entry of each bucket
						// index. The wild entry's value equals the bucket count, one past the last
						// index. Example: with 3 buckets, one 0, one 1 and one 2 are removed and a
						// single 3 is added, so the strip shrinks by 2. The int Range excludes the
						// count, so the wild never lands in the last slot.
						List<BonusResultEntry> copyResults = insertWild(results, bucketsSizesList.Count);
						copyResults.Insert(UnityEngine.Random.Range(0, copyResults.Count), new BonusResultEntry(BonusEntryType.DecimalValue,
						                                                                                        bucketsSizesList.Count));
						results = copyResults; 
					}
				}
			}
			return results;
		}
		
		public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, List<int> bucketsSizesList,
		                                                   List<int> bucketRangeRatios)
		{
			// Works on a copy so the caller's bucket sizes are not decremented.
			List<int> bucketsSizesCopy = new List<int>(bucketsSizesList);
			
			foreach(int bucket in bucketsSizesCopy)
			{
				if(bucket > maxStripLength)
				{
					Debug.LogError("one of the bucket's sizes is bigger then the max strip length!");
				}
			}
			
			int lastBucketRange = _GetBucketIndexByBonusAmount(bonusWin, bucketRangeRatios);
			
			List<int> availableIndicesForRandom = new List<int>();
			
			for(int i = 0; i < bucketsSizesCopy.Count; i++)
			{
				availableIndicesForRandom.Add(i);
			}
			
			List<BonusResultEntry> bonus_results = new List<BonusResultEntry>();
			
			
			
			// The counter counts only entries from other buckets and is capped at maxStripLength
			// minus the chosen bucket's size. With the chosen bucket always added in full, the
			// strip never exceeds maxStripLength. The loop also stops once random draws use up the
			// chosen bucket.
			for(int last_result_counter = 0; last_result_counter < (maxStripLength - bucketsSizesList[lastBucketRange]) 
			    && bucketsSizesCopy[lastBucketRange] != 0; )
			{
				int nextBucketRange = availableIndicesForRandom[UnityEngine.Random.Range(0, 
				                                                                         availableIndicesForRandom.Count)];
				
				//means that it IS the last bucket
				if(lastBucketRange == nextBucketRange)
				{
					bucketsSizesCopy[nextBucketRange]--;
					bonus_results.Add(new BonusResultEntry(BonusEntryType.DecimalValue, nextBucketRange));
				}
				//means it is NOT the last bucket
				else
				{
					//means it's the last of it's numbers, shouldn't appear anymore
					if(bucketsSizesCopy[nextBucketRange] <= 1 )
					{
						availableIndicesForRandom.Remove(nextBucketRange);
					}
					//means -should- appear a few times still
					else
					{
						bucketsSizesCopy[nextBucketRange]--;
						bonus_results.Add(new BonusResultEntry(BonusEntryType.DecimalValue, nextBucketRange));
						last_result_counter++;
					}
				}
			}
			
			//finishes the filling with the last bucket
			while(bucketsSizesCopy[lastBucketRange] > 0)
			{
				bucketsSizesCopy[lastBucketRange]--;
				bonus_results.Add(new BonusResultEntry(BonusEntryType.DecimalValue, lastBucketRange));
			}
			return bonus_results;
		}
		//===========================================================================
		//							Private Methods
		//===========================================================================
		
		private void _shuffleList<T>(List<T> list){
			System.Random random = new System.Random();
			int numOfItems = list.Count;
			while(numOfItems > 1){
				numOfItems--;
				int next = random.Next(numOfItems + 1);
				T value = list[next];
				list[next] = list[numOfItems];
				list[numOfItems] = value;
			}
		}
		
		private int _GetBucketIndexByBonusAmount(int bonusWin, List<int> bucketRangeRatios)
		{
			// Shifts the win so the ranges start at zero; the ratios must sum above zero. Example:
			// a span of 100 with ratios [1,2,2] gives singleScore 20, so shifted wins 0 to 19 map
			// to 0, 20 to 59 map to 1, and all others, negatives included, map to the last index.
			bonusWin -= m_MinScoreMultiplayer;
			int maxScore = m_MaxScoreMultiplayer - m_MinScoreMultiplayer;
			
			int totalRatioSum = 0;
			for(int i = 0; i < bucketRangeRatios.Count; i++)
			{
				totalRatioSum += bucketRangeRatios[i];
			}
			
			int singleScore = maxScore / totalRatioSum;
			
			int scoreSum = 0;
			for(int i = 0; i < bucketRangeRatios.Count - 1; i++)
			{
				int nextScoreSum = scoreSum + bucketRangeRatios[i] * singleScore;
				if(scoreSum <= bonusWin && bonusWin < nextScoreSum)
				{
					return i;
				}
				
				scoreSum = nextScoreSum;
			}
			
			return bucketRangeRatios.Count - 1;
		}

		private bool isFullResult(List<BonusResultEntry> results, int bucketCounts)
		{
			bool isFull = true;
			for(int i = 0; i < bucketCounts; i++)
			{
				// Every index from 0 to bucketCounts minus 1 must appear at least once; an empty
				// list with any buckets is not full.
				if(!results.Exists(X => (int)X.EntryValue == i))
				{
					isFull = false;
					break;
				}
			}
			
			return isFull;
		}

		private List<BonusResultEntry> insertWild(List<BonusResultEntry> results, int bucketCounts)
		{
			for(int i = 0; i < bucketCounts; i++)
			{
				for(int j = 0; j < results.Count; j++)
				{
					if((int)results[j].EntryValue == i)
					{
						results.RemoveAt(j);
						break;
					}
				}
			}

			return results;
		}
		
	}
}
