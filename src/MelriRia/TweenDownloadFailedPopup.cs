/*
 * Shows a download failure message. It scales its graphics from zero up to full size, holds them
 * for three seconds and scales them back to zero. It then destroys the object and invokes the
 * close callback, and SetText fills the title and description beforehand.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class TweenDownloadFailedPopup : MonoBehaviour, IDownloadFailedPopup
	{
		public GameObject titleTextObject;
		ITextComponent titleText;
		public GameObject descriptionTexObject;
		ITextComponent descriptionText;

		public GameObject popupGraphics;

		void Awake()
		{
			descriptionText = (ITextComponent)descriptionTexObject.GetComponent(typeof(ITextComponent));
			titleText = (ITextComponent)titleTextObject.GetComponent(typeof(ITextComponent));

			// Starts at zero scale so the popup is invisible until Show runs.
			popupGraphics.transform.localScale = Vector3.zero;
		}

		void Start()
		{

		}

		public void Show(System.Action onPopupClose)
		{
			var chain = new GoTweenChain();

			GoTween popupGraphicsScaleUpChain = popupGraphics.transform.scaleTo(0.5f, Vector3.one);
			popupGraphicsScaleUpChain.easeType = GoEaseType.BackOut;
			chain.append(popupGraphicsScaleUpChain);

			chain.appendDelay(3f);

			GoTween popupGraphicsScaleDownChain = popupGraphics.transform.scaleTo(0.5f, Vector3.zero);
			popupGraphicsScaleDownChain.easeType = GoEaseType.BackIn;
			chain.append(popupGraphicsScaleDownChain);

			// onPopupClose is called with no null check, about four seconds after play: 0.5
			// seconds up, 3 held and 0.5 down.
			chain.setOnCompleteHandler(delegate(AbstractGoTween tween)
			{
				Destroy(gameObject);
				onPopupClose();
			});

			chain.play();
		}

		public void SetText(string titleText, string descriptionText)
		{
			this.titleText.text = titleText;
			this.descriptionText.text = descriptionText;
		}
	}
}
