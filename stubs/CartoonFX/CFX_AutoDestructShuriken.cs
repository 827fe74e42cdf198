// Working replacement for Cartoon FX's CFX_AutoDestructShuriken: checks every half second and destroys its object once no particle system on it
// (or below it) is playing or has particles left.
using System.Collections;
using UnityEngine;

public class CFX_AutoDestructShuriken : MonoBehaviour
{
	void OnEnable() { StartCoroutine(CheckIfAlive()); }

	IEnumerator CheckIfAlive()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			if (!IsAlive())
			{
				Destroy(gameObject);
				yield break;
			}
		}
	}

	bool IsAlive()
	{
		foreach (var particles in GetComponentsInChildren<ParticleSystem>(true))
			if (particles.isPlaying || particles.particleCount > 0) return true;
		return false;
	}
}
