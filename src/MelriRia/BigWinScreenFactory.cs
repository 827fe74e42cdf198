/*
 * Builds the big-win screen for a machine. It picks the prefab names for the win tier, then gets
 * the screen object either from the loaded scene or by instantiating the prefab from the machine's
 * resources. Finally it constructs the object's IBigWinScreen component and parents it.
 */
using UnityEngine;

namespace MelriRia
{
    public class BigWinScreenFactory
    {

        public static IBigWinScreen Create(MachineSettings machineSettings, BIG_WIN_TYPE bigWinType, long winAmount, GameObject parent)
        {

            string machineTag = machineSettings.MACHINE_TAG;
            // Machines without screen definitions get a default set, so the tier lookups below
            // have definitions to read.
            WinScreensDefinitions definitions = machineSettings.WIN_SCREENS_DEFINITIONS ?? new WinScreensDefinitions();

            WinScreenPrefabNames prefabNames = definitions.bigWinScreen;
            // NONE and BIG_WIN both use the big-win screen; mega and ultra use their own.
            if (bigWinType == BIG_WIN_TYPE.MEGA_WIN) {
                prefabNames = definitions.megaWinScreen;
            } else if (bigWinType == BIG_WIN_TYPE.ULTRA_WIN) {
                prefabNames = definitions.ultraWinScreen;
            }

            GameObject screenObject;
            if (machineSettings.data.useScenesInsteadOfScreens)
            {
                //The win scene has just been added to the current scene, its screen carries the prefab's name
                screenObject = GameObject.Find(System.IO.Path.GetFileName(prefabNames.mainPrefab));
            } else
            {
                GameObject prefab = ResourceManager.sharedManager.LoadPrefab(prefabNames.mainPrefab, machineTag);
                screenObject = GameObject.Instantiate(prefab);
            }

            IBigWinScreen bigWinScreen = (IBigWinScreen)screenObject.GetComponent(typeof(IBigWinScreen));
            bigWinScreen.Construct(bigWinType, winAmount, machineTag);
            screenObject.transform.parent = parent.transform;

            return bigWinScreen;
        }

    }
}
