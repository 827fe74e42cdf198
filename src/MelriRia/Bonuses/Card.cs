/*
 * A bonus-game card that drops in when the scene starts and, when revealed, spins through a set of
 * sprites before showing the prize sprite and amount. Start wires the button to OnCardClick,
 * restores the start visuals and lifts the card up 1000 units, then tweens it back down after
 * flyDelay. Display marks the card revealed and runs DisplayRoutine, which plays a sound chosen by
 * treasure type and then calls the stored onAnimationEnd. displayReset flies the card up, restores
 * its start visuals off-screen and drops it again. The landing plays an impact sound and invokes
 * the same stored callback.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using MelriRia.Bonuses;

namespace MelriRia.Bonuses
{
  public class Card : AbstractCard
  {
    /// <summary>
    /// Shared completion callback. Display and displayReset set it. It is invoked at the end of
    /// DisplayRoutine and at every FlyDown landing. Reset clears it.
    /// </summary>
    public System.Action onAnimationEnd; // Добавленная функция
    public tk2dUIItem cardButton;
    public tk2dTextMesh cardText;

    public SpriteRenderer spriteRenderer; // attribute for win card

    public string leverDownSpriteName;
    public string leverUpSpriteName;
    public Sprite startSprite;
    public float flyDelay;
    public GameObject ElectricParticleSystem;

    public AudioClip metal_impact;
    public AudioClip spin_sound;
    public AudioClip spin_win_sound;
    public AudioClip spark_sound;

    void Start ()
    {
      cardText.gameObject.SetActive(false);
      cardButton.OnClick += OnCardClick;
      // Reset runs before the first drop and nulls onAnimationEnd, so that landing only plays the
      // impact sound unless Display or displayReset sets a callback first.
      Reset();

      // Перемещение карточки в нужную позицию
      gameObject.transform.position += new Vector3(0, 1000, 0);

      // Запускаем анимацию с задержкой на основе flyDelay
      FlyDown(flyDelay);
    }

    override public void OnCardClick()
    {
      // fire the event
      if (this.onCardTouch != null)
      {
        this.onCardTouch(this, null);
      }
    }


    override public void displayReset (System.Action onAnimationEnd) {
      this.onAnimationEnd = onAnimationEnd;
      // While wasRevealed is true, Display and Enable return early for the whole fly-up and
      // fly-down cycle, until Reset is called.
      wasRevealed = true;
      cardButton.enabled = false;
      // задержка передачи карте flyDelay
      FlyUp(flyDelay, () => {
        // The card drops back 1 second after the fly-up finishes. The landing then fires the
        // onAnimationEnd stored above.
        FlyDown(1f);
      });
    }

    void FlyUp(System.Action onEnd)
    {
      FlyUp(0, onEnd);
    }

    void FlyUp(float delay, System.Action onEnd)
    {
      GoTweenConfig config = new GoTweenConfig();
      config.setEaseType(GoEaseType.ExpoInOut);

      config.delay = delay; // Задержка анимации

      // The offset is relative, +1000 on y, applied over 0.5 s after the given delay.
      PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new UnityEngine.Vector3(0, 1000, 0), true, true);
      config.addTweenProperty(positionTweenProperty);

      // This replaces the ExpoInOut set above, so the tween eases with SineIn.
      config.setEaseType(GoEaseType.SineIn);

      GoTween tween = new GoTween(gameObject.transform, 0.5f, config,
        (AbstractGoTween tween2) => {
          spriteRenderer.sprite = startSprite;
          Tools.replaceSprite(cardButton, leverUpSpriteName);
          cardText.text = string.Empty;
          // onEnd is called without a null check, so callers must pass a delegate.
          onEnd();
        });

      Go.addTween(tween);
    }

    void FlyDown()
    {
      FlyDown(0);
    }

    void FlyDown(float flyDelay)
    {
      GoTweenConfig config = new GoTweenConfig();
      config.setEaseType(GoEaseType.ExpoInOut);
      config.delay = flyDelay;
      // The relative -1000 cancels the +1000 from Start or FlyUp and returns the card to its
      // placed position.
      PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new UnityEngine.Vector3(0, -1000, 0), true, true);

      // Добавляем анимацию опускания
      config.addTweenProperty(positionTweenProperty);

      config.setEaseType(GoEaseType.SineIn);
      GoTween tween = new GoTween(gameObject.transform, 0.5f, config,
        (AbstractGoTween tween2) => {
          SoundManager.sharedManager().playEffect(metal_impact);

          if (this.onAnimationEnd != null)
          {
            this.onAnimationEnd();
          }
        });
      Go.addTween(tween);
    }

    override public void Display(TreasureData treasureData, Sprite sprite, System.Action onAnimationEnd)
    {
      if (wasRevealed) return;

      this.onAnimationEnd = onAnimationEnd;
      wasRevealed = true;
      cardText.gameObject.SetActive(true);
      cardButton.enabled = false;

      string text = string.Empty;
      WinSound winSound = WinSound.NONE;
      // A zero or negative amount leaves the text empty.
      if (0 < treasureData.winAmount) {
        // отображение суммы выигрыша
        text = treasureData.winAmount.ToString();
      }
      // AGAIN plays the spark effect and END plays no sound. Any other type plays the win sound,
      // even when the amount is 0.
      if (treasureData.type == TreasureType.AGAIN) {
        // Быстрый старт бонуска
        winSound = WinSound.SPARK;
      } else if (treasureData.type != TreasureType.END){
        // При выигрыше
        winSound = WinSound.WIN;
      }
      StartCoroutine(DisplayRoutine(text, sprite, winSound));
    }


    IEnumerator DisplayRoutine(string text, Sprite sprite, WinSound winSound)
    {
      cardText.text = string.Empty;

      SoundManager.sharedManager().playEffect(spin_sound);
      Tools.replaceSprite(cardButton, leverDownSpriteName);

      spriteRenderer.gameObject.SetActive(true);

      // There are 10 frames of 0.2 s each, about 2 seconds. The index is incremented before use
      // and wraps to 0, so with 3 sprites the order is 1,2,0,1,2,0,1,2,0,1.
      int spins = 10;
      int currentIndexSprite = 0;
      for (int i = 0; i < spins; i++)
      {
        currentIndexSprite++;
        if( sprites.Count <= currentIndexSprite )
          currentIndexSprite = 0;
        spriteRenderer.sprite = sprites[currentIndexSprite];
        yield return new UnityEngine.WaitForSeconds(0.2f);
      }

      // The spin always ends on the prize sprite passed to Display, whatever frame came last.
      spriteRenderer.sprite = sprite;
      cardText.text = text;

      if( winSound == WinSound.SPARK )
      {
        SoundManager.sharedManager().playEffect(spark_sound);
        // The particles stay on until Reset turns them off.
        ElectricParticleSystem.SetActive(true);
      } else if (winSound == WinSound.WIN) {
        SoundManager.sharedManager().playEffect(spin_win_sound);
      }

      if (this.onAnimationEnd != null)
      {
        this.onAnimationEnd();
      }
  }

    override public void Disable() {
      cardButton.enabled = false;
    }

    override public void Enable() {
      // A revealed card keeps its button disabled until Reset.
      if (wasRevealed) return;

      cardButton.enabled = true;
    }

    override public void Reset() {
      // Reset restores the idle look, clears the callback and makes the card clickable again. It
      // does not move the card.
      ElectricParticleSystem.SetActive(false);
      spriteRenderer.sprite = startSprite;
      Tools.replaceSprite(cardButton, leverUpSpriteName);
      cardText.text = string.Empty;
      onAnimationEnd = null; // anim end reset
      wasRevealed = false;
      cardText.gameObject.SetActive(false);
      cardButton.enabled = true;
    }


    void Update () {
    }

    enum WinSound {
      NONE, SPARK, WIN
    }
  }

}
