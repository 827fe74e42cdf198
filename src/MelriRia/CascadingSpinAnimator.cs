using System;

namespace MelriRia
{
/// <summary>
/// Shows spins by dropping or collapsing symbols instead of spinning reels.
/// </summary>
public class CascadingSpinAnimator : ISpinAnimator {
	const float DEFAULT_DELAY_FACTOR = 1f;
	const float QUICK_DELAY_FACTOR = 0.5f;

	ReelSystem m_reelSystem;
	MachineSettings m_machineSettings;
	ICascadingAnimatorComponent m_cascadingAnimator;
	ISpinResult m_previousSpinResult;
	ISpinResult m_recentSpinResult;
	bool m_isAnimatingSpin;

	public Action<Symbol> onSymbolStoppedOnReel { get; set; }
	public Action onAnimationEnd { get; set; }

	public CascadingSpinAnimator(ReelSystem reelSystem, MachineSettings machineSettings){
		m_reelSystem = reelSystem;
		m_machineSettings = machineSettings;

		// Both match-any cascade types share one component. BURNING, and any other value, falls
		// through to the default component.
		if(machineSettings.CASCADE_TYPE == CascadeType.BURSTING) {
			m_cascadingAnimator = new BurstingAnimatorComponent();
		} else if(machineSettings.CASCADE_TYPE == CascadeType.MATCH_ANY || machineSettings.CASCADE_TYPE == CascadeType.MATCH_ANY_MATCH_LAST) {
			m_cascadingAnimator = new CascadingMatchAnyAnimatorComponent();
		} else {
			m_cascadingAnimator = new CascadingAnimatorComponent();
		}
		m_cascadingAnimator.setResourceRequestTag(machineSettings.MACHINE_TAG);
		m_cascadingAnimator.setDelayFactor = DEFAULT_DELAY_FACTOR;
	}

	// A result that follows a collapsing result is shown by collapsing the won symbols; any other result drops the whole table in
	public void animateSpin(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed){
		// Quick spins halve the animator's delays (0.5 against 1).
		m_cascadingAnimator.setDelayFactor = (speed == SPIN_SPEED_SETTINGS.QUICK) ? QUICK_DELAY_FACTOR : DEFAULT_DELAY_FACTOR;
		m_isAnimatingSpin = true;
		m_recentSpinResult = spinResult;

		// Read the previous result before overwriting it. The collapse decision depends on the
		// result shown before this one.
		CascadingSpinResult previousCascade = m_previousSpinResult as CascadingSpinResult;
		ISpinResult previousSpinResult = m_previousSpinResult;
		m_previousSpinResult = spinResult;

		if(previousCascade != null && previousCascade.hasCascade) {
			m_cascadingAnimator.CascadeCollapsingSymbols(m_reelSystem, m_machineSettings, previousSpinResult, spinResult, onSymbolStopped, onCascadeEnded);
		} else {
			// The new symbols go onto the reels before the whole table drops in.
			m_reelSystem.showSymbols(spinResult.resultSet.visualSymbolsArray);
			m_cascadingAnimator.CascadeAllSymbols(m_reelSystem, m_machineSettings, spinResult, onSymbolStopped, onCascadeEnded);
		}
	}

	// Cascades are not stopped reel by reel: the director ends the spin instead
	public bool CanStopReelAnimation(int reelIndex){
		return false;
	}

	public bool IsAnimatingSpin(){
		return m_isAnimatingSpin;
	}

	// Never asked for (CanStopReelAnimation is false): CascadingSpinDirector ends the spin instead
	public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel){
	}

	/// <summary>
	/// Fills the previous result only when none exists yet, so a result already recorded by a spin
	/// is never replaced.
	/// </summary>
	public void handleInitialresultSetData(ResultSet resultSet){
		if(m_previousSpinResult == null){
			m_previousSpinResult = new SpinResult(resultSet);
		}
	}

	void onSymbolStopped(Symbol symbol){
		if(onSymbolStoppedOnReel != null){
			onSymbolStoppedOnReel(symbol);
		}
	}

	// The reels now show the result: put its symbols on them and show them all
	void onCascadeEnded(){
		m_reelSystem.showSymbols(m_recentSpinResult.resultSet.visualSymbolsArray);
		foreach(Reel reel in m_reelSystem.reelsList) {
			foreach(Symbol symbol in reel.symbolList) {
				symbol.gameObject.SetActive(true);
			}
		}
		m_isAnimatingSpin = false;
		if(onAnimationEnd != null){
			onAnimationEnd();
		}
	}
}
}
