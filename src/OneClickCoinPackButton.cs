/*
 * Displays one coin pack in the one-click store. Awake finds the label's ITextComponent. The
 * owning screen then sets the pack tag, the total-coin text and, when a texture is given, the coin
 * sprite.
 */
using UnityEngine;

public class OneClickCoinPackButton : MonoBehaviour
{
	/*====================================================================================================
							                MEMBERS
	====================================================================================================*/
	[SerializeField]
	public GameObject totalCoinsAmountTextObj;
	ITextComponent totalCoinsAmountText;

	[SerializeField]
	public SpriteRenderer coinSprite;
	public string coinPackID { get; private set; }

	void Awake()
	{
		totalCoinsAmountText = getTextComponent(totalCoinsAmountTextObj);
	}

	public void setCoinPackID(string coinPackID)
	{
		this.coinPackID = coinPackID;
	}

	public void setDisplay(string totalCoinsAmountText)
	{
		this.totalCoinsAmountText.text = returnEmptyIfZeroString(totalCoinsAmountText);
	}

	public void setImage(Texture2D coinTexture)
	{
		// A null texture leaves the prefab's coin sprite in place.
		if(coinTexture != null)
		{
			coinSprite.sprite = Sprite.Create(coinTexture,
				new Rect(0, 0, coinTexture.width, coinTexture.height),
				new Vector2( 0.5f, 0.5f), 1 );
		}
	}

	private ITextComponent getTextComponent(GameObject gameObject)
	{
		return (ITextComponent)gameObject.GetComponent(typeof(ITextComponent));
	}

	/// <summary>
	/// Calls Equals on str, so str must not be null; exactly "0" becomes an empty label.
	/// </summary>
	private string returnEmptyIfZeroString(string str)
	{
		if(str.Equals("0"))
		{
			return string.Empty;
		}
		return str;
	}
}
