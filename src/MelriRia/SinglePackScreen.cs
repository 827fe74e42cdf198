/*
 * Shows a promotion for one coin pack over a background texture. Construct takes the pack from
 * SinglePackDealData, builds the background sprite, pins the close button near the top-right
 * corner and stretches the buy button over the bottom sixth. Start wires the buy button. A
 * completed purchase closes the screen and then hands the pack and receipt to onPurchase.
 */
namespace MelriRia
{
	using UnityEngine;

	[RequireComponent(typeof(Screen))]
	public class SinglePackScreen : MonoBehaviour, IPromotionScreen
	{
		[HideInInspector]
		private Screen screen;

		[SerializeField] 
		public GameObject backgroundObject;

		[SerializeField]
		public tk2dUIItem button;

		[SerializeField]
		public GameObject closeButtonObject;

		public System.Action<CoinPackData, string> onPurchase;

		CoinPackData coinPack;

		void Start ()
    	{
	      	screen = GetComponent<Screen>();
			button.OnClick += OnBuy;
    	}

		public void Construct(Texture2D backgroundImage, IPromotionData promotionData, Player player = null)
		{
			// promotionData is expected to be a SinglePackDealData; the as cast gives null for any
			// other type.
			SinglePackDealData dealData = promotionData as SinglePackDealData;
			coinPack = dealData.coinPack;

			SpriteRenderer backgroundSprite = backgroundObject.GetComponent<SpriteRenderer>();
			backgroundSprite.sprite = Sprite.Create(
				backgroundImage,
				new Rect(0,0, backgroundImage.width, backgroundImage.height),
				new Vector2(0.5f, 0.5f),
				1
			);

			Vector3 positionCenter = backgroundSprite.transform.localPosition + new Vector3(backgroundImage.width / 2, backgroundImage.height / 2);

			closeButtonObject.transform.localPosition = new Vector3(positionCenter.x - 40f, positionCenter.y - 40f, -5f);
			tk2dUIItem closeButtonItem = closeButtonObject.GetComponent<tk2dUIItem>();
			closeButtonItem.OnClick += () => {
				Close();
			};


			Vector3 bottomBarPosition = backgroundSprite.transform.position - new Vector3(0, backgroundImage.height * 0.5f);
			// For a 600-high image the strip is 100 high and centred 250 below the background
			// centre; the buy collider covers it at depth 0.01.
			Vector3 centeredOn = bottomBarPosition + new Vector3(0, backgroundImage.height / 6 * 0.5f);
			
			button.gameObject.transform.position = centeredOn;
			BoxCollider collider = button.gameObject.GetComponent<BoxCollider>();
			collider.size = new Vector3(backgroundImage.width, backgroundImage.height / 6, 0.01f);
		}

		private void OnBuy()
		{
			BillingManager.sharedManager().Buy(coinPack.coinPackTag, (purchasedItem, reciept) => {
				Close();

                onPurchase(coinPack, reciept);
			});
		}

		public void Close()
		{                               
			screen.Close();
		}
	}
}
