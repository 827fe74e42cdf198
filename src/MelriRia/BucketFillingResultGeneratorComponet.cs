using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Unity component that holds inspector settings for a bucket-filling bonus strip and hands
	/// them to a LimitedLengthBucketFillingBonusResultsGenerator obtained from
	/// BonusResultsGeneratorFactory. The generator is fetched in Start, and generate fetches it too
	/// if it is still missing, so generate works even when called before Start.
	/// </summary>
	public class BucketFillingResultGeneratorComponet : MonoBehaviour, IResultGeneretorComponent
	{
		//===========================================================================
		//							Data members
		//===========================================================================

		[SerializeField]
		private int maxStripLength;
		[SerializeField]
		private List<int> bucketsSizes;
		[SerializeField]
		private List<int> bucketRangeRatios;

		[SerializeField]
		private bool hasWild;
		/// <summary>
		/// Forwarded to the generator as the wild chance out of 100.
		/// </summary>
		[SerializeField]
		private int wildRatio;        //bigger the number per 100 the more chance for wild

		LimitedLengthBucketFillingBonusResultsGenerator m_bonusGenerate;

		void Start()
		{
			if(m_bonusGenerate == null)
			{
				m_bonusGenerate = (LimitedLengthBucketFillingBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithBucketFilling);
			}
		}


		public List<BonusResultEntry> generate(int bonusScore)
		{
			if(m_bonusGenerate == null)
			{
				m_bonusGenerate = (LimitedLengthBucketFillingBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithBucketFilling);
			}

			// Without wild the four-argument overload is used; the six-argument overload may add a
			// wild entry.
			if(!hasWild)
			{
				return m_bonusGenerate.GenerateBonusResults(bonusScore, maxStripLength, bucketsSizes, bucketRangeRatios);
			}
			else
			{
				return m_bonusGenerate.GenerateBonusResults(bonusScore, maxStripLength, bucketsSizes, bucketRangeRatios, hasWild, wildRatio);
			}
		}
	}
}
