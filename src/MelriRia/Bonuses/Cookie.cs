/*
 * Controls one tappable fortune cookie: a click is forwarded through onCookieTouch, and CrackOpen
 * shows the ribbon and the win text and then calls its callback. Reset returns the cookie to the
 * hidden, clickable state. ResetToVIP plays a shrink, a sprite swap and a regrow before
 * re-enabling the cookie. The ribbon renderer and the text object start hidden in Start and are
 * only shown by CrackOpen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
  public class Cookie : MonoBehaviour
  {
    public Action onAnimationEnd;
    public tk2dUIItem cookieButton;
    public tk2dTextMesh cookieText;
    public GameObject ribbonSprite;
    public GameObject cookieButtonImage;
    public SpriteRenderer spriteRenderer;
    public CookieData cookieData;
    public bool isLeft;

    private EventHandler onCookieTouchInternal;

    private EventHandler onCookieAnimationEndInternal;

    private List<Sprite> spritesInternal;

    /// <summary>
    /// Set only by CrackOpen; Reset and ResetToVIP do not clear it.
    /// </summary>
    private bool wasRevealedInternal;

    public EventHandler onCookieTouch
    {
      get
      {
        return this.onCookieTouchInternal;
      }
      set
      {
        this.onCookieTouchInternal = value;
      }
    }

    public EventHandler onCookieAnimationEnd
    {
      get
      {
        return this.onCookieAnimationEndInternal;
      }
      set
      {
        this.onCookieAnimationEndInternal = value;
      }
    }

    public List<Sprite> sprites
    {
      get
      {
        return this.spritesInternal;
      }
      set
      {
        this.spritesInternal = value;
      }
    }

    public bool wasRevealed
    {
      get
      {
        return this.wasRevealedInternal;
      }
      protected set
      {
        this.wasRevealedInternal = value;
      }
    }

    private void Start()
    {
      this.cookieText.gameObject.SetActive(false);
      this.cookieButton.OnClick += new Action(this.OnCookieClick);
      tk2dSprite component = this.ribbonSprite.GetComponent<tk2dSprite>();
      component.GetComponent<Renderer>().enabled = false;
    }

    public void OnCookieClick()
    {
      // Passes the Cookie itself as sender, so the subscriber can cast it back and read its side
      // and ribbon.
      this.onCookieTouch(this, null);
    }

    public void Disable()
    {
      this.cookieButton.enabled = false;
    }

    public void Enable()
    {
      this.cookieButton.enabled = true;
    }

    public void ResetToVIP()
    {
      this.Reset();
      // Clicks are blocked for the whole animation; the completion callback re-enables the button
      // once the regrow ends.
      this.Disable();
      this.switchToVipCookie(() =>
      {
        this.Enable();
      });
    }

    public void Reset()
    {
      this.cookieButton.enabled = true;
      this.cookieText.gameObject.SetActive(false);
      tk2dSprite component = this.ribbonSprite.GetComponent<tk2dSprite>();
      component.GetComponent<Renderer>().enabled = false;
    }

    private void switchToVipCookie(Action onCompletion)
    {
      // Captured before the shrink, so the second tween grows the image back to its starting scale
      // instead of leaving it at zero.
      Vector3 localScale = this.cookieButtonImage.transform.localScale;
      GoTween goTween1 = new GoTween(cookieButtonImage.transform, 1f, new GoTweenConfig().setEaseType(GoEaseType.BackIn).addTweenProperty(new ScaleTweenProperty(new Vector3(0.0f, 0.0f, 0.0f), false)), c =>
      {
          tk2dSprite component = this.cookieButtonImage.GetComponent<tk2dSprite>();
          if (this.isLeft)
          {
              component.SetSprite("BullRibbon01");
          }
          else
          {
              component.SetSprite("BullRibbon03");
          }
      });
      GoTween goTween2 = new GoTween(cookieButtonImage.transform, 0.5f, new GoTweenConfig().setEaseType(GoEaseType.BackOut).addTweenProperty(new ScaleTweenProperty(localScale, false)), c =>
      {
          if (onCompletion == null)
              return;
          onCompletion();
      });
      // The chain plays the tweens in order: the shrink, then the 0.5 second BackOut regrow, then
      // onCompletion if one was given.
      new GoTweenChain().append(goTween1).append(goTween2).play();
    }

    public void CrackOpen(CookieData cookieData, Action onAnimationEnd)
    {
      this.onAnimationEnd = onAnimationEnd;
      this.wasRevealed = true;
      this.cookieText.gameObject.SetActive(true);
      this.cookieButton.enabled = false;
      string empty = string.Empty;
      // A zero or negative amount, as on VIP and END cookies, leaves the text empty.
      if (0 < cookieData.winAmount)
        empty = cookieData.winAmount.ToString();
      Cookie.WinSound winSound = Cookie.WinSound.NONE;
      if (cookieData.type == CookieType.VIP)
      {
        winSound = Cookie.WinSound.SPARK;
      }
      else
      {
        if (cookieData.type != CookieType.END)
          winSound = Cookie.WinSound.WIN;
      }
      tk2dSprite component = this.ribbonSprite.GetComponent<tk2dSprite>();
      component.GetComponent<Renderer>().enabled = true;
      this.cookieText.text = empty;
      // Invoked synchronously before returning, so the caller's follow-up logic runs inside
      // CrackOpen.
      onAnimationEnd();
    }

    private void Update()
    {
    }

    private enum WinSound
    {
      NONE,
      SPARK,
      WIN,
    }
  }
}
