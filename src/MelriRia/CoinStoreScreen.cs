/*
 * Coin store screen. Create reports the opening, instantiates the store prefab under a parent and
 * fills it with the app's coin packs, and Start binds each pack to a button and wires the close
 * button. Pressing a pack starts a purchase through the billing manager. On success a sound plays,
 * the pressed button's position is kept for PurchasedItemPosition, and the pack matching the
 * purchased item's id is passed with the receipt to onStorePurchase. Closing closes the screen and
 * then calls onCoinStoreClosed.
 */
namespace MelriRia
{
	using UnityEngine;
	using System.Collections.Generic;

	[RequireComponent(typeof(Screen))]
	public class CoinStoreScreen : MonoBehaviour, ICoinStoreScreen
	{
		[SerializeField]
		public tk2dUIItem closeButton;
		[SerializeField]
		public tk2dUIItem[] coinPackButtons;

		[SerializeField]
		public List<CoinPackData> coinPacks;

		private string resourceRequestTag = string.Empty;
		private Screen screen;

		public Vector3 PurchasedItemPosition
		{
			get
			{
				return purchasedItemPosition;
			}
		}
		private Vector3 purchasedItemPosition = Vector3.zero;

		public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
		public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }
		public CoinStoreType type { get; private set; }

		public static CoinStoreScreen Create(string resourceRequestTag, GameObject parent)
		{
			AnalyticsManager.sharedManager().reportEvent("COIN_STORE_OPENED", null);

			GameObject screenObject = ResourceManager.sharedManager.LoadPrefab(MelriRiaPath.Screens.COIN_STORE_SCREEN, resourceRequestTag);
			GameObject instantiatedScreenObject = Instantiate(screenObject);
			CoinStoreScreen screen = instantiatedScreenObject.GetComponent<CoinStoreScreen>();

			// Packs are set here, before Start runs, because Start reads them to fill the buttons.
			screen.coinPacks = AppEnvironment.instance.getCoinPacks();

			instantiatedScreenObject.transform.parent = parent.transform;
			screen.resourceRequestTag = resourceRequestTag;

			return screen;
		}

		void Start()
		{
			type = CoinStoreType.COIN_STORE;
			screen = GetComponent<Screen>();

			closeButton.OnClick += onClose;

			// Buttons and packs pair by index, and extras on either side stay unbound; with 4
			// packs and 6 buttons, only buttons 0 to 3 get packs.
			for (int i = 0; i < coinPacks.Count && i < coinPackButtons.Length; i++)
			{
				tk2dUIItem packButton = coinPackButtons[i];
				HorizontalCoinPackButton packButtonControl = packButton.GetComponent<HorizontalCoinPackButton>();
				CoinPackData pack = coinPacks[i];

				packButtonControl.setCoinPackID(pack.coinPackTag);
				packButtonControl.setDisplay(Tools.getNumericFormatString(pack.coins), Tools.getNumericFormatString(pack.freeCoins),
					Tools.getNumericFormatString(pack.totalCoins), "$" + pack.dollars.ToString());

				packButton.OnClickUIItem += onBuy;
			}
		}

		private void onItemPurchased(PurchasableItem purchasedItem, string reciept, Vector3 purchasedItemPosition)
		{
			CoinPackData pack = coinPacks.Find(p => p.coinPackTag == purchasedItem.Id);
			this.purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(pack);

			onStorePurchase(pack, reciept);
		}

		private void onBuy(tk2dUIItem sender)
		{
			HorizontalCoinPackButton packButton = sender.GetComponent<HorizontalCoinPackButton>();
			// Only the success callback plays the buy sound and reports the purchase, while the
			// analytics event below is reported on every press whether or not the purchase
			// succeeds.
			BillingManager.sharedManager().Buy(packButton.coinPackID, (purchasedItem, reciept) =>
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("button.buy", resourceRequestTag));
				onItemPurchased(purchasedItem, reciept, sender.transform.position);
			});

			var eventProperties = new Dictionary<string, string>()
			{
				{"VC_PACK", packButton.coinPackID}
			};

			AnalyticsManager.sharedManager().reportEvent("COIN_STORE_COINS_PACK_SELECTED", eventProperties);
		}

		void onClose()
		{
			screen.Close();
			onCoinStoreClosed();
		}

		void OnDestroy()
		{
			// Clearing the close callback stops the destroyed screen from holding on to its
			// subscriber.
			onCoinStoreClosed = null;
		}
	}
}
