/*
 * Scene object whose gem record is built on first request and then reused.
 */
using UnityEngine;

public class GemObject : MonoBehaviour {
	public		GEM_TYPE	gemType;
	protected	GemInfo		gem;

	public GemInfo GetGemInfo(){
		if(gem == null)
			gem = GamFactory.instance().InitGem(gemType);
		return gem;
	}
}
