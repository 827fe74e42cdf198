/*
 * Runs a collect button with two looks. When collecting is possible it loops particles and shows
 * collect text. Otherwise it shows a timer with the given time string. Callers keep it current
 * through Display. A press plays a gong and a particle burst and shakes the button for 0.75
 * seconds, then invokes OnCollectPress.
 */
using System;
using MelriRia;
using TMPro;
using UnityEngine;

public class PandaSlotsLobbyCollectButton : MonoBehaviour
{
    public tk2dUIItem button;
    public TextMeshPro timeText;
    public tk2dSprite buttonGraphic;
    public GameObject collectSprite;
    public Action OnCollectPress;
    public ParticleSystem onCollectSystem;
    public ParticleSystem onCollectReadySystem;
    public GameObject collectTextObject;
    public GameObject timerObject;
    public AudioClip gongSound;

    public string CollectSprite;
    public string CollectedSprite;

    private tk2dSprite _collectSprite;

    void Awake()
    {
        // The press handler is hooked once here, and the tk2dSprite used for the collect/collected
        // sprite swaps is cached.
        button.OnDown += onCollect;
        _collectSprite = collectSprite.GetComponent<tk2dSprite>();
    }

    // Use this for initialization
    void Start()
    {
    }

    void onCollect()
    {
        onCollectReadySystem.Stop();
        onCollectSystem.Play();

        GoTweenConfig chain = new GoTweenConfig();
        // Shakes the position by 7.5 on x and y and not at all on z. OnCollectPress runs only when
        // the 0.75-second shake ends and must be assigned, because it is called without a null
        // check.
        ShakeTweenProperty prop = new ShakeTweenProperty(new Vector3(7.5f,7.5f,0), GoShakeType.Position, 1, true);
        chain.addTweenProperty(prop);

        GoTween tween = new GoTween(gameObject.transform, 0.75f, chain, t => {
            OnCollectPress();
        });

        SoundManager.sharedManager().playEffect(gongSound);

        Go.addTween(tween);
    }

    public void Display(bool canCollect, string newTimeString)
    {
        // The sprite swaps only when availability flips. For example, CAN_COLLECT followed by
        // canCollect false selects CollectedSprite. A first call in NOT_RESPONSIVE with false
        // skips the swap, but the else branch sets CollectedSprite anyway.
        if ((_state == CAN_COLLECT && !canCollect) ||
            (_state == NOT_RESPONSIVE && canCollect) ||
            (_state == SHOWING_TIMER && canCollect))
        {
            onStateChange(canCollect);
        }

        if (canCollect)
        {
            if (!onCollectReadySystem.isPlaying) onCollectReadySystem.Play();
            timerObject.SetActive(false);
            collectTextObject.SetActive(true);
            _state = CAN_COLLECT;
            // Only the ready branch activates the object; the timer branch leaves its active state
            // as it is.
            gameObject.SetActive(true);
            collectSprite.SetActive(true);
        }
        else
        {
            onCollectReadySystem.Stop();
            _state = SHOWING_TIMER;
            timerObject.SetActive(true);
            collectTextObject.SetActive(false);
            timeText.text = newTimeString;
            _collectSprite.SetSprite(CollectedSprite);
        }
    }

    private void onStateChange(bool canCollect)
    {
        if (canCollect)
        {
            var spriteLoaded = _collectSprite.SetSprite(CollectSprite);
        }
        else
        {
            var spriteLoaded = _collectSprite.SetSprite(CollectedSprite);
        }
    }

    public void setEnabled(bool isEnabled)
    {
        this.button.enabled = isEnabled;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Starts as NOT_RESPONSIVE. After the first Display call, the state is CAN_COLLECT or
    /// SHOWING_TIMER.
    /// </summary>
    private static readonly int CAN_COLLECT = 1;
    private static readonly int NOT_RESPONSIVE = 0;
    private static readonly int SHOWING_TIMER = 2;
    private int _state = NOT_RESPONSIVE;
}
