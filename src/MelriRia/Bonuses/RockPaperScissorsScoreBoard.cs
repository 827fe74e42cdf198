/*
 * Lights one lamp per win for each side of the rock-paper-scissors board; Start turns every lamp
 * off, and the show methods only turn lamps on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses
{
	public class RockPaperScissorsScoreBoard : MonoBehaviour
	{
		public List<GameObject> playerWinLights;
		public List<GameObject> enemyWinLights;

		public void showPlayerWinLights(int numberOfLights)
		{
			// Counts above the list size are ignored: showing 5 with three lights lights all
			// three.
			for (int i = 0; i < numberOfLights; i++)
			{
				if (i < playerWinLights.Count)
				{
					playerWinLights[i].SetActive(true);
				}
			}
		}

		public void showEnemyWinLights(int numberOfLights)
		{
			for (int i = 0; i < numberOfLights; i++)
			{
				if (i < enemyWinLights.Count)
				{
					enemyWinLights[i].SetActive(true);
				}
			}
		}

		private void Start()
		{
			foreach (GameObject winlight in playerWinLights)
			{
				winlight.SetActive(false);
			}

			foreach (GameObject winlight in enemyWinLights)
			{
				winlight.SetActive(false);
			}
		}
	}
}
