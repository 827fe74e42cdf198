/// <summary>
/// Spin speed choices: the default speed or the quick one.
/// </summary>
public enum SPIN_SPEED_SETTINGS
{
    DEFAULT,
    QUICK
}
