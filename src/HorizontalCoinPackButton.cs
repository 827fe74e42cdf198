/*
 * Displays one coin pack inside the horizontal store. Awake looks up an ITextComponent on each of
 * the four serialized objects. The owning screen then stores the pack tag with setCoinPackID,
 * fills the labels with setDisplay and reads back a selector position.
 */
using UnityEngine;

public class HorizontalCoinPackButton : MonoBehaviour
{
	/*====================================================================================================
							                MEMBERS
	====================================================================================================*/
	[SerializeField]
	public GameObject coinAmountTextObj;
	ITextComponent coinAmountText;

	[SerializeField]
	public GameObject freeCoinsTextObj;	
	ITextComponent freeCoinsText;

	[SerializeField]
	public GameObject totalCoinsTextObj;
	ITextComponent totalCoinsText;

	[SerializeField]
	public GameObject priceTextObj;
	ITextComponent priceText;

	public string coinPackID { get; private set; }

	void Awake()
	{
		coinAmountText = getTextComponent(coinAmountTextObj);
		freeCoinsText = getTextComponent(freeCoinsTextObj);
		totalCoinsText = getTextComponent(totalCoinsTextObj);
		priceText = getTextComponent(priceTextObj);
	}

	public void setCoinPackID(string coinPackID)
	{
		this.coinPackID = coinPackID;
	}

	/// <summary>
	/// Returns the button's world position moved by -1 on z; the store places its selector sprite
	/// here.
	/// </summary>
	public Vector3 getPositionForSelectionBar()
	{
		return this.gameObject.transform.position + new Vector3(0, 0, -1);
	}

	public void setDisplay(string coinAmountText, string freeCoinsText, string totalCoinsText, string priceText)
	{
		this.coinAmountText.text = returnEmptyIfZero(coinAmountText);
		this.freeCoinsText.text = returnEmptyIfZero(freeCoinsText);
		this.totalCoinsText.text = totalCoinsText;
		this.priceText.text = priceText;
	}

	private static ITextComponent getTextComponent(GameObject gameObject)
	{
		return (ITextComponent)gameObject.GetComponent(typeof(ITextComponent));
	}

	/// <summary>
	/// Compares from the literal side, so a null string passes through unchanged; exactly "0"
	/// becomes empty, while "00" stays as it is.
	/// </summary>
	private string returnEmptyIfZero(string str)
	{
		if("0".Equals(str))
		{
			str = string.Empty;
		}
		return str;
	}
}
