/*
 * A coffin-style bonus card whose door slides up to reveal the prize sprite and amount. Start
 * records the door's resting local position, wires the button and calls Reset. Display picks a
 * sound and the AGAIN particles, then puts the prize behind the door. liftDoor raises the door 300
 * units over 3 s while shakeDoorRoutine jiggles it sideways. When the tween ends it plays the
 * sound and calls onAnimationEnd. displayReset lowers the door only if it has moved, snaps it back
 * to the recorded position and then invokes the callback.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
  public class EgyptCard : AbstractCard
  {
    public System.Action onAnimationEnd;
    public tk2dTextMesh cardText;
    public tk2dUIItem cardButton;
    public GameObject doorSprite;
    public SpriteRenderer spriteRenderer;
    public ParticleSystem hitParticles;
    public AudioClip coffinOpenSound;
    public AudioClip coffinCloseSound;
    public AudioClip againSound;
    public AudioClip winSound;
    public ParticleSystem againParticles;

    /// <summary>
    /// Captured in Start before any tween runs. displayReset compares against it to tell whether
    /// the door is open, then restores it exactly.
    /// </summary>
    Vector3 originalDoorPosition;


    void Start ()
    {
      cardButton.OnClick += OnCardClick;
      originalDoorPosition = doorSprite.transform.localPosition;
      Reset();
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
      cardButton.enabled = false;
      // This blocks Display and Enable until Reset.
      wasRevealed = true;

      // close coffin
      if (doorSprite.transform.localPosition != originalDoorPosition) {
        lowerDoor(() => {
                    // Snapping back removes the sideways drift left by the shake, so the next lift
                    // starts from the same spot.
                    doorSprite.transform.localPosition = originalDoorPosition;
                    onAnimationEnd();
                  });
      }
      else
      {
        this.onAnimationEnd();
      }
    }

    void lowerDoor(System.Action animationEnd)
    {
      // The AudioSource is kept so the opening sound can be stopped when the tween lands.
      AudioSource effectSource = SoundManager.sharedManager().playEffectFromClip(coffinOpenSound);

      GoTweenConfig config = new GoTweenConfig();
      config.setEaseType(GoEaseType.ExpoInOut);

      config.delay = 0.5f; //unlocking delay

      // The relative -300 on y reverses the +300 applied by liftDoor.
      PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new UnityEngine.Vector3(0, -300, 0), true, true);
      config.addTweenProperty(positionTweenProperty);

      // This overrides the ExpoInOut set above, so SineIn applies.
      config.setEaseType(GoEaseType.SineIn);

      GoTween tween = new GoTween(doorSprite.transform, 1f, config,
        (AbstractGoTween tween2) => {
          // Closing the door hides any AGAIN particles left from the reveal.
          againParticles.gameObject.SetActive(false);
          SoundManager.sharedManager().StopEffect(effectSource);
          SoundManager.sharedManager().playEffect(coffinCloseSound);
          hitParticles.Play();
          animationEnd();
        });
      Go.addTween(tween);
    }

    IEnumerator shakeDoorRoutine()
    {
      float totalTime = 2.5f;
      float shakeInterval = 0.1f;
      // The first reversal comes after 0.05 s. At 50 units/s the door moves +2.5, then swings -5
      // and +5 each 0.1 s, oscillating about its start.
      float speedInterval = shakeInterval / 2;
      float timer = 0;
      float speed = 50;

      while (timer < totalTime) {
        timer += Time.deltaTime;
        speedInterval += Time.deltaTime;

        if (speedInterval >= shakeInterval) {
          speedInterval = 0;
          speed = speed * -1;
        } else {
          // Nothing moves on the reversal frame itself, so a small x offset can build up.
          // displayReset absorbs it by snapping the door back.
          doorSprite.transform.localPosition += new UnityEngine.Vector3(speed * Time.deltaTime, 0, 0);
        }

        yield return null;
      }

    }

    void liftDoor(System.Action animationEnd)
    {
      AudioSource effectSource = SoundManager.sharedManager().playEffectFromClip(coffinOpenSound);

      GoTweenConfig config = new GoTweenConfig();
      config.setEaseType(GoEaseType.ExpoInOut);

      config.delay = 0.2f; //задержка открывания

      PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new UnityEngine.Vector3(0, 300, 0), true, true);
      config.addTweenProperty(positionTweenProperty);


      // This replaces ExpoInOut, so the 3 s rise is linear.
      config.setEaseType(GoEaseType.Linear);

      GoTween tween = new GoTween(doorSprite.transform, 3f, config,
        (AbstractGoTween tween2) => {
          SoundManager.sharedManager().StopEffect(effectSource);
          animationEnd();
        });
      Go.addTween(tween);

      // The shake runs alongside the tween. It moves only x for 2.5 s while the tween moves y.
      StartCoroutine(shakeDoorRoutine());
    }

    override public void Display (TreasureData treasureData, Sprite sprite, System.Action onAnimationEnd)
    {
      if (wasRevealed) return;

      this.onAnimationEnd = onAnimationEnd;
      wasRevealed = true;
      cardButton.enabled = false;

      string text = string.Empty;
      DisplaySound sound = DisplaySound.NONE;
      // This clears particles left over from a previous reveal.
      againParticles.gameObject.SetActive(false);
      // A positive amount takes precedence and shows text with the win sound. AGAIN with no amount
      // turns on particles. Any other case is silent.
      if (0 < treasureData.winAmount) {
        text = treasureData.winAmount.ToString(); // отображение суммы выигрыша на карточке
        sound = DisplaySound.WIN;
      } else if (treasureData.type == TreasureType.AGAIN) {
        sound = DisplaySound.AGAIN;
        againParticles.gameObject.SetActive(true);
      }
      StartCoroutine(DisplayRoutine(text, sprite, sound));
    }

    IEnumerator DisplayRoutine(string text, Sprite sprite, DisplaySound sound)
    {
      spriteRenderer.gameObject.SetActive(true);
      // The sprite and text are set before the lift, so they sit behind the door and appear as it
      // rises.
      spriteRenderer.sprite = sprite;
      cardText.text = text;
      liftDoor(() => {
          if (sound == DisplaySound.WIN)
            SoundManager.sharedManager().playEffect(winSound);
          else if (sound == DisplaySound.AGAIN)
            SoundManager.sharedManager().playEffect(againSound);

          this.onAnimationEnd();
        });
      // The coroutine yields once and ends. The waiting happens in the liftDoor tween callback.
      yield return null;
    }

    override public void Disable() {
      cardButton.enabled = false;
    }

    override public void Enable() {
      if (wasRevealed) return;

      cardButton.enabled = true;
    }

    /// <summary>
    /// Reset does not move the door or change the sprite. Closing the coffin is left to
    /// displayReset.
    /// </summary>
    override public void Reset() {
      onAnimationEnd = null; // анимация сброс
      wasRevealed = false;
      cardButton.enabled = true;
    }


    void Update () {

    }

    enum DisplaySound {
      WIN, AGAIN, NONE
    }
  }

}
