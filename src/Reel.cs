/*
 * Holds one slot-machine reel's visible symbols (symbolList) and a longer scrolling strip
 * (stripList), laid out on a fixed vertical spacing. setMachineSettings has to run before results
 * are loaded. It builds the side experiences from configuration flags and loads special prefabs.
 * loadResultSymbols writes result data into the visible symbols, lets each side experience react,
 * drops old tall graphics and then calls placeTallSymbols, which merges multi-row symbols into one
 * shared graphic and uses the previous reel's widths for symbols spanning several reels. Created
 * objects go into resultTallSymbols or reelObjects so the reset methods can move or destroy them
 * between spins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelriRia;

public class Reel : MonoBehaviour {

	/// <summary>
	/// Set in Start to the last visible symbol's position; getViewportBounds uses it as the bottom
	/// anchor.
	/// </summary>
	[HideInInspector]
	public Vector3 positionToAdd;

	/// <summary>
	/// Reel position captured in Start; resetPositions and resetStrip snap back to it.
	/// </summary>
	private Vector3 startingPosition;
	/// <summary>
	/// Top visible symbol's position; resetPositions lays the symbols out downward from here.
	/// </summary>
	private Vector3 firstSymbolPosition;
	/// <summary>
	/// Set in Awake from the first symbol's untrimmed sprite width.
	/// </summary>
	[HideInInspector]
	public float xDistanceBetweenSymbols;
	/// <summary>
	/// If left at 0, Awake derives it from the first two symbols, so it is positive when symbol 0
	/// sits above symbol 1.
	/// </summary>
	[HideInInspector]
	public float yDistanceBetweenSymbols;

	[HideInInspector]
	public Vector3 centerPosition;
	public int reelNumber;

	private MachineSettings machineSettings;
	private SymbolsPool _symbolsPool;

	/// <summary>
	/// Keyed by item identifier; a tall symbol whose identifier matches gets an instance of this
	/// prefab as a child.
	/// </summary>
	private Dictionary<string, GameObject> loadedSpecialPrefabs;

	/// <summary>
	/// resetPositions moves these into previousSymbolsAboveResult and then clears them; resetStrip
	/// never returns them to the pool.
	/// </summary>
	private List<Symbol> _symbolsAboveStrip;
	private List<Symbol> _symbolsAboveResult;

	private List<ISideExperienceOnReel> sideExperiences = new List<ISideExperienceOnReel>();

	public List<Symbol> symbolsAboveStrip {
		get { return _symbolsAboveStrip; }
		private set { _symbolsAboveStrip = value; }
	}
	public List<Symbol> previousSymbolsAboveResult {
		get { return _symbolsAboveResult; }
		private set { _symbolsAboveResult = value; }
	}

	/// <summary>
	/// Per-reel increment in getNumberOfPopulatedSymbols: with 12 and 5, reel 1 gives 12 and reel 3
	/// gives 12 + 5*2 = 22.
	/// </summary>
	public int populatedSymbolsStep = 5;
	public int numOfPopulatedSymbols = 12;

	public List<Symbol> symbolList = new List<Symbol>();
	[HideInInspector]
	public List<Symbol> stripList = new List<Symbol>();
	[HideInInspector]
	public List<GameObject> reelObjects = new List<GameObject>();

	[HideInInspector]
	public List<GameObject> resultTallSymbols = new List<GameObject>();

	/// <summary>
	/// Objects added here are destroyed by removeNonResultReelObjects.
	/// </summary>
	public void addReelObject(GameObject reelObject) {
		reelObjects.Add(reelObject);
		reelObject.transform.parent = transform;
	}

	/// <summary>
	/// symbolList needs at least one entry, and two when yDistanceBetweenSymbols is still 0.
	/// </summary>
	void Awake() {
		symbolsAboveStrip = new List<Symbol>();
		previousSymbolsAboveResult = new List<Symbol>();

		loadedSpecialPrefabs = new Dictionary<string, GameObject>();

		xDistanceBetweenSymbols = symbolList[0].sprite.GetUntrimmedBounds().size.x;
		
		if (yDistanceBetweenSymbols == 0) {
			yDistanceBetweenSymbols = symbolList[0].transform.position.y - symbolList[1].transform.position.y;

		}
	}

	/// <summary>
	/// Runs after Awake, so the captured positions become the layout that later resets return to.
	/// </summary>
	void Start () {
		centerPosition = gameObject.transform.position;
		int last = symbolList.Count - 1;
		positionToAdd = new Vector3(symbolList[last].transform.position.x,
		                            symbolList[last].transform.position.y,
		                            symbolList[last].transform.position.z );

		startingPosition = transform.position;
		firstSymbolPosition = symbolList[0].gameObject.transform.position;

	}

	public int getNumberOfPopulatedSymbols() {
		return numOfPopulatedSymbols + populatedSymbolsStep*(reelNumber-1);
	}
	
	/// <summary>
	/// Each enabled flag appends one side experience, and the append order is the order of Reset,
	/// HandleResultSymbol and OnReelMovementStop calls. Call this once: a second call appends them
	/// again, and Dictionary.Add in loadSymbolsSpecialPrefabs throws on identifiers it already
	/// holds.
	/// </summary>
	public void setMachineSettings(MachineSettings machineSettings) {
		this.machineSettings = machineSettings;
		
		if(machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience) {
			sideExperiences.Add(new ReelPuzzleSideExperience(machineSettings.MACHINE_TAG));
		}
		
		if(machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience) {
			sideExperiences.Add (new ReelWildDragonSideExperience(machineSettings.MACHINE_TAG, machineSettings));
		}
		
		if(machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience) {
			sideExperiences.Add(new ReelSymbolSideBarSideExperience(machineSettings.MACHINE_TAG));
		}
		
		if(machineSettings.data.sideExperiencesConfiguration.hasExpandedWilds) {
			sideExperiences.Add (new ReelWildExpandedSideExperience(machineSettings.MACHINE_TAG, machineSettings));
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience) {
			sideExperiences.Add (new ReelWildMultiplierSideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience) {
			sideExperiences.Add (new ReelConstReelChangeSideExperience(machineSettings.MACHINE_TAG, machineSettings));
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience) {
			sideExperiences.Add (new ReelMatchAnySideExperience(machineSettings.MACHINE_TAG, machineSettings, this));
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience) {
			sideExperiences.Add (new ReelGenieSideExperience(machineSettings.MACHINE_TAG, machineSettings));
		}

		if(machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience) {
            sideExperiences.Add(new ReelAllWaysWildSideExperience());
        }

		// Done here because the prefab definitions and machine tag come from machineSettings.
		loadSymbolsSpecialPrefabs();
	}

	public void setSymbolsPool(SymbolsPool pool) {
		_symbolsPool = pool;
	}

    /// <summary>
    /// The delta is taken before the snap. Adding it back cancels the shift for objects parented to
    /// the reel, so tall graphics and above-strip symbols keep their world position. Visible
    /// symbols are re-spaced: with spacing 2 they land at y0, y0-2, y0-4.
    /// </summary>
    public void resetPositions () {
		Vector3 delta = transform.position - startingPosition;
        transform.position = startingPosition;

        int counter = 0;
        while (counter < symbolList.Count) {
            symbolList[counter].gameObject.transform.position = new Vector3(firstSymbolPosition.x, firstSymbolPosition.y - counter * yDistanceBetweenSymbols, firstSymbolPosition.z);
            counter++;
        }

		foreach(GameObject reelObj in resultTallSymbols) {
			reelObj.transform.position += delta;
		}

		foreach(Symbol symbol in symbolsAboveStrip) {
			symbol.transform.position += delta;
		}

		// Saved before clearing because placeTallSymbols excludes this many entries from the end
		// of the strip.
		previousSymbolsAboveResult.Clear();
		previousSymbolsAboveResult.AddRange(symbolsAboveStrip);

		symbolsAboveStrip.Clear();
	}

	/// <summary>
	/// min sits half a symbol below the bottom symbol, and the centre lies half the height above
	/// min. With spacing 2, three symbols and the bottom symbol at y 0, the bounds run from y -1 to
	/// 5.
	/// </summary>
	public Bounds getViewportBounds() {
		float height = getSymbolHeight()*symbolList.Count;
		float twidth = getSymbolWidth();
		Vector3 min = positionToAdd - new Vector3(0, getSymbolHeight()*0.5f);
		Vector3 max = min + new Vector3(0, height*0.5f);

		return new Bounds(max, new Vector3(twidth, height));
	}
	
	public float getSymbolWidth() {
		return xDistanceBetweenSymbols;
	}
	
	public float getSymbolHeight() {
		return yDistanceBetweenSymbols;
	}

	/// <summary>
	/// result needs at least symbolList.Count entries, where entry i fills visible row i. Side
	/// experiences are reset before any symbol is handled.
	/// </summary>
	public void loadResultSymbols (ResultSymbolData[] result, Reel previousReel) {

		foreach (var feature in sideExperiences) {
		   	feature.Reset();
		}
		for (int i = 0; i < symbolList.Count; ++i) {
			ResultSymbolData reelSymbol = result[i];
			string symbolId = reelSymbol.itemIdentifier;
			SymbolDimensions symbolDimensions = machineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(symbolId);

			List<string> spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(symbolDimensions.symbolIdentifier);

			Symbol symbol = symbolList[i];

			// The first call sets the symbol index and sprites. The second stores the dimensions
			// that setTallOnStart and placeTallSymbols read.
			symbol.setSymbol((int)symbolDimensions.symbolIdentifier, spriteNames, machineSettings.HEIGHT_CONFIGURATION);
			symbol.setSymbol(symbolDimensions);

			foreach (var feature in sideExperiences) {
				feature.HandleResultSymbol(symbol, reelSymbol);
			}
		}
		// Old tall graphics that have scrolled off are destroyed before new ones are built.
		removeResultTallSymbol();
		placeTallSymbols(previousReel);
	}

	/// <summary>
	/// Picks a random tall sprite name, or returns null when none is defined so callers fall back
	/// to the item identifier.
	/// </summary>
	private string getTallSymbolSpriteName(int symbolIndex) {
		List<string> spriteNames = new List<string>();
		spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetTallSymbolSpriteNames((OddsData.SYMBOLS)symbolIndex);
		if (spriteNames != null && spriteNames.Count > 0) {
			int random = UnityEngine.Random.Range(0, spriteNames.Count);
			return spriteNames[random];
		}
		return null;
	}

	/// <summary>
	/// Returns null out of range, so a previous reel with a shorter strip doesn't throw.
	/// </summary>
	private Symbol getSymbolAtIndex(int index) {
		if (index >= 0 && index < stripList.Count) {
			return stripList[index];
		}
		return null;
	}

	/// <summary>
	/// For visible rows, a non-stacked symbol taller than one row gets a single graphic covering
	/// its rows, and the covered rows' sprites are hidden. If the previous reel's symbol in the
	/// same row is wider than 1, this reel continues it with width reduced by one and no new
	/// graphic: width 3 on one reel becomes 2, then 1 on the next two.
	/// </summary>
	public void setTallOnStart(Reel previousReel) {
		for (int i = 0; i < symbolList.Count; ++i) {
			SymbolDimensions dimensions = machineSettings.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(symbolList[i].dimensions.itemIdentifier);

			int height = 1;
			if (dimensions != null) {
				height = dimensions.height;
			}

			bool isTall = dimensions != null && !dimensions.isStack && height > 1;

			if (isTall) {

				int width = dimensions.width;
				bool usePreviousSymbol = false;

				if (previousReel != null) {
					Symbol previousSymbol = previousReel.symbolList[i];
					if (previousSymbol != null && previousSymbol.width > 1) {
						usePreviousSymbol = true;
						width = previousSymbol.width - 1;
					}
				}

				symbolList[i].height = height;
				symbolList[i].width = width;
				
				if (usePreviousSymbol) {
					// Skips the rows this continued symbol covers.
					i+=height-1;
					continue;
				}
				
				GameObject tallSymbol = new GameObject();

				string spriteName = getTallSymbolSpriteName(symbolList[i].symbolIndex);
				if (spriteName == null) {
					spriteName = dimensions.itemIdentifier;
				}

				tk2dSprite sprite = tk2dSprite.AddComponent(tallSymbol, symbolList[0].sprite.Collection, symbolList[0].sprite.GetSpriteIdByName(spriteName));
				
				if (loadedSpecialPrefabs.ContainsKey(dimensions.itemIdentifier)) {
					GameObject generatedGraphicPrefabGameObject = GameObject.Instantiate(loadedSpecialPrefabs[dimensions.itemIdentifier]);
					generatedGraphicPrefabGameObject.transform.position = new Vector3(0, 0, -0.001f);
					generatedGraphicPrefabGameObject.transform.parent = tallSymbol.transform;
				}

				// With spacing 2 and height 3, yOffset is 2, so subtracting it centres the graphic
				// on the three rows. xOffset is negative, so subtracting it shifts right; a
				// single-width symbol gets no shift.
				float yOffset = yDistanceBetweenSymbols * (height-1) / 2f;
				float xOffset = -sprite.GetUntrimmedBounds().size.x/(dimensions.width);
				if (dimensions.width == 1)
					xOffset = 0;
				float zOffset = 0.1f;
				tallSymbol.transform.position = symbolList[i].sprite.transform.position - new Vector3(xOffset, yOffset, zOffset);
				
				// The bound check stops a symbol near the bottom from indexing past the visible
				// rows.
				for (int j = 0; j < height; j++) {
					if (i+j < symbolList.Count) {
						symbolList[i+j].setSymbol(dimensions);
						symbolList[i+j].sprite.gameObject.SetActive(false);
					}
				}

				i+=height-1;
				tallSymbol.transform.tag = Tags.TALL_SYMBOL_TAG;
				resultTallSymbols.Add(tallSymbol);

				tallSymbol.transform.parent = gameObject.transform;
			}
		}
	}

	private void resetSymbols() {
		foreach (Symbol symbol in stripList) {
			symbol.Reset();
		}
	}

	/// <summary>
	/// Walks the strip but skips the last symbolList.Count plus previousSymbolsAboveResult.Count
	/// entries. countSymbolsLeft counts the rows still covered by the current tall symbol.
	/// graphicsNode and animatedSymbol carry across iterations, so every covered row shares one
	/// graphic. A continuation from the previous reel forces a one-row cover that reuses that
	/// reel's graphics.
	/// </summary>
	public void placeTallSymbols(Reel previousReel) {
		resetSymbols();
		int countSymbolsLeft = 0;

		tk2dSpriteCollectionData collection = symbolList[0].sprite.Collection;

		tk2dSprite graphicsNode = null;
		IAnimatedSymbol animatedSymbol = null;

		int end = stripList.Count - symbolList.Count - this.previousSymbolsAboveResult.Count;
		for (int i = 0; i < end; ++i) {
			Symbol symbol = stripList[i];
			SymbolDimensions dimensions = symbol.dimensions;

			int height = 1;
			int width = 1;
			if (dimensions != null) {
				height = dimensions.height;
				width = dimensions.width;
			}

			if (previousReel != null) {
				Symbol previousSymbol = previousReel.getSymbolAtIndex(i);
				if (previousSymbol != null && previousSymbol.width > 1) {
					width = previousSymbol.width - 1;
					graphicsNode = previousSymbol.graphicsNode;
					animatedSymbol = previousSymbol.animatedSymbol;
					countSymbolsLeft = 1;
				}
			}

			bool isTall = height > 1;
			// A new box starts only outside any current box, for a non-stacked symbol whose stored
			// height differs from its dimension height.
			bool isNewBoxSymbol = (countSymbolsLeft == 0 && symbol.height != height && !dimensions.isStack);
			
			GameObject tallSymbol = null;
			
			if (isNewBoxSymbol && isTall) {
				countSymbolsLeft = height;

				tallSymbol = new GameObject("Symbol");
				
				if (AnimatedSymbolFactory.hasSymbolAnimation(dimensions, machineSettings)) {
					animatedSymbol = AnimatedSymbolFactory.addAnimatedSymbolToObject(tallSymbol, dimensions, machineSettings);
					animatedSymbol.onAnimatedSymbolSplit = this.onAnimatedSymbolSplit;
				}
				
				string spriteName = getTallSymbolSpriteName(symbol.symbolIndex);
				if (spriteName == null) {
					spriteName = dimensions.itemIdentifier;
				}
				graphicsNode = tk2dSprite.AddComponent(tallSymbol, collection, symbol.sprite.GetSpriteIdByName(spriteName));

				if (loadedSpecialPrefabs.ContainsKey(symbol.dimensions.itemIdentifier)) {
					GameObject generatedGraphicPrefabGameObject = GameObject.Instantiate(loadedSpecialPrefabs[symbol.dimensions.itemIdentifier]);
					generatedGraphicPrefabGameObject.transform.position = new Vector3(0, 0, -0.001f);
					generatedGraphicPrefabGameObject.transform.parent = tallSymbol.transform;
				}

				// The offsets are added here, not subtracted, so the graphic moves down by half
				// the extra rows and right by one width share.
				float yOffset = -yDistanceBetweenSymbols*(height-1)/2f;
				float xOffset = (graphicsNode.GetUntrimmedBounds().size.x)/(width);
				if (dimensions.width == 1)
					xOffset = 0;
				float zOffset = -0.1f; //Making house symbols show up properly
				tallSymbol.transform.position = symbol.sprite.transform.position + new Vector3(xOffset, yOffset, zOffset);
				tallSymbol.transform.parent = gameObject.transform;
			}

			// Covered rows hide their own sprite and point at the shared graphic. Other symbols
			// each get their own animated object.
			if (countSymbolsLeft > 0) {
				countSymbolsLeft--;

				symbol.sprite.gameObject.SetActive(false);

				symbol.graphicsNode = graphicsNode;
				symbol.height = height;
				symbol.width = width;
			} else {
				tallSymbol = new GameObject("Symbol");
				animatedSymbol = AnimatedSymbolFactory.addAnimatedSymbolToObject(tallSymbol, dimensions, machineSettings);
				tallSymbol.transform.position = symbol.sprite.transform.position;
				tallSymbol.transform.parent = gameObject.transform;
			}

			if (animatedSymbol != null) {
				animatedSymbol.setResourceRequestString(machineSettings.MACHINE_TAG);
				symbol.setAnimatedSymbol(animatedSymbol);
			}

			if (tallSymbol != null) {
				// With 3 visible rows and height 1, i up to 5 counts as on screen and i = 6 does
				// not. On-screen objects survive removeNonResultReelObjects; the rest are
				// destroyed by it.
				int distanceFromScreen = i - height - 1;
				bool isOnScreen = distanceFromScreen <= symbolList.Count;

				if (isOnScreen) {
					tallSymbol.transform.tag = Tags.TALL_SYMBOL_TAG;
					resultTallSymbols.Add(tallSymbol);
				} else {
					tallSymbol.transform.tag = Tags.REEL_OBJECT_TAG;
					reelObjects.Add(tallSymbol);
				}
			}
		}
	}

	/// <summary>
	/// Called when an animated tall symbol splits. Each underlying symbol that is still active and
	/// has a sprite animation is reset and given its own 1x1 animated object, tracked as a reel
	/// object.
	/// </summary>
	private void onAnimatedSymbolSplit(IAnimatedSymbol animatedSymbolCompleted) {
		foreach (Symbol symbol in animatedSymbolCompleted.underlyingSymbols) {
			OddsData.SYMBOLS symbolIndex = (OddsData.SYMBOLS)symbol.symbolIndex;

			bool hasSymbolAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation((OddsData.SYMBOLS)symbol.symbolIndex);

			if (symbol.gameObject.activeSelf) {
				if (hasSymbolAnimation) {
					symbol.Reset();
					
					GameObject newTallSymbol = new GameObject("Symbol");
					SymbolDimensions tallSymbolDimensions = new SymbolDimensions(symbolIndex.ToString(), 1, 1, symbolIndex);
					
					IAnimatedSymbol animatedSymbol = AnimatedSymbolFactory.addAnimatedSymbolToObject(newTallSymbol, tallSymbolDimensions, machineSettings);
					animatedSymbol.setResourceRequestString(machineSettings.MACHINE_TAG);
					
					newTallSymbol.transform.position = symbol.sprite.transform.position;
					newTallSymbol.transform.parent = gameObject.transform;
					
					if (animatedSymbol != null) {
						symbol.setAnimatedSymbol(animatedSymbol);
					}
					
					newTallSymbol.transform.tag = Tags.REEL_OBJECT_TAG;
					reelObjects.Add(newTallSymbol);
				}
			}
		}
	}

    /// <summary>
    /// Keeps a tall graphic while its y plus the visible height is not negative. With spacing 2 and
    /// 3 rows it is destroyed once y drops below -6.
    /// </summary>
    public void removeResultTallSymbol() {
        List<GameObject> newResultTallSymbols = new List<GameObject>();
        foreach (GameObject tallSymbol in resultTallSymbols) {
			if (tallSymbol.transform.position.y + yDistanceBetweenSymbols*symbolList.Count < 0) {
                Destroy(tallSymbol);
            } else {
				newResultTallSymbols.Add(tallSymbol);
			}
        }
        resultTallSymbols = newResultTallSymbols;
    }

	/// <summary>
	/// Destroys every tracked reel object and empties the list for the next spin.
	/// </summary>
	public void removeNonResultReelObjects() {
		foreach (GameObject reelObject in reelObjects) {
			Destroy(reelObject);
		}
		reelObjects.Clear();
	}

	/// <summary>
	/// Returns every Symbol child to the pool except above-strip symbols, arrow-tagged ones
	/// (matched on the tag's first four characters) and placeholders. It then clears the strip,
	/// restores the start position and destroys the reel objects.
	/// </summary>
	public void resetStrip() {
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform transform in transforms) {
			
			Symbol _symbolCheck = symbolsAboveStrip.Find(symbol => symbol.gameObject.transform == transform);
			if (_symbolCheck != null) { 
				continue;
			}
			
			if (transform.tag != null && transform.tag.Substring(0,4) == Tags.ARROW_SYMBOL_TAG) {
				continue;
			}
			
			Symbol symbol = transform.gameObject.GetComponent(typeof(Symbol)) as Symbol;
			if (symbol != null) {
				if (symbol.tag != Tags.PLACEHOLDER_TAG) {
					_symbolsPool.DestroySymbol(transform.gameObject);
				}
			}
		}
		
		stripList.Clear();
		transform.position = startingPosition;

		removeNonResultReelObjects();
	}

	/// <summary>
	/// Non-placeholder symbols that fail either y test go back to the pool. The second test keeps
	/// only those at or below the top visible symbol.
	/// </summary>
	public void removeSymbolsBelowFinal() {
		Transform[] transforms = GetComponentsInChildren<Transform>();
		foreach (Transform transform in transforms) {
			Symbol symbol = transform.gameObject.GetComponent(typeof(Symbol)) as Symbol;

			if (symbol != null) {
				if (symbol.tag != Tags.PLACEHOLDER_TAG) {
					if (transform.TransformPoint(transform.position).y >= 0 && transform.position.y <= symbolList[0].transform.position.y) {
						continue;
					}
					_symbolsPool.DestroySymbol(transform.gameObject);
				}
			}
		}
	}
	/// <summary>
	/// Notifies each side experience, in the order they were added, with this reel's number.
	/// </summary>
	public void onReelMovementStop() {
		foreach (ISideExperienceOnReel feature in sideExperiences) {
			feature.OnReelMovementStop(reelNumber);
		}
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Only the first prefab name of each definition is loaded, and definitions with no names are
	/// skipped.
	/// </summary>
	private void loadSymbolsSpecialPrefabs() {
		foreach (var sp in machineSettings.data.symbolGeneratedGraphicPrefabDefinitions.symbolsList) {
			if(sp.GeneratedSymbolPrefabGraphicNames.Count > 0) {
				GameObject loadedSpecialPrefab = ResourceManager.sharedManager.LoadPrefab(sp.GeneratedSymbolPrefabGraphicNames[0], machineSettings.MACHINE_TAG);
				loadedSpecialPrefabs.Add(sp.itemIdentifier, loadedSpecialPrefab);
			}
		}
	}


}
