/*
 * Drives the explosion shown under a main-explosion symbol. It plays an idle particle from Start.
 * startWarmupAnimation waits delayBeforeAnimation, stops the idle particle, then shows and plays
 * the sprite animation with a sound. When the clip completes, it waits delayAfterAnimation, calls
 * OnComplete and destroys its own game object, so each instance warms up only once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
    public class BurstingMainExplosionAnimation : MonoBehaviour
    {
        #region serialized
        public GameObject particleObj;
        public float delayBeforeAnimation = 0.5f;
        public tk2dSpriteAnimator animation;
        public float delayAfterAnimation = 0;
        public AudioClip soundOnAnimationStart;
        #endregion

        private IParticleSystem idleParticle;

        #region publicMethods
        public void startWarmupAnimation(Action OnComplete)
        {
            Coroutine coroutine = StartCoroutine(this.startAnimationRoutine(OnComplete));
        }
        #endregion
        #region privateMethods
        void Awake()
        {
            // particleObj must carry an IParticleSystem component, cached here for Start and the
            // warmup.
            idleParticle = (IParticleSystem)particleObj.GetComponent(typeof(IParticleSystem));
        }
        void Start()
        {
            // The sprite animator stays hidden until the warmup shows it.
            this.animation.gameObject.SetActive(false);
            idleParticle.Play();
        }
        #endregion
        #region CoroutineMethods
        private IEnumerator startAnimationRoutine(Action OnComplete)
        {
            yield return new WaitForSeconds(this.delayBeforeAnimation);
            this.idleParticle.Stop();
            this.animation.gameObject.SetActive(true);
            // Assigning replaces any earlier handler. The chain continues only when the clip ends.
            this.animation.AnimationCompleted = delegate (tk2dSpriteAnimator spriteAnimator, tk2dSpriteAnimationClip clip)
            {
                Coroutine coroutine = this.StartCoroutine(this.endAnimationRoutine(OnComplete));
            };

            this.animation.Play();
            MelriRia.SoundManager.sharedManager().playEffect(this.soundOnAnimationStart);

        }

        private IEnumerator endAnimationRoutine(Action OnComplete)
        {
            yield return new WaitForSeconds(this.delayAfterAnimation);
            if (null != OnComplete)
            {
                OnComplete();
            }
            // OnComplete runs before the object is destroyed.
            DestroyImmediate(this.gameObject);

        }
        #endregion

    }
}
