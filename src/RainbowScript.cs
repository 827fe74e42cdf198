using System;
using UnityEngine;

/// <summary>
/// Class that represents a single rainbow object
/// </summary>
public class RainbowScript : MonoBehaviour
{
	#region Public Members
	/// <summary>
	/// The index of the rainbow
	/// </summary>
	public int _rainbowIndex;

	/// <summary>
	/// The coins source position
	/// </summary>
	public Vector3 _coinsSourcePosition;

	/// <summary>
	/// Occurs when coin collected event
	/// </summary>
	public EventHandler CoinCollected;

	/// <summary>
	/// Occurs when rainbow selected event
	/// </summary>
	public EventHandler RainbowSelected;

	/// <summary>
	/// Occurs when coin generated event
	/// </summary>
	public EventHandler CoinGenerated;
	#endregion

	#region Private Members
	/// <summary>
	/// The rainbows controller
	/// </summary>
	private LuckyRainbowsController _rainbowsController;

	/// <summary>
	/// The generated coin
	/// </summary>
	private GameObject _generatedCoin;

	/// <summary>
	/// The generated coin script
	/// </summary>
	private CoinScript _generatedCoinScript;

	/// <summary>
	/// Whether generate coins or not
	/// </summary>
	private bool _shouldGenerateCoins;
	#endregion

	// Use this for initialization
	void Start ()
	{
		_rainbowsController = LuckyRainbowsController.Instance ();

		// Invoke with zero delay defers the call; it returns early unless SetCoinsGeneration(true)
		// has already run.
		Invoke ("InstantiateCoin", 0f);	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

			// A zero-direction ray tests only the point under the cursor.
			RaycastHit2D hit = Physics2D.Raycast( Camera.main.ScreenToWorldPoint(mousePosition), Vector2.zero);
			
			if (hit){
				// Every rainbow runs this check, so only the one whose collider was hit reports.
				if(hit.collider.gameObject == this.gameObject) {
					NotifyRainbowSelectedEvent();
				}
			}
		}
	}

	/// <summary>
	/// Notifies the rainbow selected event
	/// </summary>
	private void NotifyRainbowSelectedEvent()
	{
		if (RainbowSelected != null) {
			var eventArgs = new RainbowSelectedEventArgs ();

			eventArgs.RainbowIndex = this._rainbowIndex;

			RainbowSelected (this.gameObject, eventArgs);
		}
	}

	/// <summary>
	/// Instantiates the coin
	/// </summary>
	private void InstantiateCoin()
	{
		if (!_shouldGenerateCoins)
			return;

		// Index 0 gives tag "Rainbow_1"; these tags must exist in the project's tag list.
		var layerName = "Rainbow_" + (_rainbowIndex + 1);

		this._generatedCoin = GameObject.Instantiate (_rainbowsController._slidingCoinPrefab);
		// Parented to the rainbow's parent, so the source position is in that parent's space.
		this._generatedCoin.transform.parent = this.transform.parent.transform;
		this._generatedCoin.transform.localPosition = this._coinsSourcePosition;
		this._generatedCoin.tag = layerName;

		this._generatedCoinScript = this._generatedCoin.GetComponentInChildren<CoinScript> ();

		// The prefab needs a child named "Coin", which gets the same tag.
		var coinObject = this._generatedCoin.transform.FindChild ("Coin");
		coinObject.gameObject.tag = layerName;

		this._generatedCoinScript.CoinCollected += OnCoinCollected;
		this._generatedCoinScript.CoinHitGround += OnCoinHitGround;
		this._generatedCoinScript.CoinClicked += OnCoinClicked;
		
		if (CoinGenerated != null) {
			CoinGenerated(this.gameObject, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Method that is called when the coin has been collected 
	/// </summary>
	private void OnCoinCollected(object sender, EventArgs args)
	{	
		var senderObject = (GameObject)sender;
		// This hides the coin without destroying it.
		senderObject.GetComponent<Renderer>().enabled = false;

		if (CoinCollected != null) {
			CoinCollected(this.gameObject, EventArgs.Empty);
		}
	}

	private void OnCoinHitGround(object sender, EventArgs args)
	{
		var groundedCoinObject = (GameObject)sender;

		// The sender is the child coin; its parent is the whole spawned prefab, removed before a
		// replacement spawns.
		GameObject.Destroy (groundedCoinObject.transform.parent.gameObject);

		InstantiateCoin ();
	}

	private void OnCoinClicked(object sender, EventArgs args)
	{
		NotifyRainbowSelectedEvent ();
	}

	#region External Callbacks
	public void SetCoinsGeneration(bool enabled)
	{
		this._shouldGenerateCoins = enabled;

		if (enabled) {
			// Enabling spawns a coin immediately; disabling only stops future spawns and leaves
			// the current coin.
			InstantiateCoin();
		}
	}
	#endregion
}
