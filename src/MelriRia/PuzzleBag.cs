/*
 * Shows a puzzle bag that opens and closes with a satchel animation and counts collected pieces
 * against the frame's total. Clicks on the bag button and on the screen button both reach onClick,
 * which switches between Open and Close unless setIsEnabled(false) was called. Open shows the
 * screen button and plays the animation forward. Close plays it backwards and hides the screen
 * button. AddItem and Reset change the count, pass the work to PuzzleFrame and refresh the
 * collected/total label.
 */
using UnityEngine;

namespace MelriRia{
public class PuzzleBag : MonoBehaviour {
	
	public static readonly string PUZZLE_BAG_RESOURCE_REQUEST_TAG = "PUZZLE_BAG";
	public static readonly string PUZZLE_BAG_PREFAB_NAME = "Puzzle/PuzzleBag";
	
	private bool isOpen = false;
	private bool isAnimating = false;
	private int _currentPieces = 0;
	public int currentPieces {
		get 
		{
			return _currentPieces;
		}
		private set
		{
			_currentPieces = value;
		}
	}

	private Vector3 originalPosition;
	
	public tk2dUIItem bagButton;
	
	public GameObject frameObject;
	public PuzzleFrame puzzleFrame;
	
	public GameObject screenButton;
	
	public AudioClip openBagSound;
	public AudioClip closeBadSound;
	
	public GameObject puzzlePiecesLeftTextObject;

	private ITextComponent puzzlePiecesLeftText;

	public AfterEffectAnimation satchelAnimator;

	private bool _isEnabled = true;
	public void setIsEnabled(bool isEnabled) {
		_isEnabled = isEnabled;
	}
	
	// Use this for initialization
	void Start () {
		currentPieces = 0;
		originalPosition = transform.position;

		bagButton.OnClick += onClick;
		
		// The label is found by interface type, so any component implementing ITextComponent can
		// serve. Start must run before any update of the label, or puzzlePiecesLeftText is still
		// null.
		puzzlePiecesLeftText = (ITextComponent)puzzlePiecesLeftTextObject.GetComponent(typeof(ITextComponent));
		updatePuzzlePieceLeftText();

		tk2dUIItem screenButtonUIItem = screenButton.GetComponent<tk2dUIItem>();
		screenButtonUIItem.OnClick += onClick;
		// The screen button starts hidden and only Open activates it, so it can trigger onClick,
		// and so Close, only while the bag is open.
		screenButton.SetActive(false);
	}
	
	public void Open(System.Action onOpenComplete) {
		if (!isAnimating && !isOpen) {
			SoundManager.sharedManager().playEffectAndDestroy(openBagSound);
			screenButton.SetActive(true);
			satchelAnimator.PlayBackwards = false;
			satchelAnimator.Play();
			// Assigning the handler replaces any earlier one, so only the latest Open or Close
			// callback runs. isOpen changes at once, before the animation ends.
			satchelAnimator.OnAnimationComplete = delegate {
				if (onOpenComplete != null){
					onOpenComplete();
				}
			};
			isOpen = true;
		}
	}
	
	public void ShowCompleteExperience(long winAmount, System.Action onEnd) {
		puzzleFrame.showCompleteExperience( onEnd, winAmount);
	}
	
	public Vector3 getPuzzleItemPosition(string itemID) {
		return puzzleFrame.getPuzzleItemPositon(itemID);
	}

	private void updatePuzzlePieceLeftText() {
		// For example, 3 collected pieces in a 12-piece frame shows "3/12".
		puzzlePiecesLeftText.text = string.Format("{0}/{1}", currentPieces, puzzleFrame.getTotalNumberOfPieces());
	}
	
	public void Reset() {
		currentPieces = 0;
		puzzleFrame.Reset();
		updatePuzzlePieceLeftText();
	}
	
	public GameObject AddItem(string itemID) {
		// The count goes up on every call, including repeated itemIDs, and is never compared with
		// the frame's total.
		currentPieces++;
		GameObject obj = puzzleFrame.ShowItem(itemID);
		updatePuzzlePieceLeftText();
		return obj;
	}
	
	
	public void Close(System.Action onCloseComplete) {
		if (isOpen && !isAnimating) {
			SoundManager.sharedManager().playEffectAndDestroy(closeBadSound);
			satchelAnimator.PlayBackwards = true;
			satchelAnimator.Play();
			screenButton.SetActive(false);
			satchelAnimator.OnAnimationComplete = delegate {
				if (onCloseComplete != null){
					onCloseComplete();
				}
			};
			isOpen = false;
		}
	}
	
	private void onClick() {
		if (!_isEnabled) {
			return;
		}
		
		if (isOpen) {
			Close(null);
		} else {
			Open(null);
		}
	}
}
}
