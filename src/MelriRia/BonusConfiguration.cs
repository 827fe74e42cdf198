namespace MelriRia 
{
	[System.Serializable]
	public class BonusConfiguration
	{
		// is the bonus a pick a box with changing iventories in the boxes?
		public bool hasBonus = true;

		// For 'Free Spin Fever' game
		public bool fixedOptionBonus;
		public FixedOptionBonusType fixedOptionBonusType;
		
		// Temporal - min and max bonus values in bonus machines
		public int minBonusValue = BonusScoreGenerator.MIN_SCORE_MULTIPLYIER;
		public int maxBonusValue = BonusScoreGenerator.MAX_SCORE_MULTIPLYIER;
	}
}
