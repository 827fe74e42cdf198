/*
 * Component that survives scene loads and remembers the current lobby page, starting at the first
 * page.
 */
using UnityEngine;

namespace MelriRia
{
	public class SlotBonanzaLobbyPersistentData : MonoBehaviour
	{
		public int m_currentPage = SlotBonanzaLobbyConstants.GetFirstPage();

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
