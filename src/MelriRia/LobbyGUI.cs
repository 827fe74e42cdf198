/*
 * Lobby screen view. Awake builds the balance and level components and wires every machine button
 * found beneath this object. Presses of the store, collect, settings and machine buttons are
 * forwarded to OnOpenStore, OnCollectPress, OnSettingsPress and OnMachinePress. The setter
 * overrides push state into those widgets, and the coin animations fly coins toward the balance
 * text. Subscriptions made in Start are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia.GUI;

namespace MelriRia
{
    public partial class LobbyGUI : AbstractLobbyGUI
    {

        #region variables

        public tk2dUIItem openStoreButton;

        public tk2dTextMesh balanceText;
        /// <summary>
        /// Created in Awake from balanceText; every balance setter goes through it.
        /// </summary>
        private GUIBalanceComponent balanceComponent;

        public tk2dTextMesh levelLabel;
        public tk2dUIProgressBar levelProgress;
        public tk2dTextMesh levelProgressLabel;
        /// <summary>
        /// Built in Awake from the progress bar and the two labels; used by setLevel and
        /// setLevelProgress.
        /// </summary>
        private GUILevelComponent levelComponent;

        public CollectButton collectButton;

        public tk2dUIItem settingsButton;


        /// <summary>
        /// Filled in Awake with the LobbyMachineButton components found among the children.
        /// </summary>
        private List<LobbyMachineButton> machineButtons = new List<LobbyMachineButton>();


        #endregion

        private void Awake()
        {
            balanceComponent = GUIBalanceComponent.Create(balanceText, gameObject);
            levelComponent = new GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);

            // Called without includeInactive, so buttons on inactive children are not wired.
            LobbyMachineButton[] machineButtons = GetComponentsInChildren<LobbyMachineButton>();
            foreach (LobbyMachineButton machineButton in machineButtons)
            {
                this.machineButtons.Add(machineButton);
                // Assigning replaces any callback the button already had.
                machineButton.onMachinePress = (name) => { OnMachinePress(name); };
            }
        }

        private void Start()
        {
            openStoreButton.OnClick += onOpenStorePress;
            // CollectButton exposes a plain Action field, so this subscription relies on
            // CollectButton.Start invoking it only after a press.
            collectButton.OnCollectPress += onCollectPress;
            settingsButton.OnClick += onSettingsPress;
        }

        private void onCollectPress() 
        {
            OnCollectPress();
        }

        private void onSettingsPress()
        {
            OnSettingsPress();
        }


        public override void setLevelProgress( int level, long progress )
        {
            // Argument order differs from the component: progress comes first there, then level.
            levelComponent.setScore( progress, level );
        }

        public override void setLevel(int level)
        {
            levelComponent.setLevel( level );
        }

        /// <param name="canCollect">whether or not the button should be in a collectable state</param>
        /// <param name="collectTimeString">the time string that would appear on the button</param>
        public override void setCollectState(bool canCollect, string collectTimeString)
        {
            collectButton.Display(canCollect, collectTimeString);
            // The same flag drives both the look and whether the button reacts, so a
            // non-collectable state also disables it.
            collectButton.setEnabled(canCollect);
        }
        
        public override void setBalance(long balance) 
        {
            // Uses a one-second transition; setBalanceImmediate skips the transition.
            balanceComponent.setBalance(balance, 1f);
        }

        public override void setBalanceImmediate(long balance)
        {
            balanceComponent.setImmediate(balance);
        }

        public override void setBalance(long balance, float duration)
        {
            balanceComponent.setBalance(balance, duration);
        }
        
        public override void shootCoinsAnimation()
        {
            // Coins fly from the collect button to the balance text.
            Tools.ShootCoinsAt(collectButton.transform.position, balanceText.transform.position, 2f, 20, this);
        }

        public override void shootCoinsAnimationFromPosition( Vector3 shootingSourcePosition )
        {
            // Starts one unit lower in z than the source, and keeps the target's z equal to the
            // start so both points share a plane; passes 1.0f and 7 where shootCoinsAnimation
            // passes 2f and 20.
            Vector3 startingPoint = shootingSourcePosition - new Vector3( 0, 0, 1 );
            Vector3 targetPoint = new Vector3( balanceText.transform.position.x, balanceText.transform.position.y, startingPoint.z );
            Tools.ShootCoinsAt( startingPoint, targetPoint, 1.0f, 7, this );
        }
        
        private void onMachineButtonPress(string machineName)
        {
            OnMachinePress(machineName);
        }
        
        private void onOpenStorePress()
        {
            OnOpenStore();
        }

        
        private void OnDestroy()
        {
            // Mirrors the subscriptions made in Start.
            openStoreButton.OnClick -= onOpenStorePress;
            collectButton.OnCollectPress -= onCollectPress;
            settingsButton.OnClick -= onSettingsPress;
        }

        private void Update()
        {
        }


    }
}
