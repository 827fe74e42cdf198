using UnityEngine;

namespace MelriRia
{
	// Keeps the Slot Bonanza lobby's state (current page) while the player is in a machine and back
	public class SlotBonanzaLobbyPersistentData : MonoBehaviour
	{
		public int m_currentPage = SlotBonanzaLobbyConstants.GetFirstPage();

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
