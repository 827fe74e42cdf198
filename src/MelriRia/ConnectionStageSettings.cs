/*
 * Supplies an empty list for each of the five asset categories that AbstractStageSetting declares,
 * so the connection stage loads nothing extra. The public lists are serialized by Unity and can be
 * filled in the inspector, but the private _requiredTextAssets always stays empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
public class ConnectionStageSettings : AbstractStageSetting
{
    private List<string> _requiredTextAssets = new List<string>()
    {
    };
    
    public List<string> _extraPrefabs = new List<string>()
    {
    };
	public string Tag;
    public List<string> _requiredScenes = new List<string>()
    {
    };
	
    public List<string> _requiredPrefabs = new List<string>()
    {
    };
    public List<string> _requiredSounds = new List<string>()
    {
    };
	
	public override List<string> requiredPrefabs{ get { return _requiredPrefabs;}}
	public override List<string> requiredSounds { get { return _requiredSounds; } }
	public override List<string> requiredTextAssets { get { return _requiredTextAssets; } }
	public override List<string> extraPrefabs { get { return _extraPrefabs; } }
	public override List<string> requiredScenes { get { return _requiredScenes; } }
}
}
