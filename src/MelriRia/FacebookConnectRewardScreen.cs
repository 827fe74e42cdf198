/*
 * Shows a screen offering a coin reward for connecting Facebook. Create loads and instantiates the
 * prefab, then stores the player and shows the formatted coin amount; Start, run later by Unity,
 * finds the Screen and hooks both buttons. Connecting disables its button and requests a login
 * with email permission: success fires onFacebookConnectDone and closes the screen, while the
 * second callback re-enables the button so the player can try again. OnDestroy unhooks both
 * handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class FacebookConnectRewardScreen : MonoBehaviour
	{
		const string PREFAB_NAME = "FacebookConnectScreen";
		const string REQUIRED_FB_LOGIN_EMAIL = "email";

		public tk2dUIItem connectButton;
		public tk2dUIItem closeButton;
		public GameObject rewardTextObject;

		public Action onFacebookConnectDone;

		private Screen screen;
		private Player player;
		private long coins;

		public static FacebookConnectRewardScreen Create(Player player, long coins)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab(PREFAB_NAME);
			GameObject instance = Instantiate(prefab);
			FacebookConnectRewardScreen rewardScreen = instance.GetComponent<FacebookConnectRewardScreen>();
			rewardScreen.Construct(player, coins);
			return rewardScreen;
		}

		void Construct(Player player, long coins)
		{
			this.player = player;
			this.coins = coins;
			if (rewardTextObject != null)
			{
				ITextComponent rewardText = (ITextComponent)rewardTextObject.GetComponent(typeof(ITextComponent));
				rewardText.text = Tools.getNumericFormatString(coins);
			}
		}

		void Start()
		{
			// Close relies on this lookup, so it works only after Start has run.
			screen = GetComponent<Screen>();
			connectButton.OnClick += onConnect;
			closeButton.OnClick += Close;
		}

		void onConnect()
		{
			connectButton.enabled = false;
			FacebookManager.instance.login(player, new List<string>() { REQUIRED_FB_LOGIN_EMAIL }, onFacebookLoginSuccess, () => { connectButton.enabled = true; });
		}

		void onFacebookLoginSuccess()
		{
			if (onFacebookConnectDone != null)
			{
				onFacebookConnectDone();
			}
			Close();
		}

		public void Close()
		{
			screen.Close();
		}

		void OnDestroy()
		{
			connectButton.OnClick -= onConnect;
			closeButton.OnClick -= Close;
		}
	}
}
