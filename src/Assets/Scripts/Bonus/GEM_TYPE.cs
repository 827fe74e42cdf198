// What the space gems bonus's lasers can grab
public enum GEM_TYPE {
	SMALL_GEM,
	MEDIUM_GEM,
	BIG_GEM,
	SMALL_ASTEROID,
	BIG_ASTEROID,
	TIME_FREEZE,
	STRENGTH_POTION,
	FLYING_SAUCER
}
