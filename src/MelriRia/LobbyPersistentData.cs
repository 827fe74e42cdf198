/*
 * Lazily created, process-wide singleton that remembers which stage names have been unlocked; it
 * is kept only in memory, so the set starts empty in every run.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public class LobbyPersistentData
	{
		private static LobbyPersistentData _instance;
		private HashSet<string> _openStages = new HashSet<string>();

		public static LobbyPersistentData instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LobbyPersistentData();
				}
				return _instance;
			}
		}

		public bool IsStageOpen(string stageName)
		{
			return _openStages.Contains(stageName);
		}

		public void SetStageUnlocked(string stageName)
		{
			// Adding a stage that is already open changes nothing, and nothing here ever removes
			// one.
			_openStages.Add(stageName);
		}
	}
}
