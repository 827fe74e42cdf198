using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia.Bonuses
{

/// <summary>
/// A reel scrolls by appending a sprite and sliding the content one sprite width per step. Stop
/// lets the current step finish and then adds one final step that lands the result sprite.
/// </summary>
public class StopToMatchReelElement : MonoBehaviour
{
    public enum ScrollDirection
    {
        Left,
        Right,
    };

    /// <summary>
    /// Game object that can contain other game objects to allow scrolling effect inside it
    /// </summary>
    public GameObject _scrollableAreaContent;

    /// <summary>
    /// This is a prefab that will be used for each image item added to the scroll area.
    /// </summary>
    public GameObject _imagePartPrefab;

    /// <summary>
    /// List of image sprites that will be randomly displayed
    /// </summary>
    public List<string> _spriteNames;

    /// <summary>
    /// Time it takes for each item to scroll one step
    /// </summary>
    public float _itemScrollTime = 0.3f;

    public ScrollDirection _scrollDirection = ScrollDirection.Right;

    /// <summary>
    /// Sign flips the insertion position and the direction of the scroll animation
    /// </summary>
    float _scrollDirectionSign;

    /// <summary>
    /// Sprites currently added to the scroll area content
    /// </summary>
    List<tk2dSprite> _addedSprites = new List<tk2dSprite>();

    /// <summary>
    /// Stores the last sprite name that is used so that when mining random sprite names, the last one won't be 
    /// duplicated.
    /// </summary>
    string _lastSpriteUsedName = string.Empty;

    /// <summary>
    /// Sprite name to that should stick in the middle
    /// </summary>
    string _finalResultSpriteName;

    /// <summary>
    /// Callback function when the desired sprite image stucks in the middle
    /// </summary>
    System.Action<StopToMatchReelElement> _onScrollCompletion;

    /// <summary>
    /// Flag for terminating the scrolling.
    /// </summary>
    bool _isScrolling = true;

    /// <summary>
    /// The index of the reel (for when we get results)
    /// </summary>
    int _index;
    public int Index {
        get {
            return _index;
        }
        set {
            _index = value;
        }
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        // Right gives +1: new sprites are placed to the right and the content slides left. Left
        // mirrors both.
        _scrollDirectionSign = _scrollDirection == ScrollDirection.Right ? 1 : -1;

        tk2dSprite sprite = AddSpriteToScrollArea(GetRandomSpriteName());
        // Defaults to the first sprite until SetResultSpriteIndex is called.
        _finalResultSpriteName = _spriteNames[0];
    }

    public void SetResultSpriteIndex(int spriteIndex)
    {
        _finalResultSpriteName = _spriteNames[spriteIndex];
    }

    tk2dSprite GetLastAddedSprite()
    {
        return _addedSprites[_addedSprites.Count - 1];
    }

    /// <summary>
    /// Adds a sprite to the scroll area content objects and returns the sprite component
    /// </summary>
    /// <returns>The sprite component</returns>
    /// <param name="spriteName">Sprite name.</param>
    tk2dSprite AddSpriteToScrollArea(string spriteName)
    {
        // Create the new sprite object
        GameObject newSpriteObj = Instantiate(_imagePartPrefab);
        tk2dSprite newSprite = newSpriteObj.GetComponent<tk2dSprite>();
        newSprite.SetSprite(spriteName);
            
        // Set the containing object as a child of the scroll area object
        newSpriteObj.transform.parent = _scrollableAreaContent.transform;

        // Setting the local position for the sprite object, direction based on right/left scroll
        float localPositionX = 0;
        if (_addedSprites.Count > 0)
        {
            // if there are no previously added sprite items, insert it to the position 0
            tk2dSprite lastAddedSprite = GetLastAddedSprite();
            // Placed one width of the last sprite beyond it, on the side set by the scroll
            // direction.
            localPositionX = lastAddedSprite.transform.localPosition.x + lastAddedSprite.GetBounds().size.x * _scrollDirectionSign;
        }
        newSpriteObj.transform.localPosition = new Vector3(localPositionX, 0, -0.1f);

        // Maintain a list of added sprites in the scroll area content for quick search
        _addedSprites.Add(newSprite);

        return newSprite;
    }

    /// <summary>
    /// Randomly mines the sprite name from the name list
    /// The mined sprite name cannot be the last one previously mined
    /// </summary>
    /// <returns>mined sprite name.</returns>
    private string GetRandomSpriteName()
    {
        string mined;
        // Needs at least two distinct names, or this loop never ends. It keeps neighbouring
        // sprites different.
        do
        {
            mined = _spriteNames[UnityEngine.Random.Range(0, _spriteNames.Count)];
        } while (mined == _lastSpriteUsedName);
            
        _lastSpriteUsedName = mined;
            
        return mined;
    }

    /// <summary>
    /// Tween animation for scrolling one item forward and checks for stopping conditions
    /// </summary>
    private void ScrollItemTween()
    {
        // Tween the scrollable area object to move by one item
        tk2dSprite newSprite = AddSpriteToScrollArea(GetRandomSpriteName());

        // Create the sliding (translation) animation
        var tweenTranslation = new PositionTweenProperty(new Vector3(-_scrollDirectionSign * newSprite.GetBounds().size.x, 0, 0), true, true);
        var tweenConfig = new GoTweenConfig()
            .addTweenProperty(tweenTranslation);

        // Create the tween that removes the first item and continues or finishes the scrolling
        GoTween tween = new GoTween(_scrollableAreaContent.transform, _itemScrollTime, tweenConfig, t => { 
            // Removes the front sprite after each step, so the list doesn't grow while spinning.
            Destroy(_addedSprites[0].gameObject);    
            _addedSprites.RemoveAt(0);

            // The flag is read only at the end of a step, so Stop and StopWithDelay take effect
            // after the current step.
            if (_isScrolling)
            {
                ScrollItemTween();
            }
            else
            {
                OnScrollLoopCompletion();
            }
        });

        // Go!
        Go.addTween(tween);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// External interface for stopping the scroll after the next scroll loop is done
    /// in a managed fashion.
    /// </summary>
    /// <param name="OnScrollCompletion">On scroll completion. takes MonoBehaviour as the callback parameter</param>
    public void Stop(System.Action<StopToMatchReelElement> OnScrollCompletion)
    {
        // The callback fires only after the current step and the final result step both finish.
        _isScrolling = false;
        _onScrollCompletion = OnScrollCompletion;
    }

    /// <summary>
    /// Stops the scrolling after the given delay.
    /// </summary>
    /// <param name="delay">Delay.</param>
    /// <param name="OnScrollCompletion">On scroll completion.</param>
    public void StopWithDelay(float delay, System.Action<StopToMatchReelElement> OnScrollCompletion)
    {
        _onScrollCompletion = OnScrollCompletion;
        StartCoroutine(StopWithDelayCoroutine(delay));
    }

    IEnumerator StopWithDelayCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        _isScrolling = false;
    }

    /// <summary>
    /// Called when the scrolling stops, to bring the final result of the roll into place
    /// </summary>
    private void OnScrollLoopCompletion()
    {
        // Set the result sprite and make sure that after the animation, it will end up in the middle
        tk2dSprite newSprite = AddSpriteToScrollArea(_finalResultSpriteName);
        // The front sprite is not removed here. The eased shift leaves the result sprite where
        // each scrolled sprite came to rest.
        var tweenTranslation = new PositionTweenProperty(new Vector3(-_scrollDirectionSign * newSprite.GetBounds().size.x, 0, 0), true, true);
        var tweenConfig = new GoTweenConfig();
        tweenConfig.easeType = GoEaseType.ExpoOut;
        tweenConfig.addTweenProperty(tweenTranslation);

        GoTween tween = new GoTween(_scrollableAreaContent.transform, _itemScrollTime, tweenConfig, delegate(AbstractGoTween t) {
            if (_onScrollCompletion != null)
            {
                _onScrollCompletion(this);
            }
        });

        // Go!
        Go.addTween(tween);
    }

    public void StartScrolling()
    {
        // Clears a previous stop so the new chain of steps keeps going until Stop is called again.
        _isScrolling = true;
        ScrollItemTween();
    }
}

}
