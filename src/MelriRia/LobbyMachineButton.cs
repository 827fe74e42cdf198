/*
 * Reports a click on its tk2d button by passing the configured machineName to onMachinePress,
 * which LobbyGUI assigns in its own Awake; the callback must be set before the first click, since
 * it is invoked without a null check.
 */
using UnityEngine;
using System;


namespace MelriRia
{
    public class LobbyMachineButton : MonoBehaviour
    {
        public tk2dUIItem button;
        public string machineName;
        public Action<string> onMachinePress;


        private void Awake()
        {
            button.OnClick += onButtonPress;
        }

        private void onButtonPress()
        {
            onMachinePress(machineName);
        }



        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
