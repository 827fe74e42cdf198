/*
 * Drives one selectable tile in a pick-style bonus, switching between a static sprite and a
 * pressed sprite, and reporting clicks to a subscriber through onItemPressed. The owning bonus
 * decides what each press reveals, then calls Disable plus one of the Show*Selected methods to
 * display it, and later Enable to make the tile pickable again. Once ShowGoldStatic has run,
 * isGold stays set and every later selected sprite name gets the gold_ prefix. ShowWin floats a
 * score label upward, and PlayAnimation runs a one-shot sprite animation that hides itself when it
 * ends.
 */
using UnityEngine;
using GoKit;

namespace MelriRia.Bonuses
{
    public class CommonMultiSelectionBonusItem : MonoBehaviour
    {
        /// <summary>
        /// The kinds of outcome a press can reveal; the bonus dispatches on these when it reads its
        /// result queue.
        /// </summary>
        public enum e_CommonBonusItemType
        {
            ITEM_SCORE,
            ITEM_X2,
            ITEM_SHUFFLE,
            ITEM_END,
        }

        private const string NORMAL_STATIC_SPRITE = "normal_static";
        private const string NORMAL_SELECTED_SPRITE = "normal_selected";
        private const string X2_SELECTED_SPRITE = "x2_selected";
        private const string END_SELECTED_SPRITE = "end_selected";
        private const string SHUFFLE_SELECTED_SPRITE = "shuffle_selected";
        private const string GOLD_STATIC_SPRITE = "gold_static";
        private const string GOLD_PREFIX = "gold_";
       
        public tk2dSprite                                       s_staticSprite;
        public tk2dSprite                                       s_pressedSprite;
        public tk2dUIItem                                       btn_activate;
        public GameObject                                       scoreTextObject;
        private ITextComponent                              scoreText;
        public GameObject                                       o_animatorGameObject;

        /// <summary>
        /// Raised with this tile on each click while the tile is not selected.
        /// </summary>
        public System.Action<CommonMultiSelectionBonusItem>     onItemPressed       = null;

        private e_CommonBonusItemType                           itemType            = e_CommonBonusItemType.ITEM_SCORE;
        /// <summary>
        /// Set by Disable and cleared by Enable; while true, clicks are ignored.
        /// </summary>
        private bool                                            selected            = false;
        /// <summary>
        /// Filled in by the bonus just before a score outcome is processed, and read back by
        /// GetScore and ShowWin.
        /// </summary>
        private int                                             itemValue           = 0;
        /// <summary>
        /// Once set, it is never cleared here, so the tile keeps gold sprites through later Enable
        /// and Show calls.
        /// </summary>
        private bool                                            isGold              = false;

        void Awake ()
        {
            // Runs before Start and before any Enable call, and Enable and ShowWin depend on
            // scoreText being resolved here.
            scoreText = scoreTextObject.GetComponent (typeof(ITextComponent)) as ITextComponent;
        }

        // Use this for delegates initialization
        void Start ()
        {
            scoreText.gameObject.SetActive(false);
            o_animatorGameObject.gameObject.SetActive(false);
            btn_activate.OnClick       += handleClick;                      
        }

        public void SetItemType (e_CommonBonusItemType type)
        {
            itemType = type;
        }

        public e_CommonBonusItemType GetItemType()
        {
            return itemType;
        }

        public void SetItemValue(int value)
        {
            itemValue = value;
        }

        public int GetScore()
        {
            return itemValue;
        }

        /// <summary>
        /// Selected tiles swallow clicks, so a tile that has already been picked cannot report a
        /// second press until Enable clears the flag.
        /// </summary>
        private void handleClick()
        {
            if (selected)
            {
                return;
            }

            if (onItemPressed != null)
            {
                onItemPressed(this);
            }
        }

        public void ShowX2Selected()
        {
            string spriteString = "x2_selected";

            // For example, a gold tile shows the sprite named gold_x2_selected.
            if (isGold)
            {
                spriteString = "gold_" + spriteString;
            }

            bool success = s_pressedSprite.SetSprite(spriteString);
        }

