using UnityEngine;
using MelriRia;
using System;
using System.Collections.Generic;
using Object = System.Object;

/// <summary>
/// Parses the odds data received from the odds server.
/// </summary>
public class OddService : IOddsService
{
    /// <summary>
    /// Two states: (1) The odds received from the server through the pollOdds method. If the server request is successful the original ID of the odds (for example: "general_start")
    /// would be changed to the server ID of the version of the odds.
    /// 
    /// (2) the odds loaded locally (from the resources) and then the ID of the odds is the ORIGINAL ID on the server of these odds (for example: "general_start")
    /// <returns>The odds identifier.</returns>
    /// </summary>
    private SpinSettings _spinSettings;
    private OddsTypeData _currentOddsTypeData;
    private string _oddsId;

    private bool _hasBonus;
    private bool _hasJackpot;
    private MelriRia.MachineTableType _machineTableType;
    private MelriRia.MachineType _machineType;
    private MelriRia.HeightConfiguration _heightConfiguration;
    private bool _isTallWilds;

    private bool _isSticky;
    private string _machineTag;
    private MelriRia.MachineSettings _machineSettings;
    private readonly string defaultOddsId = "general_start";

    private List<MelriRia.ISideExperienceOdds> _sideExperiencesOddsParsers = new List<MelriRia.ISideExperienceOdds>();
    
	private Dictionary<OddsType, OddsTypeData> _oddsBank = new Dictionary<OddsType, OddsTypeData>();

    public OddService(bool hasBonus, bool hasJackpot, MelriRia.MachineTableType tableType, MelriRia.MachineType machineType, bool isTallWilds, bool isSticky, MelriRia.HeightConfiguration heightConfiguration, string machineTag)
    {
        MelriRia.MachineSettings machineSettings = new MelriRia.MachineSettings();
        machineSettings.data = new MachineSettingsData();
        machineSettings.data.bonusConfiguration.hasBonus = hasBonus;
        machineSettings.data.jackpotConfiguration.hasJackpot = hasJackpot;
        machineSettings.data.machineTableType = tableType;
        machineSettings.data.machineType = machineType;
        machineSettings.data.enableStickyWilds = isSticky;
        machineSettings.data.heightConfiguration = heightConfiguration;
        _doInit (machineSettings);
        this._isTallWilds = isTallWilds;
        this._machineTag = machineTag;
	}

    public OddService(MelriRia.MachineSettings settings)
    {
        _doInit(settings);
    }

    private void _doInit(MachineSettings settings)
    {
        this._machineSettings = settings;
        this._machineTag = settings.MACHINE_TAG;
        this._hasBonus = settings.BONUS_CONFIGURATION.hasBonus;
        this._hasJackpot = settings.JACKPOT_CONFIGURATION.hasJackpot;
        this._machineTableType = settings.MACHINE_TABLE_TYPE;
        this._machineType = settings.MACHINE_TYPE;
        this._isTallWilds = settings.IsTallWilds();
        this._isSticky = settings.ENABLE_STICKY_WILDS;
        this._heightConfiguration = settings.HEIGHT_CONFIGURATION;
        this.loadDefaultOdds();
    }

    /// <summary>
    /// Adds the odds parser. Everytime the pollOdds is called with success from the server (this means that the response is a JSON with a status: success), the response will be parsed and all parsers
    /// added using this method would parse the JSON response. 
    /// 
    /// For example in reels that need conditional events like free spins jackpot etc then this method would be invoked at the start of the game (in initializeValues) 
    /// <param name="sideExperienceOddsToAdd">Odds parser to add.</param>
    /// </summary>
    public void addSideExperienceParser(MelriRia.ISideExperienceOdds sideExperienceOddsToAdd)
    {
        if (sideExperienceOddsToAdd != null)
        {
            _sideExperiencesOddsParsers.Add(sideExperienceOddsToAdd);
        }
    }

    /// <summary>
    /// Loads the default odds associated with the specific reel.
    /// <returns>The default odds.</returns>
    /// </summary>
    public void loadDefaultOdds()
    {
        this._currentOddsTypeData = MelriRia.DefaultOddsData.getDefaultOdds(_machineSettings);
        this._oddsId = defaultOddsId;
    }

