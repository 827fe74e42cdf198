/*
 * Routes jackpot amount and qualification updates to one of three item components, taken from the
 * bronze, silver and gold objects in Awake. An incoming jackpot type is matched against each
 * item's own configured type, not against the object it sits on. A type that no item carries is
 * logged as an error and nothing is updated.
 */
using UnityEngine;

namespace MelriRia
{
	public class ProgressiveJackpotsGUI : MonoBehaviour
	{
		public GameObject m_BronzeDragonGameObject;
		public GameObject m_SilverDragonGameObject;
		public GameObject m_GoldDragonGameObject;
		
		private ProgressiveJackpItem bronzeItem;
		private ProgressiveJackpItem silverItem;
		private ProgressiveJackpItem goldItem;
	
		void Awake()
		{
			bronzeItem = m_BronzeDragonGameObject.GetComponent<ProgressiveJackpItem>();
			silverItem = m_SilverDragonGameObject.GetComponent<ProgressiveJackpItem>();
			goldItem = m_GoldDragonGameObject.GetComponent<ProgressiveJackpItem>();
		}

		public void setProgressiveJackpotStatus(eJackpotType jackpotType, bool status)
		{
			ProgressiveJackpItem item = getItemByJacpotType(jackpotType);
			if(item != null)
			{
				item.SetJackpotQualifiedStatus(status);
			}
			else
			{
				LogManager.sharedManager.LogError("no item found for jacpot type: "+jackpotType.ToString());
			}
		}

		public void setProgressiveJackpotAmount(eJackpotType jackpotType, long amount)
		{
			ProgressiveJackpItem item = getItemByJacpotType(jackpotType);
			if(item != null)
			{
				item.SetJackpotAmount(amount);
			}
			else
			{
				LogManager.sharedManager.LogError("no item found for jacpot type: "+jackpotType.ToString());
			}
		}

		/// <summary>
		/// Checks bronze, then silver, then gold; if two items share a type, the first in that
		/// order is returned.
		/// </summary>
		private ProgressiveJackpItem getItemByJacpotType(eJackpotType jackpotType)
		{
			if(jackpotType == bronzeItem.JackpotType)
				return bronzeItem;
			else if(jackpotType == silverItem.JackpotType)
				return silverItem;
			else if(jackpotType == goldItem.JackpotType)
				return goldItem;
			else
				return null;
		}
	}
}
