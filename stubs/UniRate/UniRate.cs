// Working replacement for UniRate's rating prompt: counts LogEvent calls and app uses in PlayerPrefs and prompts (OnPromptedForRating) once the
// settings' thresholds are met, unless the user has rated or declined (the game's rate window sends these answers; nothing sends a reminder).
using System;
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

	const string EventCount = "UniRateEventCount", UseCount = "UniRateUseCount", FirstUsed = "UniRateFirstUsed",
		Rated = "UniRateRated", Declined = "UniRateDeclined";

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

	void Awake()
	{
		if (instance == null) instance = this;
		if (!PlayerPrefs.HasKey(FirstUsed)) PlayerPrefs.SetString(FirstUsed, DateTime.UtcNow.ToString("o"));
		PlayerPrefs.SetInt(UseCount, PlayerPrefs.GetInt(UseCount) + 1);
	}

	static double DaysSinceFirstUse()
	{
		return (DateTime.UtcNow - DateTime.Parse(PlayerPrefs.GetString(FirstUsed), null, System.Globalization.DateTimeStyles.RoundtripKind)).TotalDays;
	}

	public bool ShouldUniRatePromptForRating
	{
		get
		{
			int uses = PlayerPrefs.GetInt(UseCount);
			double days = DaysSinceFirstUse();
			return PlayerPrefs.GetInt(Rated) == 0 && PlayerPrefs.GetInt(Declined) == 0
				&& days >= daysUntilPrompt && uses >= usesUntilPrompt && PlayerPrefs.GetInt(EventCount) >= eventsUntilPrompt
				&& uses * 7 / Math.Max(days, 1) >= usesPerWeekForPrompt;
		}
	}

	public void LogEvent(bool canPromptForRating)
	{
		PlayerPrefs.SetInt(EventCount, PlayerPrefs.GetInt(EventCount) + 1);
		if (canPromptForRating && ShouldUniRatePromptForRating && OnPromptedForRating != null) OnPromptedForRating();
	}

	void UniRateUserWantToRate()
	{
		PlayerPrefs.SetInt(Rated, 1);
		if (OnUserAttemptToRate != null) OnUserAttemptToRate();
	}

	void UniRateUserDeclinedPrompt()
	{
		PlayerPrefs.SetInt(Declined, 1);
		if (OnUserDeclinedToRate != null) OnUserDeclinedToRate();
	}

	void OnDestroy()
	{
		if (instance == this) { instance = null; wasDestroyed = true; }
	}
}
