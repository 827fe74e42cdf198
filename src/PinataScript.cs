/*
 * Shows a pinata's damage state. Level 0 hides the overlay, and levels 1 and 2 show it with a
 * frame for each level. Level 3 hides the overlay and swaps the pinata's own SpriteRenderer to the
 * final sprite.
 */
using UnityEngine;

public class PinataScript : MonoBehaviour
{
	const uint maxDamageLevel = 3;

	public GameObject _damageSpriteObj;
	public Sprite _finalStageSprite;

	tk2dSprite _damageSprite;

	// Use this for initialization
	void Start()
	{
		_damageSprite = _damageSpriteObj.GetComponent<tk2dSprite>();
		SetDamageLevel(0);
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SetDamageLevel(uint level)
	{
		// Values above 3 match no case and leave the display as it was.
		switch (level)
		{
			case 0:
			_damageSpriteObj.SetActive(false);
			break;
			case 1:
			_damageSpriteObj.SetActive(true);
			_damageSprite.SetSprite("CabaretPinata_hit_0001");
			break;
			case 2:
			_damageSpriteObj.SetActive(true);
			_damageSprite.SetSprite("CabaretPinata_hit_0002");
			break;
			case 3:
			_damageSpriteObj.SetActive(false);
			GetComponent<SpriteRenderer>().sprite = _finalStageSprite;
			break;

		}
	}

}
