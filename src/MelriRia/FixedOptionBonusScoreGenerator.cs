/*
 * Picks a bonus score from a fixed menu for the chosen FixedOptionBonusType. The constructor fills
 * the value and multiplier arrays for that type, and GenerateBonusScore multiplies one random
 * value by one random multiplier. A type with no case gets no arrays and scores 0.
 */
using UnityEngine;

[System.Serializable]
public enum FixedOptionBonusType
{
	FreeSpinFeverMode,
}

namespace MelriRia {
	public class FixedOptionBonusScoreGenerator  {
		
		public static readonly int MAX_SCORE_MULTIPLYIER = 625;
		public static readonly int MIN_SCORE_MULTIPLYIER = 75;

		int[]						m_SetValues;
		int[]						m_PossibleMultipliers;

		FixedOptionBonusType		m_FixedOptionBonusType;

		public FixedOptionBonusScoreGenerator( FixedOptionBonusType fobgtype)
		{
			
			m_FixedOptionBonusType = fobgtype;

			switch( m_FixedOptionBonusType)
			{
				case FixedOptionBonusType.FreeSpinFeverMode:
				{
					m_SetValues = new int[]{ 10, 25, 50, 75, 100, 125, 150, 175 };
					m_PossibleMultipliers = new int[]{1,2,3,4};
					break;
				}
			}
			
		}

		public int GenerateBonusScore()
		{
			switch( m_FixedOptionBonusType)
			{
				case FixedOptionBonusType.FreeSpinFeverMode:
				{
					// Both indexes use Unity's max-exclusive integer Range, so any element can
					// come up. Results run from 10×1 = 10 to 175×4 = 700, for example 75×3 = 225.
					return m_SetValues[ Random.Range( 0, m_SetValues.Length) ] * m_PossibleMultipliers[ Random.Range( 0, m_PossibleMultipliers.Length )];
				}
			}
			return 0;
		}

		//--------------------------------------------------------------------------------------------------------------------
	}
}
