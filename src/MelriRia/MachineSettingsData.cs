/*
 * Defines the serializable types that make up one machine's settings: the main MachineSettingsData
 * record, pay tables, per-reel symbol odds, jackpot options, and per-symbol sprite,
 * generated-prefab and stop definitions. Their public fields and [Serializable] attribute let
 * Unity show and save them in the inspector, and MachineSettingsData is also the type
 * MachineSettings reads and writes as XML. Field initializers supply the values a new machine
 * starts with. The definition classes keep lists keyed by OddsData.SYMBOLS and search them with
 * List.Find on each call, and their bool and count queries return false or 0 when a symbol has no
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace MelriRia
{
    #region MachineSettingsData Class

    /// <summary>
    /// Each public field becomes an XML element named after the field when MachineSettings
    /// serializes this class, so renaming a field means existing files no longer fill it.
    /// </summary>
    [Serializable]
    public class MachineSettingsData
    {
        #region Machine Data

        public MachineType machineType;

        public CascadeType cascadeType;
        public CalculationType calculationType;

        [Tooltip("Used in predefined bonuses, makes sure that the number from the server can be devided using this value")]
        public int lowestBonusDenomination = 25;

        /// <summary>
        /// Read through MINIMUM_BET and passed to LevelComponent when MachineSettings builds the
        /// bets unlocked for a level.
        /// </summary>
        [Tooltip("Limit it minimum bet in this machines to this value")]
        public int minimumBet = 1;


        [Tooltip("Randomise win sounds from a poll of win sound, desregard the win value")]
        public bool useRandomWinSounds = false;

        [Tooltip("Generate result symbols using a constant reel")]
        public bool useConstantReel = false;

        [Tooltip("When creating symbols for cascade don't create special symbols (used in bonanza)")]
        public bool disabelSpecialSymbolsOnCascade = false;

        [Tooltip("When leveling up and opening a new stage should the user see an unlock popup")]
        public bool hasStageUnlockPopup;

        public bool useBonanzaGetSymbolByOdds;

        public JackpotConfiguration jackpotConfiguration = new JackpotConfiguration();

        [Tooltip("Length in seconds determning how fast reels should move by one symbol")]
        public float reelSpinDurationPerSymbol = 0.075f;

        [Tooltip("Value describing how many symbols should be added as part of a scatter anticipation")]
        public int scatterAnticipationLength = 12;


        public bool should_auto_raise_bet = false;


        /// <summary>
        /// Even when true, MachineSettings.ENABLE_STOP_SPIN reports false if the height
        /// configuration has tall symbols.
        /// </summary>
        public bool enableStopSpin = true;

        public bool enableLineControl = false;

        public bool enableFlyingSack = false;

        public bool enableDiamondSack = false;

        public bool enableStickyWilds = false;

        /// <summary>
        /// MachineSettings pushes the jackpot flags and machineType into this object after
        /// deserializing and again in Awake.
        /// </summary>
        public HeightConfiguration heightConfiguration = new HeightConfiguration();

        /// <summary>
        /// MachineSettings.NUMBER_OF_LINES returns this enum cast to int, so its underlying value
        /// is the number reported.
        /// </summary>
        public LineQuantity numberOfLines = LineQuantity.TWENTY_FIVE;

        public SpecialEffectsConfiguration specialEffects = new SpecialEffectsConfiguration();

        public CascadeAnimationSettings cascadeAnimationSettings = new CascadeAnimationSettings();

        public BonusConfiguration bonusConfiguration = new BonusConfiguration();

        public ScatterConfiguration scatterConfiguration = new ScatterConfiguration();


        /// <summary>
        /// Must be one of the seven table types mapped in the MachineSettings static table, or
        /// reading MACHINE_TABLE_DIMENSIONS throws.
        /// </summary>
        public MachineTableType machineTableType;

        public bool hasReelSpinSound;

        public bool hasScatterSound;

        public bool hasSpinStartSound;

        public bool hasScatterBuildup;

        public bool hasCustomFreeSpinsContainer;

        public bool useScenesInsteadOfScreens;

        public bool useMenuPrefab;

        public bool shouldDisableQuickSpin;

        public List<int> SymbolOdds;

        public List<string> RandomiseSoundList;

        public SymbolSpritesDefinitions symbolSpritesDefinitions = new SymbolSpritesDefinitions();

        public SymbolGeneratedGraphicPrefabDefinitions symbolGeneratedGraphicPrefabDefinitions = new SymbolGeneratedGraphicPrefabDefinitions();

        public SymbolsStopDefinitions symbolsStopDefenitions = new SymbolsStopDefinitions();

        public SideExperiencesConfiguration sideExperiencesConfiguration = new SideExperiencesConfiguration();

        public WinScreensDefinitions winScreensDefinitions;

        // 5 of a kind
        public bool hasFiveOfAKindScreen;

        public string fiveOfAKindPrefabName;

        /// <summary>
        /// Read through LIMIT_SPECIAL_SYMBOLS_TO_ONE_PER_REEL, and defaults to on.
        /// </summary>
        public bool limitToOneSpecialSymbolPerReel = true;

        public bool limitNumberOfSpecialSymbols;

        /// <summary>
        /// Used by QUANTITY_OF_SPECIAL_SYMBOLS only when limitNumberOfSpecialSymbols is true;
        /// otherwise 5 is reported.
        /// </summary>
        public int quantityOfSpecialSymbols = 5;


        #endregion
    }



    #endregion

    #region Paytable Data
    /// <summary>
    /// Not a field of MachineSettingsData, so it is saved by Unity through
    /// MachineSettings.payTableData and not written to the XML.
    /// </summary>
    [System.Serializable]
    public class PayTableData
    {
        public bool useTableData;
        public bool useScatterTableData;
        /// <summary>
        /// Starts with one row per symbol in a fixed order: eight normal symbols, then bonus, wild,
        /// scatter and jackpot. Each row has six zero pays.
        /// </summary>
        public SymbolPayData[] data = new SymbolPayData[]
        {
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_1),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_2),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_3),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_4),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_5),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_6),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_7),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_8),
            new SymbolPayData(OddsData.SYMBOLS.BONUS),
            new SymbolPayData(OddsData.SYMBOLS.WILD),
            new SymbolPayData(OddsData.SYMBOLS.SCATTER),
            new SymbolPayData(OddsData.SYMBOLS.JACKPOT)
        };

        /// <summary>
        /// Holds the same twelve default rows as data, as a separate table with its own arrays.
        /// </summary>
        public SymbolPayData[] scatterData = new SymbolPayData[]
        {
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_1),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_2),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_3),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_4),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_5),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_6),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_7),
            new SymbolPayData(OddsData.SYMBOLS.NORMAL_8),
            new SymbolPayData(OddsData.SYMBOLS.BONUS),
            new SymbolPayData(OddsData.SYMBOLS.WILD),
            new SymbolPayData(OddsData.SYMBOLS.SCATTER),
            new SymbolPayData(OddsData.SYMBOLS.JACKPOT)
        };
    }

    [System.Serializable]
    public class SymbolPayData
    {

        public OddsData.SYMBOLS symbolIdentifier;

        /// <summary>
        /// Has six slots per symbol. The one-argument constructor keeps this zeroed array, while
        /// the three-argument constructor replaces it with the caller's array reference without
        /// checking its length.
        /// </summary>
        public int[] pay = new int[6];

        /// <summary>
        /// Stays BET_MULTIPLIER unless the three-argument constructor sets another type.
        /// </summary>
        public PayTableValue.PayTableValueType valueType = PayTableValue.PayTableValueType.BET_MULTIPLIER;

        public SymbolPayData(OddsData.SYMBOLS symbolIdentifier, int[] pays, PayTableValue.PayTableValueType valueType)
        {
            this.symbolIdentifier = symbolIdentifier;
            this.pay = pays;
            this.valueType = valueType;
        }

        public SymbolPayData(OddsData.SYMBOLS symbolIdentifier)
        {
            this.symbolIdentifier = symbolIdentifier;
        }
    }

    #endregion

    #region Predefined Odds Data



    /// <summary>
    /// One row of the odds table that MachineSettings.Awake pads or trims. odds starts as six
    /// zeros.
    /// </summary>
    [System.Serializable]
    public class SymbolOddsPerReel
    {
        public OddsData.SYMBOLS symbol;
        public int[] odds = new int[6];

        public SymbolOddsPerReel(OddsData.SYMBOLS symbol)
        {
            this.symbol = symbol;
        }
    }
    #endregion

    #region MachineData JackpotConfiguration
    /// <summary>
    /// MachineSettings treats a machine as having a jackpot when either hasJackpot or
    /// hasProgressiveJackpots is true.
    /// </summary>
    [System.Serializable]
    public class JackpotConfiguration
    {
        public bool hasJackpot = false;

        public bool hasProgressiveJackpots;

        public int initialJackpot;

        public bool shouldPeekJackpot = true;

        /// <summary>
        /// This field and the two below are hidden from the inspector but are still public, so they
        /// are still serialized.
        /// </summary>
        [HideInInspector]
        public float jackpotPeekIntervalSeconds;

        [HideInInspector]
        public float jackpotRiseIntervalSeconds;

        [HideInInspector]
        public int jackpotRisePerTick;
    }
    #endregion

    #region Sprite Definitions
    [System.Serializable]
    public class SymbolSpritesDefinitions
    {
        public List<SymbolSpriteNames> symbolsList;

        /// <summary>
        /// Returns the first matching entry's spriteNames list itself, so changes made by the
        /// caller alter the stored settings. An error is logged when no entry matches.
        /// </summary>
        public List<string> GetSymbolSpriteNames(OddsData.SYMBOLS symbol)
        {
            SymbolSpriteNames symbolSpriteNames = symbolsList.Find(x => x.symbol == symbol);

            if (symbolSpriteNames == null)
                LogManager.sharedManager.LogError("Symbol sprite name was not found in machine data: " + symbol.ToString());

            return symbolSpriteNames.spriteNames;
        }

        /// <summary>
        /// Uses the same lookup as above without the error log and returns tallSpriteNames.
        /// </summary>
        public List<string> GetTallSymbolSpriteNames(OddsData.SYMBOLS symbol)
        {
            SymbolSpriteNames symbolSpriteNames = symbolsList.Find(x => x.symbol == symbol);

            return symbolSpriteNames.tallSpriteNames;
        }

        /// <summary>
        /// Unlike the two getters above, a missing entry simply gives false.
        /// </summary>
        public bool SymbolHasSpriteAnimation(OddsData.SYMBOLS symbol)
        {
            SymbolSpriteNames symbolSpriteNames = symbolsList.Find(x => x.symbol == symbol);

            if (symbolSpriteNames != null)
                return symbolSpriteNames.hasSpriteAnimation;

            return false;
        }
    }
    #endregion

    #region GeneratedGraphicPrefab

    [System.Serializable]
    public class SymbolGeneratedGraphicPrefabDefinitions
    {
        public List<SymbolGeneratedGraphicPrefabNames> symbolsList = new List<SymbolGeneratedGraphicPrefabNames>();
    }

    #endregion

    #region SymbolStopDefinitions
    [System.Serializable]
    public class SymbolsStopDefinitions
    {
        /// <summary>
        /// These fields are private and not marked for serialization, so they act as a cache of
        /// particle prefabs filled on first request.
        /// </summary>
        GameObject bonus_stopped_particle_prefab;
        GameObject scatter_stopped_particle_prefab;
        public List<SymbolStopDefinition> symbolsList = new List<SymbolStopDefinition>();

        public AudioClip GetSymbolStoppedSound(OddsData.SYMBOLS symbol, int stopCount, string resourceRequestTag)
        {
            SymbolStopDefinition symbolStopDefinition = symbolsList.Find(x => x.symbol == symbol);

            if (symbolStopDefinition == null)
                LogManager.sharedManager.LogError("Symbol sprite name was not found in machine data: " + symbol.ToString());

            // The sound index is stopCount capped at numberOfStopSounds. For example, BONUS with
            // stopCount 5 and the default cap of 3 loads bonusStopped_3 under
            // MachineContent.SOUND_FOLDER.
            int num = Mathf.Min(stopCount, symbolStopDefinition.numberOfStopSounds);

            string path = string.Format(MachineContent.SOUND_FOLDER + "/{0}Stopped_{1}", symbol.ToString().ToLower(), num.ToString());

            return ResourceManager.sharedManager.LoadSound(path, resourceRequestTag);
        }

        public GameObject GetSymbolParticleEffect(OddsData.SYMBOLS symbol, string resourceRequestTag)
        {
            SymbolStopDefinition symbolStopDefinition = symbolsList.Find(x=>x.symbol == symbol);

            if (symbolStopDefinition == null)
                LogManager.sharedManager.LogError("Symbol sprite name was not found in machine data: " + symbol.ToString());

            
            // Only BONUS and SCATTER have prefabs. Each is loaded on the first call and reused
            // afterwards, so resourceRequestTag on later calls has no effect. Any other symbol
            // logs a warning and gets null.
            if (symbol.Equals(OddsData.SYMBOLS.BONUS))
            {
                if (bonus_stopped_particle_prefab == null)
                    bonus_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab(MachineContent.PARTICLE_FOLDER + "/Symbol_stopped_bonus", resourceRequestTag);
                return bonus_stopped_particle_prefab;
            }
            else if (symbol.Equals(OddsData.SYMBOLS.SCATTER))
            {
                if (scatter_stopped_particle_prefab == null)
                    scatter_stopped_particle_prefab = ResourceManager.sharedManager.LoadPrefab(MachineContent.PARTICLE_FOLDER + "/Symbol_stopped_scatter", resourceRequestTag);
                return scatter_stopped_particle_prefab;
            }
            else 
            {
                LogManager.sharedManager.LogWarnning("This should not be called, there is no prefab for this symbol");
            }
            

            return null;
        }

        public bool SymbolHasStoppedSound(OddsData.SYMBOLS symbol)
        {

            SymbolStopDefinition symbolStopDefinition = symbolsList.Find(x => x.symbol == symbol);

            if (symbolStopDefinition != null)
                return symbolStopDefinition.hasSymbolStoppedSound;

            return false;
        }

        public bool SymbolHasStoppedParticle(OddsData.SYMBOLS symbol)
        {
            SymbolStopDefinition symbolStopDefinition = symbolsList.Find(x => x.symbol == symbol);

            if (symbolStopDefinition != null)
                return symbolStopDefinition.hasParticleEffect;

            return false;
        }

        /// <summary>
        /// Gives 0 when the symbol has no entry. Entries that don't set a count use the default of
        /// 3.
        /// </summary>
        public int GetRequiredNumOfAppearanceToWin(OddsData.SYMBOLS symbol)
        {
            SymbolStopDefinition symbolStopDefinition = symbolsList.Find(x => x.symbol == symbol);

            if (symbolStopDefinition != null)
                return symbolStopDefinition.numOfAppearanceToWin;

            return 0;
        }
    }
    #endregion

    #region SymbolSpritesName
    /// <summary>
    /// Lookups match entries by symbol with List.Find, so with duplicate symbols only the first
    /// entry is used.
    /// </summary>
    [System.Serializable]
    public class SymbolSpriteNames
    {
        public OddsData.SYMBOLS symbol;
        public List<string> spriteNames;
        public List<string> tallSpriteNames;
        public bool hasSpriteAnimation;
    }
    #endregion

    #region SymbolGeneratedGraphicPrefab
    [System.Serializable]
    public class SymbolGeneratedGraphicPrefabNames
    {
        public string itemIdentifier;
        public List<string> GeneratedSymbolPrefabGraphicNames;

    }
    #endregion

    #region SymbolStopDefinition
    [System.Serializable]
    public class SymbolStopDefinition
    {
        public OddsData.SYMBOLS symbol;
        public bool hasSymbolStoppedSound;

        /// <summary>
        /// Caps the stop count used to choose the sound file in GetSymbolStoppedSound. With 3, stop
        /// counts of 3 and above all map to sound 3.
        /// </summary>
        [Tooltip("maximum number of sounds to use. Used to randomize between sounds for bonus.")]
        public int numberOfStopSounds = 3;

        [Tooltip("In seconds, the interval between sounds")]
        public float intervalBetweenSound = 0.35f;

        public bool hasParticleEffect;

        /// <summary>
        /// Returned by GetRequiredNumOfAppearanceToWin for this symbol.
        /// </summary>
        public int numOfAppearanceToWin = 3;
    }
    #endregion

}
