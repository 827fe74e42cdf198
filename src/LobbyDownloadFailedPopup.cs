using UnityEngine;
using System.Collections;

/// <summary>
/// Controller for the download failed popup.
/// Implements IDownloadFailedPopup interface.
/// </summary>
public class LobbyDownloadFailedPopup : MonoBehaviour, MelriRia.IDownloadFailedPopup
{
	public GameObject titleTextObject;
	ITextComponent titleText;
	public GameObject descriptionTexObject;
	ITextComponent descriptionText;
	Animator _animator;

	// Used as a flag to determine when the animator has reached the end of the PopIn animation.
	bool _hasCompletedPopInAimation = false;
	// Used as a flag to determine when the animator has reached the end of the PopOut animation.
	bool _hasCompletedPopOutAnimation = false;

	void Awake()
	{
		descriptionText = (ITextComponent)descriptionTexObject.GetComponent(typeof(ITextComponent));
		titleText = (ITextComponent)titleTextObject.GetComponent(typeof(ITextComponent));
		_animator = GetComponent<Animator>();
	}

	void Start()
	{

	}

	void Update()
	{

	}

	/// <summary>
	/// Only starts the sequence; the callback runs when the popup closes.
	/// </summary>
	public void Show(System.Action onPopupClose)
	{
		StartCoroutine(ShowPopupCoroutine(onPopupClose));
	}

	IEnumerator ShowPopupCoroutine(System.Action onPopupClose)
	{
		// Plays popOut first, waits a fixed 3 seconds, then plays popIn.
		PopOut();
		yield return new WaitForSeconds(3f);
		PopIn();

		// Waits one frame at a time until PopInAnimationCompletedEvent sets the flag. If it is
		// never called, the coroutine never ends.
		while (!_hasCompletedPopInAimation)
		{
			yield return null;
		}

		// The popup is destroyed only when a callback is given; with null it stays in the scene.
		if (onPopupClose != null)
		{
			// Destroy takes effect at the end of the frame, so the callback still runs after it.
			Destroy(gameObject);
			onPopupClose();
		}
	}

	void PopIn()
	{
		_animator.SetTrigger("popIn");
	}

	void PopOut()
	{
		_animator.SetTrigger("popOut");

	}

	public void SetText(string titleText, string descriptionText)
	{
		this.titleText.text = titleText;
		this.descriptionText.text = descriptionText;
	}

	/// <summary>
	/// Sets the flag that ShowPopupCoroutine polls; nothing else in this class sets it.
	/// </summary>
	public void PopInAnimationCompletedEvent()
	{
		_hasCompletedPopInAimation = true;
	}

	public void PopOutAnimationCompletedEvent()
	{
		_hasCompletedPopOutAnimation = true;
	}
}
