/*
 * Fetches the featured machine from the server and reports it through two callbacks. A lazily
 * created singleton holds the state: the instance getter builds a GameObject on first use,
 * getFeaturedMachineFromServer sends the request, and onResponse keeps the name. It raises
 * onSuccess only when the name matches a configured stage requirement. A transport failure raises
 * onFailure, while a reply with no known machine raises neither callback.
 */
using BestHTTP;
using System;
using UnityEngine;
using MelriRia;
using LitJson;

namespace MelriRia
{
    public class FeaturedMachineManager : MonoBehaviour
    {
        public Action<string> onSuccess;
        public Action onFailure;

        private static FeaturedMachineManager _instance;
        private string _featuredMachineName;

        /// <summary>
        /// AddComponent runs Awake immediately, which sets _instance; Create then returns that same
        /// object and it is assigned again.
        /// </summary>
        public static FeaturedMachineManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Create();
                }
                return _instance;
            }
        }

        public string FeaturedMachineName
        {
            get { return _featuredMachineName; }
        }

        /// <summary>
        /// Unity's overloaded null comparison treats a destroyed component as null, so this is true
        /// both before the manager is first created and after it is destroyed.
        /// </summary>
        public static bool wasDestroyed
        {
            get
            {
                if (_instance == null)
                    return true;
                else
                    return false;
            }
        }

        private static FeaturedMachineManager Create()
        {
            GameObject featuredMachineManagerObject = new GameObject("FeaturedMachineManager");
            FeaturedMachineManager featuredMachineManager = featuredMachineManagerObject.AddComponent<FeaturedMachineManager>();
            return featuredMachineManager;
        }

        /// <summary>
        /// Also registers a manager that was placed in a scene, so instance returns it rather than
        /// building a second one.
        /// </summary>
        void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Assign onSuccess and onFailure before calling this, because the handlers read them only
        /// when the reply arrives.
        /// </summary>
        public void getFeaturedMachineFromServer(IPlayer player)
        {

            ServerRequest request = Reporter.getStandardServerRequest(player);

            request.sendRequest("hightroller/top", onResponse, onCallbackFailure);
        }

        private void onResponse(ServerResponse www)
        {

            string machineNameFromServer = string.Empty;
            string response = www.text;

            JSONObject serverJson = new JSONObject(response, false);

            if (serverJson != null && !serverJson.IsNull)
            {
                var machinNameField = serverJson.GetField("machines");
                // Only the first entry of "machines" is used, and its "mid" field gives the
                // machine name.
                if (machinNameField.Count > 0)
                {
                    JSONObject json = machinNameField[0];
                    machineNameFromServer = json.GetField("mid").str;
                }

                // An empty or null name from the server is dropped silently, and no callback
                // fires.
                if (machineNameFromServer != string.Empty && machineNameFromServer != null)
                {
                    // if the machine is not part of the content in the local version we don't get the machine name.
                    if (GameConfig.data.STAGES_REQUIREMENTS.Find(x => x.stageName.Equals(machineNameFromServer)) != null)
                    {
                        _featuredMachineName = machineNameFromServer;
                        if (onSuccess != null)
                            onSuccess(machineNameFromServer);
                    }
                }
            }

        }


        private void onCallbackFailure(ServerResponse www)
        {
            if (onFailure != null)
                onFailure();
        }

    }
}
