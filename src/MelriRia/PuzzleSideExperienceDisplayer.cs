/*
 * Plays the puzzle side experience inside a puzzle bag created from a prefab. Create instantiates
 * the bag, attaches this component and hands it the bag through Construct. Start then shows
 * instructions only the first time a player ever sees the feature. A puzzle win runs a callback
 * chain: flash the piece on the reel, open the bag, fly the piece into its frame slot, close the
 * bag and report the win amount. When the piece completes the puzzle, the collect modal runs
 * before closing, and afterwards the bag is reset for a new puzzle.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using SideExperienceWinType = MelriRia.SIDE_WIN_TYPE;

namespace MelriRia {
    public class PuzzleSideExperienceDisplayer : MonoBehaviour,ISideExperienceDisplayer {
        private PuzzleBag puzzleBag;

        private bool shouldClose = false;
        /// <summary>
        /// Set to true only when a win amount above zero shows the completion modal. It is cleared
        /// at the start of each display, and the close callback reads it to decide whether the bag
        /// must be reset.
        /// </summary>
        private bool didReturnFromBag = false;

        private string resourceRequestTag;

        /// <summary>
        /// Relies on Construct having set puzzleBag. Create calls it right after AddComponent,
        /// before Unity runs Start. The preference is written after the bag opens, so instructions
        /// appear once per player.
        /// </summary>
        void Start() {
            bool experienceSeen = PlayerPreferencesWriter.GetBool(PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY);

            if (!experienceSeen) {
                puzzleBag.Open(null);
                puzzleBag.puzzleFrame.ShowInstructions();
                PlayerPreferencesWriter.SetBool(PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY, true);
            }
        }

        public void OnMachineExit() {
            AnalyticsManager.instance.reportEventWithStandardParameters(
                PuzzleAnalytic.BUTTON_PRESS_EVENT,
                new Dictionary<string, string> {
                    { PuzzleAnalytic.EVENT_CATEGORY_KEY,    PuzzleAnalytic.PUZZLE_BUTTON_CATEGORY},
                    { PuzzleAnalytic.ACTION_KEY,            (10 - puzzleBag.currentPieces).ToString()},
                    { AnalyticsManager.ATTRIBUTE_LABEL_KEY, PuzzleAnalytic.PUZZLE_COUNT_LABEL}
                }
            );
        }

        public bool shouldPromptProgressLossOnExit() {
            // Prompts only once at least one piece is in the bag.
            return puzzleBag.currentPieces > 0;
        }

        public static ISideExperienceDisplayer Create( GameObject parent, string resourceRequestTag ) {
            GameObject puzzleBagPrefab = ResourceManager.sharedManager.LoadPrefab( PuzzleBag.PUZZLE_BAG_PREFAB_NAME, PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG );
            GameObject puzzleBagGO = Instantiate( puzzleBagPrefab );
            puzzleBagGO.transform.parent = parent.transform;
            PuzzleSideExperienceDisplayer displayer = puzzleBagGO.AddComponent<PuzzleSideExperienceDisplayer>();

            // Construct must run here: Start and every display method use puzzleBag without
            // checking it.
            displayer.Construct( puzzleBagGO.GetComponent<PuzzleBag>(), resourceRequestTag );

            return displayer;
        }

        public bool hasSideExperienceToDisplay(IWin win) {
            ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

            if (sideExperienceWin.getSideWinType() == SideExperienceWinType.PUZZLE_EXPERIENCE) {
                return true;
            }

            return false;
        }

        private void Construct( PuzzleBag puzzleBag, string resourceRequestTag ) {
            this.puzzleBag = puzzleBag;
            this.resourceRequestTag = resourceRequestTag;
        }

        public void DisplaySideExperience( IWin win, Action<long> onWinEnd ) {
            didReturnFromBag = false;

            ISideExperienceWin sideExperienceWin = (ISideExperienceWin)win;

            if (sideExperienceWin.getSideWinType() == SideExperienceWinType.PUZZLE_EXPERIENCE) {

                PuzzleSideExperienceWin puzzleSideExperienceWin = (PuzzleSideExperienceWin)win;

                // The frame's sprites switch to this win's atlas before the bag opens, so the
                // slots and the whole picture match the piece's set.
                puzzleBag.puzzleFrame.SetAtlas( puzzleSideExperienceWin.getAtlasName(), resourceRequestTag );

                GameObject puzzlePieceObject = puzzleSideExperienceWin.getPuzzlePieceObject();
                
                PuzzlePiece puzzlePieceScript = puzzlePieceObject.GetComponent<PuzzlePiece>();

                puzzleBag.puzzleFrame.HideInstructions();

                // Each stage starts the next from its completion callback, so opening, adding and
                // closing never overlap. onWinEnd receives the amount before any reset of the bag.
                Coroutine addToBagCoroutine = StartCoroutine(ShowPuzzlePieceOnReel(puzzlePieceScript, delegate {
                    puzzleBag.Open(delegate {
                        Coroutine addPieceCoroutine = StartCoroutine(AddPieceExperience( puzzlePieceScript, puzzleSideExperienceWin.getItemID(), puzzleSideExperienceWin, delegate {
                            puzzleBag.Close( delegate {
                                onWinEnd(puzzleSideExperienceWin.getWinAmount());

                                // After a completed puzzle the bag is cleared and the instructions
                                // and overlay are shown again, undoing the overlay hide done for
                                // the modal.
                                if (didReturnFromBag) {
                                    puzzleBag.Reset();
                                    puzzleBag.puzzleFrame.ShowInstructions();
                                    puzzleBag.puzzleFrame.frameOverlay.SetActive( true );
                                }
                            });
                        } ));
                    });
                }));
            } else {
                LogManager.sharedManager.LogError( "This side experience director can only handle Puzzle Experience win" );
            }
        }

        /// <summary>
        /// Plays the flash and the background fade, then waits one second before the bag opens.
        /// </summary>
        private IEnumerator ShowPuzzlePieceOnReel( PuzzlePiece puzzlePiece, Action onComplete ) {
            puzzlePiece.Flash();
            puzzlePiece.FadeBackground();

            yield return new WaitForSeconds( 1 );

            onComplete();
        }

        IEnumerator AddPieceExperience( PuzzlePiece puzzlePiece, string itemID, PuzzleSideExperienceWin sideExperienceWin, Action onEnd ) {
            // A win amount above zero marks this piece as completing the puzzle and leads to the
            // collect modal branch below.
            bool moreForModal = 0 < sideExperienceWin.getWinAmount();

            Vector3 frameDestination = puzzleBag.getPuzzleItemPosition( itemID );

            // The start and the destination are added twice each, giving five nodes around one
            // middle point at the frame edge nearest the piece.
            List<Vector3> nodes = new List<Vector3>();
            Vector3 movementStart = puzzlePiece.puzzlePieceObject.transform.position;
            nodes.Add( puzzlePiece.puzzlePieceObject.transform.position );
            nodes.Add( puzzlePiece.puzzlePieceObject.transform.position );

            Vector3 midPointA = findClosestFrameEdge(movementStart);
            Vector3 midPointB = midPointA;

            nodes.Add( midPointB );
            nodes.Add( frameDestination );
            nodes.Add( frameDestination );

            GoSpline goSpline = new GoSpline(nodes, false);
            goSpline.buildPath();

            float movementTime = 1.5f;

            GoTweenFlow tweenFlow = new GoTweenFlow();
            var followPathTween = puzzlePiece.puzzlePieceObject.transform.FollowPath(movementTime, goSpline);
            followPathTween.easeType = GoEaseType.SineInOut;
            tweenFlow.insert(0.0f, followPathTween);
            tweenFlow.play();

            AudioClip glowSound = ResourceManager.sharedManager.LoadSound(PuzzleAnalytic.GLOW_TRANSFER_SOUND, PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
            SoundManager.sharedManager().playEffect( glowSound );

            // Waits the 1.5 flight plus 0.2, that is 1.7, before the frame flashes.
            yield return new WaitForSeconds( movementTime + 0.20f );

            puzzleBag.puzzleFrame.Flash();

            yield return new WaitForSeconds( 0.2f );

            AudioClip foundPieceSound = ResourceManager.sharedManager.LoadSound(PuzzleAnalytic.FOUND_PIECE_SOUND, PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
            SoundManager.sharedManager().playEffect( foundPieceSound );

            // The reel piece is destroyed only after it arrives, and the matching frame slot is
            // then shown at 1.2 scale and tweened down to 1 over 0.5.
            Destroy(puzzlePiece.gameObject);

            GameObject itemObject = puzzleBag.AddItem( itemID );
            itemObject.transform.localScale = Vector3.one * 1.2f;

            Go.addTween(itemObject.transform.scaleTo(0.5f, Vector3.one));

            if (moreForModal) {
                // ShowCompletePuzzle hides the single pieces and shows the whole picture. After a
                // second the collect modal starts, and onEnd waits until the collect button is
                // pressed.
                puzzleBag.puzzleFrame.ShowCompletePuzzle();
                yield return new WaitForSeconds(1.0f);

                AudioClip flurrySound = ResourceManager.sharedManager.LoadSound(PuzzleAnalytic.FINAL_PIECE_FLURRY, PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
                SoundManager.sharedManager().playEffect( flurrySound );

                didReturnFromBag = true;

                puzzleBag.puzzleFrame.frameOverlay.SetActive(false);

                puzzleBag.ShowCompleteExperience( sideExperienceWin.getWinAmount(), delegate {
                     onEnd();
                });
            } else {

                yield return new WaitForSeconds(1.0f);

                onEnd();
            }
        }

        /// <summary>
        /// Returns the position of the nearest edge object. On a tie the first one in the list is
        /// kept because the test is strict, and an empty list gives Vector3.zero.
        /// </summary>
        private Vector3 findClosestFrameEdge(Vector3 position) {
            float smallestDistance = float.MaxValue;
            Vector3 toReturn = Vector3.zero;

            foreach (GameObject frameEdge in puzzleBag.puzzleFrame.puzzleFrameEdges) {
                float distance = Vector3.Distance(frameEdge.transform.position, position);

                if (distance < smallestDistance) {
                    smallestDistance = distance;
                    toReturn = frameEdge.transform.position;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// The bag is disabled while the reels spin and enabled again when they stop.
        /// </summary>
        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult) {
            puzzleBag.setIsEnabled(false);
        }

        public void DisplaySideExperienceOnSpinEnd() {
            puzzleBag.setIsEnabled(true);
        }

        public void DisplayInitialState(ResultSet spinResult) {
            return;
        }

        public void SetOnDisplayWinGain( Action <long> onWinGain ) {
        }
    }
}