        public void AnimateChangeToGold(System.Action onAnimationEnd)
        {
            // Shrinks the tile to zero over half a second, swaps the static sprite to gold while
            // it is invisible, then grows it back to full size over half a second.
            GoTweenChain chain = new GoTweenChain();

            GoTween scaleOut = transform.scaleTo(0.5f, 0);
            scaleOut.setOnCompleteHandler((x) => {ShowGoldStatic();});
            scaleOut.easeType = GoEaseType.BackOut;

            GoTween scaleIn = transform.scaleTo(0.5f, 1);
            scaleIn.easeType = GoEaseType.BackInOut;

            chain.append(scaleOut);
            chain.append(scaleIn);

            chain.play();
            // The optional callback runs after both tweens in the chain have finished; null is
            // allowed.
            chain.setOnCompleteHandler((chain1) => {
                if (onAnimationEnd != null)
                {onAnimationEnd();}  
            });
        }

        public void ShowShuffleSelected()
        {
            string spriteString = "shuffle_selected";
            
            if (isGold)
            {
                spriteString = "gold_" + spriteString;
            }
            
            bool success = s_pressedSprite.SetSprite(spriteString);
        }
        
        public void ShowEndSelected()
        {
            string spriteString = "end_selected";
            
            if (isGold)
            {
                spriteString = "gold_" + spriteString;
            }
            
            bool success = s_pressedSprite.SetSprite(spriteString);
        }
        
        public void ShowNormalSelected()
        {
            string spriteString = "normal_selected";

            if (isGold)
            {
                spriteString = "gold_" + spriteString;
            } 
            
            s_pressedSprite.SetSprite(spriteString);
        }
        
        public void ShowStatic()
        {
            string spriteString = "normal_static";
            
            // Gold tiles use a separate static sprite rather than a prefixed name.
            if (isGold)
            {
                spriteString = "gold_static";
            }

            s_staticSprite.SetSprite(spriteString);
        }

        public void ShowGoldStatic()
        {
            // Setting the flag here is what makes every later Show*Selected call pick the gold_
            // variants.
            isGold = true;

            bool success = s_staticSprite.SetSprite("gold_static");
        }

        public bool isSelected()
        {
            return selected;
        }

        public void ShowWin(bool isX2)
        {
            scoreText.gameObject.SetActive(true);

            // In x2 mode the stored value is shown halved with an x2 suffix, so a value of 50
            // reads 25x2; otherwise it reads Win: 50.
            scoreText.text         = (true == isX2) ? (itemValue / 2) + "x2"   : "Win: " + itemValue;


            GoTweenConfig config = new GoTweenConfig ();

            // Moves the label 100 units up relative to its local position over two seconds, then
            // hides it in the completion handler.
            config.setEaseType(GoEaseType.ExpoInOut).addTweenProperty(new PositionTweenProperty(new Vector3(0, 100, 0), true, true));
            config.setEaseType(GoEaseType.Linear);

            GoTween tween = new GoTween (scoreText.transform, 2f, config, 
                             (tween_running) =>
                {
                   scoreText.gameObject.SetActive(false);
                });

            Go.addTween(tween);
        }

        public void Disable()
        {
            // Marks the tile as picked and swaps the visible sprite to the pressed one.
            selected = true;

            s_pressedSprite.gameObject.SetActive(true);
            s_staticSprite.gameObject.SetActive(false);
        }

        public void Enable()
        {
            // Puts the label back over the static sprite's x and y, keeping its own z, which
            // undoes the upward drift left by an earlier ShowWin.
            scoreText.transform.position = new Vector3(s_staticSprite.transform.position.x, 
                                                 s_staticSprite.transform.position.y, 
                                                 scoreText.transform.position.z);

            selected = false;

            s_pressedSprite.gameObject.SetActive(false);
            s_staticSprite.gameObject.SetActive(true);
        }

        public void PlayAnimation()
        {
            o_animatorGameObject.gameObject.SetActive(true);
            tk2dSpriteAnimator anim = o_animatorGameObject.GetComponent<tk2dSpriteAnimator>();

            anim.Play();
            // Assigning rather than adding replaces any earlier completion handler, so repeated
            // calls still hide the animator object only once per play.
            anim.AnimationCompleted = delegate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
            {
                StopAnimation();
            };
        }

        public void StopAnimation()
        {
            o_animatorGameObject.gameObject.SetActive(false);
        }
    }
}
