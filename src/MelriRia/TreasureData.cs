namespace MelriRia
{
  public enum TreasureType
  {
    AGAIN,
    END
  }

  /// <summary>
  /// What one card of a card-pick bonus holds: a win amount, another pick (again) or the end of the bonus.
  /// </summary>
  public class TreasureData
  {
    /// <summary>
    /// The amount won by this card. The type says whether picking continues or ends.
    /// </summary>
    public int winAmount;
    public TreasureType type;
  }
}
