/*
 * Turns a spin result into the win its side experience produces.
 */
using MelriRia;

public interface ISideExperienceDirector
{
    IWin getExperienceWin(ISpinResult spinResult);
}
