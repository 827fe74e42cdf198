/*
 * Shows a store in which clicking a coin pack buys it at once. Create loads and parents the
 * prefab, copies the pack list from AppEnvironment, applies an optional background and puts the
 * coin texture on each pack button. Start later binds the close button and each pack button and
 * sets the pack tags and total-coin labels. A completed purchase plays a sound, records the
 * clicked button's position and passes the matching CoinPackData and receipt to onStorePurchase.
 */
namespace MelriRia
{
	using UnityEngine;
	using System.Collections.Generic;

	[RequireComponent(typeof(Screen))]
	public class OneClickCoinStoreScreen : MonoBehaviour, ICoinStoreScreen
	{
		[SerializeField]
		public tk2dUIItem closeButton;
		[SerializeField]
		public tk2dUIItem[] coinPackButtons;

		[SerializeField]
		public List<CoinPackData> coinPacks;

		[SerializeField]
		public SpriteRenderer background;

		//================================================================================
		//		MelriRia Logic
		//================================================================================

		private string resourceRequestTag = string.Empty;
		private Texture2D coinTexture;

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

		public static OneClickCoinStoreScreen Create(string resourceRequestTag, GameObject parent, Texture2D backgroundTexture, Texture2D coinTexture)
		{
			AnalyticsManager.sharedManager().reportEvent("O_COIN_STORE_OPENED", null);

			GameObject screenObject = ResourceManager.sharedManager.LoadPrefab(MelriRiaPath.Screens.ONE_CLICK_COIN_STORE_SCREEN, resourceRequestTag);
			GameObject instantiatedScreenObject = Instantiate(screenObject);
			OneClickCoinStoreScreen screen = instantiatedScreenObject.GetComponent<OneClickCoinStoreScreen>();

			screen.coinPacks = AppEnvironment.instance.getCoinPacks();


			instantiatedScreenObject.transform.parent = parent.transform;
			screen.resourceRequestTag = resourceRequestTag;

			if (backgroundTexture != null)
			{
				screen.background.sprite = Sprite.Create(backgroundTexture,
						new Rect(0, 0, backgroundTexture.width, backgroundTexture.height),
						new Vector2(0.5f, 0.5f), 1);
			}

			// coinPacks is assigned above, before setCoinImages walks it to decide how many
			// buttons get the texture; button i serves pack i.
			screen.coinTexture = coinTexture;
			screen.setCoinImages();

			return screen;
		}

		void Start ()
		{
			type = CoinStoreType.ONE_CLICK_COIN_STORE;
      		screen = GetComponent<Screen>();

		    closeButton.OnClick += onClose;

			// One button per pack by index, so coinPackButtons needs at least as many entries as
			// coinPacks.
			for(int i = 0; i < coinPacks.Count; i++)
			{
				tk2dUIItem packButton = coinPackButtons[i];
				OneClickCoinPackButton packButtonControl = packButton.GetComponent<OneClickCoinPackButton>();
				CoinPackData pack = coinPacks[i];

				packButtonControl.setCoinPackID(pack.coinPackTag);

				string totalCoinsAmount = Tools.getNumericFormatString(pack.totalCoins);

				packButtonControl.setDisplay(totalCoinsAmount);

				// The pack button is bound straight to onBuy; there is no separate selection step.
				packButton.OnClickUIItem += onBuy;
			}
		}

		private void setCoinImages()
		{
			for(int i = 0; i < coinPacks.Count; i++)
			{
				tk2dUIItem packButton = coinPackButtons[i];
				OneClickCoinPackButton packButtonControl = packButton.GetComponent<OneClickCoinPackButton>();
				packButtonControl.setImage(coinTexture);
			}
		}

		private void onItemPurchased(string purchasedItemID, string reciept, Vector3 purchasedItemPosition)
		{
			CoinPackData pack = coinPacks.Find(p => p.coinPackTag == purchasedItemID);
			// Recorded before onStorePurchase so handlers can read PurchasedItemPosition.
			this.purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(pack);

			onStorePurchase(pack, reciept);
		}

		private void onItemPurchased(PurchasableItem purchasedItem, string reciept, Vector3 purchasedItemPosition)
		{
			// Find returns null when no pack tag equals the item's Id, and that null is passed on.
			CoinPackData pack = coinPacks.Find(p => p.coinPackTag == purchasedItem.Id);
			this.purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(pack);

			onStorePurchase(pack, reciept);
		}

		private void onBuy(tk2dUIItem sender)
		{
			OneClickCoinPackButton packButton = sender.GetComponent<OneClickCoinPackButton>();
			BillingManager.sharedManager().Buy(packButton.coinPackID, (purchasedItem, reciept) => 
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("button.buy", resourceRequestTag));
				// sender is captured, so the purchase is credited to the position of the button
				// that started it.
				onItemPurchased(purchasedItem, reciept, sender.transform.position);
			});

			var eventProperties = new Dictionary<string, string>()
			{
				{"VC_PACK", packButton.coinPackID}
			};

			// Sent after Buy returns, with the tag of the clicked pack.
			AnalyticsManager.sharedManager().reportEvent("O_COIN_STORE_COINS_PACK_SELECTED", eventProperties);
		}
    
		void onClose()
		{
			// Closing starts before onCoinStoreClosed is raised.
			screen.Close();
			onCoinStoreClosed();
		}

		void OnDestroy()
		{
			// Clears the callback so the destroyed screen holds no reference to its target.
			onCoinStoreClosed = null;
		}
	}
}
