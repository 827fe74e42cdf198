using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MelriRia;

/// <summary>
/// Class that controls the 'Lucky Rainbows' Leprechaun bonus game
/// </summary>
public class LuckyRainbowsController : AbstractBonus
{
	#region Public Members
	/// <summary>
	/// A list of game objects that serves as destination placeholders for the pot
	/// </summary>
	public List<GameObject> _potsPlaceholders;

	/// <summary>
	/// A list of game objects that represent rainbows
	/// </summary>
	public List<GameObject> _rainbows;

	/// <summary>
	/// The pot object
	/// </summary>
	public GameObject _potObject;

	/// <summary>
	/// The sliding coin prefab
	/// </summary>
	public GameObject _slidingCoinPrefab;

	/// <summary>
	/// The coin score text prefab
	/// </summary>
	public GameObject _coinScoreTextPrefab;

	/// <summary>
	/// The Leprechaun prefab
	/// </summary>
	public GameObject _leprechaunPrefab;

	/// <summary>
	/// The score bar
	/// </summary>
	public GameObject _scoreBarObject;

	/// <summary>
	/// The instructions game object
	/// </summary>
	public GameObject _instructionsObject;

	/// <summary>
	/// The background music
	/// </summary>
	public AudioClip _backgroundMusic;

	/// <summary>
	/// The coin collected sound
	/// </summary>
	public AudioClip _coinCollected;

	/// <summary>
	/// The Leprechaun's laugh sound
	/// </summary>
	public AudioClip _leprechaunLaugh;

	/// <summary>
	/// The score amount text object
	/// </summary>
	public GameObject _scoreAmountTextObject;
	#endregion

	#region Private Members
	/// <summary>
	/// The pot script
	/// </summary>
	private PotScript _potScript;

	/// <summary>
	/// The score amount text
	/// </summary>
	private tk2dTextMesh _scoreAmountText;

	/// <summary>
	/// The score
	/// </summary>
	private int _score;

	/// <summary>
	/// The number of coins collected into the pot
	/// </summary>
	private int _potCoinCounter;

	/// <summary>
	/// The current coin index
	/// </summary>
	private int _currentCoinIndex;

	/// <summary>
	/// List of prepared coin values for this bonus
	/// </summary>
	private List<MelriRia.BonusResultEntry> _bonusResults;

	/// <summary>
	/// The screen top left corner in world coordinates
	/// </summary>
	private Vector3 _screenTopLeftWorldCoordinates;

	/// <summary>
	/// The screen bottom left corner in world coordinates
	/// </summary>
	private Vector3 _screenBottomLeftWorldCoordinates;

	/// <summary>
	/// The game end callback
	/// </summary>
	private Action<int> _bonusEndCallback;

	/// <summary>
	/// The game state
	/// </summary>
	private State _state;

	/// <summary>
	/// The initial score amount
	/// </summary>
	private int _initialScoreAmount;
	#endregion

	#region Private Const Members
	/// <summary>
	/// The initial selected rainbow index
	/// </summary>
	private const int kInitialSelectedRainbowIndex = 2;

	/// <summary>
	/// The number of rainbows
	/// </summary>
	private const int kRainbowsCount = 4;

	/// <summary>
	/// The selected rainbow index
	/// </summary>
	private int _selectedRainbowIndex = 2;

	/// <summary>
	/// The score amount the bonus results are generated for
	/// </summary>
	private int _scoreAmount = 500;

	/// <summary>
	/// The minimum amount of coins to generate
	/// </summary>
	private int _minimumCoinsToGenerate = 20;
	#endregion

	#region Private Static Members
	/// <summary>
	/// The singleton instance
	/// </summary>
	private static LuckyRainbowsController _instance;
	#endregion

	#region Game States
	/// <summary>
	/// 3 States: WaitForFirstSelection, GamePlay, GameOver
	/// </summary>
	private enum State
	{
		WaitForFirstSelection = 0,
		GamePlay = 1,
		GameOver = 2
	}
	#endregion

	/// <summary>
	/// Returns the singleton instance
	/// </summary>
	public static LuckyRainbowsController Instance()
	{
		return _instance;
	}

	#region Unity Callbacks
	/// <summary>
	/// Last instance to wake becomes the singleton.
	/// </summary>
	void Awake ()
	{
		_instance = this;
	}

