/*
 * Keeps the space gem bonus field stocked while its controller's timer runs: every refillInterval
 * seconds the coroutine refills the controller's shared gem list to gemsOnField with random
 * prefabs, each placed at a random spot and angle inside the field rectangle, and it stops once
 * the controller is gone or its time reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using MelriRia.Bonuses;
using UnityEngine;

namespace MelriRia
{
	public class GemSpawner : MonoBehaviour {
		public static GemSpawner instance;

		public List<GameObject>	gemPrefabs		= new List<GameObject>();
		public int				gemsOnField		= 12;
		public Vector2			fieldMin		= new Vector2(-450, -350);
		public Vector2			fieldMax		= new Vector2(450, 100);
		public float			refillInterval	= 1f;

		void Awake () {
			instance = this;
		}

		public void BeginSpawn(){
			StartCoroutine(Spawn());
		}

		IEnumerator Spawn(){
			while(spaceGemController.instance != null && spaceGemController.instance.time > 0){
				List<GameObject> gems = spaceGemController.instance.gemsList;
				// Destroyed gems compare equal to null in Unity, so this drops them before the
				// count is checked.
				gems.RemoveAll(gem => gem == null);
				// The prefab check keeps an empty prefab list from looping forever.
				while(gems.Count < gemsOnField && gemPrefabs.Count > 0)
					gems.Add(SpawnGem());
				yield return new WaitForSeconds(refillInterval);
			}
		}

		private GameObject SpawnGem(){
			GameObject prefab = gemPrefabs[Random.Range(0, gemPrefabs.Count)];
			GameObject gem = Instantiate(prefab);
			gem.transform.parent = transform;
			gem.transform.localPosition = new Vector3(Random.Range(fieldMin.x, fieldMax.x), Random.Range(fieldMin.y, fieldMax.y), 0);
			gem.transform.eulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
			gem.SetActive(true);
			return gem;
		}

		void OnDestroy () {
			if(instance == this)
				instance = null;
		}
	}
}
