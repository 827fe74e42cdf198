/*
 * Holds a stage's bundle list plus its level and balance needs. getRequiredAssetBundles inserts
 * the stage name at index 0 once, changing the stored list itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{

[Serializable()]
public class StageRequirements
{
	public string stageName;	
	public List<String> requiredAssetBundles = new List<string>();
	
	public int requiredLevel;
	public long requiredBalance;
	
	#region Public Functions
	public List<String> getRequiredAssetBundles()
	{
		if(!requiredAssetBundles.Contains(stageName))
		{
			requiredAssetBundles.Insert(0,stageName);
		}
		
		return requiredAssetBundles;
	}
	#endregion
}

}
