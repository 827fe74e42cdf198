/*
 * Runs a pinata bonus. Start generates a result strip for scoreAmount, wires the hit buttons, bats
 * and start dialog, and leaves the buttons disabled. Closing the dialog switches to GamePlay. From
 * then on, each bat hit adds the next result to the score bar and raises the pinata's damage
 * level. The last result triggers GameOver, which animates, waits five seconds, closes the Screen
 * and reports bonusAmount. Awake stores the latest awoken controller in a static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using MelriRia;
using MelriRia.Bonuses;

public class PinataGameController : AbstractBonus
{
	private static PinataGameController instance;

	public HitButton _leftHitButton;
	public HitButton _rightHitButton;

	public BatScript _leftBat;
	public BatScript _rightBat;

	public PinataScript _pinata;

	public GameObject _coinsAndCandiesParticlesPrefab;
	public GameObject _smokeParticlesPrefab;
	public GameObject _gameOverParticlesPrefab;

	public StartDialog _startDialog;

	public GameObject _particlesLayer;

	public AudioClip _backgroundMusic;
	public AudioClip _punchSound;
	public AudioClip _winSound;
	public AudioClip _gameOverSound;

	public ScoreBar _scoreBar;

	Action<int> OnBonusEnd;
	List<BonusResultEntry> bonusResults;

	int curRes;
	int score;
	int bonusAmount;
	/// <summary>
	/// This default applies if Start runs before StartBonus. Results are generated only in Start,
	/// so the call order decides which amount they use.
	/// </summary>
	int scoreAmount = 500;

	enum State
	{
		WaitForGameStart,
		GamePlay,
		GameOver,
	}

	State state;

	const int minimalLength = 20;
	const int maximalLength = 60;

	// Use this for initialization
	void Start()
	{
		// get results
		LimitedLengthBonusResultsGenerator resultsGenerator =
			(LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(
				BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
		resultsGenerator.MinimumLengthStrip = minimalLength;
		resultsGenerator.isMinLengthStripRequest = true;
		// Asks for a strip of at least minimalLength (20) entries and passes maximalLength (60) as
		// the upper bound.
		bonusResults = resultsGenerator.GenerateBonusResults(scoreAmount, maximalLength, LOWEST_BONUS_DENOMINATOR);

		string debugStr = "";
		foreach (BonusResultEntry entry in bonusResults)
		{
			if (entry.EntryType == BonusEntryType.DecimalValue)
			{
				// The log lists only DecimalValue entries.
				debugStr += (int)entry.EntryValue + ", ";
			}
		}
		Debug.Log("Generate Pinata Results:" + scoreAmount + ":" + debugStr);

		// init UI
		_leftHitButton.OnClick += LeftHitButtonHit;
		_rightHitButton.OnClick += RightHitButtonHit;

		_leftBat.OnHit += OnBatHit;
		_rightBat.OnHit += OnBatHit;

		_leftBat.OnHitMissed += OnBatHitMissed;
		_rightBat.OnHitMissed += OnBatHitMissed;

		_startDialog.OnDialogClose += OnDialogClose;
		SetHitButtonsStatus(false);

		SoundManager.sharedManager().crossInBackgroundMusic(_backgroundMusic);
	}

	// Update is called once per frame
	void Update()
	{

	}

	public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
	{
		this.bonusAmount = scoreAmount;
		this.scoreAmount = scoreAmount;
		this.OnBonusEnd = onBonusEnd;
	}

	void GameOver()
	{
		Debug.Log("PinataGameController.GameOver()");

		InstantiateParticles(_gameOverParticlesPrefab, _pinata.gameObject.transform.position);
		_scoreBar.RunGameOverAnimation(1.0f);
		SoundManager.sharedManager().playEffect(_gameOverSound);

		state = State.GameOver;
		// disable buttons and show end of game dialog
		SetHitButtonsStatus(false);

		StartCoroutine(GameOverCoroutine());
	}

	IEnumerator GameOverCoroutine()
	{
		yield return new WaitForSeconds(5f);
	
		MelriRia.Screen screen = GetComponent<MelriRia.Screen>();
		screen.Close(delegate()
		{
			SoundManager.sharedManager().crossInSpinSound();
			// Reports bonusAmount from StartBonus, not the accumulated score.
			OnBonusEnd(bonusAmount);
		});
	}

	void LeftHitButtonHit(object sender, EventArgs args)
	{
		_leftBat.Hit();
	}

	void RightHitButtonHit(object sender, EventArgs args)
	{
		_rightBat.Hit();
	}

	void OnBatHit(object sender, EventArgs args)
	{
		// Hits are ignored before the dialog closes and after game over, so results are only used
		// during play.
		if (state != State.GamePlay)
		{
			return;
		}

		SoundManager.sharedManager().playEffect(_punchSound);

		BatHitEventArgs hitEventArgs = (BatHitEventArgs)args;
		Vector2 hitPosition = hitEventArgs.HitPosition;

		BonusResultEntry res = bonusResults[curRes];
		// Every entry's EntryValue is cast and added, whatever its EntryType.
		AddWinAmount((int)res.EntryValue);

		curRes++;
		// For example, with 20 results the 20th hit sets damage level 3 and ends the game, and
		// that hit plays no win sound.
		if (curRes == bonusResults.Count)
		{
			_pinata.SetDamageLevel(3);
			GameOver();
			return;
		}

		SoundManager.sharedManager().playEffect(_winSound);		

		// curRes now counts hits. Hits 1–4 keep damage level 0, hits 5–14 set level 1, and hits
		// from 15 on set level 2.
		if (curRes < 5)
		{
			InstantiateParticles(_coinsAndCandiesParticlesPrefab, hitPosition);
			_pinata.SetDamageLevel(0);
		}
		else if (curRes < 15)
		{
			InstantiateParticles(_coinsAndCandiesParticlesPrefab, hitPosition);
			_pinata.SetDamageLevel(1);
		}
		else
		{
			InstantiateParticles(_coinsAndCandiesParticlesPrefab, hitPosition);
			_pinata.SetDamageLevel(2);
		}
	}

	void OnBatHitMissed(object sender, EventArgs args)
	{

	}

	void InstantiateParticles(GameObject particlesPrefab, Vector2 position)
	{
		GameObject go = Instantiate(particlesPrefab);
		go.transform.parent = _particlesLayer.transform;

		// The particles take the particles layer's z so they sit in its plane.
		Vector3 v = new Vector3(position.x, position.y, _particlesLayer.transform.position.z);
		go.transform.position = v;
	}

	void OnDialogClose(object sender, EventArgs args)
	{
		state = State.GamePlay;
		SetHitButtonsStatus(true);
	}

	void AddWinAmount(int win)
	{
		score += win;
		_scoreBar.SetScore(score);
	}

	void SetHitButtonsStatus(bool enabled)
	{
		// Only the enabled flag on the two button components is changed.
		_leftHitButton.enabled = enabled;
		_rightHitButton.enabled = enabled;
	}

	public static PinataGameController Instance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}
}