	void Start ()
	{
		_potScript = this._potObject.GetComponent<PotScript> ();
		_scoreAmountText = this._scoreAmountTextObject.GetComponent<tk2dTextMesh> ();

		// Puts the pot under rainbow 2 before any player choice. _potsPlaceholders needs at least
		// kRainbowsCount entries.
		SetSelectedRainbow (kInitialSelectedRainbowIndex);

		_potScript.SetFillLevel (0);

		// Every rainbow needs a RainbowScript, and it reports back through these three events.
		foreach (var rainbow in _rainbows) {
			var rainbowScript = rainbow.GetComponent<RainbowScript> ();

			rainbowScript.CoinCollected += OnCoinCollected;
			rainbowScript.RainbowSelected += OnRainbowSelected;
			rainbowScript.CoinGenerated += OnCoinGenerated;
		}

		// The cast throws if the factory returns any other generator type.
		var results_generator = (LimitedLengthBonusResultsGenerator)MelriRia.BonusResultsGeneratorFactory.GetResultsGenerator (MelriRia.BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
		// Uses _scoreAmount from StartBonus only if that ran before this Start. Otherwise the
		// default of 500 is used.
		_bonusResults = results_generator.GenerateBonusResults (_scoreAmount, _minimumCoinsToGenerate, LOWEST_BONUS_DENOMINATOR);
		var coinValues = "";

		foreach (var entry in _bonusResults) {
			if (entry.EntryType == MelriRia.BonusEntryType.DecimalValue)
				coinValues += (int)entry.EntryValue + ",";
		}

		// Arguments are swapped in the format. The log reads, for example, "Generated 10,25, for
		// 500 initial amount", with a trailing comma.
		LogManager.sharedManager.Log (string.Format( "Generated {1} for {0} initial amount", _scoreAmount, coinValues));

		// Viewport x 0.5 gives the horizontal centre of the top and bottom screen edges.
		_screenTopLeftWorldCoordinates = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 1.0f, 0));
		_screenBottomLeftWorldCoordinates = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0, 0));

		SoundManager.sharedManager ().crossInBackgroundMusic (this._backgroundMusic);
	}

	void Update ()
	{

	}

	#endregion

	#region Helper Methods
	/// <summary>
	/// Aligns the UI elements
	/// </summary>
	private void AlignUIElements()
	{
		Vector3 screenTopLeftWorldCoordinates = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 1.0f, 0));
		Vector3 screenBottomLeftWorldCoordinates = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0, 0));

		Bounds scoreBarBounds = GetGameObjectBounds (this._scoreBarObject);
		Bounds instructionsBounds = GetGameObjectBounds (this._instructionsObject);

		// Bottom edge plus a full height (2 × extents). A bar 40 units tall sits 40 units above
		// the edge.
		this._scoreBarObject.transform.position = new Vector3 (
			screenBottomLeftWorldCoordinates.x, 
			screenBottomLeftWorldCoordinates.y + scoreBarBounds.extents.y * 2, 
			this._scoreBarObject.transform.position.z);

		// The instructions sit a full height below the top edge.
		this._instructionsObject.transform.position = new Vector3 (
			screenTopLeftWorldCoordinates.x, 
			screenTopLeftWorldCoordinates.y - instructionsBounds.extents.y * 2, 
			this._instructionsObject.transform.position.z);
	}

	/// <summary>
	/// The world bounds of all the renderers of a game object and its children
	/// </summary>
	private static Bounds GetGameObjectBounds(GameObject gameObject)
	{
		// Includes child renderers. Inactive ones are skipped by default.
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer> ();
		if (renderers.Length == 0)
			return new Bounds (gameObject.transform.position, Vector3.zero);

		// Starts from the first renderer rather than an empty Bounds, so the origin is not pulled
		// into the box.
		Bounds bounds = renderers [0].bounds;
		for (int i = 1; i < renderers.Length; i++)
			bounds.Encapsulate (renderers [i].bounds);
		return bounds;
	}

	/// <summary>
	/// Called when a rainbow is selected
	/// </summary>
	private void OnRainbowSelected(object sender, EventArgs args)
	{
		// The event args must be RainbowSelectedEventArgs, or the cast throws.
		var eventArgs = (RainbowSelectedEventArgs)args;
		int index = eventArgs.RainbowIndex;

		// Only the first choice starts coin generation on all rainbows and fades the instructions.
		// Later choices just move the pot, and after GameOver choices are ignored.
		if (this._state == State.WaitForFirstSelection) {
			SetSelectedRainbow (index);

			FadeOutInstructions ();

			foreach (var rainbow in _rainbows) {
				var rainbowScript = rainbow.GetComponent<RainbowScript> ();
				rainbowScript.SetCoinsGeneration (true);
			}

			this._state = State.GamePlay;
		} else if (this._state == State.GamePlay) {
			SetSelectedRainbow (index);
		}
	}

	/// <summary>
	/// Called when a coin is generated
	/// </summary>
	private void OnCoinGenerated(object sender, EventArgs args)
	{
	}

	/// <summary>
	/// Sets the selected rainbow
	/// </summary>
	private void SetSelectedRainbow(int index)
	{
		// Rejects bad indices before they reach the placeholder list.
		if (index < 0 || index >= kRainbowsCount) {
			LogManager.sharedManager.LogError (string.Format ("Invalid rainbow index {0}", index));
			return;
		}
		
		var coinPotPlaceholder = this._potsPlaceholders [index];
		var pot = this._potObject;
		
		pot.transform.position = coinPotPlaceholder.transform.position;

		// GameOver stops coin generation on the rainbow recorded here.
		this._selectedRainbowIndex = index;
	}

	/// <summary>
	/// Updates the pot fill level
	/// </summary>
	private void UpdatePotFillLevel()
	{
		int fillLevel = 0;
		
		// Fill levels: 0 coins → 0, 1–7 → 1, 8–15 → 2, 16 or more → 3.
		if (this._potCoinCounter >= 1 && this._potCoinCounter <= 7) {
			fillLevel = 1;
		} else if (this._potCoinCounter >= 8 && this._potCoinCounter <= 15) {
			fillLevel = 2;
		} else if (this._potCoinCounter >= 16) {
			fillLevel = 3;
		}
		
		this._potScript.SetFillLevel (fillLevel);
	}

	/// <summary>
	/// Gets the coin value at current coin index
	/// </summary>
	/// <returns>The next coin value.</returns>
	private int GetNextCoinValue()
	{
		// -1 marks that the results have run out, so a real entry of -1 would also end the game.
		int retValue = -1;
		
		if (this._currentCoinIndex < this._bonusResults.Count) {
			retValue = (int)this._bonusResults [this._currentCoinIndex].EntryValue;
		}

		// Advances even past the end. Every later call also returns -1.
		++this._currentCoinIndex;

		return retValue;
	}

	/// <summary>
	/// Game Over
	/// </summary>
	private void GameOver()
	{
		// Coins collected after the end keep returning -1, so this guard stops GameOver from
		// starting twice.
		if (this._state == State.GameOver)
			return;

		this._state = State.GameOver;

		var selectedRainbow = this._rainbows [this._selectedRainbowIndex];
		var rainbowScript = selectedRainbow.GetComponent<RainbowScript> ();
		rainbowScript.SetCoinsGeneration (false);

		StartCoroutine (GameOverCoroutine ());
	}

	private IEnumerator GameOverCoroutine()
	{
		SoundManager.sharedManager ().playEffect (_leprechaunLaugh);

		GameObject leprechaun = GameObject.Instantiate( this._leprechaunPrefab );
		leprechaun.transform.parent = this.transform;

		// Places the leprechaun 15 right and 170 up from the pot, with z lowered by 0.5.
		Vector3 leprechaunPosition = this._potObject.transform.position;
		leprechaunPosition.x += 15f;
		leprechaunPosition.y += 170f;
		leprechaunPosition.z -= 0.5f;

		leprechaun.transform.position = leprechaunPosition;

		// Lets the laugh and leprechaun show for 4 seconds before closing.
		yield return new WaitForSeconds (4f);

		// Needs a MelriRia.Screen on this object. StartBonus must have set the callback, and it
		// receives the amount given to StartBonus.
		MelriRia.Screen screen = this.GetComponent<MelriRia.Screen>();
		screen.Close( () => {
			SoundManager.sharedManager().crossInSpinSound ();
			this._bonusEndCallback(this._initialScoreAmount);
		} );
	}

	/// <summary>
	/// Fades out the instructions.
	/// </summary>
	private void FadeOutInstructions()
	{
		var config = new GoTweenConfig();
		config.setEaseType( GoEaseType.ExpoInOut );
		config.delay = 0;
		// Tweens the colour to white with alpha 0 as an absolute value, which fades the text out
		// over 0.2 s.
		config.addTweenProperty( new ColorTweenProperty( "color", new Color( 1, 1, 1, 0 ), false ) );
		config.setEaseType( GoEaseType.SineIn );

		var tmesh = _instructionsObject.GetComponent<tk2dTextMesh> ();

		var tween = new GoTween( tmesh, 0.2f, config, ( completedTween ) =>
		{
			// The score bar and pot appear only once the instructions have faded.
			this._scoreBarObject.SetActive(true);
			this._potScript.SetVisible(true);
		} );

		Go.addTween( tween );
	}
	#endregion

	#region Event Handlers
	/// <summary>
	/// Called when a coin is collected
	/// </summary>
	private void OnCoinCollected(object sender, EventArgs args)
	{
		// Counted before the value check, so the coin that ends the game still raises the fill
		// level.
		++this._potCoinCounter;
		UpdatePotFillLevel ();

		int coinValue = GetNextCoinValue ();

		if (coinValue == -1) {
			GameOver ();

			return;
		}

		SoundManager.sharedManager ().playEffect (this._coinCollected);

		var scoreSpawnPosition = this._potObject.transform.position;
		// The score text spawns 50 units above the pot at a fixed z of -10 and is parented to this
		// controller.
		scoreSpawnPosition.y += 50;
		scoreSpawnPosition.z = -10;
		var coinScoreTextScript = GameObject.Instantiate (_coinScoreTextPrefab, scoreSpawnPosition, Quaternion.identity);

		var coinScoreText = coinScoreTextScript.GetComponent<CoinScoreTextScript> ();
		coinScoreTextScript.transform.parent = this.gameObject.transform;
		
		coinScoreText.SetScore (coinValue);

		this._score += coinValue;
		this._scoreAmountText.text = this._score.ToString ();
	}

	/// <summary>
	/// Called by game manager when the game starts
	/// </summary>
	/// <param name="scoreAmount">Score amount.</param>
	public override void StartBonus(int scoreAmount, System.Action<int> onBonusEnd)
	{
		// Must be called before Start for scoreAmount to shape the generated coin values.
		this._initialScoreAmount = scoreAmount;
		this._scoreAmount = scoreAmount;

		this._bonusEndCallback = onBonusEnd;
	}

	#endregion
}
