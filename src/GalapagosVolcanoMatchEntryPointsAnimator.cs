/*
 * Drives volcano and win-banner effects for spin outcomes. Scatter and bonus wins play an eruption
 * with a small shake, then return the volcano to NONE after one second. Line wins add to a running
 * total, and that total's multiple of the bet picks a Great, Awesome or Superb banner. Each banner
 * shows at most once until resetEntryPointsData clears the total and the flags. A banner is
 * spawned from a prefab, tweened through three points while a sound plays, and then destroyed.
 * Awake must run first, because it caches the VolcanoAnimationController that every effect drives.
 */
using MelriRia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(VolcanoAnimationController))]
public class GalapagosVolcanoMatchEntryPointsAnimator : MonoBehaviour, IEntryPointsAnimator
{
    public GameObject m_WinScreenEntry;
    public GameObject m_WinScreenFinishPoint;
    public GameObject m_WinScreenFirstStopPoint;
    public GameObject m_WinScreenSecondStopPoint;

    public AudioClip m_GreatSound;
    public AudioClip m_AwesomeSound;
    public AudioClip m_SuperbSound;

    public Sprite m_GreatSprite;
    public Sprite m_AwesomeSprite;
    public Sprite m_SuperbSprite;



    private VolcanoAnimationController m_VolcanoAnimationController;
    /// <summary>
    /// Running line-win total, summed across runWinLinesAnimation calls until resetEntryPointsData
    /// sets it back to zero.
    /// </summary>
    private long winValue;
    /// <summary>
    /// Once-per-round tier flags; only resetEntryPointsData clears them.
    /// </summary>
    private bool greatShown=false;
    private bool awesomeShown=false;
    private bool superbShown=false;
    private bool extraShown=false;

    /// <summary>
    /// Always reports false and discards any assigned value.
    /// </summary>
    public bool ShouldAnimateOnScatterSpin { get { return false; } set { } }

    public void runScatterWinAnimation()
    {
        StartCoroutine(runScatterCoroutine());
    }

    public void runBonusWinAnimation()
    {
        StartCoroutine(runBonusCoroutine());
    }

    public void runJackpotWinAnimation()
    {
    }

    public void runScatterSpinAnimation()
    {
    }

    public void runWinLinesAnimation(ISpinResult spinResult)
    {
        winValue += spinResult.lineWinAmount;
        // Integer division truncates and throws if bet is zero; a total of 1300 on a bet of 10
        // gives 130, which falls in the Awesome band.
        long winMultipler = winValue / spinResult.bet;

        if (50L <= winMultipler)
        {
            // Great needs a multiplier from 50 to 124, so a total that jumps straight past 125
            // never shows it.
            if (winMultipler < 125L && !greatShown)
            {
                greatShown = true;
                StartCoroutine(runSmallShakeCoroutine());
                Coroutine c = StartCoroutine(runWinScreenAnimation(m_GreatSprite, m_GreatSound));
            }
        }

        if (125L <= winMultipler && winMultipler < 200L && !awesomeShown)
        {
            awesomeShown = true;
            Coroutine z = StartCoroutine(runSmallShakeCoroutine());
            Coroutine c = StartCoroutine(runWinScreenAnimation(m_AwesomeSprite, m_AwesomeSound));
        }

        // Superb has no upper bound; a multiplier of 250 shows only Superb, and each tier that
        // fires starts its own one-second small shake.
        if (200L <= winMultipler && !superbShown)
        {

            superbShown = true;
            Coroutine z = StartCoroutine(runSmallShakeCoroutine());
            Coroutine c = StartCoroutine(runWinScreenAnimation(m_SuperbSprite, m_SuperbSound));
        }
    }

    public void resetEntryPointsData()
    {
        winValue = 0;
        // Stops any running volcano animation so the next round starts from rest.
        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
        greatShown = awesomeShown = superbShown = extraShown = false;
    }

    private IEnumerator runBonusCoroutine()
    {
        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.ERUPTION);
        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_SMALL);

        yield return new WaitForSeconds(1f);

        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.NONE);

        yield break;
    }

    private IEnumerator runSmallShakeCoroutine()
    {
        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_SMALL);

        yield return new WaitForSeconds(1f);

        // Overlapping shake runs share one controller, so whichever finishes first sets it back to
        // NONE.
        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
        yield break;
    }

    private IEnumerator runBigShakeCoroutine()
    {
        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_BIG);

        yield return new WaitForSeconds(1f);

        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
    }

    private IEnumerator runScatterCoroutine()
    {
        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.ERUPTION);
        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.SHAKE_SMALL);

        yield return new WaitForSeconds(1f);

        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.NONE);

        yield break;
    }

    private IEnumerator runBigWingCoroutine()
    {
        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.ERUPTION);

        yield return new WaitForSeconds(1f);

        m_VolcanoAnimationController.play(VolcanoAnimationController.AnimationType.NONE);
    }

    private IEnumerator runWinScreenAnimation(Sprite sprite, AudioClip clip)
    {
        // The prefab needs a SpriteRenderer, because the sprite is assigned to it without a null
        // check.
        GameObject go = Instantiate(m_WinScreenEntry);
        SpriteRenderer s = go.GetComponent<SpriteRenderer>();
        s.sprite = sprite;


        GoTweenChain goTweenChain = new GoTweenChain();
        GoTweenConfig goConfig = new GoTweenConfig();
        goConfig.setEaseType(GoEaseType.SineOut);

        // The first leg is built by hand with SineOut easing over 0.2 s. The next two legs use
        // positionTo for 0.5 s and 0.2 s, about 0.9 s in all.
        PositionTweenProperty positionProperty = new PositionTweenProperty(m_WinScreenFirstStopPoint.transform.position, false, false);
        goConfig.addTweenProperty(positionProperty);
        GoTween firstStopTween = new GoTween(go.transform, 0.2f, goConfig, t => { });
        GoTween secondStopTween = go.transform.positionTo(0.5f, m_WinScreenSecondStopPoint.transform.position, false);
        GoTween finish = go.transform.positionTo(0.2f, m_WinScreenFinishPoint.transform.position, false);


        goTweenChain.append(firstStopTween);
        goTweenChain.append(secondStopTween);
        goTweenChain.append(finish);

        goTweenChain.play();

        // The sound starts together with the tween chain, not after it.
        SoundManager.sharedManager().playEffectFromClip(clip);

        // Waiting for the chain before Destroy keeps the banner alive until its last leg ends.
        yield return StartCoroutine(goTweenChain.waitForCompletion());
        Destroy(go);
    }

    public void runBigWinAnimation(IWin win)
    { }

    private void Awake()
    {
        // RequireComponent ensures the controller exists on this GameObject.
        m_VolcanoAnimationController = GetComponent<VolcanoAnimationController>();
    }

    private void Start()
    {

    }
}
