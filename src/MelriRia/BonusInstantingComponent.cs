using UnityEngine;
using Random = UnityEngine.Random;

namespace MelriRia
{	
	/*	
	 *	This component is used to simulate a instant bonus for a game
	 * 	
	 *	Instead of watching the game from the first spin, you could move the bonus
	 *	scene with it's specific object in any game
	*/	 
	public class BonusInstantingComponent : MonoBehaviour
	{
		public string machineTag;
		public int      win;
	        public int LOWEST_BONUS_DENOMINATION;


		
		// Use this for initialization
		void Start()
		{
			// The prefab named "machines" under machineTag must carry an AbstractBonus component.
			GameObject bonusPrefab = ResourceManager.sharedManager.LoadPrefab("machines", machineTag);
			GameObject bonusInstance = Object.Instantiate(bonusPrefab);
			
			IBonus bonus = bonusInstance.GetComponent<AbstractBonus>();
			
			// Skips the instructions so the bonus starts immediately.
			bonus.ShouldShowInstructions = false;
			bonus.SetResourceRequestTag(machineTag);
                        bonus.SetBonusDenominator(LOWEST_BONUS_DENOMINATION);
			// The completion callback ignores the reported win amount.
			bonus.StartBonus(win, winAmount => {
				
			} );			
		}
		
		// Update is called once per frame
		void Update()
		{
				
		}
	}
}
