/*
 * Gets the scatter-win screen named in the machine's scatter configuration, either by reusing an
 * object already in the scene or by instantiating its prefab. It then constructs the screen with
 * the settings, win and completion callback, and parents it under the given object.
 */
using UnityEngine;

namespace MelriRia {
    public class ScatterWinScreenFactory {

        public static IScatterWinScreen Create(MachineSettings machineSettings, IWin win, GameObject parent, System.Action<IWin> onComplete) {

            string machineTag = machineSettings.MACHINE_TAG;

            string screenName = machineSettings.data.scatterConfiguration.scatterScreenName;

            GameObject objToCreate = null;
            
            if (machineSettings.data.useScenesInsteadOfScreens)
            {
                //Try to find it in the current scene, if it has already been added to the scene
                objToCreate = GameObject.Find(screenName);
            }

            GameObject objInstance = null;
            
            IScatterWinScreen scatterScreen = null;
                        
            // In scene mode, an object with that name already in the scene is reused and no prefab
            // is loaded.
            if (machineSettings.data.useScenesInsteadOfScreens && objToCreate != null)
            {
                scatterScreen = objToCreate.GetComponent<IScatterWinScreen>() ;
                scatterScreen.Construct(machineSettings, win, onComplete);
                objToCreate.transform.parent = parent.transform;
            }
            
            // Otherwise the prefab is loaded by name for the machine's tag; with no name and no
            // scene object, the result is null.
            if (!string.IsNullOrEmpty(screenName) && objToCreate == null) {
                
                GameObject prefab = ResourceManager.sharedManager.LoadPrefab(screenName, machineTag);

                objInstance = GameObject.Instantiate(prefab);

                scatterScreen = objInstance.GetComponent<IScatterWinScreen>();
                scatterScreen.Construct(machineSettings, win, onComplete);

                objInstance.transform.parent = parent.transform;
            }

            return scatterScreen;
        }

    }
}
