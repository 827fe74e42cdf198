// The project's string table behind the obfuscated A.j.wg(N) calls, rebuilt by reading what each caller needs (the original table was lost).
#pragma warning disable CS8981 // the lower-case name is the one the callers use
namespace A
{
    /// <summary>
    /// A stateless lookup: every string the callers fetch by number comes from the one switch in
    /// wg, so adding a text means adding a case under an id not yet used.
    /// </summary>
    public static class j
    {
        /// <summary>
        /// Returns the text for an id; C# rejects duplicate case labels, so each id maps to exactly
        /// one string, and every case is a constant literal except 81226.
        /// </summary>
        public static string wg(int id)
        {
            switch (id)
            {
                // PayTable.ToString() separators and PayTable logs
                case 8560: return "\n";
                // These separators carry their own spacing, so a caller joining pieces adds none:
                // a name, 9581 and a value give e.g. A: 40, and lines joined by 8560 each start on
                // a new line.
                case 8571: return ", ";
                case 9581: return ": ";
                // Both log prefixes end in a space after the colon so a symbol can be appended
                // directly; 58598 starts with a space for the same reason, giving e.g. "No pay
                // table value for symbol: X of type: Y".
                case 58388: return "Pay table value already exists for symbol: ";
                case 58515: return "No pay table value for symbol: ";
                case 58598: return " of type: ";
                case 58619: return "PayTable: ";

                // RetriggerAnimationScreen
                case 24360: return "+";
                case 68845: return "RetriggerAnimationScreen";

                // spaceGemController.formatTime (time >= 10, time < 10)
                case 25162: return "00:";
                // The second prefix already holds the tens zero, so 7 appended to it reads 00:07,
                // while 42 appended to the first reads 00:42.
                case 25169: return "00:0";

                // MoneyJar: material colour tween property, round score reset (parsed as int later)
                case 25298: return "color";
                case 26102: return "0";

                // SalePromoScreen: app ids that get a fill-screen background, camera tag
                case 27650: return "slotbonanza";
                case 68894: return "pandaslots";
                case 68915: return "MainCamera";

                // LobbyStageSettings: required prefabs
                case 45054: return "FacebookConnectScreen";
                case 47207: return "DailyBonusV2";
                case 51153: return "HiddenMenuScreen";
                case 51283: return "ContactUsScreen";
                case 51375: return "SlidingOffer";
                case 51523: return "WhatsNewScreen";
                case 51552: return "SinglePackScreen";
                case 53970: return "OneClickCoinStoreScreen";
                case 55916: return "LobbyDownloadFailedPopup";
                case 55980: return "RateScreen";
                case 61799: return "SalePromoScreen";
                case 65062: return "LockedMachinePopup";
                case 65683: return "DynamicNoMoreCoinsScreen";
                case 65823: return "Alert";
                case 66056: return "Dialog";
                case 66255: return "SpecialGiftScreen";
                case 66942: return "GiftGivenScreen";
                case 67174: return "WhatsNewVersionScreen";
                case 67294: return "Stage";
                case 67305: return "NetworkInterstitialScreen";
                case 69293: return "SettingsScreen";
                case 69322: return "LobbySettingsScreen";
                case 70253: return "MoreGames";
                case 79935: return "LevelUpScreen";
                case 81613: return "AdSlider";

                // LobbyStageSettings: required sounds (81290 and 53354 are also loaded by SoundManager)
                case 51256: return "CollectCoins";
                case 53250: return "ButtonPress";
                case 53273: return "ButtonClose";
                case 53296: return "LobbyStartButton";
                case 53845: return "MoreCoinsPurchaseEffect";
                case 56005: return "CoinDropletLanding";
                case 62017: return "button.buy";
                case 62046: return "MachineUnlocked";
                case 62378: return "LobbyBackground";
                case 67370: return "ExperienceBarTick";
                case 67747: return "ExperienceAnimBoostPoints";
                case 70282: return "ExperienceBarFill";
                case 81634: return "LobbyStart";
                case 81663: return "X2Collected";
                case 81692: return "CollectRotation";

                // ConnectionStage
                case 48546: return "Yes";
                case 48553: return "No";
                case 48558: return "exit_dialog";
                case 48809: return "Quit";
                case 48818: return "connection_stage_exit";
                case 81401: return "success";
                case 81416: return "expiration";
                case 81437: return "Unable to connect to the server. Try again?";
                case 81536: return "Connecting...";
                case 81563: return "ConnectionStage";
                case 81594: return "isFirstMission.php";

                // LuckyLeprechaunFreeSpinBackgroundChanger child objects
                case 52113: return "BackgroundG";
                case 52130: return "ReelBackground_G";
                case 52147: return "LineIndicatorLeft";
                case 52182: return "LineIndicatorRight";

                // SoundManager
                case 53354: return "SpinSound";
                case 81277: return "Volume";
                case 81290: return "LevelUp";
                case 81317: return "volumeProp";
                case 81338: return "Can't play sound, clip is null";

                // MoreCoinsScreen
                case 67896: return "MoreCoins_VideoFailedToLoad_";
                case 67981: return "No video is available right now. Please try again later.";
                case 68094: return "OK";
                case 68099: return "Could not load the video. Please try again.";
                case 68190: return "MoreCoins_VideoCached_";
                case 68239: return "MoreCoins_VideoWatched_";
                case 68348: return "Rewarded video was seen but no onVideoSeen callback is set";
                case 68471: return "MoreCoinsScreen";
                case 68520: return "Loading video...";
                case 68553: return "MoreCoins";
                case 68594: return "MoreCoins_VideoButtonPressed";
                case 68651: return "MORE_COINS_ALERT";

                // ProgressiveJackpotScreen, RateWindow (UniRate callbacks)
                case 68684: return "Unknown progressive jackpot type";
                case 68751: return "UniRateUserWantToRate";
                case 68794: return "UniRateUserDeclinedPrompt";

                // FacebookPromotionData
                case 70875: return "fb_connection_promotion";
                case 75310: return "coin_amount";
                case 76644: return "Can't load the Facebook promotion texture";
                case 76733: return "enabled";
                case 76748: return "data";
                case 76757: return "url";
                case 76768: return "Facebook promotion doesn't have an amount of coins";
                case 76871: return "Facebook promotion data loaded";
                case 76962: return "FacebookPromotionScreen";
                case 77017: return "Facebook Connect Promotion";
                case 92265: return "Failed to load the Facebook promotion image";

                // LogManager: stack trace of a manual log, log line formats
                case 73037: return "";
                // This format has three placeholders and 77476 has two; passed to string.Format
                // with fewer arguments than its highest index needs, either one throws
                // FormatException.
                case 77419: return "{0}: {1}\n{2}\n";
                case 77476: return "{0}: {1}\n";

                // SettingsData PlayerPrefs key, LoadingManager prefabs
                case 77070: return "mute";
                case 77110: return "LoadingScreen";
                case 77137: return "StageLoader";

                // NotificationManager (77295 is also read by ConnectionStage)
                case 77160: return "notify_icon_small";
                case 77197: return "notify_icon_big";
                case 77230: return "notificationId";
                case 77259: return "scheduledTime";
                case 77286: return "fbid";
                case 77295: return "text";
                case 77304: return "'";
                case 77307: return "`";
                case 77310: return "delaySeconds";
                case 77335: return "notifications/schedule";
                // Ends in a space so the notification text can be appended straight after it.
                case 77380: return "Push notification: ";

                // PauseManager
                case 77499: return " has paused the game.";
                // Both pause messages begin with a space so a name placed before them reads as one
                // sentence.
                case 77542: return " has unpaused the game.";

                // ServerRequest (81226 is the game server host: loopback, nothing listens there)
                case 80996: return "ServerRequest";
                // Takes two arguments and shows them as name = value.
                case 81023: return "Tried to add a null field to the request: {0} = {1}";
                // Joins its two arguments with no separator, so a base taken from 81226 must end
                // in a slash for a path to follow it cleanly; the fallback does.
                case 81140: return "{0}{1}";
                // The same joining plus a query string: a base, a page and session 42 give the
                // base, then the page, then ?session_id=42.
                case 81169: return "{0}{1}?session_id={2}";
                // Unlike the other cases this is read on every call. MELRIRIA_SERVER wins whenever
                // it is set, so changing it between calls changes later results; when it is unset,
                // the fallback is used.
                case 81226: return System.Environment.GetEnvironmentVariable("MELRIRIA_SERVER") ?? "http://localhost:8087/";
                // These error pieces end or begin with spaces so that a URL and a message can be
                // concatenated directly.
                case 90044: return "Request finished with an error! Url: ";
                case 90141: return "Request was aborted! Url: ";
                case 90214: return "Web error: ";
                case 90237: return " Url: ";

                // SpinDirector
                case 88885: return "displayWinCoroutineClassic";

                // SpecialGiftService
                case 77079: return "specialGift.php";
                case 92366: return "Gift reply: ";
                case 92391: return "coins";
                case 92410: return "levels";
                case 92431: return "message";
                case 92448: return "active";
                case 92461: return "graphicUrl";
                case 92482: return "coinGraphicUrl";
                // Each takes one argument in {0}, so a count of 500 formats as coins = 500 or
                // levels = 500.
                case 92513: return "coins = {0}";
                case 92536: return "levels = {0}";
            }
            // Any id without a case gets null. The + operator treats that null as empty, but
            // string.Format with a null format throws ArgumentNullException.
            return null;
        }
    }
}
