/// <summary>
/// Lazily created shared factory that builds gem records and scores each type from a fixed table.
/// For example, a flying saucer scores 250 and a big gem scores 100, while any type not listed in
/// the switch scores 0.
/// </summary>
public class GamFactory {
	private static GamFactory sharedInstance;

	public static GamFactory instance(){
		if(sharedInstance == null)
			sharedInstance = new GamFactory();
		return sharedInstance;
	}

	public GemInfo InitGem(GEM_TYPE type){
		return new GemInfo(type, ScoreOf(type));
	}

	public GemInfo InitSpaceship(){
		return InitGem(GEM_TYPE.FLYING_SAUCER);
	}

	public int ScoreOf(GEM_TYPE type){
		switch(type){
		case GEM_TYPE.SMALL_GEM:		return 25;
		case GEM_TYPE.MEDIUM_GEM:		return 50;
		case GEM_TYPE.BIG_GEM:			return 100;
		case GEM_TYPE.SMALL_ASTEROID:	return 5;
		case GEM_TYPE.BIG_ASTEROID:		return 10;
		case GEM_TYPE.FLYING_SAUCER:	return 250;
		default:						return 0;		// time freeze and strength potion give power, not score
		}
	}
}
