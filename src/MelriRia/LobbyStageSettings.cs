/*
 * Describes the assets the lobby stage needs, combining a fixed sound list with a prefab list
 * built from the feature flags. Each read of requiredPrefabs builds a new list, so changing a flag
 * affects the next read. _extraPrefabs and _requiredScenes have no initializer and get their
 * values only from serialized data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
public class LobbyStageSettings : AbstractStageSetting
{
	public string lobbyTag;

	public bool hasStageLoader;
	public bool usesCustomScreens;
	public bool hasFacebookConnect;
    public bool hasSpecialLobbySettingsScreen;
	public bool hasWhatsNewScreen;
	public bool hasDailyBonus;
	public bool loadsBannersFromServer;
	
	/// <summary>
	/// This list is fixed and does not depend on any of the feature flags.
	/// </summary>
	private List<string> _requiredSounds = new List<string>()
	{
			A.j.wg(51256),
			A.j.wg(53250),
			A.j.wg(53273),
			A.j.wg(53296),
			A.j.wg(81290),
			A.j.wg(51256),
			A.j.wg(53845),
			A.j.wg(62378),
			A.j.wg(81634),
			A.j.wg(81663),
			A.j.wg(81692),
			A.j.wg(62046),
			A.j.wg(62017),
			A.j.wg(56005),
			A.j.wg(67370),
			A.j.wg(70282),
			A.j.wg(67747)
	};

	private List<string> _requiredTextAssets = new List<string>()
	{
	};

    public List<string> _extraPrefabs;

	public List<string> _requiredScenes;

    public override List<string> requiredPrefabs
    {
        get
        {
            // Base entries come first. Example: with every flag false, the list holds 17 entries,
            // plus 4 for the non-custom screens, plus 1 for the default settings screen, for 22 in
            // total. With every flag true, it holds 17 plus one entry each for the loader,
            // Facebook, special settings, what's-new and daily bonus, which is also 22.
            List<string> req_prefabs = new List<string>
            {
				A.j.wg(67294),
				A.j.wg(65823),
				A.j.wg(66056),
				A.j.wg(66255),
				A.j.wg(66942),
				A.j.wg(67305),
				A.j.wg(77110),
				A.j.wg(51552),
				A.j.wg(51375),
				A.j.wg(51283),
				A.j.wg(81613),
				A.j.wg(79935),
				A.j.wg(67174),
				A.j.wg(51153),
				A.j.wg(55916),
				A.j.wg(70253),
				A.j.wg(65062)
            };

			if(!usesCustomScreens)
			{
				req_prefabs.Add(A.j.wg(53970));
				req_prefabs.Add(A.j.wg(55980));
				req_prefabs.Add(A.j.wg(61799));
				req_prefabs.Add(A.j.wg(65683)); 
			}

			if(hasStageLoader)
			{
				req_prefabs.Add(A.j.wg(77137));
			}

			if(hasFacebookConnect)
			{
				req_prefabs.Add(A.j.wg(45054));
			}

            // Exactly one of the two settings-screen prefabs is added on every read.
            if(hasSpecialLobbySettingsScreen)
			{
				req_prefabs.Add(A.j.wg(69322));
            }
			else
			{
				req_prefabs.Add(A.j.wg(69293));
			}
			
			if(hasWhatsNewScreen)
			{
				req_prefabs.Add(A.j.wg(51523));
			}

			if(hasDailyBonus)
			{
				req_prefabs.Add(A.j.wg(47207));
			}

			return req_prefabs;
        }
    }

	public override List<string> requiredSounds { get { return _requiredSounds; } }
	public override List<string> requiredTextAssets { get { return _requiredTextAssets; } }
	public override List<string> extraPrefabs { get { return _extraPrefabs; } }
    public override List<string> requiredScenes { get { return _requiredScenes; } }
}
}
