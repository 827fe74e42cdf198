/*
 * Builds the paytable info page for this slot. setSymbolSprites swaps the page to a tall-wild
 * layout when the sprite collection has the matching art, then reskins each active child sprite
 * from the collection based on its parent object's name. setPayValues goes through eight symbols
 * in a fixed order. For each one it counts how many bet indices pay, picks a three-line or
 * four-line description prefab, parents it under the matching entry of itemsArray, and fills its
 * "valuesText" label with the multipliers from the highest bet index downward.
 */
using TMPro;
using UnityEngine;

namespace MelriRia {
    public class BonanzaSlotsInfoScreen : MonoBehaviour, IInfoScreen
    {
        public GameObject descriptionFourLinesPrefab;
        public GameObject descriptionThreeLinesPrefab;
        public GameObject[] itemsArray;

        public GameObject tall_wild;
        public GameObject wild;
        /// <summary>
        /// Highest bet index queried from the paytable; indices 0 through 4 are read.
        /// </summary>
        private const int MAX_BET_INDEX = 4;

        public void setSymbolSprites(tk2dSpriteCollectionData collection)
        {
            // Suffix counter for the tall wild pieces: the first matching sprite gets
            // "sym_regular_wild_2_x_1_01", the second "..._02", and so on.
            int tallPositionNumber = 1;
            // Either sprite being present in the collection switches the page from the regular
            // wild to the tall wild object.
            if ((collection.spriteExists("sym_regular_wild_2_x_2") == true) ||
                (collection.spriteExists("sym_regular_scatter_1") == true))
            {
                wild.SetActive(false);
                tall_wild.SetActive(true);
            }


            /*UPDATED SYMBOL SPRITE IN THE PAGE*/
            tk2dSprite[] gameObjectsToSetSprite = this.gameObject.GetComponentsInChildren<tk2dSprite>(false);
            // GetComponentsInChildren(false) returns only active sprites, so sprites under the
            // hidden wild object are skipped.
            foreach (tk2dSprite component in gameObjectsToSetSprite)
            {
                // The sprite to assign is chosen by the parent object's name, not the sprite's own
                // name.
                string nameSprite = component.gameObject.transform.parent.gameObject.name;
                if (nameSprite.Equals("wild_base_sprite") && tall_wild.activeSelf)
                {
                    component.SetSprite(collection, "sym_regular_wild_2_x_1_0" + tallPositionNumber);
                    tallPositionNumber++;
                }
                else if ((nameSprite.Contains("sym_scatter")) || (nameSprite.Equals("sym_coin")) || (nameSprite.Equals("sym_bar")) || (nameSprite.Equals("sym_7")) || (nameSprite.Equals("sym_special")))
                {
                    // For these symbols the parent object's name is also the sprite name in the
                    // collection.
                    component.SetSprite(collection, nameSprite);
                }
            }
            /*END OF UPDATED SYMBOL SPRITE IN THE PAGE*/
        }

        public void setPayValues(IPayTable paytable)
        {
            /*IDEA:
             * get symbols count
             * go to the prefab description with 3 or 4 lines depending on how many times the symbol pays
             * instantiate prefab
             * instantiate it as a child of the corresponding symbol
             * set text of the instantiated prefab
            */
            OddsData.SYMBOLS [] symbols = { OddsData.SYMBOLS.NORMAL_1,  OddsData.SYMBOLS.NORMAL_2 ,
                OddsData.SYMBOLS.NORMAL_3 ,  OddsData.SYMBOLS.NORMAL_4 ,  OddsData.SYMBOLS.NORMAL_5 ,
                OddsData.SYMBOLS.NORMAL_6 ,  OddsData.SYMBOLS.NORMAL_7 ,  OddsData.SYMBOLS.NORMAL_8};
            // Position i in symbols is paired with itemsArray[i], so itemsArray needs at least
            // eight entries in the same order.
            for (int i = 0; i < symbols.Length; i++)
            {
                GameObject instantiatedObject = null;
                // Only counts of 3 or 4 have a prefab; any other count is logged and the symbol is
                // left without a description.
                int paytablePayingLinesTimes = getNumberOfPayingLinesForSymbol(symbols[i], paytable);
                
                if(paytablePayingLinesTimes == 3)
                {
                    instantiatedObject = GameObject.Instantiate(descriptionThreeLinesPrefab, new Vector3(0, 0, 0), Quaternion.identity);    
                }else if(paytablePayingLinesTimes == 4)
                {
                    instantiatedObject = GameObject.Instantiate(descriptionFourLinesPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                }else{
                    LogManager.sharedManager.LogError("Error to get paytable symbols number: " + symbols[i].ToString());
                    continue;
                }
                // SetParent with false keeps the local transform, so the prefab sits at the item's
                // origin.
                instantiatedObject.transform.SetParent(itemsArray[i].transform, false);
                TextMeshPro payingText = getValuesObject(instantiatedObject);
                payingText.text = "";
                // The text starts with the index-4 multiplier.
                payingText.text += paytable.getPayTableValue(symbols[i], PayTableValue.PayTableValueType.BET_MULTIPLIER, MAX_BET_INDEX);
                // With count 3, j runs 3 then 2 (stopping at j > 1), giving "v4 / v3 / v2". With
                // count 4, j runs 3, 2, 1, giving "v4 / v3 / v2 / v1".
                for(int j = MAX_BET_INDEX - 1; j > MAX_BET_INDEX - paytablePayingLinesTimes; j--){
                    payingText.text += " / " + paytable.getPayTableValue(symbols[i], PayTableValue.PayTableValueType.BET_MULTIPLIER, j);
                }
            }
        }

        /// <summary>
        /// Scans indices 4 down to 0 and counts every index whose bet multiplier is above zero,
        /// whichever positions those are.
        /// </summary>
        int getNumberOfPayingLinesForSymbol(OddsData.SYMBOLS symbol, IPayTable paytable)
        {
            int counter = 0;
            for(int i = MAX_BET_INDEX; i >= 0 ; i--){
                if(paytable.getPayTableValue(symbol, PayTableValue.PayTableValueType.BET_MULTIPLIER, i) > 0){
                    counter++;
                }
            }
            return counter;
        }

        /// <summary>
        /// Returns the first TextMeshPro in the prefab hierarchy whose object is named
        /// "valuesText", or null when none matches.
        /// </summary>
        TextMeshPro getValuesObject(GameObject parent){
            TextMeshPro[] payingLines = parent.GetComponentsInChildren<TextMeshPro>();
            foreach(TextMeshPro child in payingLines){
                if(child.gameObject.name == "valuesText"){
                    return child;
                }
            }
            return null;
        }

    }
}
