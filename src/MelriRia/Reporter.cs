/*
 * Builds string dictionaries and server requests that carry common player, app and device fields,
 * so every analytics event and server call is tagged the same way. makeStandardReport gathers the
 * base fields. makeSpinReport and makeStandardReportWithParameters add their own entries on top of
 * it. getStandardServerRequest builds a smaller ServerRequest, and its WithParameters variant
 * appends caller fields after the standard ones. The public constants give callers shared event
 * tags and parameter keys.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using Vectrosity;

namespace MelriRia
{
  public class Reporter
  {	
    #region report_properties
    /// <summary>
    /// These private keys are used only by the builders below, and each report holds at most one
    /// entry per key.
    /// </summary>
    private const string player_balance = "balance";
    private const string device_id = "device_id";
    private const string platform = "platform";
    private const string level = "level";
    private const string app_id = "app_id";
    private const string app_version = "app_version";

    private const string WIN_AMOUNT = "win_amount";
    private const string TOTAL_BET = "total_bet";
    private const string LINES = "lines";
    private const string ODDS_ID = "odds_id";

    private const string OS_VERSION = "os_version";
    private const string DEVICE_MODEL = "device_model";
    private const string DEVICE_UNIQUE_ID = "device_unique_id";
    private const string STAGE_NAME = "stage_name";

    private const string ADVERTISING_ID = "advertising_id";
    private const string VENDOR_ID = "vendor_id";

    private const string FACEBOOK_ID = "fbid";
    public const string SPIN_EVENT_TAG = "SPIN";
    public const string NO_MORE_COINS_EVENT_TAG = "NO_MORE_COINS";
    public const string BONUS_EVENT_TAG = "BONUS";
    public const string SCATTER_EVENT_TAG = "SCATTER";
    public const string BIG_WIN_EVENT_TAG = "BIG_WIN";
    public const string JACKPOT_EVENT_TAG = "JACKPOT";
    public const string LEVEL_UP_EVENT_TAG = "LEVEL_UP";
    public const string MYSTERY_BOX_EVENT_TAG = "MYSTERY_BOX";
    public const string FLYING_SACK_EVENT_TAG = "FLYING_SACK";
    public const string MORE_GAMES_OPENED_EVENT_TAG = "MORE_GAMES_OPENED";
    public const string MORE_GAMES_EVENT_TAG = "MORE_GAMES";
    public const string SESSION_START_EVENT_TAG = "SESSION_START";
    public const string PURCHASE_EVENT = "PURCHASE";
    public const string MANUAL_STOP_SPIN_EVENT_TAG = "MANUAL_STOP_SPIN";
    public const string WILD_DRAGON_EVENT_TAG = "WILD_DRAGON";
    public const string PUZZLE_EVENT_TAG = "PUZZLE";
    public const string COIN_RAIN_EVENT_TAG = "COIN_RAIN";
    public const string GENIE_EVENT_TAG = "GENIE_EVENT";
    public const string DOWNLOAD_FAILED = "DOWNLOAD_FAILED";
    public const string INTERSTITIAL_CALLED_EVENT_TAG = "INTERSTITIAL_CALLED";
    public const string INTERSTITIAL_SHOWN_EVENT_TAG = "INTERSTITIAL_SHOWN";
    public const string INTERSTITIAL_CLICKED_EVENT_TAG = "INTERSTITIAL_CLICKED";
    public const string SLIDING_OFFER_SHOWN_EVENT_TAG = "SLIDING_OFFER_SHOWN";
    public const string SLIDING_OFFER_CALLED_EVENT_TAG = "SLIDING_OFFER_CALLED";
    public const string SLIDING_OFFER_CLICKED_EVENT_TAG = "SLIDING_OFFER_CLICKED";
    public const string FACEBOOK_LOGIN_EVENT_TAG = "FACEBOOK_LOGIN";
    public const string FACEBOOK_LOGOUT_EVENT_TAG = "FACEBOOK_LOGOUT";
    public const string SYNC_FROM_SERVER_EVENT_TAG = "SYNC_FROM_SERVER";
    public const string DEVICE_LANGUAGE = "device_language";
    public const string COIN_STORE_PLACEMENT = "COIN_STORE";

    public const string SOLITAIRE_NEW_GAME_EVENT_TAG = "SOLITAIRE_NEW_GAME";

    /// <summary>
    /// Public key names for callers to put in their own parameter dictionaries. None of the
    /// builders here reads them.
    /// </summary>
    public static class Fields
    {
      public const string COIN_PACK_TAG = "coin_pack_tag";
      public const string TOTAL_COINS = "total_coins";
      public const string COST = "cost";
      public const string RECEIPT = "receipt";
    }
    #endregion

    /// <summary>
    /// None of the four added keys is in the standard report, so these Add calls cannot hit an
    /// existing key. An existing key would make Dictionary.Add throw.
    /// </summary>
    public static Dictionary<string, string> makeSpinReport(IPlayer player, ISpinResult spin, int lines, long total_bet, string odds_id)
    {
      Dictionary<string, string> report = makeStandardReport(player);
      report.Add(WIN_AMOUNT, spin.winAmount.ToString());
      report.Add(TOTAL_BET, total_bet.ToString());
      report.Add(LINES, lines.ToString());
      report.Add(ODDS_ID, odds_id);
      return report;
    }

    public static Dictionary<string, string> makeStandardReport(IPlayer player)
    {
      Dictionary<string, string> report = new Dictionary<string, string>();
      // Each key is added once with Add, and adding any of them a second time would throw
      // ArgumentException.
      report.Add(player_balance, player.getBalance().ToString());
      report.Add(device_id, player.getDeviceId());
      string placeholder = Tools.getPlatformName ();
      report.Add(platform, placeholder);
      report.Add(level, player.getLevel().ToString());
      report.Add(app_id, GameConfig.data.APP_ID);
      report.Add(app_version, GameConfig.data.APP_VERSION);
      report.Add(FACEBOOK_ID, player.getFacebookID());

      report.Add(OS_VERSION, SystemInfo.operatingSystem);
      report.Add(DEVICE_MODEL, SystemInfo.deviceModel);
      report.Add(DEVICE_UNIQUE_ID, SystemInfo.deviceUniqueIdentifier);

      // AppEnvironment.instance is tested for truth, so when it is absent the report has no
      // stage_name entry at all. Consumers must not assume this key is present.
      if (AppEnvironment.instance)
      {
        report.Add(STAGE_NAME, AppEnvironment.instance.getStageName());
      }

      report.Add(ADVERTISING_ID, GameConfig.getAdvertisingIdentifier());
      report.Add(VENDOR_ID, GameConfig.getVendorIdentifier());

      return report;
    }

    /// <summary>
    /// Standard fields take precedence and a caller value with the same key is skipped without
    /// warning. For example, with parameters {"level":"99","x":"1"} the report keeps the player's
    /// real level and gains only "x". A null parameters argument throws when its Keys are read.
    /// </summary>
    public static Dictionary<string, string> makeStandardReportWithParameters(IPlayer player, Dictionary<string, string> parameters)
    {
      Dictionary<string, string> standarReport = makeStandardReport(player);

      foreach (string key in parameters.Keys)
      {
        if(!standarReport.ContainsKey(key)) 
          standarReport.Add(key, parameters[key]);
      }

      return standarReport;
    }

    /// <summary>
    /// Sends a smaller set than makeStandardReport. Balance, level, OS version, stage, advertising
    /// id and vendor id are left out.
    /// </summary>
    public static ServerRequest getStandardServerRequest(IPlayer player)
    {
      ServerRequest request = ServerRequest.createRequest();
      request.addField(device_id, player.getDeviceId());
      request.addField(platform, Tools.getPlatformName());
      request.addField(DEVICE_MODEL, SystemInfo.deviceModel);
      request.addField(app_id, GameConfig.data.APP_ID);
      request.addField(DEVICE_UNIQUE_ID, SystemInfo.deviceUniqueIdentifier);
      request.addField(FACEBOOK_ID, player.getFacebookID());
      request.addField(app_version, GameConfig.data.APP_VERSION);
      return request;
    }

    public static ServerRequest getStandardServerRequestWithParameters(IPlayer player, Dictionary<string, string> parameters)
    {
      ServerRequest request = getStandardServerRequest(player);
      // The caller's fields are added after the standard ones, so any clash on a key is settled by
      // ServerRequest.addFields.
      request.addFields(parameters);
      return request;
    }
  }
}
