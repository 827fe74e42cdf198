/// <summary>
/// Tiers of a big win, from none through big, mega and ultra.
/// </summary>
public enum BIG_WIN_TYPE {
    NONE,
    BIG_WIN,
    MEGA_WIN,
    ULTRA_WIN
}
