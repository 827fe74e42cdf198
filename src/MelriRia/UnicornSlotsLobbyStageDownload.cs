/*
 * Drives the lobby's stage download indicator. StartDownloadSequence resets colours and scale,
 * fades the mask in, shows the group and sets progress to zero. SetProgress then clips the
 * progress sprite horizontally to the downloaded fraction. FinishDownloadSequence runs an exit
 * flow that scales the progress sprite up while fading it and the mask to transparent, then
 * deactivates the group when the flow completes. RunTextFadeAnimation loops the downloading text
 * between grey and white.
 */
using UnityEngine;
namespace MelriRia
{
public class UnicornSlotsLobbyStageDownload : MonoBehaviour
{
	public GameObject _stageDownloadGroup;
	public GameObject _downloadingTextObject;
	public tk2dClippedSprite _downloadProgressSprite;
	public tk2dSprite _downloadMask;
	float animtionTime = 0.3f;
	
	void Awake() {
	}

	/// <summary>
	/// Each step takes one second, from white to half grey and back. setIterations(-1) makes the
	/// chain repeat without end.
	/// </summary>
	void RunTextFadeAnimation () {
		Color blackColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		GoTweenConfig textAnimationOutConfig = new GoTweenConfig();
		ColorTweenProperty colorTextPropertyOut = new ColorTweenProperty("color", blackColor);
		textAnimationOutConfig.addTweenProperty(colorTextPropertyOut);
		textAnimationOutConfig.setEaseType(GoEaseType.SineInOut);
		GoTween textTweenOut = new GoTween(_downloadingTextObject, 1, textAnimationOutConfig, delegate(AbstractGoTween t) {
			//nothing to do
		});

		GoTweenConfig textAnimationInConfig = new GoTweenConfig();
		ColorTweenProperty colorTextPropertyIn = new ColorTweenProperty("color", new Vector4(1f, 1f, 1f, 1f));
		textAnimationInConfig.addTweenProperty(colorTextPropertyIn);
		textAnimationInConfig.setEaseType(GoEaseType.SineInOut);
		GoTween textTweenIn = new GoTween(_downloadingTextObject, 1, textAnimationInConfig, delegate(AbstractGoTween t) {
			//nothing to do
		});
		GoTweenCollectionConfig chainConfig = new GoTweenCollectionConfig();
		chainConfig.setIterations(-1);
		GoTweenChain chain = new GoTweenChain(chainConfig);
		chain.append(textTweenOut);
		chain.append(textTweenIn);
		chain.play();

	}
	
	void runExitAnimation () {
		// The target is white with zero alpha, so both tweens fade to transparent instead of
		// changing hue.
		Color whiteColor = new Color(1f, 1f, 1f, 0f);
		GoTweenFlow flow = new GoTweenFlow();
		GoTweenConfig exitAnimationTweenConfig = new GoTweenConfig();
		ColorTweenProperty colorPropertyUpdate = new ColorTweenProperty("color", whiteColor);
		exitAnimationTweenConfig.addTweenProperty(colorPropertyUpdate);
		exitAnimationTweenConfig.setEaseType(GoEaseType.ExpoOut);
		
		GoTween downloadProgressSpriteTween = new GoTween(_downloadProgressSprite, animtionTime, exitAnimationTweenConfig, delegate(AbstractGoTween t) {
			//nothing to do
		});

		GoTween maskTween = new GoTween(_downloadMask, animtionTime, exitAnimationTweenConfig, delegate(AbstractGoTween t) {
			//nothing to do
		});

		// All three entries are inserted at time 0, so the scale-up to 2 and both fades run in
		// parallel over animtionTime (0.3 s).
		flow.insert(0f, _downloadProgressSprite.gameObject.transform.scaleTo(animtionTime, 2f));
		flow.insert(0f, downloadProgressSpriteTween);
		flow.insert(0f, maskTween);
		
		// The group is hidden only after the flow finishes, so the fade stays visible. The sprite
		// is left transparent at double scale, which is why StartDownloadSequence resets it.
		flow.setOnCompleteHandler((tween) =>
		{
			SetVisibility(false);
		});

		flow.play();
	}

	void SetVisibility(bool show) {
		// Without an assigned group, visibility calls do nothing instead of failing.
		if (_stageDownloadGroup != null) {
			_stageDownloadGroup.SetActive(show);
		}
	}
	
	public void StartDownloadSequence () {
		Color whiteColor = new Color(1f, 1f, 1f, 1f);
		// The mask starts transparent and the tween below brings it to opaque white. The sprite's
		// colour and scale are restored from whatever the exit animation left.
		_downloadMask.color = new Color(1f, 1f, 1f, 0f);
		_downloadProgressSprite.color = new Color(1f, 1f, 1f, 1f);
		_downloadProgressSprite.gameObject.transform.localScale = Vector3.one;

		GoTweenConfig mainTweenCconfig = new GoTweenConfig();
		ColorTweenProperty colorProperty = new ColorTweenProperty("color", whiteColor);
		mainTweenCconfig.addTweenProperty(colorProperty);
		mainTweenCconfig.setEaseType(GoEaseType.ExpoOut);

		GoTween maskTween = new GoTween(_downloadMask, animtionTime, mainTweenCconfig, delegate(AbstractGoTween t) {
			//nothing to do
		});
		Go.addTween(maskTween);
		SetVisibility(true);
		SetProgress(0f);
	}

	public void FinishDownloadSequence () {
		runExitAnimation();
	}

	/// <summary>
	/// The width becomes the clamped fraction: progress 0.45 gives width 0.45, 1.3 gives 1, and
	/// -0.2 gives 0. Height is forced to 1 on every call, and the rect's x and y stay as read from
	/// ClipRect.
	/// </summary>
	public void SetProgress(float progress) {
		// Clamp progress
		float newWidth = Mathf.Clamp(progress, 0f, 1f);

		// Get the current area to be drawn.
		Rect rect = _downloadProgressSprite.ClipRect;

		// Change the width.
		rect.width = newWidth*1;
		rect.height = 1f;

		// Set the new ClipRect
		_downloadProgressSprite.ClipRect = rect;
	}
}
}
