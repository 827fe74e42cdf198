/*
 * Holds one machine's configuration as a Unity component and exposes it to the rest of the game
 * through read-only properties that mostly forward to the serialized MachineSettingsData in data.
 * A static table maps each MachineTableType to a row count, a column count and per-reel lengths,
 * looked up by data.machineTableType. Serialize and Deserialize move data to and from XML. In the
 * editor they use a file under Assets named after machineTag, and at play time Deserialize reads a
 * text asset loaded by that tag. Deserialize and Awake both push the jackpot flags and machine
 * type into the height configuration, and Awake also resizes the symbol odds table to the current
 * symbol count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace MelriRia
{
    public class MachineSettings : MonoBehaviour, IMachineSettings
    {
        /// <summary>
        /// Filled once by the static constructor and shared by every instance.
        /// GetMachineTableDimensions indexes it directly, so a table type with no entry here throws
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<MachineTableType, MachineTableDimensions> tableTypesDictionary;

        /// <summary>
        /// Also used to build the XML file path in Serialize and Deserialize, and the name of the
        /// text asset loaded at play time.
        /// </summary>
        [Tooltip("Tag of the machine, should be the same as the machine's folder in 'Content'")]
        [SerializeField]
        private string machineTag;

        /// <summary>
        /// Nearly every property below reads from this object, so it must be assigned in the
        /// inspector or by Deserialize before any of them is read.
        /// </summary>
        public MachineSettingsData data;
        public PayTableData payTableData = new PayTableData();
        /// <summary>
        /// Awake resizes this to OddsData.SYMBOLS_NUM rows and keeps the existing rows.
        /// </summary>
        [HideInInspector]
        public SymbolOddsTableData symbolOddsTable = new SymbolOddsTableData();

        #region MachineSettings

        //Mechanics
        public MachineType MACHINE_TYPE { get { return data.machineType; } }

        public CalculationType CALCULATION_TYPE { get { return data.calculationType; } }

        public CascadeType CASCADE_TYPE { get { return data.cascadeType; } }

        public int NUMBER_OF_LINES { get { return (int)data.numberOfLines; } }

        public JackpotConfiguration JACKPOT_CONFIGURATION { get { return data.jackpotConfiguration; } }

        /// <summary>
        /// Each read first calls makeSureSizeIsPositive on the same object it then returns.
        /// </summary>
        public HeightConfiguration HEIGHT_CONFIGURATION
        {
            get
            {
                data.heightConfiguration.makeSureSizeIsPositive();
                return data.heightConfiguration;
            }
        }

        public SpecialEffectsConfiguration SpecialEffects { get { return data.specialEffects; } }

        public BonusConfiguration BONUS_CONFIGURATION { get { return data.bonusConfiguration; } }

        public ScatterConfiguration SCATTER_CONFIGURATION { get { return data.scatterConfiguration; } }

        public bool SHOULD_AUTO_RAISE_BET { get { return data.should_auto_raise_bet; } }

        public bool ENABLE_STICKY_WILDS { get { return data.enableStickyWilds; } }

        /// <summary>
        /// Reports false whenever hasTall() is true, even when enableStopSpin is set. For example,
        /// enableStopSpin true with hasTall true gives false.
        /// </summary>
        public bool ENABLE_STOP_SPIN { get { return data.enableStopSpin && !data.heightConfiguration.hasTall(); } }

        public bool ENABLE_LINE_CONTROL { get { return data.enableLineControl; } }

        public bool ENABLE_FLYING_SACK { get { return data.enableFlyingSack; } }

        public bool ENABLE_DIAMOND_SACK { get { return data.enableDiamondSack; } }

        public int MINIMUM_BET { get { return data.minimumBet; } }

        public int LOWEST_BONUS_DENOMINATION { get { return data.lowestBonusDenomination; } }


        public MachineTableType MACHINE_TABLE_TYPE { get { return data.machineTableType; } }

        public string MACHINE_TAG { get { return machineTag; } set { machineTag = value; } }

        public List<int> SYMBOL_ODDS_LIST { get { return data.SymbolOdds; } }

        public List<string> RANDOM_SOUNDS_LIST { get { return data.RandomiseSoundList; } }

        public SymbolSpritesDefinitions SYMBOL_SPRITES_DEFINITIONS { get { return data.symbolSpritesDefinitions; } }

        public SymbolGeneratedGraphicPrefabDefinitions SYMBOL_GENERATED_GRAPHIC_PREFAB_DEFINATIONS { get { return data.symbolGeneratedGraphicPrefabDefinitions; } }

        public SymbolsStopDefinitions SYMBOL_STOP_DEFINITIONS { get { return data.symbolsStopDefenitions; } }

        /// <summary>
        /// Computed through the static table on each read rather than stored.
        /// </summary>
        public MachineTableDimensions MACHINE_TABLE_DIMENSIONS { get { return GetMachineTableDimensions(); } }

        public bool HAS_REAL_SPIN_SOUND { get { return data.hasReelSpinSound; } }

        public bool HAS_SCATTER_SOUND { get { return data.hasScatterSound; } }

        public bool HAS_SPIN_START_SOUND { get { return data.hasSpinStartSound; } }

        public bool HAS_SCATTER_BUILD_UP { get { return data.hasScatterBuildup; } }

        public WinScreensDefinitions WIN_SCREENS_DEFINITIONS { get { return data.winScreensDefinitions; } }

        #endregion

        /// <summary>
        /// Builds the table in a local dictionary and assigns the static field only after all seven
        /// entries exist. numOfRows is the tallest reel: for example, the 3X4X4X4X3 layout has reel
        /// lengths 3,4,4,4,3 and 4 rows.
        /// </summary>
        static MachineSettings()
        {
            Dictionary<MachineTableType, MachineTableDimensions> tableTypesDictionary = new Dictionary<MachineTableType, MachineTableDimensions>();
            tableTypesDictionary.Add(MachineTableType.TABLE_3X5, new MachineTableDimensions() { numOfRows = 3, numOfColumns = 5, reelLengths = new List<int>() { 3, 3, 3, 3, 3 } });
            tableTypesDictionary.Add(MachineTableType.TABLE_4X5, new MachineTableDimensions() { numOfRows = 4, numOfColumns = 5, reelLengths = new List<int>() { 4, 4, 4, 4, 4 } });
            tableTypesDictionary.Add(MachineTableType.TABLE_3X3, new MachineTableDimensions() { numOfRows = 3, numOfColumns = 3, reelLengths = new List<int>() { 3, 3, 3 } });
            tableTypesDictionary.Add(MachineTableType.TABLE_1X3, new MachineTableDimensions() { numOfRows = 1, numOfColumns = 3, reelLengths = new List<int>() { 1, 1, 1 } });
            tableTypesDictionary.Add(MachineTableType.TABLE_4X4X4X3X2, new MachineTableDimensions() { numOfRows = 4, numOfColumns = 5, reelLengths = new List<int>() { 4, 4, 4, 3, 2 } });
            tableTypesDictionary.Add(MachineTableType.TABLE_3X4X4X4X3, new MachineTableDimensions() { numOfRows = 4, numOfColumns = 5, reelLengths = new List<int>() { 3, 4, 4, 4, 3 } });
            tableTypesDictionary.Add(MachineTableType.TABLE_6X6, new MachineTableDimensions() { numOfRows = 6, numOfColumns = 6, reelLengths = new List<int>() { 6, 6, 6, 6, 6, 6 } });

            MachineSettings.tableTypesDictionary = tableTypesDictionary;

        }

        /// <summary>
        /// Delegates to LevelComponent and passes MINIMUM_BET from data along with the level.
        /// </summary>
        public List<int> GetPossibleBets(int level)
        {
            return LevelComponent.getBetsUnlockedForLevel(level, MINIMUM_BET);
        }

        public MachineTableDimensions GetMachineTableDimensions()
        {
            return tableTypesDictionary[data.machineTableType];

        }

        /// <summary>
        /// True only when the wild height is greater than one. A height of 1 or less gives false.
        /// </summary>
        public bool IsTallWilds()
        {
            bool sizeIsBigger = 1 < data.heightConfiguration.wildDimensions.height;

            return sizeIsBigger;
        }

        /// <summary>
        /// Writes data to Assets/&lt;machineTag&gt;_machineSettings.xml, resolved against the
        /// process working directory, and replaces any existing file.
        /// </summary>
        public void Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));

            string path = string.Format("Assets/{0}_machineSettings.xml", machineTag);
            StreamWriter writer = new StreamWriter(path);
            
            serializer.Serialize(writer, data);

            
            writer.Close();
        }

        public void Deserialize()
        {

            XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));

            // Outside play mode it reads the same path that Serialize writes. In play mode it
            // reads a text asset named by machineTag.
            if (!Application.isPlaying)
            {
                string path = string.Format("Assets/{0}_machineSettings.xml", machineTag);
                StreamReader reader = new StreamReader(path);
                data = (MachineSettingsData)serializer.Deserialize(reader);
                reader.Close();
            }
            else
            {
                // Load XML file as text asset then deserialize
                TextAsset textAsset = ResourceManager.sharedManager.LoadTextAsset("Resources/Machines/EditorSettings", machineTag);

                // With no asset, data keeps its current value and the height configuration update
                // below is skipped.
                if (textAsset == null)
                {
                    return;
                }
                StringReader stringReader = new StringReader(textAsset.text);
                data = (MachineSettingsData)serializer.Deserialize(stringReader);

            }

            // Passes true when either jackpot flag is set. Awake repeats both calls, so the height
            // configuration matches data both after loading and at startup.
            data.heightConfiguration.setHasJackpot(data.jackpotConfiguration.hasJackpot || data.jackpotConfiguration.hasProgressiveJackpots);
            data.heightConfiguration.setMachineType(data.machineType);
        }

        // 5 of a kind symbols
        public bool HAS_FIVE_OF_A_KIND_SCREEN { get {return data.hasFiveOfAKindScreen;} }
        public string FIVE_OF_A_KIND_PREFAB_NAME { get { return data.fiveOfAKindPrefabName; } }
        public bool LIMIT_SPECIAL_SYMBOLS_TO_ONE_PER_REEL { get { return data.limitToOneSpecialSymbolPerReel; } }
        public bool LIMIT_NUMBER_OF_SPECIAL_SYMBOLS { get { return data.limitNumberOfSpecialSymbols; } }
        /// <summary>
        /// Falls back to 5 when limiting is off. For example, limitNumberOfSpecialSymbols false
        /// with quantityOfSpecialSymbols 2 still gives 5.
        /// </summary>
        public int QUANTITY_OF_SPECIAL_SYMBOLS { get { return LIMIT_NUMBER_OF_SPECIAL_SYMBOLS ? data.quantityOfSpecialSymbols : 5; } }

        /// <summary>
        /// Called by Unity when the component loads. It relies on data already being populated from
        /// the inspector.
        /// </summary>
        public void Awake()
        {

            data.heightConfiguration.setHasJackpot(data.jackpotConfiguration.hasJackpot || data.jackpotConfiguration.hasProgressiveJackpots);
            data.heightConfiguration.setMachineType(data.machineType);
            refreshSymbolOddsTable();

        }

        private void refreshSymbolOddsTable()
        {

            // Acts only when the stored length differs from OddsData.SYMBOLS_NUM. It copies as
            // many existing rows as fit, then creates a row for each missing index using the
            // symbol whose enum value equals that index. For example, 10 stored rows and 12
            // symbols keep rows 0 to 9 and add rows 10 and 11, while 14 stored rows are cut to 12.
            if (OddsData.SYMBOLS_NUM != symbolOddsTable.table.Length)
            {
                SymbolOddsPerReel[] newSymbolArray = new SymbolOddsPerReel[OddsData.SYMBOLS_NUM];
                System.Array.Copy(symbolOddsTable.table, newSymbolArray, symbolOddsTable.table.Length > OddsData.SYMBOLS_NUM ? OddsData.SYMBOLS_NUM : symbolOddsTable.table.Length);
                for (int i = symbolOddsTable.table.Length; i < OddsData.SYMBOLS_NUM; i++)
                    newSymbolArray[i] = new SymbolOddsPerReel((OddsData.SYMBOLS)i);

                symbolOddsTable.table = newSymbolArray;

            }
        }

    }
}
