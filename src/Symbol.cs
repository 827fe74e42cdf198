/*
 * Holds one reel cell: its sprite, its size in cells, the unit cell size taken from the sprite's
 * untrimmed bounds, and an optional shared animated symbol. Reset returns it to a plain 1×1 state
 * and is called on Awake and whenever the pool reuses it. The static methods make weighted random
 * picks of symbols or size indices. Animation requests are passed to the attached IAnimatedSymbol,
 * which may be shared by several symbols that register themselves through setAnimatedSymbol.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

public class Symbol : MonoBehaviour
{
    private int symbolLayout;

    public tk2dSprite sprite;
    private tk2dSpriteCollectionData spriteCollection;

    /// <summary>
    /// No code in this class assigns this field.
    /// </summary>
    private tk2dSpriteCollectionData spriteCollectionHighRes;

    [HideInInspector]
    public tk2dSprite graphicsNode;
    public int height;
    public int width;
    [HideInInspector] public float symbol1x1Width;
    [HideInInspector] public float symbol1x1Height;
    string spriteName_;

    /// <summary>
    /// When false, getAnimationForEvent returns null even if an animated symbol is attached.
    /// </summary>
    public bool shouldAnimate
    {
        get
        {
            return shouldAnimate_;
        }
        set
        {
            shouldAnimate_ = value;
        }

    }
    bool shouldAnimate_ = true;

    public string spriteName
    {
        get
        {
            return spriteName_;
        }
        private set
        {
            spriteName_ = value;
        }
    }

    public IAnimatedSymbol animatedSymbol
    {
        get
        {
            return animatedSymbol_;
        }
        private set
        {
            animatedSymbol_ = value;
        }
    }
    IAnimatedSymbol animatedSymbol_;

    public int symbolIndex
    {
        get
        {
            return symbolIndex_;
        }
        private set
        {
            symbolIndex_ = value;
        }
    }
    int symbolIndex_;

    public SymbolDimensions dimensions
    {
        get
        {
            return dimensions_;
        }
        private set
        {
            dimensions_ = value;
        }
    }
    SymbolDimensions dimensions_;

    // Use this for initialization
    void Awake()
    {
        // Reset runs before the collection is read and needs the sprite field to be assigned
        // already.
        Reset();

        spriteCollection = sprite.Collection;
    }

    void Start()
    {

    }

    public void Reset()
    {
        height = 1;
        width = 1;
        // Unit cell size comes from the untrimmed bounds, so transparent padding counts and every
        // cell has the same size whatever the art.
        symbol1x1Width = sprite.GetUntrimmedBounds().size.x;
        symbol1x1Height = sprite.GetUntrimmedBounds().size.y;
        graphicsNode = sprite;

        // Detaching the animation on reuse stops a pooled symbol from replaying an earlier owner's
        // effect.
        animatedSymbol = null;
        // Shows the sprite again in case a sprite animation hid it.
        sprite.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public string GetGraphicsNodeSpriteName()
    {
        return graphicsNode.GetCurrentSpriteDef().name;
    }

    public static SymbolDimensions getRandomSymbolWithMaxHeight(int reelNumber, int maxHeight, HeightConfiguration heightConfigurations)
    {
        List<SymbolDimensions> availableSymbolList = new List<SymbolDimensions>();
        foreach (var symbolDimension in heightConfigurations.getFullSymbolDimensionList().Values)
        {

            availableSymbolList.Add(symbolDimension);
        }

        // Symbols taller than maxHeight are dropped unless they are stacks, which may exceed the
        // limit.
        availableSymbolList.RemoveAll(x => maxHeight < x.height && !x.isStack);

        availableSymbolList.RemoveAll(x => x.isLimitedToSpecificReels && !x.specificReelsList.Contains(reelNumber));

        int maxOdds = 0;
        foreach (var symbolDimensions in availableSymbolList)
        {
            maxOdds += symbolDimensions.odds;
        }
        // Weighted pick: with odds 3, 1 and 6, maxOdds is 10 and the index is in 0 to 9. An index
        // of 5 fails against sums 3 and 4 and hits at 10, so the third entry is chosen.
        int randomIndex = Random.Range(0, maxOdds);
        int sum = 0;
        for (int i = 0; i < availableSymbolList.Count; i++)
        {
            sum += availableSymbolList[i].odds;
            if (randomIndex < sum)
            {
                return availableSymbolList[i];
            }
        }
        // Reached when nothing survives the filters or all odds are zero, since Range(0, 0) gives
        // 0 and no sum exceeds it.
        return null;
    }

    public static int getRandomSymbolWithMaxSize(bool hasJackpot, MachineType machineType, int maxSize, List<int> symbolOdds, HeightConfiguration heightConfiguration)
    {
        //  Should be called when we have symbol size constraints
        int numRange = 0;
        // With explicit odds, the result is a weighted index into symbolOdds, and maxSize is not
        // checked.
        if (symbolOdds != null && symbolOdds.Count > 0)
        {
            int maxOdds = 0;
            for (int i = 0; i < symbolOdds.Count; i++)
            {
                maxOdds += symbolOdds[i];
            }
            int randomIndex = Random.Range(0, maxOdds);
            int sum = 0;
            for (int i = 0; i < symbolOdds.Count; i++)
            {
                sum += symbolOdds[i];
                if (randomIndex < sum)
                {
                    numRange = i;
                    break;
                }
            }
        }
        else
        {
            int[] sizeArray = heightConfiguration.getSizesInArray();
            do
            {
                if (hasJackpot)
                {
                    // Range's upper bound is exclusive for ints, so this gives 0 to 10, and
                    // sizeArray must have at least 11 entries.
                    numRange = Random.Range(0, 11); ;
                }
                else
                {
                    numRange = Random.Range(0, 10);
                }

                if (machineType == MachineType.CLASSIC)
                {
                    // Classic machines replace the earlier roll with 0 to 3.
                    numRange = Random.Range(0, 4); ;
                }
            }
            while (maxSize < sizeArray[numRange]);
        }
        return numRange;
    }

    // Use this instead of sprite.transform.position
    public Vector3 getGraphicsNodePosition()
    {
        return graphicsNode.transform.position;
    }

    public Vector3 getGraphicsNodeBounds()
    {
        // Scales the unit cell by the symbol's cell count; a 100×80 cell with 2×3 dimensions gives
        // 200×240.
        return new Vector3(symbol1x1Width * dimensions.width, symbol1x1Height * dimensions.height);
    }

    public Vector3 getSymbolPosition()
    {
        return sprite.transform.position;
    }

    public Vector3 getSymbolBounds()
    {
        return new Vector3(symbol1x1Width, symbol1x1Height);
    }

    #region ANIMATIONS

    public IEnumerator getAnimationForEvent(SymbolAnimationEvents symbolEvent, int reelNumber, bool soundShouldPlay = true)
    {
        if (animatedSymbol != null && shouldAnimate)
            return animatedSymbol.getAnimationForEvent(symbolEvent, reelNumber, soundShouldPlay);

        return null;
    }

    public void setAnimatedSymbol(IAnimatedSymbol animatedSymbol)
    {
        if (animatedSymbol == null)
        {
            return;
        }
        this.animatedSymbol = animatedSymbol;
        // Registers this cell with the shared animation so it can hide or show it. A null argument
        // leaves the current one in place, and only Reset clears it.
        animatedSymbol.addUnderlyingSymbol(this);
    }

    #endregion

    public void setSymbol(SymbolDimensions dimension)
    {
        dimensions = dimension;
    }

    public void setSymbol(int symbolIndex, List<string> symbolSpriteNames, HeightConfiguration heightConfiguration)
    {
        this.symbolIndex = symbolIndex;
        // Picks one of the given sprite variants at random, so the list must not be empty.
        int spriteIndex = Random.Range(0, symbolSpriteNames.Count);
        string symbolSpriteName = symbolSpriteNames[spriteIndex];
        // Dimensions are found by the enum name of the index, so the configuration keys must match
        // OddsData.SYMBOLS names.
        dimensions = heightConfiguration.getSymbolDimensionByItemId(((OddsData.SYMBOLS)symbolIndex).ToString());

        if (heightConfiguration.hasMysteryBox && symbolIndex == (int)OddsData.SYMBOLS.MYSTERY_BOX)
        {
            heightConfiguration.setMysteryBoxSprite(sprite, symbolSpriteName);
        }
        else
        {
            // Uses the collection captured in Awake.
            sprite.SetSprite(spriteCollection, symbolSpriteName);
        }
        spriteName = symbolSpriteName;
    }
}
