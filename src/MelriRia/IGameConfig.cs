/*
 * Exposes the game's configuration: app identity and third-party SDK keys, feature flags for the
 * lobby, collect component, featured machine, stage loader and ads for new players, gameplay
 * numbers such as the starting balance and leveling factor, and the asset bundle, stage
 * requirement and progressive jackpot settings. Lookups return the configuration or requirements
 * of a named stage and ad unit ids for an ad placement.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public interface IGameConfig
    {
        string APP_VERSION { get; }
        string APP_ID { get; }
        string APP_NAME { get; }
        string FB_APP_ID { get; }
        string FLURRY_API_KEY { get; }
        string APPSFLYER_DEV_KEY { get; }
        string APPLOVIN_SDK_KEY { get; }
        string ONE_SIGNAL_APP_ID { get; }
        string ONE_SIGNAL_GOOGLE_PROJECT_NUMBER { get; }
        bool USE_EXPERIMENTAL_ADMOB_MEDIATION { get; }
        bool HAS_LOBBY { get; }
        bool HAS_COLLECT_COMPONENT { get; }
        bool HAS_FEATURED_MACHINE_FROM_SERVER { get; }
        bool HAS_STAGE_LOADER { get; }
        bool DISABLE_ADS_TO_NEW_PLAYER { get; }
        float collectHoursDuration { get; }
        string FIRST_STAGE { get; }
        int STARTING_BALANCE { get; }
        float MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING { get; }
        string PAUSE_FB_PLUGIN { get; }
        List<AssetBundleConfiguration> ASSET_BUNDLE_CONFIGURATIONS { get; }
        List<StageRequirements> STAGES_REQUIREMENTS { get; }
        ProgressiveJackpotConfiguration PROGRESSIVE_JACKPOT_CONFIGURATION { get; }
        AssetBundleConfiguration getStageConfiguration(string stageName);
        StageRequirements getStageRequirements(string stageName);
        string getAdMobAdUnitId(string placement);
        string getFBAudiencePlacementID(string placement);
    }
}
