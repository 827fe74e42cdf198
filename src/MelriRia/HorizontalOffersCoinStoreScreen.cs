/*
 * Shows a horizontal store where the player picks a coin pack and then presses a separate buy
 * button. Create loads and parents the prefab, copies the pack list and default pack tag from
 * AppEnvironment, applies optional textures and hides the selector. Start then binds one button
 * per pack, up to the number of buttons, preselects a pack and fills the labels. onSelect and
 * onBuy share coinPackTag and selectedItemPosition. A completed purchase records its position
 * before raising onStorePurchase.
 */
namespace MelriRia
{
	using UnityEngine;
	using System.Collections.Generic;

	[RequireComponent(typeof(Screen))]
	public class HorizontalOffersCoinStoreScreen : MonoBehaviour, ICoinStoreScreen
	{
		[SerializeField]
		public tk2dUIItem closeButton;
		[SerializeField]
		public tk2dUIItem buyButton;
		[SerializeField]
		public tk2dUIItem[] coinPackButtons;

		[SerializeField]
		public List<CoinPackData> coinPacks;

		[SerializeField]
		public SpriteRenderer background;
		[SerializeField]
		public SpriteRenderer selector;

		private Screen screen;

		//================================================================================
		//		MelriRia Logic
		//================================================================================
		public Vector3 PurchasedItemPosition
		{
			get
			{
				return purchasedItemPosition;
			}
		}

		private Vector3 purchasedItemPosition;
		/// <summary>
		/// Stays zero until a pack is clicked; onBuy treats zero as unset.
		/// </summary>
		private Vector3 selectedItemPosition = Vector3.zero;

		public CoinStoreManager.OnStorePurchase onStorePurchase { get; set; }
		public CoinStoreManager.OnCoinStoreClosed onCoinStoreClosed { get; set; }
		public CoinStoreType type { get; private set; }

		private string coinPackTag;
		private string defaultCoinPackTag = string.Empty;
		private string resourceRequestTag = string.Empty;


		public static HorizontalOffersCoinStoreScreen Create(string resourceRequestTag, GameObject parent, Texture2D backgroundTexture, Texture2D selectorTexture)
	    {
			AnalyticsManager.sharedManager().reportEvent("H_COIN_STORE_OPENED", null);

			GameObject screenObject = ResourceManager.sharedManager.LoadPrefab(MelriRiaPath.Screens.HORIZONTAL_OFFERS_COIN_STORE_SCREEN, resourceRequestTag);
			GameObject instantiatedScreenObject = Instantiate(screenObject);
			HorizontalOffersCoinStoreScreen screen = instantiatedScreenObject.GetComponent<HorizontalOffersCoinStoreScreen>();

			screen.coinPacks = AppEnvironment.instance.getCoinPacks();
			screen.defaultCoinPackTag = AppEnvironment.instance.getDefaultCoinPack();

			instantiatedScreenObject.transform.parent = parent.transform;
			screen.resourceRequestTag = resourceRequestTag;

			// Both textures must be present for either to be applied; otherwise the prefab's
			// sprites stay.
			if (backgroundTexture != null && selectorTexture!= null)
			{
				screen.background.sprite = Sprite.Create(backgroundTexture,
						new Rect(0, 0, backgroundTexture.width, backgroundTexture.height),
						new Vector2(0.5f, 0.5f), 1);

				screen.selector.sprite = Sprite.Create(selectorTexture,
						new Rect(0, 0, selectorTexture.width, selectorTexture.height),
						new Vector2(0.5f, 0.5f), 1);
			}

			screen.selector.gameObject.SetActive(false);

			return screen;
	    }
	    
