// Stand-in for UniRate's rating prompt: keeps its settings and never prompts (ShouldUniRatePromptForRating is false), so OnPromptedForRating never fires;
// the user's own answer sent from the game's rate window (UniRateUserWantToRate / UniRateUserDeclinedPrompt) is passed on to its event.
using UnityEngine;

public class UniRate : MonoBehaviour
{
	public delegate void OnPromptedForRatingDelegate();
	public delegate void OnUserAttemptToRateDelegate();
	public delegate void OnUserDeclinedToRateDelegate();

	public event OnPromptedForRatingDelegate OnPromptedForRating;
	public event OnUserAttemptToRateDelegate OnUserAttemptToRate;
	public event OnUserDeclinedToRateDelegate OnUserDeclinedToRate;

	public int eventsUntilPrompt = 10;
	public float daysUntilPrompt = 3;
	public int usesUntilPrompt = 10;
	public float usesPerWeekForPrompt;
	public float remindPeriod = 1;
	public bool autoLocalization = true;
	public bool promptAtLaunch = true;
	public bool onlyPromptIfLatestVersion = true;
	public bool useCustomizedPromptView;
	public string messageTitle, message, cancelButtonLabel, remindButtonLabel, rateButtonLabel;

	public static bool wasDestroyed { get; private set; }
	static UniRate instance;

	public static UniRate Instance
	{
		get
		{
			if (instance == null) Create();
			return instance;
		}
	}

	public static GameObject Create()
	{
		if (instance == null)
		{
			var go = new GameObject("UniRateManager");
			instance = go.AddComponent<UniRate>();
			wasDestroyed = false;
			DontDestroyOnLoad(go);
		}
		return instance.gameObject;
	}

	void Awake() { if (instance == null) instance = this; }

	public bool ShouldUniRatePromptForRating { get { return false; } }

	public void LogEvent(bool canPromptForRating)
	{
		if (canPromptForRating && ShouldUniRatePromptForRating && OnPromptedForRating != null) OnPromptedForRating();
	}

	void UniRateUserWantToRate() { if (OnUserAttemptToRate != null) OnUserAttemptToRate(); }
	void UniRateUserDeclinedPrompt() { if (OnUserDeclinedToRate != null) OnUserDeclinedToRate(); }

	void OnDestroy()
	{
		if (instance == this) { instance = null; wasDestroyed = true; }
	}
}
