/*
 * Names the three kinds of win or buildup a fire line is drawn for.
 */
namespace MelriRia
{
	public enum FireLineDrawEvent
	{
		FIRE_LINE_DRAW_LINE_WIN,
		FIRE_LINE_DRAW_SPECIAL_WIN,
		FIRE_LINE_DRAW_SCATTER_BUILDUP
	}
}
