/*
 * Builds a promotional screen over one background texture. Create instantiates the prefab under a
 * parent and keeps the pack list, and Construct must then be called to lay clickable regions over
 * the background. A full-size region and a corner button close the screen. A bottom strip closes
 * it with onOpenCoinStore as the completion callback. One column per pack starts a billing
 * purchase whose callback maps the bought item back to its CoinPackData for onPurchase.
 */
namespace MelriRia
{
	using UnityEngine;
	using System.Collections.Generic;

	[RequireComponent(typeof(Screen))]
	public class DynamicNoMoreCoinsScreen : MonoBehaviour
	{

		[HideInInspector]
		private Screen screen;

		[SerializeField] 
		public GameObject backgroundObject;

		[SerializeField]
		public GameObject UIItemPrefab;

		[SerializeField]
		public GameObject closeButtonObject;

        public System.Action onOpenCoinStore;

        public System.Action<CoinPackData, string> onPurchase;

		List<CoinPackData> packs;

		void OnDestroy()
		{
            onOpenCoinStore = null;
		}

		public static DynamicNoMoreCoinsScreen Create(List<CoinPackData> coinPacks, Transform parent, string resourceRequestTag)
		{
			GameObject screenObject = ResourceManager.sharedManager.LoadPrefab(MelriRiaPath.Screens.DYNAMIC_NO_MORE_COINS_SCREEN, resourceRequestTag);
			GameObject instantiatedScreenObject = Instantiate(screenObject);
			instantiatedScreenObject.transform.parent = parent;
			DynamicNoMoreCoinsScreen screen = instantiatedScreenObject.GetComponent<DynamicNoMoreCoinsScreen>();
			screen.setCoinPacks(coinPacks);
			return screen;
		}

		private void setCoinPacks(List<CoinPackData> coinPacks)
		{
			packs = coinPacks;
		}

		public void Construct(Texture2D backgroundImage)
		{
			SpriteRenderer backgroundSprite = backgroundObject.GetComponent<SpriteRenderer>();
			backgroundSprite.sprite = Sprite.Create(
				backgroundImage,
				new Rect(0,0, backgroundImage.width, backgroundImage.height),
				new Vector2(0.5f, 0.5f),
				1
			);

			// A region covering the whole background, with no identifier and collider depth 1;
			// clicking it closes the screen.
			addButtonAt(backgroundSprite.transform.position, new Vector2(backgroundImage.width, backgroundImage.height), null, 1.0f, 
				(string id) => {
					screen.Close();
				}
			);
			// The sprite's pivot is at its centre, so adding half the width and height (integer
			// division) gives the top-right corner; the close button sits 40 units in from it at z
			// -5.
			Vector3 positionCenter = backgroundSprite.transform.localPosition + new Vector3(backgroundImage.width / 2, backgroundImage.height / 2);

			closeButtonObject.transform.localPosition = new Vector3(positionCenter.x - 40f, positionCenter.y - 40f, -5f);
			tk2dUIItem closeButtonItem = closeButtonObject.GetComponent<tk2dUIItem>();
			closeButtonItem.OnClick += () => {
				screen.Close();
			};

			// The bottom strip is one sixth of the image high. For a 600-high image the bottom
			// edge is 300 below the centre and the strip centre is 50 above that edge; height / 6
			// is integer division before the multiply.
			Vector3 bottomBarPosition = backgroundSprite.transform.position - new Vector3(0, backgroundImage.height * 0.5f);
			Vector3 centeredOn = bottomBarPosition + new Vector3(0, backgroundImage.height / 6 * 0.5f);

			addButtonAt(
				centeredOn, 
				new Vector2(backgroundImage.width, backgroundImage.height / 6),
				null, 2.0f, (string id) => {
					
					screen.Close(() => {
						if(onOpenCoinStore != null)
						{
							onOpenCoinStore();
						}
					});
				}
			);

			int count = packs.Count;
			for(int i = 0; i < count; i++)
			{
				// Splits the width into count equal columns and centres pack i in column i. With
				// width 1000 and 3 packs, 1000 / 6 truncates to 166, and the centres fall at -334,
				// -2 and 330 from the background centre.
				Vector3 packCenteredOn = backgroundSprite.transform.position 
					- new Vector3(backgroundImage.width * 0.5f, 0) 
					+ new Vector3(backgroundImage.width / (count * 2) * (i * 2 + 1), 0);

				addButtonAt(
					packCenteredOn, 
					new Vector2(backgroundImage.width / count, backgroundImage.height - (backgroundImage.height / 6 * 2)), 
					packs[i].coinPackTag, 
					2,
					onPurchaseCoins
				);
			}
		}

		private CoinPackData getCoinPackByTag(string coinPackTag)
		{
			return packs.Find(pack => pack.coinPackTag == coinPackTag);
		}

		private CoinPackData getCoinPackByTag(PurchasableItem item)
		{
			return packs.Find(pack => pack.coinPackTag == item.Id);
		}

		public void Close()
		{
			screen.Close();
		}

		/// <summary>
		/// Creates a new prefab instance parented to this screen and sizes its BoxCollider to the
		/// region, using z as the depth. A click forwards the stored identifier to onPress.
		/// </summary>
		void addButtonAt(Vector3 position, Vector2 size, string identifier, float z, System.Action<string> onPress)
		{
			GameObject uiItemInstance = Instantiate(UIItemPrefab);
			BoxCollider boxCollider = uiItemInstance.GetComponent<BoxCollider>();
			boxCollider.size = new Vector3(size.x, size.y, z);
			uiItemInstance.transform.position = position;
			uiItemInstance.transform.parent = this.transform;

			tk2dUIItem clickableButton = uiItemInstance.GetComponent<tk2dUIItem>();

			clickableButton.OnClick += () => {
				onPress(identifier);
			};
		}

		void Start()
		{
			screen = GetComponent<Screen>();
		}

		void onPurchaseCoins(string id)
		{
			// Clicks that arrive while the screen is closing start no purchase.
			if(!screen.isClosing)
			{
				BillingManager.sharedManager().Buy(id, (purchasedItem, reciept) => {
					CoinPackData pack = getCoinPackByTag(purchasedItem);
                    onPurchase(pack, reciept);
				});
			}
		}
	}
}
