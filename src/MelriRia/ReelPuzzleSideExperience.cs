/*
 * Attaches a puzzle-piece visual to each reel symbol whose result data carries a puzzle entry, and
 * removes those visuals on Reset. HandleResultSymbol loads the PuzzlePiece prefab, creates an
 * instance under the symbol's sprite and configures it from the entry. It records the instance
 * both in puzzlePieceList and on the entry. Reset destroys every recorded instance and empties the
 * list, so all pieces created since the previous Reset go together.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class ReelPuzzleSideExperience : ISideExperienceOnReel
    {

        /*******************************************************************
        * Constructor
        */
        public ReelPuzzleSideExperience(string resourceRequestTag)
        {
            this.resourceRequestTag = resourceRequestTag;
        }
        public void OnReelMovementStop(int reelIndex)
        {
            // No action needed
        }
        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (ISideExperienceSymbolData iSideExperienceData in symbolData.sideExperiences)
            {
                if (iSideExperienceData.type == SideExperienceDataType.PUZZLE_EXPERIENCE)
                {
                    PuzzleSideExperienceSymbolData puzzleSymbolData = (PuzzleSideExperienceSymbolData)iSideExperienceData;

                    // The prefab is requested under the puzzle bag's resource tag, not this reel's
                    // tag.
                    GameObject puzzlePiecePrefab = ResourceManager.sharedManager.LoadPrefab("Puzzle/PuzzlePiece", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
                    GameObject puzzlePieceInstance = GameObject.Instantiate(puzzlePiecePrefab);
                    PuzzlePiece puzzlePieceScript = puzzlePieceInstance.GetComponent<PuzzlePiece>();
                    // Parenting under the sprite makes the piece follow the symbol. Assigning
                    // transform.parent keeps the world position, which is why localPosition is set
                    // on the next line.
                    puzzlePieceScript.gameObject.transform.parent = symbol.sprite.gameObject.transform;
                    // Places the piece at the sprite's origin with a small negative z offset, so
                    // it sits just ahead of the sprite in depth.
                    puzzlePieceScript.transform.localPosition = Vector3.zero + new Vector3(0, 0, -0.1f);
                    puzzlePieceScript.setPuzzlePiece(puzzleSymbolData.puzzlePiece, puzzleSymbolData.puzzlePieceAtlas);

                    puzzlePieceList.Add(puzzlePieceScript.gameObject);
                    puzzleSymbolData.puzzlePieceObject = puzzlePieceScript.gameObject;
                }
            }
        }

        public void Reset()
        {
            foreach (GameObject puzzlePiece in puzzlePieceList)
            {
                // A piece may already be destroyed elsewhere; Unity's overloaded null comparison
                // skips those.
                if (puzzlePiece != null)
                {
                    GameObject.Destroy(puzzlePiece);
                }
            }
            this.puzzlePieceList.Clear();
        }

        private List<GameObject> puzzlePieceList = new List<GameObject>();
        private string resourceRequestTag = string.Empty;
    }
}
