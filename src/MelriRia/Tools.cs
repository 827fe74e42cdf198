using UnityEngine;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace MelriRia
{
	public  static class Tools
	{
		public const string k_coinToShootAtBalanceName = "Prefabs/coin_to_shoot_at_balance_object";

		public static class LocalizedTextKeysStrings
		{
			public const string SCORE = "displayedScoreProp";		// the score property the bonus animators tween
			public const string PERCENTAGE = "%";
			public const string TRY_AGAIN = "Try Again";
			public const string BUG_REPORT_FAILED_DIALOG_TITLE = "Error";
			public const string BUG_REPORT_GENERAL_SERVER_ERROR = "Something went wrong. ";
			public const string BONUS_FILE_INTERNET_ERROR = "The bonus could not be downloaded, please check your internet connection.";
			public const string PINBALL_BONUS_SCREEN = "PinballBonusScreen";
			public const string BONANZA_BONUS_SELECTION_GAME_ICON_NAME_2 = "bonus_icon_{0}";
			public const string BONANZA_BONUS_SELECTION_BOX_NAME_2 = "{0}_box_{1}";
			public const string BONANZA_BONUS_SELECTION_OPEN_BOX_NAME = "open";
			public const string BONANZA_BONUS_SELECTION_CLOSED_BOX_NAME = "closed";
		}

		private static readonly string[] m_stringMemoryFormatAppendix = new string[]
		{
			"B", "KB", "MB","GB","TB","PB","HG","ZB","YB"	
		};



		public static string getNumericFormatString(long value)
		{
			return value.ToString("#,##0");
		}

		public static string getNumericFormatString(int value)
		{
			return value.ToString("#,##0");
		}

		public static string getNumericFormatString(float value)
		{
			return value.ToString("#,##0");
		}
	
		public static string convertToMemoryStringFormat(long value)
		{
			int appendixIndex = 0;

			while(value / 1024 >= 1)
			{
				value /= 1024;
				appendixIndex++;
			}

			return string.Format("{0} {1}",value, m_stringMemoryFormatAppendix[appendixIndex]) ;
		}
		
		public static string convetToThreeDigitWithEnding(long value)
		{
			int valueLength = value.ToString().Length;
			string ending = string.Empty;
			int discardableDigitCount = 0;

			
			
			if(valueLength > 3)
			{
				if(valueLength <= 6)
				{
					ending = "k";
					discardableDigitCount = 3;
				}
			}
			if(valueLength >6 && valueLength <= 9)
			{
				ending = "M";		
				discardableDigitCount = 6;
			}
			else if (valueLength > 9) 
			{
				ending = "B"; 
				discardableDigitCount = 9;
			}


			long numberStartingDigit = value / (long)Mathf.Pow(10,discardableDigitCount);
			return getNumericFormatString(numberStartingDigit)+ending;
			
		}

        public static void changeText(tk2dUIItem button,string newEnglishText)
        {
            //avoid null reference case (this case can be caused when this method called from a methods that are expected to be overriden)
            if (button == null)
            {
                return;
            }

            //if a localisation script is used, updateit accordingly
            LocalisedText localText = button.GetComponentInChildren<LocalisedText>();
            if (localText != null)
            {
				
                localText.SetText(newEnglishText);
            }
            else
            {
                tk2dTextMesh textMesh = button.GetComponentInChildren<tk2dTextMesh>();
                if (textMesh != null)
                {
                    textMesh.text = newEnglishText;
                }
            }
        }

        public static void openUrl(string url)
        {
            Debug.Log("Opening URL : " + url);
            if (!String.IsNullOrEmpty(url))
                Application.OpenURL(url);
        }

        public static void showAsDisabled(tk2dUIItem targetButton, string disabledSpriteName)
        {
            //avoid null reference case (this case can be caused when this method called from a methods that are expected to be overriden)
            if (targetButton == null) return;

            //change the button ui elements as needed
            tk2dTextMesh[] buttonMessages = targetButton .GetComponentsInChildren<tk2dTextMesh>();

            if(disabledSpriteName != null)
            {
                replaceSprite(targetButton, disabledSpriteName);
               
            }


            foreach (tk2dTextMesh msg in buttonMessages)
            {
                Color textColor = msg.color;
                textColor.a = 0.5f;
                msg.color = textColor;
            }

        }

        public static void disableButton(tk2dUIItem targetButton, string disabledSpriteName)
        {
            if (targetButton == null)
                return;

            targetButton.enabled = false;
            showAsDisabled(targetButton, disabledSpriteName);
        }

        public static void disableButton(tk2dUIItem targetButton)
        {
            disableButton(targetButton, null);
        }

        public static void enableButton(tk2dUIItem targetButton)
        {
            if (targetButton == null) return;

            targetButton.enabled = true;
            foreach (tk2dTextMesh message in targetButton.GetComponentsInChildren<tk2dTextMesh>())
            {
                Color textColor = message.color;
                textColor.a = 1;
                message.color = textColor;
            }
        }

        public static bool IS_IPad()
        {
			return false; 
        }

		public static string getPlatformName(){
			string platform = Application.platform.ToString();
			platform = "Android";

			return platform;
		}

        public static void enableButton(tk2dUIItem targetButton, string enabledSpriteName)
        {
            //avoid null reference case (this case can be caused when this method called from a methods that are expected to be overriden)
            if (targetButton == null) return;

            targetButton.enabled = true; 
         
          
            tk2dTextMesh[] buttonMessages = targetButton.GetComponentsInChildren<tk2dTextMesh>();
            replaceSprite(targetButton, enabledSpriteName);
    
            foreach (tk2dTextMesh message in buttonMessages)
            {
                Color textColor = message.color;
                textColor.a = 1;
                message.color = textColor;
            }
        }

        /// <summary>
        /// Replaces the sprite shown by the target button with the sprite named spriteName.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="spriteName"></param>
        public static void replaceSprite(tk2dUIItem target, string spriteName)
        {
            //avoid null reference case (this case can be caused when this method called from a methods that are expected to be overriden)
            if (target == null) return;
                     
            tk2dSprite when = target.GetComponentInChildren<tk2dSprite>();
            if (when)
                when.spriteId = when.GetSpriteIdByName(spriteName);

        }
        
        public static void ShootCoinsAt (Vector3 from , Vector3 to , float duration ,int numberOfCoins , MonoBehaviour target )
        {
            float speed = 0.1f * duration;                      //how long will it take to throw the coins
            float duration2 = duration - speed;                 //the remaining duration after throwing the coins

            float delayBetweenCoins = duration2 / numberOfCoins;     //how long should we wait until shooting the next coin

			ShootingCoinsData shootingData = new ShootingCoinsData();
			shootingData.delayBetweenCoins = delayBetweenCoins;
			shootingData.duration = duration2;
			shootingData.numberOfCoins = numberOfCoins;
			shootingData.shootFrom = from;
			shootingData.shootTo = to;
			shootingData.speed = speed;
			spawnManyCoinObject(shootingData);
        }

		private class ShootingCoinsData
		{
			public int numberOfCoins {get;set;}
			public float delayBetweenCoins {get;set;}
			public float duration{get;set;}
			public Vector3 shootFrom {get;set;}
			public Vector3 shootTo {get;set;}
			public float speed {get;set;}
		}

		private static void spawnManyCoinObject(ShootingCoinsData data)
		{
			float totalDelay = 0;

			GameObject coin = Resources.Load<GameObject>(k_coinToShootAtBalanceName);


			for(int coinCreationIndex = 0; coinCreationIndex <data.numberOfCoins; coinCreationIndex ++)
			{

				GameObject coinObject = GameObject.Instantiate(coin) ;			//create a coin
				totalDelay += data.delayBetweenCoins;
				tweenCoin(data.shootFrom, data.shootTo, data.speed, totalDelay, coinObject);	
			}
		}


		private static void tweenCoin(Vector3 shootFrom, Vector3 shootTo, float speed,  float delay, GameObject coinObject)
		{

			coinObject.SetActive(false);
			coinObject.transform.position = shootFrom;
			
			GoTweenConfig config = new GoTweenConfig();
			PositionTweenProperty positionProper = new PositionTweenProperty(shootTo);
			config.addTweenProperty(positionProper);
			config.setEaseType(GoEaseType.SineOut);
			
			GoTween throwCoin = new GoTween(coinObject.transform, speed, config);
			throwCoin.setOnBeginHandler((tween)=> {coinObject.SetActive(true);});
			
			GoTweenChain chain = new GoTweenChain();
			chain.appendDelay(delay);	//wait a bit between shots
			chain.append(throwCoin);
			chain.setOnCompleteHandler((tween)=> {SoundManager.sharedManager().playEffect(Sfx.k_coinBeingCollected);  GameObject.DestroyImmediate(coinObject.gameObject);});
			chain.play();
		}
	}

	
}
