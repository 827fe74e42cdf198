using MelriRia;

// Turns a side experience's data in a spin result into the win the machine displays (null when none).
public interface ISideExperienceDirector
{
    IWin getExperienceWin(ISpinResult spinResult);
}
