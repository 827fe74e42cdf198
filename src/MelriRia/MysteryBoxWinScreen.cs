using System;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
	public class MysteryBoxWinScreen : MonoBehaviour
	{
		public tk2dUIItem closeButton;
		public AudioClip m_soundEffect;
		public GameObject amountGameObject;
		public GameObject m_winScreen;
		public GameObject m_openTheBoxScreen;

		private ITextComponent amountText;
		
		private GoTweenChain winChain;
		
		private Screen screen;
		
		private bool isAnimating;
		
		private bool winShown;
		
		private Action onCloseAction;
		
		public static void Construct(string resourceRequestTag, long winAmount, GameObject parent, Action onClose)
		{
			GameObject original = ResourceManager.sharedManager.LoadPrefab("MBWin/MysteryBoxScreen", resourceRequestTag);
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
			MysteryBoxWinScreen component = gameObject.GetComponent<MysteryBoxWinScreen> ();
			gameObject.transform.parent = parent.transform;
			component.Create (winAmount, onClose);
		}
		
		/// <summary>
		/// Runs after Awake, which Instantiate has already called, so the text and button looked up
		/// there are ready. The spin sound stopped here resumes in onCloseComplete only when
		/// onClose was given.
		/// </summary>
		private void Create(float winAmount, Action onClose)
		{
			this.amountText.text = Tools.getNumericFormatString(winAmount);
			this.onCloseAction = onClose;
			this.closeButton.OnClick += OnCloseClick;
			m_winScreen.SetActive (false);
			SoundManager.sharedManager().stopSpinSound();
		}
		
		private void Awake()
		{
			this.screen = GetComponent<Screen>();
			// Activated here because GetComponentInChildren skips inactive children by default;
			// Create hides it again.
			m_winScreen.SetActive (true);
			if(amountGameObject != null)
			{
				amountText = (ITextComponent) amountGameObject.GetComponentInChildren (typeof(ITextComponent));
			}
			closeButton = GetComponentInChildren<tk2dUIItem>();
		}

		private void showWinScreenAnimation()
		{
			this.isAnimating = true;
			this.winShown = true;
			this.winChain = new GoTweenChain();
			GoTween goTween = m_openTheBoxScreen.transform.scaleTo(0.4f, Vector3.zero, false);
			goTween.setOnCompleteHandler(delegate(AbstractGoTween t)
			                             {
				m_openTheBoxScreen.SetActive(false);
				m_winScreen.SetActive(true);
				// Starts from zero so the next tween in the chain grows it to full size.
				m_winScreen.transform.localScale = Vector3.zero;
				if(m_soundEffect != null)
				{
					SoundManager.sharedManager().playEffect(m_soundEffect);
				}
			});
			goTween.easeType = GoEaseType.SineOut;
			this.winChain.append(goTween);
			GoTween goTween2 = m_winScreen.transform.scaleTo(0.4f, Vector3.one, false);
			goTween2.easeType = GoEaseType.SineOut;
			this.winChain.append(goTween2);
			this.winChain.setOnCompleteHandler(delegate(AbstractGoTween t)
			                              {
				this.isAnimating = false;
			});
			this.winChain.play();
		}
		
		/// <summary>
		/// The first click starts the reveal and does not close. A click during the reveal jumps it
		/// to the end and closes in the same call.
		/// </summary>
		private void OnCloseClick()
		{
			if (this.isAnimating)
			{
				this.winChain.complete();
				this.isAnimating = false;
			}
			if (!this.winShown)
			{
				this.showWinScreenAnimation();
			}
			if (this.winShown && !this.isAnimating)
			{
				screen.Close(new Action (this.onCloseComplete));
			}
		}

		private void onCloseComplete()
		{
			if (this.onCloseAction != null)
			{
				SoundManager.sharedManager().playSpinSound();
				this.onCloseAction();
			}
		}
	}
}
