/*
 * Plays the free-spins retrigger popup. Consturct instantiates the machine's prefab, hands it the
 * parent and sets the count text. Create chooses between two self-destroying animations: a
 * rise-scale-and-fade of the text and a scale-in-then-fade of the sprite. Each one destroys the
 * object when it finishes.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
    public class RetriggerAnimationScreen : MonoBehaviour
    {

        public TextMeshPro m_FreeSpins;
        public float MAX_SCALE;
        public float ANIMATION_DURATION;
        public float FADE_OUT_DURATION = 1.5f;
        public float m_YOffset;
        public bool tweenUp = true;

        public bool ScaleIn;

        SpriteRenderer _spriteRenderer;

        public static void Consturct(int freeSpins, GameObject parent, string machineTag)
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab(A.j.wg(68845), machineTag);
            GameObject objInstance = GameObject.Instantiate(prefab);
            RetriggerAnimationScreen screen = objInstance.GetComponent<RetriggerAnimationScreen>();

            screen.Create(parent);

            if(screen != null)
            {
                if(screen.m_FreeSpins != null)
                {
                    screen.m_FreeSpins.text = A.j.wg(24360) + freeSpins;
                }
            }
        }

        public void Create(GameObject parent )
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();

            // Both flags can be set; each tween then destroys the object on completion, so
            // whichever ends first removes it.
            if (tweenUp)
            {
                transform.position = parent.gameObject.transform.position;
                tweenToUp();
            }
            if(ScaleIn)
            {
                ScaleInTween();
            }
            

            // Parented last, after the position was taken from the parent; assigning
            // transform.parent keeps the world position.
            transform.parent = parent.gameObject.transform;
        }

        private void tweenToUp()
        {
            Vector3 finPos = new Vector3(transform.position.x, transform.position.y + m_YOffset, transform.position.z);
            var endPosition = new PositionTweenProperty(finPos);
            endPosition.setEaseType(GoEaseType.ExpoOut);
            var endScale = new ScaleTweenProperty(new Vector3(MAX_SCALE, MAX_SCALE, 1f));
            
            // The fade is a separate tween, and the object is destroyed when the move-and-scale
            // tween ends. With ANIMATION_DURATION 1 and the default 1.5 s fade, the text is
            // removed before it has fully faded.
            GoTween tweenAlpha = m_FreeSpins.Fade(FADE_OUT_DURATION, 0f);
            tweenAlpha.easeType = GoEaseType.ExpoIn;
            
            
            var config = new GoTweenConfig().addTweenProperty(endPosition).addTweenProperty(endScale);
            var tween = new GoTween(transform, ANIMATION_DURATION, config);
            Go.addTween(tween);
            Go.addTween(tweenAlpha);
            tween.setOnCompleteHandler(tween2 =>{ Destroy(this.gameObject); } );
        }

        private void ScaleInTween()
        {
            // Needs a SpriteRenderer on this object; without one nothing scales, and this path
            // never destroys the object.
            if(_spriteRenderer != null)
            {
                var chain = new GoTweenChain();

                // Starts from zero scale; the chain grows the sprite over ANIMATION_DURATION and
                // then fades it over FADE_OUT_DURATION, so the object lives for their sum.
                transform.localScale = Vector3.zero;

                GoTween scaleTween= _spriteRenderer.transform.scaleTo(ANIMATION_DURATION, MAX_SCALE);
                scaleTween.easeType = GoEaseType.ExpoOut;
                chain.append(scaleTween);

                GoTween tweenAlpha = _spriteRenderer.Fade(FADE_OUT_DURATION, 0f);
                chain.append(tweenAlpha);
                
                chain.setOnCompleteHandler(tween2 =>{ Destroy(this.gameObject); } );
                chain.play();
            }
        }
    }
}
