/*
 * Animates a UI panel in when it starts and out when it is closed, using Go tweens. Start makes
 * the optional fade layer fully transparent and fades it to fadeAmount. It can also shift the
 * panel back by slideInMovement and tween it home, or shrink it and grow it back. It then
 * registers with ScreenManager, which sets its depth and subscribes to onClose. Close runs once
 * per screen: it either tweens out by slideOutMovement first or finishes at once, and in both
 * cases it runs the caller's callback, raises onClose and destroys the GameObject.
 */
namespace MelriRia {
	using UnityEngine;

	using MethodInvoker = System.Action;

	[RequireComponent(typeof(BoxCollider))]
	public class Screen : MonoBehaviour {
		/// <summary>
		/// Raised from Close with the closing screen; ScreenManager subscribes here to drop the
		/// screen from its stack.
		/// </summary>
		public delegate void CloseDelegate(Screen screen);
		public delegate void FinishSlideIn();
		public delegate void FinishSlideOut();
		public event CloseDelegate onClose;
		public event FinishSlideIn onFinishSlideIn;
		public event FinishSlideOut onFinishSlideOut;

		public bool slidesIn;
		public Vector3 slideInMovement;

		public bool slidesOut;
		public Vector3 slideOutMovement;
		public GoEaseType slideOutEase;

		public bool scalesIn;

		/// <summary>
		/// Target alpha the fade layer reaches over fadeDuration seconds after Start; 0.5 gives a
		/// half-opaque layer.
		/// </summary>
		public float fadeAmount = 0.5f;
		public float fadeDuration = 0.5f;
		public SpriteRenderer fadeLayer;

		/// <summary>
		/// Falls back to this GameObject in Start when left unassigned.
		/// </summary>
		public GameObject objectToAnimate;
		public bool isTopScreen;

        void OnDestroy() {
            onClose = null;
            onFinishSlideIn = null;
            onFinishSlideOut = null;
            fadeLayer = null;
            objectToAnimate = null;
		}
		
		/// <summary>
		/// Set by the first Close call so any later call returns without animating or destroying
		/// again.
		/// </summary>
		public bool isClosing { get; private set; }

		public void Start () {
			isClosing = false;

			if (objectToAnimate == null) {
				objectToAnimate = gameObject;
			}

			// Fade in existing layer
			if (fadeLayer != null) {
				// Alpha is zeroed first so the fade always starts from transparent, whatever alpha
				// the prefab was saved with.
				fadeLayer.color = new Color(fadeLayer.color.r, fadeLayer.color.g, fadeLayer.color.b, 0f);
				Fade(fadeLayer, fadeDuration, fadeAmount, delegate {});
			}

			if (slidesIn) {
				// With slideInMovement (0,-5,0) the object starts 5 units higher and the 0.5 s
				// tween moves it 5 units down.
				objectToAnimate.transform.position += -slideInMovement;  // Tween will bring it back to where it should be
				
				GoTweenConfig tweenConfig = new GoTweenConfig()
					.addTweenProperty( new PositionTweenProperty( slideInMovement, true, true) )
					.setEaseType( GoEaseType.BackOut );
				GoTween tween = new GoTween(objectToAnimate.transform, 0.5f, tweenConfig, delegate(AbstractGoTween tween) {
					if (onFinishSlideIn != null) {
						onFinishSlideIn();
					}
				});
				Go.addTween(tween);
			}

			if (scalesIn) {
				GoTweenConfig tweenConfig = new GoTweenConfig()
					.addTweenProperty( new ScaleTweenProperty(transform.localScale) )
					.setEaseType( GoEaseType.BackIn );
				// The target scale was read from this transform before the shrink below, so the
				// object grows from 0.2 back to its prefab scale.
				GoTween	tween = new GoTween(objectToAnimate.transform, 0.5f, tweenConfig, delegate(AbstractGoTween tween) {
					
				});
				Go.addTween(tween);	
				objectToAnimate.transform.localScale = new Vector3(0.2f, 0.2f, 0);
			}
			
			// Registration comes last; the manager then overwrites the z position and hooks
			// onClose.
			ScreenManager.sharedManager().pushScreen(this);
		}

		/// <summary>
		/// Close the Screen after fadeDuration seconds. The optional delegate will be invoked after the close has ended.
		/// </summary>
		public void Close(MethodInvoker onAnimationComplete) {
			if (isClosing) {
				return;
			}
			isClosing = true;

			if (slidesOut) {
				// Fade out existing layer
				if (fadeLayer != null) {
					Fade(fadeLayer, fadeDuration, 0, delegate {});
				}
								
				GoTweenConfig tweenConfig = new GoTweenConfig()
					.addTweenProperty( new PositionTweenProperty( slideOutMovement, true, true) )
					.setEaseType(slideOutEase);
				// Order inside the completion is callback, onClose, Destroy, then
				// onFinishSlideOut; Unity defers Destroy to the end of the frame, so the last
				// event still runs.
				GoTween	tween = new GoTween(objectToAnimate.transform, 0.5f, tweenConfig, delegate(AbstractGoTween tween) {
					onAnimationComplete();
					onClose(this);
					Destroy(gameObject);

					if (onFinishSlideOut != null) {
						onFinishSlideOut();
					}
				});
				Go.addTween(tween);
			} else {
				// Without slidesOut the fade layer is not faded out and the screen closes in this
				// same frame.
				onAnimationComplete();
				onClose(this);
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// Tweens only alpha toward newAlpha, keeping the current RGB, linearly over duration, then
		/// calls onCompletion.
		/// </summary>
		private void Fade(SpriteRenderer target, float duration, float newAlpha, MethodInvoker onCompletion) {
			GoTweenConfig tweenConfig = new GoTweenConfig()
				.setEaseType(GoEaseType.Linear)
				.addTweenProperty(new ColorTweenProperty(new Color(target.color.r,
				                                                      target.color.g,
				                                                      target.color.b,
				                                                      newAlpha)));
			GoTween tween = new GoTween(target, duration, tweenConfig, delegate(AbstractGoTween tween) {
				onCompletion();
			});
			
			Go.addTween(tween);
		}
		
		public void Close() {
			// An empty delegate lets Close call onAnimationComplete without a null check.
			Close(delegate { });
		}
	}

}
