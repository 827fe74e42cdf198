using UnityEngine;

// A gem (or asteroid, potion, saucer) on the space gems field that a laser beam can grab
public class GemObject : MonoBehaviour {
	public		GEM_TYPE	gemType;
	protected	GemInfo		gem;

	public GemInfo GetGemInfo(){
		if(gem == null)
			gem = GamFactory.instance().InitGem(gemType);
		return gem;
	}
}
