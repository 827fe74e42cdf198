using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class Cloud : MonoBehaviour
{

    /// <summary>
    /// Used when cloud is pressed. Sends a reference of itselt to Controller.
    /// </summary>
    public Action<Cloud> onCloudPress;

    /// <summary>
    /// UI Element for cloud selection.
    /// </summary>
    public tk2dUIItem cloudItem;

    /// <summary>
    /// Cloud sprite for scaling.
    /// </summary>
    public tk2dSprite cloudSprite;

    /// <summary>
    /// Cloud text for displaying wins on the fly.
    /// </summary>
    public tk2dTextMesh scoreText;

    /// <summary>
    /// Is cloud disabled or not.
    /// </summary>
    bool disabled;

    /// <summary>
    /// Base sprite name, read once in Start. The selected look uses this name plus "s", so both
    /// sprites must exist in the same collection.
    /// </summary>
    string spriteName;

    void Start()
    {

        scoreText.gameObject.SetActive(false);

        cloudItem.OnClick += HandleOnClick;

        spriteName = cloudSprite.CurrentSprite.name;
    }

    /// <summary>
    /// Disables the selection (Clouds that are already selected).
    /// </summary>
    public void Disable()
    {
        disabled = true;
    }

    public void Enable()
    {
        disabled = false;
    }

    public void Display(int winAmount)
    {
        // Showing a win also disables the cloud, so a cloud that has already paid out ignores
        // later clicks.
        disabled = true;

        ShowWin(winAmount);
    }

    public void ShowSelected(bool isSelected)
    {
        tk2dSprite sprite = cloudSprite.GetComponent<tk2dSprite>();

        if (isSelected)
        {
            sprite.SetSprite(spriteName + "s");
        }
        else
        {
            sprite.SetSprite(spriteName);
        }

    }

    /// <summary>
    /// Tween Animation for text showing the win amount.
    /// </summary>
    /// <param name="amount">Amount of win.</param>
    void ShowWin(int amount)
    {
        scoreText.gameObject.SetActive(true);
        scoreText.text = "+" + amount;

        GoTweenConfig goTweenConfig = new GoTweenConfig()
                .setEaseType(GoEaseType.ExpoInOut) //Ease to make it glide better. Tweenstyle
                .addTweenProperty(new PositionTweenProperty(new Vector3(0, 100, 0), true, true)) //Tween from starting position, Relative positioning. 0,100,0 --> Tween the Y Axis up by 100px
                .setEaseType(GoEaseType.Linear);

        // The text is shown only for the 2-second tween and is hidden again when it completes.
        GoTween goTween1 = new GoTween(scoreText.transform, 2f, goTweenConfig, delegate (AbstractGoTween tween)
        {
            scoreText.gameObject.SetActive(false);
        }); //Hide on tween end

        Go.addTween(goTween1);
    }

    void HandleOnClick()
    {
        // A disabled cloud ignores the click completely: no highlight and no callback.
        if (!disabled)
        {
            ShowSelected(true);
            // The handler is invoked without a null check, so the controller must assign
            // onCloudPress before the first click.
            onCloudPress(this);
        }

    }

    void Update()
    {

    }

}
