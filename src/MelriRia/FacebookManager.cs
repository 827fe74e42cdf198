/*
 * Wraps the Facebook Unity SDK for login, logout and app requests, and fetches the user's details
 * through the game server; it is a lazily created singleton component. init must run before the
 * other SDK calls. login stores the caller's IFacebookData and callbacks in fields that
 * loginCallBack reads when the SDK answers, and on success it writes the user ID into that data.
 * The same stored data backs getFacebookId, which login analytics use.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;

namespace MelriRia
{
	public class FacebookManager: MonoBehaviour
    {

		private static FacebookManager _instance;
		private System.Action _loginSuccessAction;
        private System.Action _loginFaliureAction;

        private IFacebookData facebookData;

        public static FacebookManager instance
        {
			get
            {
				if(_instance==null){					

					_instance = Create();
				}

				return _instance;
			}
		}

		private void Start()
        {

		}

		/// <summary>
		/// SetInit runs when the SDK finishes initializing. OnHideUnity pauses the game while the
		/// SDK covers it, keyed by PAUSE_FB_PLUGIN so that the same key is released on unpause.
		/// </summary>
		public void init()
        {
			FB.Init(SetInit, OnHideUnity);
			Debug.Log("Facebook init");
		}


		private void SetInit()
        {
			enabled = true;
		}
		
		private void OnHideUnity(bool isGameShown)
        {
			if (!isGameShown){
				PauseManager.sharedManager().Pause(GameConfig.data.PAUSE_FB_PLUGIN);
			} 
            else 
            {
				PauseManager.sharedManager().UnPause(GameConfig.data.PAUSE_FB_PLUGIN);
			}
		}


        /// <summary>
        /// Same as the overload below, but without a permission list.
        /// </summary>
        public void login(IFacebookData facebookData, System.Action onSuccess = null, System.Action onFaliure = null)
        {
			login(facebookData, null, onSuccess, onFaliure);
		}

        /// <summary>
        /// Callbacks stay in fields until loginCallBack runs, so a second login before the first
        /// one answers replaces them and only the latest pair runs.
        /// </summary>
        public void login(IFacebookData facebookData, List<string> premissions, System.Action onSuccess = null, System.Action onFaliure = null)
        {

            this.facebookData = facebookData;
            _loginSuccessAction = onSuccess;
            _loginFaliureAction = onFaliure;

            FB.LogInWithReadPermissions(premissions, loginCallBack);
		}




		public bool isLoggedIn()
        {
			return FB.IsLoggedIn;
		}

        public IResult fbResult;

		/// <summary>
		/// Success is judged from FB.IsLoggedIn rather than from the result, so any other outcome,
		/// including errors, takes the failure branch. fbResult keeps only the last successful
		/// result.
		/// </summary>
		void loginCallBack(IResult result)
        {

			if( FB.IsLoggedIn )
            {
				Debug.Log(string.Format("Faceboook ID - {0}", AccessToken.CurrentAccessToken.UserId));
                this.facebookData.setFacebookID(AccessToken.CurrentAccessToken.UserId);
                facebookData.setDidConnectToFB(true);
                fbResult = result;
                if (_loginSuccessAction != null)
                {
                    _loginSuccessAction();
                }
            }
            else
            {
				Debug.Log("User cancelled login");
                if (_loginFaliureAction != null)
                {
                    _loginFaliureAction();
                }
            }


        }

        /// <summary>
        /// Sends the current access token to getFacebookDetails.php and passes the raw response
        /// text to OnRequestComplete. When the user is not logged in it only logs a warning, and
        /// the callback never runs.
        /// </summary>
        public void getFacebookDetails(IPlayer player, System.Action<string> OnRequestComplete = null)
        {

			if (isLoggedIn())
            {
                ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
          
                serverRequest.addField("accessToken", getAccessToken());
				
                serverRequest.sendRequest("getFacebookDetails.php", (www) =>
                {
                    LogManager.sharedManager.Log("Got facebook details, response: " + www.text);

                    if (OnRequestComplete != null)
                    {

                        OnRequestComplete(www.text);

                    }

                });
            }
            else
            {
                LogManager.sharedManager.LogWarnning("Facebook user is not logged in");
            }
		}

		/// <summary>
		/// Sends an app request with the fixed message "Text" and null or empty values for all
		/// other arguments, including the result callback.
		/// </summary>
		public void sendAppRequests()
        {
			FB.AppRequest (
				"Text",
		        null,		
		        null,	
		        null,	
		        null,		
		        String.Empty,		
		        String.Empty,		
		        null		
			    );
		}

		public void reportFBLogin(IPlayer player)
        {

		
			Dictionary<string, string> addidionalParameters = new Dictionary<string, string>();

			addidionalParameters.Add("fb_id", getFacebookId());

			AnalyticsManager.sharedManager().reportEventWithStandardParameters("ibn_fb_login", addidionalParameters);
		}

		public void logout()
        {
			FB.LogOut();
			Debug.Log("user logged out");
		}

		public void reportFBLogout(IPlayer player)
        {
			AnalyticsManager.sharedManager().reportEventWithStandardParameters("ibn_fb_logout");
		}

        /// <summary>
        /// Returns NOT_CONNECTED_STRING until a login call has supplied facebookData.
        /// </summary>
        public string getFacebookId()
        {
            if(facebookData != null)
            {
                return facebookData.getFacebookID();
            }

            return FacebookData.NOT_CONNECTED_STRING;
        }

        static FacebookManager Create()
        {

            var gameObject = new GameObject("FacebookManager");

            return gameObject.AddComponent<FacebookManager>();
        }

        /// <summary>
        /// Reads the current token directly; getFacebookDetails checks isLoggedIn before calling
        /// it.
        /// </summary>
        string getAccessToken()
        {
            return AccessToken.CurrentAccessToken.TokenString;
        }
    }



}