    private string _getOddTypes(List<MelriRia.ISideExperienceOdds> sideExperiencesOdds)
    {
        string concatenatedSideExperienceOddsIdentifiers = string.Empty;
        if (0 < sideExperiencesOdds.Count)
        {
            concatenatedSideExperienceOddsIdentifiers += sideExperiencesOdds[0].getOddsUniqueName();
        }
        for (int i = 1; i < sideExperiencesOdds.Count; i++)
        {
            concatenatedSideExperienceOddsIdentifiers = concatenatedSideExperienceOddsIdentifiers + ";" + sideExperiencesOdds[i].getOddsUniqueName();
        }
        return concatenatedSideExperienceOddsIdentifiers;
    }
    
    /// <summary>
    /// Polls the odds from the server. This method will produce an http post to the odds server. 
    /// After the post is complete then the handler will change the _currentOddsTypeData variable if the request is successful with the odds varied by the _oddsId of the server, or failing parsing the response from the server, or an unsuccessful server
    /// request (any other status received rather than succsss) then the _currentOddsTypeData would continue to be with the default odds.
    /// </summary>
    public void pollOdds(MelriRia.IPlayer player, int lines)
    {
        ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
        serverRequest.addFields(Reporter.makeStandardReport(player));
        serverRequest.addField("lines", lines);
        serverRequest.addField("MACHINE_TYPE", this._machineType.ToString());
        serverRequest.addField("TABLE_TYPE", this._machineTableType.ToString());
        serverRequest.addField("IS_TALL_WILDS", this._isTallWilds.ToString());
        serverRequest.addField("HAS_BONUS", this._hasBonus.ToString());
        serverRequest.addField("ENABLE_STICKY_WILDS", this._isSticky.ToString());
        var sideExperienceOdds = this._getOddTypes (this._sideExperiencesOddsParsers);
        serverRequest.addField("side_experience", sideExperienceOdds);
        serverRequest.sendRequest("https://odds.example/get_odds.php", this.pollOddsHandler);
    }

    /// <summary>
    /// Gets the odds identifier. If the server request was actually successful then it would contain the actual ID of the version of the odds received from the server, if the server request was not performed or was not successful, like wrong machine tag (wrong data to the request) 
    /// then 
    /// the ID would be the orignal "general_start".
    /// <returns>The odds identifier.</returns>
    /// </summary>
    public string getOddsId()
    {
        return this._oddsId;
    }

    public void IncrementSpin()
    {
        if (this._currentOddsTypeData.Type == OddsType.OverridingOdds)
        {
            this._currentOddsTypeData.CurrentSpinCount++;
        }
    }

    private bool _isSpecialRespinEvent(SpinCounters spinCounters)
    {
        bool result = false;
        if (this._oddsBank.ContainsKey (OddsType.OverridingOdds)) {
			var overrideOdds = this._oddsBank [OddsType.OverridingOdds];
			result = overrideOdds.MaxSpinsDuration != 0 && overrideOdds.CurrentSpinCount != overrideOdds.MaxSpinsDuration;
        }
        return result;
    }

    private bool _isSpecialFreeSpinsEvent (SpinCounters spinCounters)
    {
        bool result = false;
        if (this._oddsBank.ContainsKey (OddsType.FreeSpinsOdds)) {
            result = spinCounters != null && spinCounters.CurrentFreeSpins > 0;
        }
        return result;
    }

