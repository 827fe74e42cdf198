/*
 * Daily bonus screen in the lobby. Construct picks the day's reward and fills the texts, and Start
 * hooks the collect button. Collecting credits the player once, updates the lobby balance with a
 * coin animation, syncs preferences and closes the screen. Construct must run before collecting,
 * since it sets the player and the lobby GUI.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class BonanzaDailyBonus : MonoBehaviour
	{
		public tk2dUIItem collectButton;
		public GameObject dayTextObject;
		public GameObject rewardTextObject;
		public long[] rewardPerDay = { 1000, 2000, 3000, 4000, 5000 };

		private Screen screen;
		private Player player;
		private SlotBonanzaLobbyGUI lobbyGUI;
		private long reward;

		public void Construct(Player player, SlotBonanzaLobbyGUI lobbyGUI)
		{
			this.player = player;
			this.lobbyGUI = lobbyGUI;

			// Days are clamped from 1 to the table length: zero days played gives 1000, and a
			// seventh day stays at the fifth reward, 5000.
			int day = Mathf.Clamp(player.getConcurrentDaysPlayed(), 1, rewardPerDay.Length);
			reward = rewardPerDay[day - 1];

			if (dayTextObject != null)
			{
				((ITextComponent)dayTextObject.GetComponent(typeof(ITextComponent))).text = day.ToString();
			}
			if (rewardTextObject != null)
			{
				((ITextComponent)rewardTextObject.GetComponent(typeof(ITextComponent))).text = Tools.getNumericFormatString(reward);
			}
		}

		void Start()
		{
			screen = GetComponent<Screen>();
			collectButton.OnClick += onCollect;
		}

		void onCollect()
		{
			// Disabling the button first stops a second press from paying again.
			collectButton.enabled = false;
			player.addBalance(reward);
			SoundManager.sharedManager().playEffect("CollectCoins");
			lobbyGUI.setBalance(player.getBalance());
			lobbyGUI.shootCoinsAnimationFromPosition(collectButton.transform.position);
			AppEnvironment.instance.syncPlayerPrefs();
			screen.Close();
		}

		void OnDestroy()
		{
			collectButton.OnClick -= onCollect;
		}
	}
}
