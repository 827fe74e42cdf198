/*
 * Describes the grid size of each slot symbol and keeps a dictionary from item identifier to
 * SymbolDimensions for lookups. The dictionary is rebuilt from the symbol fields whenever the
 * jackpot flag or machine type changes, or when Refreash is called. It includes jackpot, scatter,
 * bonus and mystery box symbols only when their conditions hold. It holds references to the same
 * SymbolDimensions objects, so height edits on them show at once. Toggling hasMysteryBox, changing
 * addedSymbols or replacing a field's object needs Refreash before lookups see it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace MelriRia
{
	[System.Serializable]
	public class HeightConfiguration
	{
		// should the RNG use a dimension file to adjust the grid to consider 
		// wild symbols taking up more than one row for chance calculation?
		public bool useTallWilds;
		// machine type for determining relevant symbols
		private MachineType machineType;
		// should the jackpot symbols be included in the grid?
		private bool hasJackpot;
		// should the mystery box be included in the grid?
		public bool hasMysteryBox;
		/// <summary>
		/// Loaded on first use by setMysteryBoxSprite and reused after that.
		/// </summary>
		private tk2dSpriteCollectionData mysteryBoxSpriteCollectionData;
	
		/// <summary>
		/// getSizesInArray places these at indexes 0 to 7 and the fixed symbols at 8 to 11, so it
		/// relies on exactly eight entries.
		/// </summary>
		public SymbolDimensions[] regularSymbols = new SymbolDimensions[]{
			new SymbolDimensions("symbols/symbol_1", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.NORMAL_1),
			new SymbolDimensions("symbols/symbol_2", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.NORMAL_2),
			new SymbolDimensions("symbols/symbol_3", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.NORMAL_3),
			new SymbolDimensions("symbols/symbol_4", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.NORMAL_4),
			new SymbolDimensions("symbols/symbol_5", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.NORMAL_5),
			new SymbolDimensions("symbols/symbol_6", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.NORMAL_6),
			new SymbolDimensions("symbols/symbol_7", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.NORMAL_7),
			new SymbolDimensions("symbols/symbol_8", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.NORMAL_8)
		};

		public SymbolDimensions wildDimensions = new SymbolDimensions("symbols/wild", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.WILD);

		public List<SymbolDimensions> addedSymbols = new List<SymbolDimensions>();

		public SymbolDimensions scatterDimensions = new SymbolDimensions("symbols/scatter", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.SCATTER);
		private SymbolDimensions bonusDimensions = new SymbolDimensions("symbols/scatter_bonus", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.BONUS);
		private SymbolDimensions jackpotDimensions = new SymbolDimensions("symbols/jackpot",height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.JACKPOT);
		private SymbolDimensions mysteryBoxtDimensions = new SymbolDimensions("symbols/mystery_box", height: 1, width: 1, symbolIdentifier: OddsData.SYMBOLS.MYSTERY_BOX);

		private Dictionary<string, SymbolDimensions> symbolDimensionDictionary = new Dictionary<string, SymbolDimensions>();

		public HeightConfiguration()
		{
			// Builds the lookup with the default flags, so hasItemID and the getters work right
			// after construction.
			CreateSymbolDimensionDictionary();
		}

		public void setHasJackpot(bool hasJackpot)
		{
			this.hasJackpot = hasJackpot;
			CreateSymbolDimensionDictionary();
		}

		public void setMachineType(MachineType machineType)
		{
			this.machineType = machineType;
			CreateSymbolDimensionDictionary();
		}

		/// <summary>
		/// Needed after changing public fields directly, since only the two setters rebuild the
		/// lookup on their own.
		/// </summary>
		public void Refreash(){
				CreateSymbolDimensionDictionary ();
		}
		
		public bool hasItemID(string itemID){
			return this.symbolDimensionDictionary.ContainsKey(itemID);
		}

		/// <summary>
		/// True only when every regular symbol is taller than one row. An empty regularSymbols
		/// array also gives true.
		/// </summary>
		public bool isStackedSymbols()
		{
			bool ret = true;
			foreach (SymbolDimensions symbolDimensions in regularSymbols) {
				if (symbolDimensions.height <= 1) {
					ret = false;
				}
			}
			return ret;
		}

		/// <summary>
		/// Raises zero or negative heights to 1 for regular and wild symbols only; scatter, bonus,
		/// jackpot and mystery box heights are left as they are.
		/// </summary>
		public void makeSureSizeIsPositive()
		{
			for (int i = 0; i < this.regularSymbols.Length; i++) {
				this.regularSymbols [i].height = Mathf.Max (1, this.regularSymbols [i].height);
			}
			wildDimensions.height = Mathf.Max (1, wildDimensions.height);
		}

		/// <summary>
		/// Example layout: the eight regular heights, then scatter at 8, bonus at 9, wild at 10 and
		/// jackpot at 11. The mystery box and added symbols are not included.
		/// </summary>
		public int[] getSizesInArray()
		{
			int[] sizeArray = new int[12];
			for (int i = 0; i < regularSymbols.Length; i++) {
				sizeArray [i] = regularSymbols [i].height;
			}
			sizeArray [8] = scatterDimensions.height;
			sizeArray [9] = bonusDimensions.height;
			sizeArray [10] = wildDimensions.height;
			sizeArray [11] = jackpotDimensions.height;
			return sizeArray;
		}

		/// <summary>
		/// Unlike isStackedSymbols, a single regular or wild symbol taller than one row is enough.
		/// Scatter, bonus and jackpot heights are not checked.
		/// </summary>
		public bool hasTall()
		{
			for (int i = 0; i < regularSymbols.Length; i++) {
				if (1 < regularSymbols[i].height)
				{
					return true;
				}
			}
			if (1 < wildDimensions.height) {
				return true;
			}

			return false;
		}

		private void CreateSymbolDimensionDictionary()
		{
			// A fresh dictionary replaces the old one, so a reference obtained earlier from
			// getFullSymbolDimensionList keeps the old contents. Dictionary.Add throws on a
			// repeated key, so every included identifier must be unique.
			symbolDimensionDictionary = new Dictionary<string, SymbolDimensions>();
			if (hasJackpot) {
				symbolDimensionDictionary.Add(jackpotDimensions.itemIdentifier, jackpotDimensions);
			}
			if (machineType != MachineType.CLASSIC) {
				symbolDimensionDictionary.Add(scatterDimensions.itemIdentifier, scatterDimensions);
				symbolDimensionDictionary.Add(bonusDimensions.itemIdentifier, bonusDimensions);
			}
			if(hasMysteryBox){
				symbolDimensionDictionary.Add(mysteryBoxtDimensions.itemIdentifier, mysteryBoxtDimensions);
			}
			symbolDimensionDictionary.Add(wildDimensions.itemIdentifier, wildDimensions);

			// A null addedSymbols list is skipped, and only the built-in symbols are added.
			if (null != addedSymbols) {
				foreach (SymbolDimensions sd in addedSymbols) {
					symbolDimensionDictionary.Add(sd.itemIdentifier, sd);
				}
			}

			foreach (SymbolDimensions symbolDimensions in regularSymbols)
			{
				symbolDimensionDictionary.Add(symbolDimensions.itemIdentifier, symbolDimensions);
			}
		}
			
		public Dictionary<string, SymbolDimensions> getFullSymbolDimensionList()
		{
			// Returns the live dictionary rather than a copy, so changes made by a caller affect
			// lookups until the next rebuild.
			return symbolDimensionDictionary;
		}

		public SymbolDimensions getSymbolDimensionByItemId(string itemId)
		{
			if (symbolDimensionDictionary.ContainsKey (itemId)) {
				return symbolDimensionDictionary[itemId];
			}

			return null;
		}

		/// <summary>
		/// Returns the identifier of the first included entry with that symbol type, or null.
		/// Dictionary enumeration order is not defined, so if two entries share a type, either may
		/// be returned.
		/// </summary>
		public string getDefaultIdentifierForType(OddsData.SYMBOLS type){
			foreach (SymbolDimensions entry in this.getFullSymbolDimensionList().Values)
			{
				if (entry.symbolIdentifier == type)
				{
					return entry.itemIdentifier;
				}
			}

			return null;

		}

		/// <summary>
		/// Looks only at symbols included in the lookup. Wild is always added, so the result is at
		/// least the wild height.
		/// </summary>
		public int getMaxSymbolHeight(){

			int max = 0;
			foreach (SymbolDimensions entry in this.getFullSymbolDimensionList().Values)
			{
				if(max < entry.height){
					max = entry.height;
				}
			}
			
			return max;
		}

		public void setMysteryBoxSprite(tk2dSprite sprite, string spriteName)
		{
			// The collection is looked up once from the symbols prefab. If the prefab is missing,
			// the field stays null, an error is logged, the sprite is left unchanged and the next
			// call tries again.
			if(mysteryBoxSpriteCollectionData == null)
			{
				GameObject symbolsPrefabs = ResourceManager.sharedManager.LoadPrefab("Prefabs/SlotElements/Symbols/SymbolsPrefabs");
				if(symbolsPrefabs != null)
				{
					mysteryBoxSpriteCollectionData = (symbolsPrefabs.GetComponent<tk2dSprite>()).Collection;
				}
			}
			
			if(mysteryBoxSpriteCollectionData != null)
			{
				sprite.SetSprite(mysteryBoxSpriteCollectionData, spriteName);
			}
			else
			{
				LogManager.instance.LogError("mysteryBoxSpriteCollectionData is null. Please verify prefab exists for this machine.");
			}
		}
	}

	/// <summary>
	/// Holds the size, reel limits and odds of one symbol, and is keyed by itemIdentifier in
	/// HeightConfiguration.
	/// </summary>
	[System.Serializable]
	public class SymbolDimensions
	{
		public string itemIdentifier;
		public OddsData.SYMBOLS symbolIdentifier;
		public bool isStack;
		public int height = 1;
		public int width = 1;
		public int odds = 1;
		
		[DefaultValue(0)]
		public List<int> specificReelsList = new List<int>();

		/// <summary>
		/// An empty specificReelsList means the symbol is not limited to particular reels.
		/// </summary>
		public bool isLimitedToSpecificReels {
			get {
				return specificReelsList.Count > 0;
			}
		}

		public SymbolDimensions(){
			
		}

		/// <summary>
		/// Width comes before height here, and the initializers above pass them by name, so they
		/// are not swapped.
		/// </summary>
		public SymbolDimensions(string itemIdentifier, int width, int height, OddsData.SYMBOLS symbolIdentifier)
		{
			this.itemIdentifier = itemIdentifier;
			this.symbolIdentifier = symbolIdentifier;
			this.height = height;
			this.width = width;
		}
	}
}
