/*
 * Cross-fades between lobby machine previews by giving two render textures and a progress value to
 * the renderer's material. animate creates the target button's big theme prefab under one of two
 * texture spots, taking turns between them, and swaps the two textures on the material. It then
 * tweens progress from 0.7 to 0.2 over half a second. A request during a running wipe jumps that
 * tween to its end and stores the target, and the completion callback then animates to it. No more
 * than two created machines are kept.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace MelriRia
{
[RequireComponent (typeof (Renderer))]
public class WipeAnimator : MonoBehaviour
{
	private const string PROGRESS_PROP = "_progress";
	private const string TEX0_PROP = "_tex0";
	private const string TEX1_PROP = "_tex1";

	private float _progressProp = 0f;
	private Renderer _renderer;

	private GoTween _tween;
	private bool _isAnimating = false;

	private UnicornSlotsLobbyMachineButton _queuedWipeTarget;

	private UnicornSlotsLobbyMachineButton _currentTarget;
	private Queue<GameObject> instantiatedMachineObjects = new Queue<GameObject>();

	public GameObject textureSpot1;
	public RenderTexture themeRenderTexture1;
	public GameObject textureSpot2;
	public RenderTexture themeRenderTexture2;
	private bool useTexture1 = false;
	public AudioClip wipeSound;
	
	private float lastWipePlayTime = 0f;
	
	public float progressProp {
		get {
			return _progressProp;
		}
		// Writing the value sends it straight to the material's _progress uniform, which lets the
		// float tween on "progressProp" drive the shader.
		set {
			_progressProp = value;
			_renderer.material.SetFloat(PROGRESS_PROP, _progressProp);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// _renderer is assigned here, so progressProp and animate depend on Start having run
		// first.
		_renderer = GetComponent<Renderer>();
	}

	public void animate (UnicornSlotsLobbyMachineButton wipeTo, System.Action<UnicornSlotsLobbyMachineButton> onAnimationStart){
		// Asking for the machine that is already current does nothing.
		if (wipeTo == _currentTarget) {
			return;
		}
		
		if (_isAnimating) {
			_tween.complete();
			_tween.destroy();
			_queuedWipeTarget = wipeTo;
			return;
		}

		_currentTarget = wipeTo;

		// Initialize machine.
		GameObject machineObject = _currentTarget.createBigThemePrefab();
		instantiatedMachineObjects.Enqueue(machineObject);

		// Destroy old machine.
		if (instantiatedMachineObjects.Count > 2) {
			GameObject oldMachine = instantiatedMachineObjects.Dequeue();
			Destroy(oldMachine);
		}

		// The first call sets useTexture1 to true, parents the machine under textureSpot2 and sets
		// themeRenderTexture2 as _tex1. The next call uses textureSpot1 and sets
		// themeRenderTexture1 as _tex1.
		useTexture1 = !useTexture1;

		// Set parent.
		if (useTexture1){
			machineObject.transform.parent = textureSpot2.transform;
			_renderer.material.SetTexture(TEX0_PROP, themeRenderTexture1);
			_renderer.material.SetTexture(TEX1_PROP, themeRenderTexture2);
		} else{
			machineObject.transform.parent = textureSpot1.transform;
			_renderer.material.SetTexture(TEX0_PROP, themeRenderTexture2);
			_renderer.material.SetTexture(TEX1_PROP, themeRenderTexture1);
		}
		machineObject.transform.position = Vector3.zero;
		machineObject.transform.localPosition = Vector3.zero;

		// Set initial uniform values.
		progressProp = 0.7f;

		// With only one machine there is nothing to wipe from, so progress jumps straight to its
		// end value of 0.2.
		if(instantiatedMachineObjects.Count > 1) {

			if(wipeSound) {
				float timeSinceWipeStart = Time.time - lastWipePlayTime;
	
				// The sound is rate limited. For example, wipes starting at 1.0 s and 1.15 s play
				// it only once, because the gap is not over 0.2 s.
				if(timeSinceWipeStart > 0.2f) {
					lastWipePlayTime = Time.time;
					SoundManager.sharedManager().playEffect(wipeSound);
				}
			}
			// Setup animation config
			GoTweenConfig config = new GoTweenConfig();
			config.setEaseType(GoEaseType.Linear);
			config.addTweenProperty(new FloatTweenProperty("progressProp", 0.2f));

			// Setup tween.
			_isAnimating = true;

			_tween = new GoTween(this, 0.5f, config, delegate(AbstractGoTween tween) {
				_isAnimating = false;

				if (_queuedWipeTarget != null) {
					// The queued target is replayed through animate, which sets _isAnimating again
					// when a wipe starts.
					animate(_queuedWipeTarget, onAnimationStart);
					_queuedWipeTarget = null;
				}
			});
			
			Go.addTween(_tween);
		} else {
			progressProp = 0.2f;
		}

		// Execute "did transition" event.
		onAnimationStart(wipeTo);
	}

}}
