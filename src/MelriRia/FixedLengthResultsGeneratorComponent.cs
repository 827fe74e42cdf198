using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Unity component that passes an inspector strip length and a list of possible item values to
	/// a FixedLengthBonusResultGenerator from BonusResultsGeneratorFactory. The generator is
	/// fetched in Start, and generate fetches it too if it is still missing, so calls made before
	/// Start still work.
	/// </summary>
	public class FixedLengthResultsGeneratorComponent : MonoBehaviour, IResultGeneretorComponent
	{

		//===========================================================================
		//							Data members
		//===========================================================================


		[SerializeField]
		int stripLength;
		[SerializeField]
		List<int> possibleItemResults;



		//===========================================================================
		//							Private members
		//===========================================================================

		AbstractBonus            m_Bonus;
		/// <summary>
		/// Cast from the factory's return value; if the factory returns another type for the
		/// FixedLength key, the cast throws.
		/// </summary>
		FixedLengthBonusResultGenerator m_bonusGenerate;


		//===========================================================================
		//							Unity methods
		//===========================================================================


		void  Start ()
		{
			if(m_bonusGenerate == null)
			{
				m_bonusGenerate = (FixedLengthBonusResultGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.FixedLength);
			}
		}


		//===========================================================================
		//							<MockMethodName> methods
		//===========================================================================


		public List<BonusResultEntry> generate(int bonusScore)
		{
			if(m_bonusGenerate == null)
			{
				m_bonusGenerate = (FixedLengthBonusResultGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.FixedLength);
			}
			// Passes the serialized list itself, not a copy, along with stripLength and the
			// caller's bonusScore.
			return m_bonusGenerate.GenerateBonusResults(bonusScore, stripLength, possibleItemResults);
		}






	}
}
