/*
 * Draws a random bonus score that is a whole multiple of a base denomination and lies between a
 * minimum and a maximum win. The constructor only stores the three values, and each call to
 * GenerateBonusScore draws a fresh score from them. The two static limits also serve as the
 * default bonus range in BonusConfiguration.
 */
using UnityEngine;

//--------------------------------------------------------------------------------------------------------------------
public class BonusScoreGenerator {
	
	public static readonly int MAX_SCORE_MULTIPLYIER = 625;
	public static readonly int MIN_SCORE_MULTIPLYIER = 75;

	//--------------------------------------------------------------------------------------------------------------------
	private int m_MinBonusWin;
	private int m_MaxBonusWin;
	private int m_LowestDenominator;

	//--------------------------------------------------------------------------------------------------------------------
	public BonusScoreGenerator(int LowestBonusDenomination, int minBonusWin, int maxBonusWin)
	{
		m_LowestDenominator = LowestBonusDenomination;
		m_MinBonusWin = minBonusWin;
		m_MaxBonusWin = maxBonusWin;
	}

	//--------------------------------------------------------------------------------------------------------------------
	public int GenerateBonusScore()
	{
		// The lower bound is rounded up and the upper bound is cut down by integer division, and
		// Unity's integer Random.Range excludes its maximum. For example, denomination 5, min 75
		// and max 625 give Range(15, 125), so the result is 75 to 620 in steps of 5.
		return Random.Range((int)Mathf.Ceil((float)m_MinBonusWin / m_LowestDenominator), (m_MaxBonusWin / m_LowestDenominator)) * m_LowestDenominator;
	}

	//--------------------------------------------------------------------------------------------------------------------
}
