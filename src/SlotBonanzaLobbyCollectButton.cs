/*
 * Drives a lobby collect button. A press is forwarded to the OnCollectPress callback, Display
 * shows either nothing or a countdown string, and setEnabled swaps the enabled and disabled
 * visuals. A sprite pulses in scale until the component is destroyed.
 */
using System;
using UnityEngine;
using MelriRia;

public class SlotBonanzaLobbyCollectButton : MonoBehaviour
{
	//
	// Fields
	//
	public tk2dUIItem button;

	public GameObject textMeshGameObject;

	public GameObject collectSprite;

	public GameObject collectEnabled;

	public GameObject collectDisabled;

	public Action OnCollectPress;

	private ITextComponent _collectText;

	private GoTweenChain _scaleChain;

	//
	// Methods
	//
	private void Awake()
	{
		// The text component is resolved in Awake, so Display works even when it is called before
		// this component's Start.
		this._collectText = (this.textMeshGameObject.GetComponent(typeof(ITextComponent)) as ITextComponent);
	}

	private void Start()
	{
		// This is bound to OnDown, so the callback fires when the button is pressed rather than
		// when it is released.
		this.button.OnDown += new Action(this.onCollect);
		this.TweenCollectSprite();
	}

	private void TweenCollectSprite()
	{
		GoTweenChain scaleChain = new GoTweenChain().append(new GoTween(this.collectSprite.transform, 0.7f, new GoTweenConfig().addTweenProperty(new ScaleTweenProperty(0.9f * Vector2.one, false)), delegate(AbstractGoTween t)
		{
		}));
		// When this second half finishes, its handler builds a fresh chain, so the sprite shrinks
		// to 0.9 and returns to 1 every 1.4 seconds. _scaleChain is replaced each time, so
		// OnDestroy stops only the chain currently running.
		scaleChain.append(new GoTween(this.collectSprite.transform, 0.7f, new GoTweenConfig().addTweenProperty(new ScaleTweenProperty(Vector2.one, false)), delegate(AbstractGoTween t)
		{
			this.TweenCollectSprite();
		}));
		scaleChain.play();
		this._scaleChain = scaleChain;
	}

	private void onCollect()
	{
		this.OnCollectPress();
	}

	public void Display(bool canCollect, string newTimeString)
	{
		if (canCollect)
		{
			// When collecting is possible, the countdown text is cleared and newTimeString is
			// ignored.
			this._collectText.text = string.Empty;
		}
		else
		{
			this._collectText.text = newTimeString;
		}
	}

	public void setEnabled(bool isEnabled)
	{
		this.collectEnabled.SetActive(isEnabled);
		this.collectDisabled.SetActive(!isEnabled);
		this.button.enabled = isEnabled;
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
		if (this._scaleChain != null)
		{
			this._scaleChain.destroy();
			this._scaleChain = null;
		}
	}
}
