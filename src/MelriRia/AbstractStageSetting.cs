using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
/// <summary>
/// Each list getter throws NotSupportedException until a subclass overrides it, so a settings
/// component must override every list that callers read.
/// </summary>
public abstract class AbstractStageSetting : MonoBehaviour, IStageSettings
{
    /// <summary>
    /// Prefabs required by the this Stage
    /// </summary>
	public virtual List<string> requiredPrefabs { get { throw new System.NotSupportedException();}}

    /// <summary>
    /// The required sounds.
    /// </summary>
	public virtual List<string> requiredSounds { get { throw new System.NotSupportedException();}}

    /// <summary>
    /// The required text assets.
    /// </summary>
	public virtual List<string> requiredTextAssets { get { throw new System.NotSupportedException();}}

    /// <summary>
    /// The extra prefabs.
    /// </summary>
	public virtual List<string> extraPrefabs { get { throw new System.NotSupportedException();}}

    /// <summary>
    /// The required scenes.
    /// </summary>
	public virtual List<string> requiredScenes { get { throw new System.NotSupportedException();}}
}
}