	    void Start ()
	    {
			type = CoinStoreType.HORIZONTAL_OFFERS_COIN_STORE;

        	buyButton.OnClickUIItem += onBuy;
      		screen = GetComponent<Screen>();

		  	closeButton.OnClick += onClose;

			// The default tag counts only if it begins with "coin.pack" and some pack tag ends
			// with it; otherwise the first pack is preselected.
			bool isValidDefault = isValidCoinPack(defaultCoinPackTag);

			for(int i = 0; i < coinPacks.Count; i++)
			{
				// Packs beyond the number of buttons get no button.
				if(i >= coinPackButtons.Length)
				{
					break;
				}
			
				tk2dUIItem packButton = coinPackButtons[i];
				HorizontalCoinPackButton packButtonControl = packButton.GetComponent<HorizontalCoinPackButton>();
				CoinPackData pack = coinPacks[i];

				packButtonControl.setCoinPackID(pack.coinPackTag);
			
				if(isValidDefault)
				{
					// Matches by suffix. If several tags end with the default, each is selected in
					// turn, and the last one keeps the selector and coinPackTag.
					if(pack.coinPackTag.EndsWith(defaultCoinPackTag))
					{
						coinPackTag = pack.coinPackTag;
						setSelected(packButtonControl);
					}
				}
				else 
				{
					if(i == 0)
					{
						coinPackTag = pack.coinPackTag;
						setSelected(packButtonControl);
					}
				}

				// The labels are the pack's coins, free coins and total, each formatted by Tools,
				// and the price as "$" followed by the default string of dollars.
				string totalCoins = Tools.getNumericFormatString(pack.totalCoins);
				string freeCoins = Tools.getNumericFormatString(pack.freeCoins);
				string price = "$" + pack.dollars.ToString();

				int coins = pack.coins;
				string coinAmount = Tools.getNumericFormatString(coins);;
            
				packButtonControl.setDisplay(coinAmount, freeCoins, totalCoins, price);
				packButton.OnClickUIItem += onSelect;
			}
	    }

		private void onItemPurchased(string purchasedItemID, string reciept, Vector3 purchasedItemPosition)
		{
			CoinPackData pack = coinPacks.Find(p => p.coinPackTag == purchasedItemID);
			// Stored before the callback so handlers reading PurchasedItemPosition see this
			// purchase's position.
			this.purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(pack);

			onStorePurchase(pack, reciept);
		}

		/// <summary>
		/// Same as the string overload, but matches pack tags against the item's Id.
		/// </summary>
		private void onItemPurchased(PurchasableItem purchasedItem, string reciept, Vector3 purchasedItemPosition)
		{
			CoinPackData pack = coinPacks.Find(p => p.coinPackTag == purchasedItem.Id);
			this.purchasedItemPosition = purchasedItemPosition;
			LogManager.sharedManager.Log(pack);

			onStorePurchase(pack, reciept);
		}

		private void onSelect(tk2dUIItem sender)
		{
			HorizontalCoinPackButton packButton = sender.GetComponent<HorizontalCoinPackButton>();
			setSelected(packButton);
			coinPackTag = packButton.coinPackID;

			selectedItemPosition = sender.transform.position;
		}

		private void onBuy(tk2dUIItem sender)
		{
			// The callback plays the buy sound, then falls back to the buy button's position when
			// no pack was clicked. A pack preselected by Start leaves selectedItemPosition at
			// zero.
			BillingManager.sharedManager().Buy(coinPackTag, (purchasedItem, reciept) => 
			{
				SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("button.buy", resourceRequestTag));

				if(selectedItemPosition == Vector3.zero)
				{
					selectedItemPosition = sender.transform.position;
				}

				onItemPurchased(purchasedItem, reciept, selectedItemPosition);
			});

			var eventProperties = new Dictionary<string, string>()
			{
				{"VC_PACK", coinPackTag}
			};

			// Reported once Buy returns, whether or not the purchase callback has run.
			AnalyticsManager.sharedManager().reportEvent("H_COIN_STORE_COINS_PACK_SELECTED", eventProperties);
		}

		private bool isValidCoinPack(string coinPack)
		{
			if(coinPack == null || !coinPack.StartsWith("coin.pack"))
			{
				return false;
			}

			foreach(CoinPackData pack in coinPacks)
			{
				if(pack.coinPackTag.EndsWith(coinPack))
				{
					return true;
				}
			}
			return false;
		}

		private void setSelected(HorizontalCoinPackButton button)
		{
			selector.transform.position = button.getPositionForSelectionBar();
			selector.gameObject.SetActive(true);
		}

		void onClose()
		{
			// Closing starts before listeners are told the store closed.
			screen.Close();
			onCoinStoreClosed();
		}

		void OnDestroy()
		{
			onCoinStoreClosed = null;
		}
	}
}
