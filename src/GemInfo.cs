/// <summary>
/// Immutable pair of a gem type and its score, set once at construction.
/// </summary>
public class GemInfo {
	public GEM_TYPE	Type	{ get; private set; }
	public int		Score	{ get; private set; }

	public GemInfo(GEM_TYPE type, int score){
		Type = type;
		Score = score;
	}
}
