/// <summary>
/// Switches for forcing features into debug spins: each setter turns one feature on or off, such as
/// scatter, bonus, jackpot, wild, mystery box or match-any wild.
/// </summary>
public interface IDebugSpinService
{
	void setScatterDebug (bool isEnabled);
	void setBonusDebug (bool isEnabled);
	void setWildDebug (bool isEnabled);
	void setJackpotDebug (bool isEnabled);
	void setMysteryBoxDebug (bool isEnabled);
	void setSackDebug (bool isEnabled);
	void setDragonDebug (bool isEnabled);
	void setPuzzleDebug (bool isEnabled);
	void setSideBarDebug (bool isEnabled);
	void setCoinRainDebug (bool isEnabled);
	void setGenieDebug (bool isEnabled);
	void setMatchAnyGenieDebug (bool isEnabled);
	void setMatchAnyWildDebug (bool isEnabled);
}
