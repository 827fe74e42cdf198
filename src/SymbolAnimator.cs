/*
 * Holds static tween effects for sticky wild symbols: a full Y-axis spin, a position shake, and an
 * attached light object. Each tween effect first kills all tweens on the symbol's transform, so
 * effects replace one another instead of stacking. StopEffects only kills tweens; a light object
 * added here stays until the caller removes it.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using MelriRia;

public class SymbolAnimator : MonoBehaviour
{
    // stikcy wild animated loop
	const float NON_ANIMATED_WILD_SYMBOL_SCALE = 2.0f;
	const float MAXIMUM_EULER_ANGLE_OF_ROTATION = 360.0f;
	const float STICKY_WILD_ANIMATION_TWEEN_DURATION = 0.5f;

    public static void StickyWildEffect(GameObject sym)
    {
        Go.killAllTweensWithTarget(sym.transform);
        GoTweenConfig config = new GoTweenConfig();
        config.setEaseType(GoEaseType.ElasticInOut);
        // Rotates a full 360 degrees around Y over 0.5 seconds, so the symbol ends facing the way
        // it started.
        config.addTweenProperty(new EulerAnglesTweenProperty(new Vector3(0, MAXIMUM_EULER_ANGLE_OF_ROTATION, 0), false, false));
        GoTween fadeTween = new GoTween(sym.transform, STICKY_WILD_ANIMATION_TWEEN_DURATION, config, tween => { });
        Go.addTween(fadeTween);
    }

	public static void StickyWildSpinEffect(GameObject sym)
	{
		Go.killAllTweensWithTarget(sym.transform);
		GoTweenConfig config = new GoTweenConfig();
		config.setEaseType(GoEaseType.ElasticInOut);
		// Here the constant is used as the shake magnitude on X and Y, with Z left at 0.
		config.addTweenProperty(new ShakeTweenProperty(new Vector3(NON_ANIMATED_WILD_SYMBOL_SCALE, NON_ANIMATED_WILD_SYMBOL_SCALE, 0), GoShakeType.Position));
		GoTween fadeTween = new GoTween(sym.transform, STICKY_WILD_ANIMATION_TWEEN_DURATION, config, tween => { });
		Go.addTween(fadeTween);
	}

    public static GameObject AddStickyWildLightEffect(GameObject sym, string resourceRequestTag)
    {
            GameObject resource = ResourceManager.sharedManager.LoadPrefab(StringGenerator.sd_566(), resourceRequestTag);
            GameObject lightObj = Instantiate(resource);
            lightObj.transform.parent = sym.transform;
            // The light sits at the symbol's world position as a child, so it follows the symbol;
            // the caller owns the returned object.
            lightObj.transform.position = sym.transform.position;

            return lightObj;
    }

    public static void StopEffects(GameObject sym)
    {
        Go.killAllTweensWithTarget(sym.transform);
    }
}
