/*
 * Supplies per-level symbol odds and flying sack settings for one machine. The constructor records
 * the machine's table type, machine type, wild flags and jackpot flag, then fills the odds from a
 * built-in table chosen from those values and tags it with the DEFAULT id. pollOdds sends the same
 * machine description to the server, and OnResult later replaces the odds, sack settings and id
 * from the JSON reply, falling back to the built-in table when parsing fails. getCurrentOdds,
 * getSackOdds and getOddsId return whatever the last load or reply left, so their values can
 * change after the asynchronous callback runs.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

/// <summary>
/// Current implementation fetch odds from server.
/// </summary>
public class OddService : IOddsService
{
    /// <summary>
    /// Starts as a fresh FlyingSackData and is replaced only when a reply carries sackprob.
    /// </summary>
    FlyingSackData _sackOdds;
    SpinSettings _spinSettings;
    /// <summary>
    /// Odds levels; each built-in table holds five, and a server reply holds as many as its
    /// probabilities array.
    /// </summary>
    List<OddsData> _currentOdds;
    string _oddsId;

	/// <summary>
	/// Default psudeo id to identify the fallback odds
	/// version on the server.
	/// </summary>
	readonly string DEFAULT_ODDS_ID = "DEFAULT";

    /// <summary>
    /// When false, every jackpot odd is forced to 0, in the built-in tables and in server replies
    /// alike.
    /// </summary>
    bool _hasJackpot;
    
    MelriRia.MachineTableType  _machineTableType;
    MelriRia.MachineType      _machineType;
    MelriRia.HeightConfiguration _heightConfiguration;
    
    bool _isTallWilds;
    bool _isStickyWilds;
	
	public OddService(bool hasJackpot, MelriRia.MachineTableType tableType, MelriRia.MachineType machineType, bool isTallWilds, bool isSticky, MelriRia.HeightConfiguration heightConfiguration){
		
        _hasJackpot = hasJackpot;
        _machineTableType = tableType;
        _machineType = machineType;
        _isTallWilds = isTallWilds;
        _isStickyWilds = isSticky;
        _heightConfiguration = heightConfiguration;
        
		// Runs after all flags are stored, because the table choice reads them.
		loadDefaultOdds();

        _sackOdds = new FlyingSackData();
	}

    public void loadDefaultOdds ()
    {
        // A new list is created, so callers still holding the old list keep its values.
        _currentOdds = new List<OddsData>();
        
        // Chooses by table type first, then by machine type or wild flags: 3x5 uses the sticky
        // table only with sticky wilds; 1x3 uses the classic table for CLASSIC machines; 4x5
        // prefers the MillionDollarHero table for CASCADE, then the sticky table for tall wilds;
        // 4x4x4x3x2 uses its own table only with tall wilds; every other case gets the 1x3 table.
        switch (_machineTableType) {
        case MelriRia.MachineTableType.TABLE_3X5:
            if(_isStickyWilds) {
                createOddLevelRefTable3x5_sticky(_currentOdds);
            }
            else {
                createOddLevelRefTable3x5(_currentOdds);
            }
            break;
        case MelriRia.MachineTableType.TABLE_1X3:
            if(_machineType == MachineType.CLASSIC) {
                createOddLevelRefTable1x3Classic(_currentOdds);
            }
            else {
                createOddLevelRefTable1x3(_currentOdds);
            }
            break;
        case MelriRia.MachineTableType.TABLE_4X5:
            if(_machineType == MachineType.CASCADE) {
                createOddLevelRefTableMillionDollarHero(_currentOdds);
            }
            else if(_isTallWilds) {
                createOddLevelRefTable3x5_sticky(_currentOdds);
            }
            else {
                createOddLevelRefTable1x3(_currentOdds);
            }
            break;
        case MelriRia.MachineTableType.TABLE_4X4X4X3X2:
            if(_isTallWilds) {
                createOddLevelRefTable4x4x4x3x2(_currentOdds);
            }
            else {
                createOddLevelRefTable1x3(_currentOdds);
            }
            break;
        default:
            createOddLevelRefTable1x3(_currentOdds);
            break;
        }
        // Reset on every reload, including the fallback after a failed reply.
        _oddsId = DEFAULT_ODDS_ID;
    }

    void LoadDebugOdds() {

    }
    
    /// <summary>
    /// Adds five levels with identical values to the current odds list; only the jackpot value
    /// depends on _hasJackpot.
    /// </summary>
    void createOddLevelRefTable1x3(List<OddsData> odds){
        for (int i = 0; i < 5; i++) {
            OddsData oddsData = new OddsData();
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 30);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 30);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 80);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.WILD, 16);
            
            if(_hasJackpot){
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
            }else{
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
            }
            _currentOdds.Add(oddsData);
        }
    }
    
    void createOddLevelRefTable3x5(List<OddsData> odds){
        for (int i = 0; i < 5; i++) {
            OddsData oddsData = new OddsData();
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 10);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 15);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 20);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 43);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 80);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 80);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 100);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 120);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 50);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.BONUS, 50);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.WILD, 30);
            
            if(_hasJackpot){
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
            }else{
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
            }
            odds.Add(oddsData);
        }
    }
    
    void createOddLevelRefTableMillionDollarHero(List<OddsData> odds){
        for (int i = 0; i < 5; i++) {
            OddsData oddsData = new OddsData();
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.WILD, 14);
            
            if(_hasJackpot){
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
            }else{
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
            }
            odds.Add(oddsData);
        }
    }
    
    void createOddLevelRefTable3x5_sticky(List<OddsData> odds){
        for (int i = 0; i < 5; i++) {
            OddsData oddsData = new OddsData();
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.BONUS, 15);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.WILD, 13);
            
            if(_hasJackpot){
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
            }else{
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
            }
            odds.Add(oddsData);
        }
    }
    
    void createOddLevelRefTable4x4x4x3x2(List<OddsData> odds){
        for (int i = 0; i < 5; i++) {
            OddsData oddsData = new OddsData();
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 25);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 25);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 30);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 53);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 60);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, 60);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, 65);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, 85);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.BONUS, 16);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.SCATTER, 15);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.WILD, 8);
            
            if(_hasJackpot){
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 5);
            }else{
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
            }
            odds.Add(oddsData);
        }
        // After the loop, the fourth and fifth levels (indices 3 and 4) get a wild odd of 0;
        // OnResult applies the same rule to server odds for this table type.
        odds[3].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
        odds[4].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
    }

    /// <summary>
    /// Sets only NORMAL_1 to NORMAL_5, WILD and JACKPOT, with a jackpot value of 1 instead of 5;
    /// scatter, bonus and NORMAL_6 to NORMAL_8 are not set here.
    /// </summary>
    void createOddLevelRefTable1x3Classic(List<OddsData> odds){
        
        for (int i = 0; i < 5; i++) {
            OddsData oddsData = new OddsData();
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, 1); 
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, 5);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, 40);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, 80);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, 120);
            oddsData.setOddForSymbol(OddsData.SYMBOLS.WILD, 3);
            
            if(_hasJackpot){
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 1);
            }else{
                oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
            }
            odds.Add(oddsData);
        }
    }
    
    /// <summary>
    /// The reply is handled later in OnResult, so odds read right after this call are still the
    /// previous ones.
    /// </summary>
    public void pollOdds (MelriRia.IPlayer player, int lines)
    {
        ServerRequest request = ServerRequest.createRequest();
        request.addFields(MelriRia.Reporter.makeStandardReport(player));
        request.addField("lines", lines);
        // Enums and booleans are sent by their ToString names; the wild flags go out as True or
        // False.
        request.addField("machineType", _machineType.ToString());
        request.addField("machineTableType", _machineTableType.ToString());
        
        request.addField("istallwilds", _isTallWilds.ToString());
        request.addField("isstickywilds", _isStickyWilds.ToString());
        
        request.sendRequest("getgameconstants.php", OnResult);
    }

	public string getOddsId() {
        return _oddsId;
	}

	public List<OddsData> getCurrentOdds() {
        return _currentOdds;
	}

    public FlyingSackData getSackOdds() {
    	return _sackOdds;
    }

    void OnResult(WWW www)
    {
        Debug.Log("gameConstants:" + www.text);
        try {
            // Any exception from parsing or indexing below lands in the final catch, which reloads
            // the built-in table and resets the id.
            JSONObject response = new JSONObject(www.text, false);
            JSONObject probabilities = response.GetField("probabilities");
            JSONObject sackProbabilities = response.GetField("sackprob");
            List<OddsData> odds = new List<OddsData>();

            // A missing probabilities field leaves the odds, sack settings and id unchanged and
            // only logs an error.
            if (probabilities) {
                for (int i = 0; i < probabilities.Count; i++) {
                    // Each level is a positional array: indices 0 to 7 are NORMAL_1 to NORMAL_8,
                    // then SCATTER, BONUS and WILD, and index 11 is JACKPOT, read only when the
                    // machine has a jackpot. Values arrive as floats and the int cast truncates,
                    // so 29.9 becomes 29.
                    JSONObject level = probabilities[i];
                    OddsData oddsData = new OddsData();
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_1, (int)level[0].f);
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_2, (int)level[1].f);
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_3, (int)level[2].f);
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_4, (int)level[3].f);
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_5, (int)level[4].f);
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_6, (int)level[5].f);
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_7, (int)level[6].f);
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.NORMAL_8, (int)level[7].f);
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.SCATTER, (int)level[8].f);
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.BONUS, (int)level[9].f);
                    oddsData.setOddForSymbol(OddsData.SYMBOLS.WILD, (int)level[10].f);

                    if(_hasJackpot){
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, (int)level[11].f);
                    }else{
                        oddsData.setOddForSymbol(OddsData.SYMBOLS.JACKPOT, 0);
                    }
                    odds.Add(oddsData);
                }

                // Without sackprob, the previous sack settings stay in place.
                if (sackProbabilities) {
                    _sackOdds = new FlyingSackData();
                    // A missing field makes its read throw; the catch then sets probability 0, an
                    // interval of int.MaxValue and zero win bounds, replacing any values read
                    // before the failure.
                    try {
                        _sackOdds.probability = (int)sackProbabilities.GetField("prob").f;
                        _sackOdds.minIntervalBetweenSacks = (int)sackProbabilities.GetField("interval").f;
                        _sackOdds.minWinAmount = (int)sackProbabilities.GetField("minwin").f;
                        _sackOdds.maxWinAmount = (int)sackProbabilities.GetField("maxwin").f;
                    }
                    catch (Exception) {
                        _sackOdds.probability = 0;
                        _sackOdds.minIntervalBetweenSacks = int.MaxValue;
                        _sackOdds.minWinAmount = 0;
                        _sackOdds.maxWinAmount = 0;
                    }
                }

                // The old list is replaced wholesale, and only after every level has parsed.
                _currentOdds = odds;

                // When the configuration knows the SYMBOL_1_3X3 identifier, the second level gets
                // an extra NORMAL_1 entry for that identifier with value 100; a reply with fewer
                // than two levels throws here and falls back to the defaults.
                if (_heightConfiguration.getSymbolDimensionByItemId("SYMBOL_1_3X3") != null) {
                    _currentOdds[1].setOddsForSymbol(OddsData.SYMBOLS.NORMAL_1, "SYMBOL_1_3X3", 100);
                }

                // Mirrors the built-in 4x4x4x3x2 table: levels 3 and 4 lose their wild odds.
                if (_machineTableType == MelriRia.MachineTableType.TABLE_4X4X4X3X2) {
                    _currentOdds[3].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
                    _currentOdds[4].setOddForSymbol(OddsData.SYMBOLS.WILD, 0);
                }
            }
            else {
                Debug.LogError("failed getting contants!");
            }

            // The odds id is taken only with the probabilities, so it names the table in use.
            JSONObject oddsId = response.GetField("odds_id");
            if (oddsId && probabilities) {
                _oddsId = oddsId.str;
            }
        }
        catch {
            // This catch also covers failures after the new odds were assigned, so the defaults
            // overwrite them and the id returns to DEFAULT.
            Debug.LogError("failed getting contants!");
            loadDefaultOdds();
        }
    }
}
