/*
 * Builds a grid from fixed reel strips, read from JSON text assets named by tag under
 * ConstantReels/. Each column draws a weighted stop on its strip and takes the next rows symbols,
 * wrapping past the end of the strip; the odds argument is ignored. The constructor loads the
 * machine's own strips and keeps them as the originals, so strips or weights replaced later
 * through SetConstantReelsDefinitionsByTag or setWeightArrayUniform can be put back by
 * resetReelToOriginalReel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class SymbolsGeneratorConstReel : ISymbolsGenerator
	{
		public const string CONSTANT_REELS_FOLDER = "ConstantReels/";

		public string[][] reelArray;
		public int[][] reelWeights;

		private string machineTag;
		private string[][] originalReelArray;
		private int[][] originalReelWeights;

		public SymbolsGeneratorConstReel(string machineTag)
		{
			this.machineTag = machineTag;
			SetConstantReelsDefinitionsByTag(machineTag);
			originalReelArray = reelArray;
			originalReelWeights = reelWeights;
		}

		public string[][] generate(int columns, int rows, List<OddsData> odds)
		{
			string[][] result = new string[columns][];
			for (int i = 0; i < columns; i++)
			{
				result[i] = new string[rows];
				// Columns past the loaded strips reuse the last strip and the last row of weights.
				string[] reel = reelArray[Mathf.Min(i, reelArray.Length - 1)];
				int stop = drawStop(reelWeights[Mathf.Min(i, reelWeights.Length - 1)], reel.Length);
				for (int j = 0; j < rows; j++)
				{
					// A strip of 5 with stop 4 and 3 rows takes indices 4, 0 and 1.
					result[i][j] = reel[(stop + j) % reel.Length];
				}
			}
			return result;
		}

		/// <summary>
		/// Counts only the weights of positions that exist on the strip; a total of 0 or less gives
		/// a uniform stop, and reelLength - 1 is returned if the loop ends without a pick.
		/// </summary>
		private int drawStop(int[] weights, int reelLength)
		{
			int totalWeight = 0;
			for (int i = 0; i < weights.Length && i < reelLength; i++)
				totalWeight += weights[i];
			if (totalWeight <= 0)
				return Random.Range(0, reelLength);

			int random = Random.Range(0, totalWeight);
			for (int i = 0; i < weights.Length && i < reelLength; i++)
			{
				random -= weights[i];
				if (random < 0)
					return i;
			}
			return reelLength - 1;
		}

		public void setWeightArrayUniform()
		{
			reelWeights = new int[reelArray.Length][];
			for (int i = 0; i < reelArray.Length; i++)
			{
				reelWeights[i] = new int[reelArray[i].Length];
				for (int j = 0; j < reelWeights[i].Length; j++)
					reelWeights[i][j] = 1;
			}
		}

		public void resetReelToOriginalReel()
		{
			reelArray = originalReelArray;
			reelWeights = originalReelWeights;
		}

		public void SetConstantReelsDefinitionsByTag(string reelsTag)
		{
			TextAsset textAsset = ResourceManager.sharedManager.LoadTextAsset(CONSTANT_REELS_FOLDER + reelsTag, machineTag);
			if (textAsset == null)
			{
				LogManager.sharedManager.LogError("SymbolsGeneratorConstReel: no constant reels for tag " + reelsTag);
				// A missing asset keeps any strips already loaded; only when there are none is a
				// single NORMAL_1 strip with weight 1 set up.
				if (reelArray == null)
				{
					reelArray = new string[][] { new string[] { OddsData.SYMBOLS.NORMAL_1.ToString() } };
					setWeightArrayUniform();
				}
				return;
			}

			JSONObject json = new JSONObject(textAsset.text);
			JSONObject reels = json.GetField("reels");
			reelArray = new string[reels.Count][];
			for (int i = 0; i < reels.Count; i++)
			{
				reelArray[i] = new string[reels[i].Count];
				for (int j = 0; j < reels[i].Count; j++)
					reelArray[i][j] = reels[i][j].str;
			}

			JSONObject weights = json.GetField("weights");
			// Without a weights field, every position gets weight 1.
			if (!weights)
			{
				setWeightArrayUniform();
				return;
			}
			reelWeights = new int[reelArray.Length][];
			for (int i = 0; i < reelArray.Length; i++)
			{
				reelWeights[i] = new int[reelArray[i].Length];
				// Positions the weights field does not reach default to weight 1.
				for (int j = 0; j < reelWeights[i].Length; j++)
					reelWeights[i][j] = (i < weights.Count && j < weights[i].Count) ? (int)weights[i][j].n : 1;
			}
		}
	}
}
