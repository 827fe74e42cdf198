/*
 * Plays the explosion for a symbol being removed. startAnimtion dims the symbol's sprite to half
 * grey, plays the explosion particles and starts a coroutine. After delayBeforeEnviroment, the
 * coroutine calls OnComplete, plays the environmental particles and a sound, and restores the
 * sprite to white. It then waits delayAfterEnviroment and destroys its own game object. Because
 * OnComplete fires midway, the caller can go on while the environmental effect still plays.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
    public class BurstingSecondayExplosionAnimation : MonoBehaviour
    {
        #region serialized
        public float delayAfterEnviroment = 0.3f;
        public float delayBeforeEnviroment = 0.3f;
        public GameObject explosionParticleObj;
        public GameObject enviromentalParticleObj;
        public AudioClip soundOnParticle;

        #endregion
        #region private
        private IParticleSystem enviromentalParticles;
        #endregion
        public IParticleSystem explosionParticles;
        #region MonobehaviorMethods

        void Awake()
        {
            // Both particle objects must carry an IParticleSystem component.
            this.enviromentalParticles = (IParticleSystem)this.enviromentalParticleObj.GetComponent(typeof(IParticleSystem));

            this.explosionParticles = (IParticleSystem)this.explosionParticleObj.GetComponent(typeof(IParticleSystem));
            
        }
        #endregion

        #region Public
        public void startAnimtion(Symbol symbolToFade, Action OnComplete)
        {
            // The grey tint is undone in the coroutine once the environmental effect starts.
            symbolToFade.sprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);

            this.explosionParticles.Play();
            StartCoroutine(this.animationRoutine(symbolToFade, OnComplete));
        }
        #endregion

        #region CoroutineMethods
        private IEnumerator animationRoutine(Symbol symbolToFade, Action OnComplete)
        {
            yield return new WaitForSeconds(this.delayBeforeEnviroment);
            // The callback comes before the rest of the effect, so the caller can hide the symbol
            // while the particles continue.
            if (null != OnComplete)
            {
                OnComplete();
            }
            this.enviromentalParticles.Play();
            MelriRia.SoundManager.sharedManager().playEffect(this.soundOnParticle);

            symbolToFade.sprite.color = symbolToFade.sprite.color = new Color(1f, 1f, 1f, 1f);

            yield return new WaitForSeconds(this.delayAfterEnviroment);


            DestroyImmediate(this.gameObject);

        }
        #endregion
    }
}
