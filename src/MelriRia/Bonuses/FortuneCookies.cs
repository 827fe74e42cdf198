/*
 * Runs the fortune cookie bonus round: StartBonus builds a queue of cookie results ending in an
 * END entry. Each cookie touch takes the next result, sets that cookie's ribbon, cracks it open
 * and adds its amount to a score that counts up on screen. A VIP result resets the other cookies
 * and, after a delay and a background fade, turns every cookie into a VIP cookie; an END result
 * disables all cookies and closes the screen. StartBonus must run before the first touch, since
 * the touch handler reads the queue it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
  [RequireComponent(typeof (Screen))]
  public class FortuneCookies : AbstractBonus
  {
    /// <summary>
    /// Occurs when on bonus end.
    /// </summary>
    public Action<int> onBonusEnd;
    public AudioClip backgroundMusic;
    public AudioClip cashOut;
    public AudioClip vipUpgrade;
    public AudioClip[] cookieCrunchSound;
    public tk2dTextMesh scoreText;
    /// <summary>
    /// Running total of all cracked amounts; displayedScoreProp lags behind it while the count-up
    /// tween plays.
    /// </summary>
    private int score;
    private int displayedScoreInternal;
    public GameObject background;
    public GameObject vipBackground;
    private Screen screen;
    private Queue<CookieData> cookieResults;
    private List<Cookie> cookies;
    /// <summary>
    /// Passed unchanged to onBonusEnd when the round closes, independent of the score the player
    /// sees.
    /// </summary>
    private int expectedWinAmount;
    private readonly int SHOW_RIBBON_AMOUNT = 75;
    private readonly int SHOW_RIBBON_MEGA_AMOUNT = 150;

    /// <summary>
    /// Should never be modified
    /// </summary>
    public int displayedScoreProp
    {
      get
      {
        return this.displayedScoreInternal;
      }
      set
      {
        this.displayedScoreInternal = value;
        // The setter is the tween target, so every tween step also rewrites the on-screen text.
        this.scoreText.text = Tools.getNumericFormatString(value);
      }
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
	private void Start()
    {
      this.screen = this.GetComponent<Screen>();
      SoundManager.sharedManager().crossInBackgroundMusic(this.backgroundMusic);
      this.cookies = new List<Cookie>();
      Cookie[] componentsInChildren = this.gameObject.GetComponentsInChildren<Cookie>();
      this.cookies.AddRange(componentsInChildren);
      foreach (Cookie cookie in componentsInChildren)
        cookie.onCookieTouch += new EventHandler(this.onCookieTouch);
    }

    /// <summary>
    /// Gets the sprite for result.
    /// </summary>
    /// <returns>The sprite for result.</returns>
    /// <param name="cookieData">Cookie data.</param>
    private string getSpriteForResult(CookieData cookieData, bool isLeft)
    {
      string str = string.Empty;
      // VIP and END both map to the VIP ribbon; otherwise the amount picks the tier, e.g. 150 or
      // more gives BULLS, 80 gives BIG, 40 gives NICE, and a right-side cookie with 80 gets BIG
      // INV.
      if (cookieData.type == CookieType.VIP)
        str = "VIP";
      else if (cookieData.type == CookieType.END)
        str = "VIP";
      else if (this.SHOW_RIBBON_MEGA_AMOUNT <= cookieData.winAmount)
        str = "BULLS";
      else if (this.SHOW_RIBBON_AMOUNT <= cookieData.winAmount)
        str = "BIG";
      else
        str = "NICE";
      if (!isLeft)
        str += " INV";
      return str;
    }

    /// <summary>
    /// Adds to the score and counts the displayed score up to it.
    /// </summary>
    /// <param name="score">Score to add.</param>
    private void addToScore(int score)
    {
      this.score += score;
      // Killing the running count-up first means a second add restarts the tween from the current
      // displayed value toward the new total, e.g. displayed 60 while heading to 100, then adding
      // 50 counts from 60 to 150.
      Go.killAllTweensWithTarget(this);
      GoTweenConfig tweenConfig = new GoTweenConfig().setEaseType(GoEaseType.QuadIn);
      tweenConfig.addTweenProperty(new IntTweenProperty("displayedScoreProp", this.score, false));
      // On completion only the backing field is set, without touching the text.
      GoTween goTween = new GoTween(this, 1f, tweenConfig, tween => this.displayedScoreInternal = this.score);
      Go.addTween(goTween);
    }

    /// <summary>
    /// Fades out the background to reveal the vip background.
    /// </summary>
    /// <param name="onCompletion">On completion.</param>
    private void fadeBackgroundToVip(Action onCompletion)
    {
      SpriteRenderer backgroundRenderer = this.background.GetComponent<SpriteRenderer>();
      GoTweenConfig tweenConfig = new GoTweenConfig().setEaseType(GoEaseType.QuadIn);
      tweenConfig.addTweenProperty(new ColorTweenProperty("color", new Color(1f, 1f, 1f, 0.0f), false));
      // Only the alpha of the normal background goes to zero, exposing whatever lies behind it;
      // the caller deactivates it afterwards.
      GoTween goTween = new GoTween(backgroundRenderer, 2f, tweenConfig, tween => onCompletion());
      Go.addTween(goTween);
    }

    /// <summary>
    /// Raises the cookie touch event.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="args">Arguments.</param>
    private void onCookieTouch(object sender, EventArgs args)
    {
      Cookie cookie = (Cookie) sender;
      CookieData nextResult = this.getNextResult();
      string spriteForResult = this.getSpriteForResult(nextResult, cookie.isLeft);
      // The ribbon sprite is chosen here, before CrackOpen makes its renderer visible.
      cookie.ribbonSprite.GetComponent<tk2dSprite>().SetSprite(spriteForResult);
      cookie.cookieButton.enabled = false;
      // The int overload of Range excludes its upper bound, so any index in the array can be
      // picked.
      AudioClip clip = this.cookieCrunchSound[UnityEngine.Random.Range(0, this.cookieCrunchSound.Length)];
      SoundManager.sharedManager().playEffect(clip);
      // The callback runs synchronously inside CrackOpen, after the ribbon and text are shown.
      cookie.CrackOpen(nextResult, () =>
      {
        this.addToScore(nextResult.winAmount);
        if (nextResult.type == CookieType.VIP)
          this.ResetToVip(cookie);
        else if (nextResult.type == CookieType.END)
          this.End();
      });
    }

    /// <summary>
    /// Resets to vip.
    /// </summary>
    /// <param name="vipCookie">Vip cookie.</param>
    private void ResetToVip(Cookie vipCookie)
    {
      using (List<Cookie>.Enumerator enumerator = this.cookies.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          Cookie current = enumerator.Current;
          // The VIP cookie keeps its revealed state while the rest are hidden again.
          if (current != vipCookie)
            current.Reset();
        }
      }
      // All cookies stay disabled until ResetToVIP re-enables each one after its own animation.
      this.Disable();
      Coroutine coroutine = this.StartCoroutine(this.VipRoutine());
    }

    private IEnumerator VipRoutine()
    {
      // Sequence: a 2 second pause, the upgrade sound, a 2 second background fade, then the
      // background is deactivated and every cookie, including the VIP one, runs ResetToVIP.
      yield return new WaitForSeconds(2f);
      SoundManager.sharedManager().playEffect(this.vipUpgrade);
      this.fadeBackgroundToVip(() =>
      {
        this.background.SetActive(false);
        foreach (Cookie cookie in this.cookies)
          cookie.ResetToVIP();
      });
    }

    /// <summary>
    /// Ends the bonus game.
    /// </summary>
    private void End()
    {
      this.Disable();
      Coroutine coroutine = this.StartCoroutine(this.EndRoutine());
    }

    private IEnumerator EndRoutine()
    {
      SoundManager.sharedManager().playEffect(this.cashOut);
      // The cash-out sound gets 4 seconds before the music switches and the screen closes.
      yield return new WaitForSeconds(4f);
      SoundManager.sharedManager().crossInSpinSound();
      this.screen.Close(() =>
      {
        // Reports the amount given to StartBonus, not the accumulated score.
        this.onBonusEnd(this.expectedWinAmount);
      });
    }

    /// <summary>
    /// Destroy this instance.
    /// </summary>
    private void Destroy()
    {
      using (List<Cookie>.Enumerator enumerator = this.cookies.GetEnumerator())
      {
        while (enumerator.MoveNext())
          enumerator.Current.onCookieTouch -= new EventHandler(this.onCookieTouch);
      }
    }

    /// <summary>
    /// Enable this instance.
    /// </summary>
    private void Enable()
    {
      using (List<Cookie>.Enumerator enumerator = this.cookies.GetEnumerator())
      {
        while (enumerator.MoveNext())
          enumerator.Current.Enable();
      }
    }

    /// <summary>
    /// Disable this instance.
    /// </summary>
    private void Disable()
    {
      using (List<Cookie>.Enumerator enumerator = this.cookies.GetEnumerator())
      {
        while (enumerator.MoveNext())
          enumerator.Current.Disable();
      }
    }

    /// <summary>
    /// Gets the next result.
    /// </summary>
    /// <returns>The next result.</returns>
    private CookieData getNextResult()
    {
      CookieData cookieData;
      // Once the queue is empty, each further touch yields a 100-point SCORE cookie.
      if (0 < this.cookieResults.Count)
      {
        cookieData = this.cookieResults.Dequeue();
      }
      else
      {
        cookieData = new CookieData(100, CookieType.SCORE);
      }
      return cookieData;
    }

    /// <summary>
    /// Starts the game with result.
    /// </summary>
    /// <param name="bonusGameResult">Bonus game result.</param>
    public void StartGameWithResult(Queue<CookieData> bonusGameResult)
    {
      this.cookieResults = bonusGameResult;
    }

    /// <summary>
    /// You should always call this to start the bonus.
    /// </summary>
    /// <param name="scoreAmount">Score amount.</param>
    public override void StartBonus(int scoreAmount, Action<int> onBonusEnd)
    {
      this.expectedWinAmount = scoreAmount;
      LimitedLengthWithLevelsBonusResultsGenerator bonusResultsGenerator = (LimitedLengthWithLevelsBonusResultsGenerator) BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLengthWithLevels);
      // One level of six items configures the generator before it splits scoreAmount into entries.
      bonusResultsGenerator.m_MaxLevels = 1;
      bonusResultsGenerator.m_LevelItemsAmount = 6;
      List<BonusResultEntry> bonusResults = bonusResultsGenerator.GenerateBonusResults(scoreAmount, 11, 25);
      Queue<CookieData> bonusGameResult = new Queue<CookieData>();
      for (int index = 0; index < bonusResults.Count; ++index)
      {
        // Decimal entries become SCORE cookies carrying their value; any other entry type becomes
        // a VIP cookie worth 0.
        if (bonusResults[index].EntryType == BonusEntryType.DecimalValue)
        {
          uint entryValue = bonusResults[index].EntryValue;
          CookieData cookieData = new CookieData((int) entryValue, CookieType.SCORE);
          bonusGameResult.Enqueue(cookieData);
        }
        else
        {
          CookieData cookieData = new CookieData(0, CookieType.VIP);
          bonusGameResult.Enqueue(cookieData);
        }
      }
      // END is always last, so the round ends on the touch after every generated entry is used.
      CookieData cookieData1 = new CookieData(0, CookieType.END);
      bonusGameResult.Enqueue(cookieData1);
      // Added with +=, so handlers from earlier calls stay subscribed.
      this.onBonusEnd += onBonusEnd;
      this.StartGameWithResult(bonusGameResult);
    }
  }
}
