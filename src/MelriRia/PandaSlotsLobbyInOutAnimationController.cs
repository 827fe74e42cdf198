using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    /// <summary>
    /// Drives the lobby's enter and exit sequences. Init must run before either Run method, because
    /// both loop over _machineButtons, which is null until then.
    /// </summary>
    public class PandaSlotsLobbyInOutAnimationController : MonoBehaviour, ILobbyInOutAnimationController
    {
        public GameObject _backgroundObj; // Base game object holding the background
        public SpriteRenderer _backgroundTopImageObj; // Stone path image that leads to the machines
        public SpriteRenderer _backgroundBottomImageObj; // Grass/flowers on the left side of the panda
        public AfterEffectAnimation _moreGamesLanternObj; // More games lantern around the panda
        public ParticleSystem _lanternSmoke;// Smoke Particle for del lantern
        public TMPro.TextMeshPro _moreGamesText; // More games text on the lantern
        public TMPro.TextMeshPro _moreGamesMirroredText; // Mirrored more games text (around the panda)
        public AfterEffectAnimation _pandaObj; // Watching Panda object
        public GameObject _leftBambooObj; // Bamboo occupying the left side (slides how and form)
        public GameObject _rightBambooObj; // Bamboo occupying the right side (slides how and form)
        public tk2dSprite _butterfly1Obj; // Butterfly object #1 around Watching Panda
        public tk2dSprite _butterfly2Obj; // Butterfly object #2 around Watching Panda
        public AfterEffectAnimation _medal1Obj; // Medal #1 object
        public AfterEffectAnimation _medal2Obj; // Medal #2 object
        public tk2dSprite _nextChapterSignSprite; // Next Chapter sign held up by The Watching Panda
        public TMPro.TextMeshPro _nextChapterSignText; // Next chapter text written over the sign
        public GameObject _menu; // Active Menu (Hide all previous elements when this is Shown)
        public SpriteRenderer _fortuneCookieObj; // Fortune cookie object
        public ParticleSystem _fortuneCookieParticles; // Fortune cookie particles

        private List<PandaSlotsLobbyMachineButton> _machineButtons = null;

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }

        /// <summary>
        /// Keeps a reference to the caller's list rather than a copy, so later changes to that list
        /// affect which buttons get animated.
        /// </summary>
        public void Init(List<PandaSlotsLobbyMachineButton> machineButtons)
        {
            _machineButtons = machineButtons;
        }

        public void RunStageEnterAnimationSequence(Action onCompletion)
        {
            // Everything is hidden before the coroutine starts. StartCoroutine runs the coroutine
            // up to its first yield at once, so the background fade and the bamboo slide begin in
            // this same call.
            SetInitialSceneState();
            StartCoroutine(StageEnterAnimationSequenceCoroutine(onCompletion));
        }

        public void RunStageExitAnimationSequence(Action onCompletion)
        {
            // Nothing is reset here. The exit fades start from whatever colors and opacities the
            // enter sequence left behind.
            StartCoroutine(StageExitAnimationSequenceCoroutine(onCompletion));
        }

        private void SetInitialSceneState()
        {
            // Hide menu buttons
            foreach (var button in _machineButtons)
            {
                button.gameObject.SetActive(false);
            }

            // Hide all other elements
            _moreGamesLanternObj.gameObject.SetActive(false);
            _pandaObj.gameObject.SetActive(false);
            _leftBambooObj.SetActive(false);
            _rightBambooObj.SetActive(false);
            _butterfly1Obj.gameObject.SetActive(false);
            _butterfly2Obj.gameObject.SetActive(false);
            _medal1Obj.gameObject.SetActive(false);
            _medal2Obj.gameObject.SetActive(false);
            _nextChapterSignSprite.gameObject.SetActive(false);
            _fortuneCookieObj.gameObject.SetActive(false);
            // Restarted at the end of the enter sequence.
            _fortuneCookieParticles.Stop();
        }

        private void FadeInBackground(float duration)
        {
            // Scale up the background
            _backgroundObj.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
            // The background starts at 120% scale and shrinks to 100% over the duration, so a
            // duration of 1.0 gives a one-second zoom-out.
            var tweenChain = new GoTweenChain();
            tweenChain.append(_backgroundObj.transform.scaleTo(duration, Vector3.one));
            tweenChain.play();

            // Fade in the top
            tweenChain = new GoTweenChain();
            // colorFrom runs from Color.clear back to the material's current color, so the current
            // color is the end state.
            tweenChain.append(_backgroundTopImageObj.material.colorFrom(duration, Color.clear));
            tweenChain.play();

            // Fade in the bottom
            tweenChain = new GoTweenChain();
            var tween = tweenChain.append(_backgroundBottomImageObj.material.colorFrom(duration, Color.clear));
            tweenChain.play();
        }

        // Full animation sequence when entering this screen
        private IEnumerator StageEnterAnimationSequenceCoroutine(Action onCompletion)
        {
            // Both run over 1.0 s. The following 1.0 s wait lets them finish before the buttons
            // appear.
            FadeInBackground(1.0f);
            SlideInBamboos(1.0f);

            // Slight delay between background and everything else
            yield return new WaitForSeconds(1.0f);

            // Pop in the buttons first
            foreach (var button in _machineButtons)
            {
                // SetInitialSceneState hid the buttons, so each one is activated before its
                // animation runs.
                button.gameObject.SetActive(true);
                button.RunPopOutAnimation();
            }

            // Next the rest of the elements
            yield return new WaitForSeconds(0.2f);
            // Starts 1.2 s after entry. Every element from here on fades in over 0.5 s.
            FadeInMoreGamesObject(0.5f);

            _pandaObj.gameObject.SetActive(true);
            // Opacity is zeroed in the same frame as activation, so the panda never renders at
            // full opacity first.
            _pandaObj.opacity = 0.0f;
            _pandaObj.AnimateOpacity(0.0f, 1.0f, 0.5f);

            _butterfly1Obj.gameObject.SetActive(true);
            _butterfly2Obj.gameObject.SetActive(true);

            _medal1Obj.gameObject.SetActive(true);
            _medal1Obj.opacity = 0.0f;
            _medal1Obj.AnimateOpacity(0.0f, 1.0f, 0.5f);

            _medal2Obj.gameObject.SetActive(true);
            _medal2Obj.opacity = 0.0f;
            _medal2Obj.AnimateOpacity(0.0f, 1.0f, 0.5f);

            _nextChapterSignSprite.gameObject.SetActive(true);
            // The target color is read before TweenSpriteColor sets the color to clear, so the
            // sign fades back to the color it had when this line ran.
            TweenSpriteColor(_nextChapterSignSprite, Color.clear, _nextChapterSignSprite.color, 0.5f);
            TweenTMProObjectColor(_nextChapterSignText, Color.clear, _nextChapterSignText.color, 0.5f);

            _fortuneCookieObj.gameObject.SetActive(true);
            var tweenChain = new GoTweenChain();
            var tween = tweenChain.append(_fortuneCookieObj.material.colorFrom(0.5f, Color.clear));
            tweenChain.play();

            _fortuneCookieParticles.Play();

            // Runs as soon as the 0.5 s fades have started, about 1.2 s after entry, not when they
            // have finished.
            if (onCompletion != null)
            {
                onCompletion();
            }
        }

        // Tints a TMPro object to the specified color
        private void TweenTMProObjectColor(TMPro.TextMeshPro textObj, Color from, Color to, float duration)
        {
            textObj.color = from;
            // The tween reaches the member named "color" by that name, so this string must match
            // the property on the target.
            var prop = new ColorTweenProperty("color", to, false);
            var config = new GoTweenConfig();
            config.addTweenProperty(prop);
            var tween = new GoTween(textObj, duration, config, (t) => { });
            Go.addTween(tween);
        }

        // Tints a tk2d sprite object to the specified color
        private void TweenSpriteColor(tk2dSprite sprite, Color from, Color to, float duration)
        {
            sprite.color = from;
            var prop = new ColorTweenProperty("color", to, false);
            var config = new GoTweenConfig();
            config.addTweenProperty(prop);
            var tween = new GoTween(sprite, duration, config, (t) => { });
            Go.addTween(tween);
        }

        // Tweens a tk2d camera anchor position
        private void TweenCameraAnchorOffset(tk2dCameraAnchor cameraAnchor, Vector2 from, Vector2 to, float duration)
        {
            cameraAnchor.AnchorOffsetPixels = from;
            // The string must match the tk2dCameraAnchor property being tweened.
            var prop = new Vector2TweenProperty("AnchorOffsetPixels", to, false);
            var config = new GoTweenConfig();
            config.addTweenProperty(prop);
            var tween = new GoTween(cameraAnchor, duration, config, (t) => { });
            Go.addTween(tween);
        }

        // Full animation sequence when exiting this screen to other menu items
        private IEnumerator StageExitAnimationSequenceCoroutine(Action onCompletion)
        {
            // Each fade starts from the current color, so it also works if the enter fade has not
            // finished.
            TweenSpriteColor(_nextChapterSignSprite, _nextChapterSignSprite.color, Color.clear, 0.5f);
            TweenTMProObjectColor(_nextChapterSignText, _nextChapterSignText.color, Color.clear, 0.5f);
            SlideOutBamboos(1.0f);
            FadeOutMoreGamesObject(0.5f);
            _pandaObj.AnimateOpacity(1.0f, 0.0f, 0.5f);
            _medal1Obj.AnimateOpacity(1.0f, 0.0f, 0.5f);
            _medal2Obj.AnimateOpacity(1.0f, 0.0f, 0.5f);

            var tweenChain = new GoTweenChain();
            tweenChain.append(_fortuneCookieObj.material.colorTo(0.5f, Color.clear));
            tweenChain.play();
            _fortuneCookieParticles.Stop();

            foreach (var button in _machineButtons)
            {
                // Buttons are activated first so the pop-in animation can run even on a button
                // that is currently hidden.
                button.gameObject.SetActive(true);
                button.RunPopInAnimation();
            }

            // onCompletion fires after this 0.2 s wait, while the 0.5 s and 1.0 s fades are still
            // running.
            yield return new WaitForSeconds(0.2f);

            FadeOutButterflies(1.0f);
            _menu.SetActive(false);

            if (onCompletion != null)
            {
                onCompletion();
            }
        }

        // Slides the bamboos in from the sides of the screen
        private void SlideInBamboos(float duration)
        {
            _leftBambooObj.SetActive(true);
            var camAnchor = _leftBambooObj.GetComponent<tk2dCameraAnchor>();
            // Starts one renderer width to the left of the current offset. For example, offset
            // (40,0) and width 200 give a slide from (-160,0) to (40,0).
            var from = camAnchor.AnchorOffsetPixels - new Vector2(_leftBambooObj.GetComponent<Renderer>().bounds.size.x, 0.0f);
            var to = camAnchor.AnchorOffsetPixels;
            TweenCameraAnchorOffset(camAnchor, from, to, duration);

            _rightBambooObj.SetActive(true);
            camAnchor = _rightBambooObj.GetComponent<tk2dCameraAnchor>();
            // Mirror of the left side: starts one renderer width to the right.
            from = camAnchor.AnchorOffsetPixels + new Vector2(_rightBambooObj.GetComponent<Renderer>().bounds.size.x, 0.0f);
            to = camAnchor.AnchorOffsetPixels;
            TweenCameraAnchorOffset(camAnchor, from, to, duration);
        }

        // Slides the bamboo off camera to the sides
        private void SlideOutBamboos(float duration)
        {
            var camAnchor = _leftBambooObj.GetComponent<tk2dCameraAnchor>();
            var from = camAnchor.AnchorOffsetPixels;
            // Ends one renderer width to the left of the current offset.
            var to = camAnchor.AnchorOffsetPixels - new Vector2(_leftBambooObj.GetComponent<Renderer>().bounds.size.x, 0.0f);
            TweenCameraAnchorOffset(camAnchor, from, to, duration);

            camAnchor = _rightBambooObj.GetComponent<tk2dCameraAnchor>();
            from = camAnchor.AnchorOffsetPixels;
            to = camAnchor.AnchorOffsetPixels + new Vector2(_rightBambooObj.GetComponent<Renderer>().bounds.size.x, 0.0f);
            TweenCameraAnchorOffset(camAnchor, from, to, duration);
        }

        private void FadeInMoreGamesObject(float duration)
        {
            _moreGamesLanternObj.gameObject.SetActive(true);
            // Opacity is zeroed first so the lantern does not show at full opacity for a frame.
            _moreGamesLanternObj.opacity = 0.0f;
            _moreGamesLanternObj.AnimateOpacity(0.0f, 1.0f, duration);

            // The target is read before the text is set to clear, as with the sign text.
            TweenTMProObjectColor(_moreGamesText, Color.clear, _moreGamesText.color, duration);
            TweenTMProObjectColor(_moreGamesMirroredText, Color.clear, _moreGamesMirroredText.color, duration);
        }

        private void FadeOutMoreGamesObject(float duration)
        {
            _moreGamesLanternObj.AnimateOpacity(1.0f, 0.0f, duration);

            TweenTMProObjectColor(_moreGamesText, _moreGamesText.color, Color.clear, duration);
            TweenTMProObjectColor(_moreGamesMirroredText, _moreGamesMirroredText.color, Color.clear, duration);
            _lanternSmoke.Stop();
        }

        private void FadeOutButterflies(float duration)
        {
            TweenSpriteColor(_butterfly1Obj, _butterfly1Obj.color, Color.clear, duration);
            TweenSpriteColor(_butterfly2Obj, _butterfly2Obj.color, Color.clear, duration);
        }
    }
}