    private bool _isRegularOdds(SpinCounters spinCounters)
    {
        bool result = false;
        if (this._oddsBank.ContainsKey (OddsType.RegularSpinsOdds)) {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Gets the current odds. The overriding odds are used while their spin duration has not run out, then the free spins odds
    /// while free spins remain, otherwise the regular spins odds. If none of these were received from the server then the
    /// _currentOddsTypeData stays as it is (for example: the default odds).
    /// 
    /// <returns>The current odds.</returns>
    /// </summary>
    public OddsTypeData getCurrentOdds (SpinCounters spinCounters)
    {
        if (_isSpecialRespinEvent (spinCounters))
        {
            this._currentOddsTypeData = this._oddsBank [OddsType.OverridingOdds];
        } else if (this._isSpecialFreeSpinsEvent (spinCounters)) {
            this._currentOddsTypeData = this._oddsBank [OddsType.FreeSpinsOdds];
        }
        else if (this._isRegularOdds (spinCounters)) {
            this._currentOddsTypeData = this._oddsBank [OddsType.RegularSpinsOdds];
        }
        return this._currentOddsTypeData;
    }

    public FlyingSackData getSackOdds()
    {
        return this._currentOddsTypeData.FlyingSackOdds;
    }

    /// <summary>
    /// Handler for what to do after receiving json response from the odds server.
    /// <param name="response">Response.</param>
    /// </summary>
    private void pollOddsHandler(ServerResponse response)
    {
        MelriRia.LogManager.sharedManager.Log ("Runtime: odds response: " + response.text);
        try
        {
            JSONObject response_json = new JSONObject(response.text, false);
            JSONObject normalOdds = response_json.GetField("odds");
            JSONObject sideExperiencesJSONArray = response_json.GetField("side_experience");

            if (normalOdds)
            {
                //Initializing the odds bank. cleaning out the old odds while refreshing.
   				_oddsBank = new Dictionary<OddsType, OddsTypeData>();

                //Stores all the different odds that need to be parsed (example: free spins odds, default odds, jackpot odds).
                JSONObject oddsJSONArray = normalOdds.GetField("odds");

                //Looping through all the odds to parse them.
                for (int i = 0; i < oddsJSONArray.Count; i++)
                {
                    //Getting the odds data from the response.
                    JSONObject odds = oddsJSONArray[i];

                    //Parsing the odds.
                    JSONObject oddsArray = odds.GetField("data");

                    //Getting the odd type.
                    OddsType oddType = (OddsType)Enum.Parse(typeof(OddsType), odds.GetField("type").str);

                    //Getting the max spins duration.
                    int maxSpinsDuration = (int)odds.GetField("max_spins_duration").f;

                    //Adding each row of odds into the odds data (in the bank).
                    JSONObject flyingSackArrays = response_json.GetField("sack_odds");
                    List<OddsData> currentOddsData = new List<OddsData>();
                    var currentFlyingSackOdds = new FlyingSackData();
                    var currentOdds = new OddsTypeData();
                    currentOdds.Type = oddType;
                    currentOdds.Odds = currentOddsData;
                    currentOdds.MaxSpinsDuration = maxSpinsDuration;
                    currentOdds.FlyingSackOdds = currentFlyingSackOdds;

					_oddsBank.Add(oddType, currentOdds);
                    Debug.Log(string.Format("Runtime: Loaded odds type = {0}. max spins = {1}", oddType, maxSpinsDuration));
                    for (int j = 0; j < oddsArray.Count; j++)
                    {
                        JSONObject reelOdds = oddsArray[j];

                        var oddsData = new OddsData();
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, (int)reelOdds[0].f);
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, (int)reelOdds[1].f);
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, (int)reelOdds[2].f);
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, (int)reelOdds[3].f);
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, (int)reelOdds[4].f);
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, (int)reelOdds[5].f);
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, (int)reelOdds[6].f);
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, (int)reelOdds[7].f);
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.SCATTER, (int)reelOdds[8].f);
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.BONUS, (int)reelOdds[9].f);
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.WILD, (int)reelOdds[10].f);
                        if (this._hasJackpot)
                        {
                            oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, (int)reelOdds[11].f);
                        }
                        else
                        {
                            oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                        }

                        if (flyingSackArrays != null && flyingSackArrays[j] != null)
                        {
                            JSONObject symbolsConf = flyingSackArrays[j];
                            if (symbolsConf.keys != null)
                            {
                                foreach (string itemID in symbolsConf.keys)
                                {
                                    if (_heightConfiguration.hasItemID(itemID))
                                    {
                                        MelriRia.SymbolDimensions symbolDimensions = _heightConfiguration.getSymbolDimensionByItemId(itemID);
                                        int nowWeight = (int)symbolsConf[itemID].f;
                                        oddsData.setOddsForSymbol(symbolDimensions.symbolIdentifier, itemID, nowWeight);
                                    }
                                }
                            }
                        }
                        currentOddsData.Add(oddsData);
                    }

                    //The tableViewType is 4x4x4x3x2 the 4th and 5th reels should never contain wilds. So we overwrite those odds to 0. 
                    if (this._machineTableType == MelriRia.MachineTableType.TABLE_4X4X4X3X2)
                    {
                        currentOddsData[3].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
                        currentOddsData[4].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
                    }

                    JSONObject currentFlyingSackOddsJSONObject = odds.GetField("flying_sack");
                    if (currentFlyingSackOddsJSONObject)
                    {
                        try
                        {
                            currentFlyingSackOdds.probability = (int)currentFlyingSackOddsJSONObject.GetField("probability").f;
                            currentFlyingSackOdds.minIntervalBetweenSacks = (int)currentFlyingSackOddsJSONObject.GetField("min_interval_between_bags").f;
                            currentFlyingSackOdds.minWinAmount = (int)currentFlyingSackOddsJSONObject.GetField("min_win_amount").f;
                            currentFlyingSackOdds.maxWinAmount = (int)currentFlyingSackOddsJSONObject.GetField("max_win_amount").f;
                            currentFlyingSackOdds.diamond_probability = (int)currentFlyingSackOddsJSONObject.GetField("diamond_probability").f;
                            currentFlyingSackOdds.diamond_minIntervalBetweenSacks = (int)currentFlyingSackOddsJSONObject.GetField("diamond_min_interval_between_bags").f;
                            currentFlyingSackOdds.diamond_minWinAmount = (int)currentFlyingSackOddsJSONObject.GetField("diamond_min_win_amount").f;
                            currentFlyingSackOdds.diamond_maxWinAmount = (int)currentFlyingSackOddsJSONObject.GetField("diamond_max_win_amount").f;
                        }
                        catch (Exception)
                        {
                            MelriRia.LogManager.sharedManager.LogError("Warning: issue with sack json odds");
                            currentFlyingSackOdds.LoadDefaults();
                        }
                    }
                    else
                    {
                        MelriRia.LogManager.sharedManager.LogError("Warning: this game does not have sack odds");
                    }
                }
                // Now parse the new side experience requirements. This is the correct stage to do this. 
                //These are loaded when it exists and are empty / don't exist when it doesnt exist.
                if (sideExperiencesJSONArray)
                {
                    if (sideExperiencesJSONArray.IsArray)
                    {
                        foreach (JSONObject sideExperienceJSONArray in sideExperiencesJSONArray.list)
                        {
                            foreach (MelriRia.ISideExperienceOdds sideExperienceOddsParser in _sideExperiencesOddsParsers)
                            {
                                if (sideExperienceJSONArray.hasFieldOfType("experienceName", JSONObject.Type.STRING))
                                {
                                    if (string.Equals(sideExperienceJSONArray.GetField("experienceName").str, sideExperienceOddsParser.getOddsUniqueName()))
                                    {
                                        sideExperienceOddsParser.Parse(sideExperienceJSONArray);
                                    }
                                }
                            }

                        }
                    }
                }
                this._currentOddsTypeData = this._oddsBank[OddsType.RegularSpinsOdds];
            }
            else
            {
                MelriRia.LogManager.sharedManager.LogError("Warning: problem loading json");
            }

            JSONObject oddsIdField = response_json.GetField("_serverRequestId");
            if (oddsIdField) {
                this._oddsId = oddsIdField.str;

                #if(UNITY_EDITOR)
                Debug.Log("Runtime: Setting Odds ID to: " + _oddsId);
                #endif
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
            MelriRia.LogManager.sharedManager.LogError("Warning: problem loading json");
            _oddsBank = new Dictionary<OddsType, OddsTypeData>();
            this.loadDefaultOdds();
        }
    }
}
