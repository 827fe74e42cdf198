/*
 * Contract for playing the scatter, bonus, jackpot, line and big win animations, and for clearing
 * their data.
 */
using MelriRia;

public interface IEntryPointsAnimator
{
	bool ShouldAnimateOnScatterSpin { get; set; }
	void runScatterWinAnimation();
	void runBonusWinAnimation();
	void runJackpotWinAnimation();
	void runScatterSpinAnimation();
	void runWinLinesAnimation(ISpinResult spinResult);
	void runBigWinAnimation(IWin win);
	void resetEntryPointsData();
}
