/*
 * Runs a three-round "stop to match" bonus, in which each round shows one target image and the
 * player stops the reels one by one, scoring the wins preassigned to them. Start precomputes every
 * reel outcome from a results generator: wins are laid out in groups of three per round, and reels
 * with no win get a different image from the target. The start dialog's close event starts the
 * first round. Each Stop press halts the next reel, and OnReelStop scores it. When the last reel
 * stops, OnReelStop moves to the next round, with an optional bounce when every reel matched, or
 * it ends the bonus. The end-of-bonus callback receives the amount originally passed to
 * StartBonus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace MelriRia.Bonuses
{

public class StopToMatchBonus : AbstractBonus
{
    /// <summary>
    /// Number of distinct images. It must be at least NumOfRounds so that Start can pick a
    /// different target per round, and at least 2 so that a losing reel can be given a non-target
    /// image.
    /// </summary>
    public int NumOfElements = 5;
    const int NumOfRounds = 3;

    struct ReelResult
    {
        public int spriteIndex;
        public int win;
    }

    public tk2dUIItem _stopButtonItem;
    public List<StopToMatchReelElement> _reels;
    public StopToMatchStartDialog _startDialog;
    public StopToMatchCurrentImagePanel _currentImagePanel;
    public StopToMatchScoreBoard _scoreBoard;
    public GameObject _flyingScoreTextPrefab;
    public GameObject _reelsGroup;
    public AudioClip backgroundMusic;
    public AudioClip correctSound;
    public AudioClip incorrectSound;
    public AudioClip reelSpinSound;
    public AudioClip frameMovementSound;
    public List<AudioClip> birdsSounds;

    AudioSource _reelSpinSoundAudioSource;
    /// <summary>
    /// Keyed by round number; each list holds one ReelResult per reel, in reel index order, and
    /// OnReelStop and StartRound read it by reel index.
    /// </summary>
    Dictionary<int, List<ReelResult>> _resultsPerReel = new Dictionary<int, List<ReelResult>>();
    int _scoreAmount;
    int _currentRound;
    System.Action<int> _onBonusEnd;
    int _lastPanelIndex;
    /// <summary>
    /// Kept apart from _scoreAmount and handed back unchanged when the bonus closes; scoreboard
    /// gains are not added to it.
    /// </summary>
    int _scoreAmountToReturn;
    /// <summary>
    /// Index of the next reel the Stop button will halt; reset to 0 by StartRound.
    /// </summary>
    int _currentReelToStop;

    void Start()
    {
        _scoreBoard.Score = 0;
        _startDialog.OnClose += HandleGameStart;
        _stopButtonItem.OnClick += HandleStopButtonPress;

        _currentImagePanel.DisableAllPanels();

        // Draws NumOfRounds target images without replacement, so each round's target differs;
        // panel slot i shows round i's target.
        List<int> availablePanelIndexes = new List<int>();
        for (int i = 0; i < NumOfElements; i++) availablePanelIndexes.Add(i);

        List<int> spriteIndexesToDisplay = new List<int>();
        for (int i = 0; i < NumOfRounds; i++)
        {
            int index = UnityEngine.Random.Range(0, availablePanelIndexes.Count);
            int panelIndex = availablePanelIndexes[index];
            _currentImagePanel.SetPanelSprite(i, panelIndex);
            spriteIndexesToDisplay.Add(panelIndex);
            availablePanelIndexes.RemoveAt(index);
        }

        for (int i = 0; i < _reels.Count; ++i)
        {
            StopToMatchReelElement reel = _reels[i];
            reel.Index = i;
        }
            
        _currentRound = 0;
        _lastPanelIndex = 0;
        // The button stays disabled until StartRoundCoroutine enables it, so presses before the
        // first round can't index the reels.
        SetStopButtonState(false);

        int minimumBonusDenominator = LOWEST_BONUS_DENOMINATOR;
        int minimumStripLength = 3;
        int maximumStripLength = 9;

        LimitedLengthBonusResultsGenerator generator = (LimitedLengthBonusResultsGenerator) BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
		generator.MinimumLengthStrip = minimumStripLength;
		generator.isMinLengthStripRequest = true;
        // Reads _scoreAmount, which StartBonus sets, so StartBonus has to run before Start for the
        // results to reflect the bonus amount.
        List<BonusResultEntry> results = generator.GenerateBonusResults(_scoreAmount, maximumStripLength, minimumBonusDenominator);

        List<int> randomWins = new List<int>();
        foreach (BonusResultEntry entry in results)
        {
            if (entry.EntryType == BonusEntryType.DecimalValue)
            {
                randomWins.Add((int) entry.EntryValue);
            }
        }

        // Sorting the list of randomWins in ascending order
        randomWins.Sort();

        // Computing how many 0s should the random wins contain
        int minimumZeros = maximumStripLength - randomWins.Count;
        // Pads the list to nine entries with zeros at random places; e.g. wins [5,10,20] get six
        // zeros, and one outcome is [0,5,0,0,10,0,20,0,0].
        for (int i = 0; i < minimumZeros; i++)
        {
            // Inserting each zero at a random position in the randomWins list
            randomWins.Insert(UnityEngine.Random.Range(0, randomWins.Count + 1), 0);
        }

        // Entries 0–2 go to round 0, 3–5 to round 1 and 6–8 to round 2; in the example above,
        // round 1 is 0,10,0, so only its second reel scores.
        for (int i = 0; i < randomWins.Count; ++i)
        {
            // Computing in which round will the result with this win happen
            int round = i / 3;

            // Getting how much this result will give us
            int win = randomWins[i];

            // Adding the reel results for the current round if it doesn't exist
            if (!_resultsPerReel.ContainsKey(round))
            {
                _resultsPerReel.Add(round, new List<ReelResult>());
            }

			int panelSpriteIndex = spriteIndexesToDisplay[round];

			// A reel with a win shows the round's target image; a zero reel keeps drawing until it
			// gets any other image.
			if (win == 0)
			{
				// When the win is 0, we need to assign the panel with a different image than the one that is on the top
				while (panelSpriteIndex == spriteIndexesToDisplay[round])
					panelSpriteIndex = UnityEngine.Random.Range(0, NumOfElements);
			}

            // Building our results
            ReelResult reelResult;
            reelResult = new ReelResult();
			reelResult.spriteIndex = panelSpriteIndex;
            reelResult.win = win;

            // Adding this reel result to the round
            _resultsPerReel[round].Add(reelResult);
        }

        SoundManager.sharedManager().crossInBackgroundMusic(backgroundMusic);
    }

    void Update()
    {
    }

    public override void StartBonus (int scoreAmount, Action<int> onBonusEnd)
    {
        _scoreAmountToReturn = scoreAmount;
        _scoreAmount = scoreAmount;
        _onBonusEnd = onBonusEnd;
    }

    void HandleStopButtonPress()
    {
        StopToMatchReelElement reel = _reels[_currentReelToStop];
        // The reel only finishes after its current scroll step and a settling step, so OnReelStop
        // runs later, through this callback.
        reel.Stop(delegate (StopToMatchReelElement r) { OnReelStop(r.Index); });
        ++_currentReelToStop;
        // After the last reel is stopped the button is disabled, so no further press can index
        // past the reel list.
        if (_currentReelToStop == _reels.Count)
        {
            SetStopButtonState(false);
        }
    }

    void OnReelStop(int reelIndex)
    {
        // The displayed score rises by each reel's win, but this total is not what _onBonusEnd
        // receives.
        int win = _resultsPerReel[_currentRound][reelIndex].win;
        if (win > 0)
        {
            _scoreBoard.Score += win;
            Vector3 flyingFromPosition = _reels[reelIndex].transform.position;
            flyingFromPosition.z -= 1;
            ShowFlyingScoreText(win, flyingFromPosition);
            SoundManager.sharedManager().playEffect(correctSound);
        }
        else
        {
            SoundManager.sharedManager().playEffect(incorrectSound);
        }

        // True only when every reel in the round has a win, which means every reel shows the
        // target image.
        bool shouldMatchFlag = true;
        for (int i = 0; i < _reels.Count; ++i)
        {
            if (_resultsPerReel[_currentRound][i].win == 0)
            {
                shouldMatchFlag = false;
                break;
            }
        }
            
        // Round progress is driven only by the last reel's stop callback; earlier reels just
        // score.
        if (reelIndex == _reels.Count - 1)
        {
            SoundManager.sharedManager().StopEffectLooped(_reelSpinSoundAudioSource);
            // Remembers the finished round so that StartRoundCoroutine can fade its panel and
            // RunPerfectMatchAnimation can pick its sound.
            _lastPanelIndex = _currentRound;
            _currentRound++;
            if (_currentRound == NumOfRounds)
            {
                // Last round
                if (shouldMatchFlag)
                {
                    RunPerfectMatchAnimation(delegate() {
                        HandleGameOver();
                     });
                }
                else
                    HandleGameOver();
            }
            else
            {
                // next round
                if (shouldMatchFlag)
                {
                    RunPerfectMatchAnimation(delegate() {
                        // The bounce already takes three seconds, so the next round follows after
                        // only 0.5s, against 1.5s without a match.
                        StartRound(0.5f);
                     });
                }
                else
                    StartRound(1.5f);
            }
        }
    }

    void RunPerfectMatchAnimation(System.Action onCompletion)
    {
        float duration = 0.5f;

        // for sounds
        int lastSpriteIndex = _resultsPerReel[_lastPanelIndex][0].spriteIndex;
        // birdsSounds is indexed by sprite index, so it needs an entry for each image; reel 0's
        // sprite is the target, because this runs only on a full match.
        SoundManager.sharedManager().playEffect(birdsSounds[lastSpriteIndex]);

        // for animating bouncing the reels
        GoTweenChain chain = new GoTweenChain();
        // Three shrink-and-restore pairs of 0.5s each, so onCompletion fires about three seconds
        // after the start.
        for (int i = 0; i < 3; ++i)
        {
            chain.append(_reelsGroup.transform.scaleTo(duration, new Vector3(0.9f, 0.9f, 1f)));
            chain.append(_reelsGroup.transform.scaleTo(duration, new Vector3(1f, 1f, 1f)));
        }
        chain.play();
        chain.setOnCompleteHandler(t => { if (onCompletion != null) onCompletion(); } );
    }

    void ShowFlyingScoreText(int score, Vector3 from)
    {
        GameObject obj = Instantiate(_flyingScoreTextPrefab, from, Quaternion.identity);
        // Parented to the bonus so the text lives under its hierarchy until the fly tween destroys
        // it.
        obj.transform.parent = this.gameObject.transform;

        TextMeshPro text = obj.GetComponent<TextMeshPro>();
        text.text = "+" + score.ToString();

        // Fades alpha to 0 over 1.5s, while the separate 2s tween below moves the text 100 units
        // up relative to its start and then destroys it.
        ColorTweenProperty fadeColor = new ColorTweenProperty("color", new Color(1f, 1f, 1f, 0f), false);
        var config = new GoTweenConfig();
        config.easeType = GoEaseType.SineOut;
        config.addTweenProperty(fadeColor);
        GoTween textColorTween = new GoTween(text, 1.5f, config, affectedObject => {});
        Go.addTween(textColorTween);

        var flyTranslation = new PositionTweenProperty(new Vector3(0, 100, 0), true, true);
        var flyConfig = new GoTweenConfig();
        flyConfig.easeType = GoEaseType.SineOut;
        flyConfig.addTweenProperty(flyTranslation);
        GoTween textFlyTween = new GoTween(obj.transform, 2, flyConfig, affectedObject => { Destroy(obj); });
        Go.addTween(textFlyTween);
    }

    void SetStopButtonState(bool enabled)
    {
        // A disabled button shows the pressed sprite and also disables its UI item, so clicks are
        // ignored.
        string spriteName = enabled ? "button_big" : "button_big_pressed";
        tk2dSprite buttonSprite = _stopButtonItem.gameObject.GetComponent<tk2dSprite>();
        buttonSprite.SetSprite(spriteName);
        _stopButtonItem.enabled = enabled;
    }

    void HandleGameStart()
    {
        StartRound(0.5f);
    }

    void HandleGameOver()
    {
        StartCoroutine(GameOverCoroutine());
    }

    IEnumerator GameOverCoroutine()
    {
        // The three-second pause lets the last score effects and sounds play before the screen
        // closes.
        yield return new WaitForSeconds(3);

        Screen screen = GetComponent<Screen>();
        screen.Close(delegate() {
            SoundManager.sharedManager().crossInSpinSound();

            // The bonus-end callback fires only after the screen's close completes, with the
            // amount originally given to StartBonus.
            _onBonusEnd(_scoreAmountToReturn);
        });
    }

    void SetReelResultSpriteIndex(int reelIndex, int spriteIndex)
    {
        _reels[reelIndex].SetResultSpriteIndex(spriteIndex);
    }

    void StartRound(float startDelay)
    {
        for (int i = 0; i < _reels.Count; ++i)
        {
            // Result images are assigned before spinning starts, because each reel lands on its
            // stored name when it is stopped.
            SetReelResultSpriteIndex(i, _resultsPerReel[_currentRound][i].spriteIndex);
        }
            
        _currentReelToStop = 0;
        StartCoroutine(StartRoundCoroutine(startDelay));
    }

    IEnumerator StartRoundCoroutine(float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        // This is updated in the reel stop event

        // Fade out current image panel
        if (_lastPanelIndex != _currentRound)
        {
            _currentImagePanel.DisablePanel(_lastPanelIndex);

            // Snd frame movement
            if (_currentRound > 0)
            {
                SoundManager.sharedManager().playEffect(frameMovementSound);
            }
        }

        // Fade in the next one
        _currentImagePanel.EnablePanel(_currentRound);

        // Waits for the 0.5s panel fade and scale to finish before the player can act.
        yield return new WaitForSeconds(0.7f);

        SetStopButtonState(true);

        // Start spinning!!
        for (int i = 0; i < _reels.Count; i++)
        {
            StopToMatchReelElement reel = _reels[i];
            reel.StartScrolling();
        }
        // The looped source is kept so that OnReelStop can stop the spin sound when the last reel
        // lands.
        _reelSpinSoundAudioSource = SoundManager.sharedManager().PlayEffectLooped(reelSpinSound);
    }
}

}
