namespace MelriRia
{
  /// <summary>
  /// Kinds of cookie described in CookieData's summary.
  /// </summary>
  public enum CookieType
  {
    SCORE,
    VIP,
    END
  }

  /// <summary>
  /// What one fortune cookie holds: a win amount, a VIP upgrade or the end of the bonus.
  /// </summary>
  public class CookieData
  {
    public int winAmount;
    public CookieType type;

    /// <summary>
    /// Both values are stored as given; winAmount is not checked against type.
    /// </summary>
    public CookieData(int winAmount, CookieType type)
    {
      this.winAmount = winAmount;
      this.type = type;
    }
  }
}
