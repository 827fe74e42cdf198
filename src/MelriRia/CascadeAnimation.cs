/*
 * Names of the cascade fall, explode and hit sounds and of two burst particle assets.
 */
namespace MelriRia
{
public static class CascadeAnimation
{
	public const string CASCADE_FALL = "Cascade-Animation-Row-Complete-SFX";
	public const string CASCADE_EXPLODE = "Cascade-Hit-SFX";
	public const string CASCADE_HIT = "Cascade-Impact-";
	public const string BURST_PARTICLE1 = "BurstParticle1";
	public const string BURST_PARTICLE2 = "BurstParticle2";
}
}
