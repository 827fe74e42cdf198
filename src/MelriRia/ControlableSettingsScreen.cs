/*
 * Runs the settings screen, covering sound volumes, notifications, Facebook login, and the support
 * and what's-new screens. Construct must run before Start, because Start casts the stored player
 * to Player to read its notification state. Start sets the toggles from the current state, wires
 * the buttons and loads the sliders from the SoundManager. After that, Update writes the slider
 * values back every frame. A hidden menu opens on the tenth tap of the version label, but only
 * when no FPSCounter exists in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class ControlableSettingsScreen : MonoBehaviour, ISettingsScreen
    {
        // Public Variables
        public tk2dUIItem supportButton;
        public tk2dUIItem closeButton;
        public tk2dUIItem whatsNewButton;

        public tk2dUIItem toggleNotificationButton;
        public tk2dUIItem toggleFacebookButton;

        public tk2dTextMesh versionLabelInvisibleButton;

        public GameObject versionTextObject;
        public GameObject FBButtonObject;
        /// <summary>
        /// Invoked after the screen closes. It can also be set through OnCloseAction.
        /// </summary>
        public Action OnClose;

        public GameObject facebookLabel;
        public GameObject notificationLabel;
        public GameObject versionLabel;

        public tk2dUIScrollbar musicSlider;
        public tk2dUIScrollbar effectsSlider;

        // Private Variables
        Screen screen;

        /// <summary>
        /// Prefabs are loaded under this resource tag. It is passed on to the contact screen so
        /// that its alerts load under the same tag.
        /// </summary>
        string resourceRequestTag;

        const string ENABLED_STRING = "enabled";
        const string DISABLED_STRING = "disabled";

        string device_id;
        IPlayer player;
        /// <summary>
        /// Counts taps on the version label. The hidden menu opens only when the count equals
        /// exactly 10, so later taps do not open it again.
        /// </summary>
        int invisibleCount;

        private OneSignalHelper oneSignalHelper;

        /// <summary>
        /// Set only at the end of Start, after the sliders hold the SoundManager values. The first
        /// Update therefore writes back the same volumes rather than the sliders' defaults.
        /// </summary>
        bool isLoaded = false;

        // Constructor
        public void Construct(string resourceRequestTag, string device_id, IPlayer player)
        {
            this.device_id = device_id;
            this.resourceRequestTag = resourceRequestTag;
            this.player = player;
        }


        void Start()
        {
            setCorrectNotificationToggle(((Player)player).getNotificationState());
            setCorrectFacebookToggle(FacebookManager.instance.isLoggedIn());
            // Looks up the helper by object name. Notification toggles fail if no object named
            // "OneSignalHelper" exists.
            oneSignalHelper = GameObject.Find("OneSignalHelper").GetComponent<OneSignalHelper>();
            screen = GetComponent<Screen>();
            supportButton.OnClick += OpenSupport;
            whatsNewButton.OnClick += OpenWhatsNewScreen;
            closeButton.OnClick += onClose;
            toggleNotificationButton.OnClick += OnNotificationClick;
            toggleFacebookButton.OnClick += onFacebookClick;
            calibrateSound();
            isLoaded = true;
            versionTextObject.GetComponent<TMPro.TextMeshPro>().text = GameConfig.data.APP_VERSION;

            // The invisible tap target is attached to the version label only when no FPSCounter is
            // present.
            if ((FPSCounter)FindObjectOfType(typeof(FPSCounter)) == null)
            {
                versionLabelInvisibleButton.Commit();
                tk2dUIItem invisTk2dButton = versionLabelInvisibleButton.gameObject.AddComponent<tk2dUIItem>();
                invisTk2dButton.OnClick += version_invisibleButtonOnClick;
            }
        }

        void Update()
        {
            if (isLoaded)
            {
                updateVolumeFromSliders();
            }
        }

        void OpenSupport()
        {
            // The contact screen gets this tag and the player before its first frame, so its
            // server request and error alert can use them.
            GameObject recourcePrefab = ResourceManager.sharedManager.LoadPrefab("ContactUsScreen",resourceRequestTag);

            GameObject dialog = Instantiate(recourcePrefab);
            ContactUsScreen creditsScreen = dialog.GetComponent<ContactUsScreen>();
            creditsScreen.resourceTag = resourceRequestTag;

            creditsScreen.setSupportFormData(player);

            AnalyticsManager.sharedManager().reportEvent("Primary_Contact_Us_Opened", null);
        }

        void OpenWhatsNewScreen()
        {
            GameObject recourcePrefab = ResourceManager.sharedManager.LoadPrefab("WhatsNewVersionScreen", resourceRequestTag);
            GameObject dialog = Instantiate(recourcePrefab);
        }

        /// <summary>
        /// Closes the screen first and then notifies any OnClose listener.
        /// </summary>
        public void onClose()
        {
            screen.Close();
            if (OnClose != null)
            {
                OnClose();
            }
        }

        /// <summary>
        /// The stored state is flipped first. Turning off tells the helper "off" and cancels the
        /// player's scheduled notifications. Turning on tells it "on" and schedules all collection
        /// notifications again. The switch sprite then shows the new state.
        /// </summary>
        void OnNotificationClick()
        {
            bool prevState = ((Player)player).getNotificationState();
            ((Player)player).setNotificationState(!prevState);
            if (prevState)
            {
                oneSignalHelper.setNotificationState("off");
                NotificationManager.CancelAllNotifications((Player)player);
            } else
            {
                oneSignalHelper.setNotificationState("on");
                AppEnvironment.instance.setAllCollectionNotifications();
            }
            setCorrectNotificationToggle(!prevState);
        }

        /// <summary>
        /// When logged out, this asks for the "email" permission and resets the switch if login
        /// fails. When logged in, it logs out and resets the switch straight away.
        /// </summary>
        void onFacebookClick()
        {
            if (!FacebookManager.instance.isLoggedIn())
            {
                List<string> permissionsArray = new List<string>()
                {
                    "email"
                };
                FacebookManager.instance.login((IFacebookData)player, permissionsArray, onFacebookConnectSuccess, () => {
                    setCorrectFacebookToggle(false);
                });
            }
            else
            {
                FacebookManager.instance.logout();
                setCorrectFacebookToggle(false);
            }
        }

        void setCorrectNotificationToggle(bool toggle)
        {
            // The sprite is swapped by name within the child sprite's own collection.
            tk2dSprite toggleTk2dSprite = toggleNotificationButton.GetComponentInChildren<tk2dSprite>();
         
            if(toggle)
            {
                toggleTk2dSprite.spriteId = toggleTk2dSprite.GetSpriteIdByName("switch_on");
            } else
            {
                toggleTk2dSprite.spriteId = toggleTk2dSprite.GetSpriteIdByName("switch_off");
            }
        }

        void setCorrectFacebookToggle(bool toggle)
        {
            tk2dSprite toggleTk2dSprite = toggleFacebookButton.GetComponentInChildren<tk2dSprite>();

            if (toggle)
            {
                toggleTk2dSprite.spriteId = toggleTk2dSprite.GetSpriteIdByName("switch_off");
            }
            else
            {
                toggleTk2dSprite.spriteId = toggleTk2dSprite.GetSpriteIdByName("switch_on");
            }
        }

        /// <summary>
        /// After the switch updates, player prefs are synced, the login is reported, and the
        /// Facebook details are fetched with no callback.
        /// </summary>
        void onFacebookConnectSuccess()
        {
            setCorrectFacebookToggle(true);
            AppEnvironment.instance.syncPlayerPrefs();
            FacebookManager.instance.reportFBLogin(player);
            FacebookManager.instance.getFacebookDetails(player, null);
        }

        void updateVolumeFromSliders()
        {
            SoundManager.sharedManager().musicValueCoefficient = musicSlider.Value;
            SoundManager.sharedManager().effectsValueCoefficient = effectsSlider.Value;
        }

        void calibrateSound()
        {
            musicSlider.Value = SoundManager.sharedManager().musicValueCoefficient;
            effectsSlider.Value = SoundManager.sharedManager().effectsValueCoefficient;
        }

        /// <summary>
        /// Write-only property that assigns the same public OnClose field.
        /// </summary>
        public Action OnCloseAction
        {
            set { OnClose = value; }
        }

        void version_invisibleButtonOnClick() 
        {
            invisibleCount++;
            if(invisibleCount == 10)
            {
                // Loads the hidden menu without a resource tag, unlike the other prefabs here.
                GameObject recourcePrefab = ResourceManager.sharedManager.LoadPrefab("HiddenMenuScreen");
                Instantiate(recourcePrefab);
            }
        }
    }
}
