/*
 * Runs the "more coins" popup, which offers coins for watching a rewarded video or for logging in
 * to Facebook. Create instantiates the prefab. Awake then wires the buttons and the static
 * Chartboost events and hides the object, and Construct stores the callbacks and shows it again. A
 * video request starts a loading indicator and asks the SDK to cache a video. The cache, failure
 * and completion callbacks then show the video, report an error, or pay the reward. Closing
 * removes the button handlers, and OnDestroy detaches the SDK events.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class MoreCoinsScreen : MonoBehaviour
    {
        /// <summary>
        /// Shared title for every alert raised when a rewarded video fails to load.
        /// </summary>
        private static readonly string alertTitle = A.j.wg(68651);

        private Screen mScreen;

        public GameObject m_CloseButtonObject;
        public GameObject m_VideoButtonObject;
        public GameObject m_FacebookButtonObject;
        public GameObject m_DownloadBufferObject;
        private tk2dUIItem videoButton;
        private tk2dUIItem FBButton;
        private tk2dUIItem CloseButton;

        private IPlayer mPlayer;
        /// <summary>
        /// Receives the coin reward after a completed video; if Construct has not set it, a
        /// completed video only logs an error.
        /// </summary>
        private Action<int> mOnVideoSeen;
        private Action<long> mOnFacebookConnect;

        private void Awake()
        {
            mScreen = GetComponent<Screen>();
            CloseButton = m_CloseButtonObject.GetComponent<tk2dUIItem>();
            CloseButton.OnClick += onClose;
            if(m_VideoButtonObject != null)
            {
                videoButton = m_VideoButtonObject.GetComponent<tk2dUIItem>();
                videoButton.OnClick += onVideoButtonPress;
            }
            if(m_FacebookButtonObject != null)
            {
                // When the player is already logged in, the button is hidden and FBButton stays
                // null, which is why onClose checks it before unsubscribing.
                if(FacebookManager.instance.isLoggedIn())
                {
                    m_FacebookButtonObject.SetActive(false);
                }
                else
                {
                    FBButton = m_FacebookButtonObject.GetComponent<tk2dUIItem>();
                    FBButton.OnClick += onFacebookButtonPress;
                }
            }
            // Hidden right after instantiation; Create then calls Construct, which stores the
            // callbacks and makes the object visible again.
            this.gameObject.SetActive(false);
            // These SDK events are static, so the handlers stay attached while the object is
            // hidden and are removed only in OnDestroy.
            ChartboostSDK.Chartboost.didCompleteRewardedVideo += OnChartboostVideoSeen;
            ChartboostSDK.Chartboost.didCacheRewardedVideo += OnDidCacheRewardedVideo;
			ChartboostSDK.Chartboost.didFailToLoadRewardedVideo +=  OndidFailToLoadRewardedVideo;
        }

		private void OndidFailToLoadRewardedVideo(ChartboostSDK.CBLocation cbLoc, ChartboostSDK.CBImpressionError cbError)
		{
			AnalyticsManager.sharedManager().reportEvent(A.j.wg(67896) + cbLoc.ToString(), null);

			// ImpressionAlreadyVisible returns before stopLoading and leaves the loading indicator
			// as it is; the other errors show an alert first and then stop it.
			switch (cbError) {
			case ChartboostSDK.CBImpressionError.ImpressionAlreadyVisible:
				return;
			case ChartboostSDK.CBImpressionError.NoAdFound:
				DialogManager.sharedManager().displayAlert(alertTitle, A.j.wg(67981),A.j.wg(68094) , GameConfig.data.FIRST_STAGE);
				break;
			default:
				DialogManager.sharedManager().displayAlert(alertTitle, A.j.wg(68099),A.j.wg(68094) , GameConfig.data.FIRST_STAGE);
				break;
			}
			LoadingManager.sharedManager().stopLoading();
		}

        private void OnDidCacheRewardedVideo(ChartboostSDK.CBLocation cbLoc)
        {
            AnalyticsManager.sharedManager().reportEvent(A.j.wg(68190) + cbLoc.ToString(), null);

            // Caching is started by onVideoButtonPress, so a successful cache shows the video at
            // once at the same location.
            ChartboostSDK.Chartboost.showRewardedVideo(cbLoc);
        }

        private void OnChartboostVideoSeen(ChartboostSDK.CBLocation cbLoc, int reward)
        {
            LoadingManager.sharedManager().stopLoading();
            AnalyticsManager.sharedManager().reportEvent(A.j.wg(68239) + cbLoc.ToString(), null);
            
            if(mOnVideoSeen != null)
            {
                // The SDK's reward argument is not used; the callback always receives 200.
                mOnVideoSeen(200);
            }
            else
            {
                LogManager.sharedManager.LogError(A.j.wg(68348));
            }
        }

        /// <summary>
        /// Instantiate runs Awake first, so by the time Construct is called the events are wired
        /// and the object is hidden.
        /// </summary>
        public static MoreCoinsScreen Create(string resourceRequestTag, Player player, Action<int> onVideoSeen, Action<long> onFacebookConnect)
        {
            GameObject objToCreate = ResourceManager.sharedManager.LoadPrefab(A.j.wg(68471), resourceRequestTag);
            GameObject objInstance = GameObject.Instantiate(objToCreate);
            MoreCoinsScreen moreCoinsScreen = objInstance.GetComponent<MoreCoinsScreen>();
            moreCoinsScreen.Construct(onVideoSeen, onFacebookConnect, player);
            return moreCoinsScreen;
        }

        private void Start()
        {

        }

        private void Update()
        {

        }

        public void Construct(Action<int> onVideoSeen, Action<long> onFacebookConnect, Player player)
        {
            this.mPlayer = player;
            this.mOnVideoSeen = onVideoSeen;
            this.mOnFacebookConnect = onFacebookConnect;
            this.gameObject.SetActive(true);
        }

        private void onClose()
        {
            // Handlers are removed before closing, so further clicks during the close do nothing.
            CloseButton.OnClick -= onClose;
            if(videoButton != null)
                videoButton.OnClick -= onVideoButtonPress;
            if(FBButton != null)
            {
                FBButton.OnClick -= onFacebookButtonPress;
            }

            mScreen.Close();
        }

        private void onFacebookButtonPress()
        {
            // mPlayer goes through an as-cast, so a player that does not implement IFacebookData
            // is passed as null.
            FacebookManager.instance.login(mPlayer as IFacebookData, onFacebookLoginSuccess, onFacebookLoginFail);
        }

        private void onVideoButtonPress()
        {
            // Starts the video flow; everything after the cache request happens in the SDK
            // callbacks above.
            LoadingManager.sharedManager().startLoading(10f, A.j.wg(68520));
            ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.locationFromName(A.j.wg(68553)));
            AnalyticsManager.sharedManager().reportEvent(A.j.wg(68594), null);
        }

        private void onFacebookLoginSuccess()
        {
            if(m_FacebookButtonObject != null)
            {
                // Visibility follows the actual login state instead of assuming the login
                // succeeded.
                m_FacebookButtonObject.SetActive(!FacebookManager.instance.isLoggedIn());
            }
            if(mOnFacebookConnect != null)
                mOnFacebookConnect(5000L);
        }

        private void onFacebookLoginFail()
        {
            if(m_FacebookButtonObject != null)
            {
                m_FacebookButtonObject.SetActive(!FacebookManager.instance.isLoggedIn());
            }
        }

        private void OnDestroy()
        {
            ChartboostSDK.Chartboost.didCompleteRewardedVideo -= OnChartboostVideoSeen;
            ChartboostSDK.Chartboost.didCacheRewardedVideo -= OnDidCacheRewardedVideo;
			ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= OndidFailToLoadRewardedVideo;
        }
    }
}
