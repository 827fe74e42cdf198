/*
 * Drives a puzzle frame made of one hidden object per piece, a whole-picture object, a postcard
 * back and a collect menu. Start wires the collect button and calls Reset, which hides everything
 * and re-enables the whole-picture sprite. Pieces are shown or hidden by ID, and the frame can
 * switch every sprite to another atlas. CompleteExperience flattens and then restores the
 * whole-picture object while revealing the postcard and the win amount, and it stores the end
 * callback that the collect button then runs once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia {
    public class PuzzleFrame : MonoBehaviour {
        public GameObject postcardBack;
        public GameObject completeObject;
        public List<PuzzleFrameItem> puzzleFrameItems = new List<PuzzleFrameItem>();
        
        public GameObject CollectMenu;
        public GameObject collectButtonObject;
        public GameObject collectTextAmountObject;
        public SpriteRenderer flashScreen;

        public GameObject instructions;
        public GameObject frameOverlay;
        public List<GameObject> puzzleFrameEdges;

        private ITextComponent collectAmountText;

        /// <summary>
        /// Holds the end callback from CompleteExperience until the collect button fires it, then
        /// it is cleared.
        /// </summary>
        private Action OnCollect;

        /// <summary>
        /// The click handler and the text component are fetched once here, so collectButtonObject
        /// and collectTextAmountObject must already carry them.
        /// </summary>
        void Start() {
            tk2dUIItem button = collectButtonObject.GetComponent<tk2dUIItem>();
            button.OnClick += onCollect;

            collectAmountText = (ITextComponent)collectTextAmountObject.GetComponent(typeof(ITextComponent));

            Reset();
        }

        public void ShowInstructions() {
            instructions.SetActive(true);
        }

        public void HideInstructions() {
            instructions.SetActive(false);
        }

        /// <summary>
        /// Loads the prefab named name + "_atlas" and points each item sprite and the whole-picture
        /// sprite at the sprite with the same name in that collection. For example, "beach" loads
        /// "beach_atlas". If the prefab has no sprite collection, every sprite keeps its current
        /// atlas.
        /// </summary>
        public void SetAtlas( string name, string resourceRequestTag ) {
            var atlasPrefab = ResourceManager.sharedManager.LoadPrefab( name + "_atlas", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG );
            var atlas = atlasPrefab.GetComponent<tk2dSpriteCollectionData>();

            if ( atlas != null ) {
                foreach ( var item in puzzleFrameItems ) {
                    var itemSprite = item.itemObject.GetComponent<tk2dSprite>();
                    itemSprite.SetSprite( atlas, itemSprite.CurrentSprite.name );
                }
                var completeSprite = completeObject.GetComponent<tk2dSprite>();
                completeSprite.SetSprite( atlas, completeSprite.CurrentSprite.name );
            }
        }

        /// <summary>
        /// Re-enabling the whole-picture sprite undoes the disable done when CompleteExperience's
        /// first scale tween ends, so a later completion starts visible again.
        /// </summary>
        public void Reset() {
            foreach (var item in puzzleFrameItems) {
                item.itemObject.SetActive(false);
            }
            completeObject.SetActive(false);

            tk2dSprite completeSprite = completeObject.GetComponent<tk2dSprite>();
            completeSprite.enabled = true;

            postcardBack.SetActive(false);
            CollectMenu.SetActive(false);
        }
        
        //Collect BUTTON
        void onCollect() {
            // The callback runs at most once: it is cleared after the call, so repeated clicks do
            // nothing until a new completion stores another.
            if (OnCollect != null) {
                OnCollect();

                OnCollect = null;
            }
        }

        public GameObject ShowItem(string itemID) {
            PuzzleFrameItem item = puzzleFrameItems.Find(frameItem => frameItem.itemID == itemID);

            if (item == null) {
                LogManager.sharedManager.LogError("Cannot find item with ID " + itemID);
            }

            item.itemObject.SetActive(true);

            return item.itemObject;
        }

        public void HideItem(string itemID) {
            PuzzleFrameItem item = puzzleFrameItems.Find(frameItem => frameItem.itemID == itemID);

            item.itemObject.SetActive(false);
        }

        public Vector3 getPuzzleItemPositon(string itemID) {
            PuzzleFrameItem item = puzzleFrameItems.Find(frameItem => frameItem.itemID == itemID);

            return item.itemObject.transform.position;
        }

        public void showCompleteExperience( Action OnEnd, long winAmount ) {
            CompleteExperience( OnEnd, winAmount );
        }

        /// <summary>
        /// Two fades are chained, up to 1.0 and back to 0.0, each with 0.2, so the overlay briefly
        /// shows and disappears.
        /// </summary>
        public void Flash() {
            GoTweenChain tween = new GoTweenChain();
            tween.append( flashScreen.Fade( 0.2f, 1.0f ) );
            tween.append( flashScreen.Fade( 0.2f, 0.0f ) );

            tween.play();
        }

        /// <summary>
        /// Reset runs first, so every individual piece is hidden and only the whole picture
        /// remains.
        /// </summary>
        public void ShowCompletePuzzle() {
            Reset();

            completeObject.SetActive( true );
        }

        /// <summary>
        /// At 0.0 the object scales to (0, 1, 0) over 0.5; when that ends its sprite is hidden and
        /// the postcard back and collect menu appear with the formatted amount. At 0.5 a second
        /// tween scales it back to one, so the postcard back grows out of the flattened object.
        /// </summary>
        private void CompleteExperience( Action onEnd, long winAmount ) {
            GoTweenFlow tweenFlow = new GoTweenFlow();

            GoTween scaleTween = completeObject.transform.scaleTo(0.5f, new Vector3(0.0f, 1.0f));
            scaleTween.setOnCompleteHandler(tween => {
                tk2dSprite completeSprite = completeObject.GetComponent<tk2dSprite>();
                completeSprite.enabled = false;

                postcardBack.SetActive(true);

                CollectMenu.SetActive(true);

                collectAmountText.text = Tools.getNumericFormatString(winAmount);
            });

            tweenFlow.insert(0.0f, scaleTween);
            tweenFlow.insert(0.5f, completeObject.transform.scaleTo(0.5f, Vector3.one));
            tweenFlow.play();

            // The callback is stored after the tweens start, and it waits in OnCollect until the
            // collect button is clicked.
            OnCollect = onEnd;
        }

        public int getTotalNumberOfPieces() {
            return puzzleFrameItems.Count;
        }
    }

    /// <summary>
    /// Serializable so these lists can be filled in the Unity inspector.
    /// </summary>
    [Serializable]
    public class PuzzleAtlas
    {
        public string atlasName;
        public tk2dSpriteCollectionData atlas;
    }

    [Serializable]
    public class PuzzleFrameItem
    {
        public string itemID;
        public GameObject itemObject;
    }
}
