/*
 * Links each reel symbol that carries a symbol-side-bar entry to that entry. Later code holding
 * only the data can then reach the on-screen symbol. HandleResultSymbol creates no objects, Reset
 * destroys whatever GameObjects the list holds and clears it, and OnReelMovementStop does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class ReelSymbolSideBarSideExperience : ISideExperienceOnReel
    {

        /*******************************************************************
        * Constructor
        */
        public ReelSymbolSideBarSideExperience(string resourceRequestTag)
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
                if (iSideExperienceData.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
                {
                    SymbolSideBarSideExperienceData data = (SymbolSideBarSideExperienceData)iSideExperienceData;

                    // Only the reference is stored; the symbol's sprite and state are left exactly
                    // as the reel set them.
                    data.symbol = symbol;
                }
            }
        }

        public void Reset()
        {
            foreach (GameObject puzzlePiece in symbolSideBarList)
            {
                if (puzzlePiece != null)
                {
                    GameObject.Destroy(puzzlePiece);
                }
            }
            this.symbolSideBarList.Clear();
        }

        private List<GameObject> symbolSideBarList = new List<GameObject>();
        private string resourceRequestTag = string.Empty;
    }

}
