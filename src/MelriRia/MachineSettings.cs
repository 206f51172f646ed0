/*
 * Loads a machine's configuration from XML into MachineSettingsData and exposes it through the
 * read-only properties of the MachineSettings component. Deserialize reads the MachineSettings
 * text asset through ResourceManager while playing, or reads
 * Assets/Content/<tag>/MachineSettings.xml in the editor. It then copies the jackpot flag and
 * machine type into HeightConfiguration, which needs both to build its symbol list. Most
 * properties read data directly, so they can only be used after data has been set by Deserialize
 * or the setter. The nested serializable classes describe jackpot timing, symbol sprites, symbol
 * heights and reel limits, effects and bonus options.
 */
namespace MelriRia {
  using UnityEngine;
  using System.Collections.Generic;
  using System;
  using System.Xml.Serialization;
  using System.IO;

  /// <summary>
  /// The inspector field _machineTag chooses both the resource name passed to ResourceManager and
  /// the editor folder under Assets/Content.
  /// </summary>
  public class MachineSettings : MonoBehaviour, IMachineSettings{
    public MachineSettingsData data{ get{return _data;} set{ _data = value;} }
    [SerializeField]
    string _machineTag;
    MachineSettingsData _data;
    /// <summary>
    /// Fixed grid sizes for each table type. reelLengths holds the row count of each reel, so
    /// FIVE_STEPPED is a 4-row, 5-column table whose reels hold 4, 4, 4, 3 and 2 rows.
    /// GetMachineTableDimensions indexes this dictionary directly, so a MachineTableType missing
    /// here throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<MachineTableType,MachineTableDimensions> machineTableDictionary =
      new Dictionary<MachineTableType,MachineTableDimensions> ()
      {
      {
        MachineTableType.FIVE,
        new MachineTableDimensions ()
        {
          numOfRows = 3, numOfColumns = 5, reelLengths = new List<int>(){3,3,3,3,3}
        }
      },
      {
        MachineTableType.FIVE_TALL,
        new MachineTableDimensions ()
        {
          numOfRows = 4, numOfColumns = 5, reelLengths = new List<int>(){4,4,4,4,4}
        }
      },
      {
        MachineTableType.THREE,
        new MachineTableDimensions ()
        {
          numOfRows = 3, numOfColumns = 3, reelLengths = new List<int>(){3,3,3}
        }
      },
      {
        MachineTableType.THREE_WILDS,
        new MachineTableDimensions ()
        {
          numOfRows = 1, numOfColumns = 3, reelLengths = new List<int>(){1,1,1}
        }
      },
      {
        MachineTableType.FIVE_STEPPED,
        new MachineTableDimensions ()
        {
          numOfRows = 4, numOfColumns = 5, reelLengths = new List<int>(){4,4,4,3,2}
        }
      }
      };
    public bool SHOULD_AUTO_RAISE_BET{ get{return data.should_auto_raise_bet;} }
    public bool ENABLE_STICKY_WILDS{ get{ return data.enableStickyWilds;} }
    /// <summary>
    /// Stop-spin is reported as off whenever any regular or wild symbol is taller than one row,
    /// even if the XML enables it.
    /// </summary>
    public bool ENABLE_STOP_SPIN{ get{return data.enableStopSpin && !data.heightConfiguration.hasTall();} }
    public bool ENABLE_FLYING_SACK{ get{return data.enableFlyingSack;} }
    public int LOWEST_BONUS_DENOMINATION{ get{return data.lowestBonusDenomination;} }
    public MachineType MACHINE_TYPE{ get{return data.machineType;} }
    public LineQuantity NUMBER_OF_LINES{ get{return data.numberOfLines;} }
    public JackpotConfiguration JACKPOT_CONFIGURATION{ get{return data.jackpotConfiguration;} }
    /// <summary>
    /// Each read first clamps regular and wild heights to at least 1, so a 0 or negative height
    /// from the XML reaches callers as 1. The clamp changes the stored data itself.
    /// </summary>
    public HeightConfiguration HEIGHT_CONFIGURATION{get{data.heightConfiguration.makeSureSizeIsPositive();return data.heightConfiguration;}}
    public SpecialEffectsConfiguration SpecialEffects{get{
        return data.specialEffects;}}
    public BonusConfiguration BONUS_CONFIGURATION { get{return data.bonusConfiguration;}}
    public MachineTableType MACHINE_TABLE_TYPE{ get{return data.machineTableType;} }
    public string MACHINE_TAG{ get{ return _machineTag;} set{ _machineTag = value;} }
    public List<int> SYMBOL_ODDS_LIST { get{ return data.SymbolOdds;} }
    public SymbolSpritesDefinitions SYMBOL_SPRITES_DEFINITIONS { get{return data.symbolSpritesDefinitions;} }
    /// <summary>
    /// Computed on each read from the current machineTableType, so a new data object takes effect
    /// at once.
    /// </summary>
    public MachineTableDimensions MACHINE_TABLE_DIMENSIONS { get{return GetMachineTableDimensions();} }
    public List<int> GetPossibleBets(int level){
      return LevelComponent.getBetsUnlockedForLevel(level);
    }
    public bool HAS_REEL_SPIN_SOUND{ get{ return data.hasReelSpinSound;} }
    public bool HAS_SCATTER_SOUND{ get{ return data.hasScatterSound;} }
    public bool HAS_SPIN_START_SOUND{ get{ return data.hasSpinStartSound;} }
    public MachineTableDimensions GetMachineTableDimensions(){
      return machineTableDictionary[data.machineTableType];
    }
    /// <summary>
    /// Reads the raw wild height without the clamping done by HEIGHT_CONFIGURATION; a height of 2
    /// or more returns true.
    /// </summary>
    public bool IsTallWilds(){
      return 1 < data.heightConfiguration.wildDimensions.height;
    }
    /// <summary>
    /// Writes the current data over Assets/Content/&lt;tag&gt;/MachineSettings.xml, the same file
    /// that Deserialize reads outside play mode.
    /// </summary>
    public void Serialize(){
      XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));
      string settingsPath = string.Format("Assets/Content/{0}/MachineSettings.xml", _machineTag);
      StreamWriter writer = new StreamWriter(settingsPath);
      serializer.Serialize(writer, data);
      writer.Close();
    }
    public void Deserialize(){
      XmlSerializer serializer = new XmlSerializer(typeof(MachineSettingsData));
      // While playing, the XML comes from ResourceManager. If no asset is found, data keeps its
      // previous value and the setup calls at the end are skipped.
      if(Application.isPlaying){
        TextAsset res = ResourceManager.sharedManager.LoadTextAsset("MachineSettings", _machineTag);
        if(res == null){
          return;
        }
        StringReader reader = new StringReader(res.text);
        this.data = (MachineSettingsData)serializer.Deserialize(reader);
      }
      else{
        // Outside play mode the file is read straight from the project folder. A missing file
        // throws, and the using block closes the reader either way.
        string settingsPath = string.Format("Assets/Content/{0}/MachineSettings.xml", _machineTag);
        using(StreamReader reader = new StreamReader(settingsPath)) {
          this.data = (MachineSettingsData)serializer.Deserialize(reader);
        }
      }
      // The jackpot flag and machine type in HeightConfiguration are private fields, which
      // XmlSerializer does not fill. They are copied in here so that getFullSymbolDimensionList
      // filters symbols correctly; until this runs they hold their type defaults.
      data.heightConfiguration.setHasJackpot(data.jackpotConfiguration.hasJackpot);
      data.heightConfiguration.setMachineType(data.machineType);
    }
  }

  /// <summary>
  /// XmlSerializer creates this object and then sets only the elements present in the XML. A
  /// missing element therefore keeps its initializer: 25 for lowestBonusDenomination, TWENTY_FIVE
  /// lines and stop-spin enabled.
  /// </summary>
  [System.Serializable]
  public class MachineSettingsData{
    public string machineTag;
    public JackpotConfiguration jackpotConfiguration;
    public MachineType machineType;
    public HeightConfiguration heightConfiguration;
    public SpecialEffectsConfiguration specialEffects;
    public BonusConfiguration bonusConfiguration;
    public bool should_auto_raise_bet;
    public bool enableFlyingSack;
    public bool enableStickyWilds;
    public int lowestBonusDenomination = 25;
    public LineQuantity numberOfLines = LineQuantity.TWENTY_FIVE;
    public MachineTableType machineTableType;
    public bool enableStopSpin = true;
    public bool hasReelSpinSound;
    public bool hasScatterSound;
    public bool hasSpinStartSound;
    public List<int> SymbolOdds;
    public SymbolSpritesDefinitions symbolSpritesDefinitions;
  }

  [System.Serializable]
  public class JackpotConfiguration{
    public bool hasJackpot;
    public int initialJackpot;
    public float jackpotPeekIntervalSeconds;
    public float jackpotRiseIntervalSeconds;
    public int jackpotRisePerTick;
  }

  [System.Serializable]
  public class SymbolSpritesDefinitions{
    public List<SymbolSpriteNames> symbolsList;
    /// <summary>
    /// Finds the first entry for the symbol by a linear search of symbolsList. When no entry
    /// matches, it logs an error naming the symbol.
    /// </summary>
    public List<string> GetSymbolSpriteNames(OddsData.SYMBOLS symbol){
      SymbolSpriteNames result = symbolsList.Find (item => item.symbol == symbol);

      if (result == null) {
        Debug.LogError ("Could not find sprite name for:" + symbol);
      }

      return result.spriteNames;
    }
    /// <summary>
    /// Same lookup as GetSymbolSpriteNames but returns the tall variants, and logs nothing when the
    /// symbol is absent.
    /// </summary>
    public List<string> GetTallSymbolSpriteNames(OddsData.SYMBOLS symbol){
      SymbolSpriteNames result = symbolsList.Find (item => item.symbol == symbol);

      return result.tallSpriteNames;
    }
  }

  [System.Serializable]
  public class SymbolSpriteNames{
    public OddsData.SYMBOLS symbol;
    public List<string> spriteNames;
    public List<string> tallSpriteNames;
  }

  [System.Serializable]
  public class HeightConfiguration{
    /// <summary>
    /// Extra symbols from the XML. They may be null, and getFullSymbolDimensionList checks for that
    /// before adding them.
    /// </summary>
    public List<SymbolDimensions> addedSymbols;

    /// <summary>
    /// Eight 1x1 regular symbols by default. getSizesInArray copies their heights by array
    /// position, so slot i takes element i whatever its symbolIdentifier is.
    /// </summary>
    public SymbolDimensions[] regularSymbols = new SymbolDimensions[]{
      new SymbolDimensions ("NORMAL_1", 1, 1, OddsData.SYMBOLS.NORMAL_1),
      new SymbolDimensions ("NORMAL_2", 1, 1, OddsData.SYMBOLS.NORMAL_2),
      new SymbolDimensions ("NORMAL_3", 1, 1, OddsData.SYMBOLS.NORMAL_3),
      new SymbolDimensions ("NORMAL_4", 1, 1, OddsData.SYMBOLS.NORMAL_4),
      new SymbolDimensions ("NORMAL_5", 1, 1, OddsData.SYMBOLS.NORMAL_5),
      new SymbolDimensions ("NORMAL_6", 1, 1, OddsData.SYMBOLS.NORMAL_6),
      new SymbolDimensions ("NORMAL_7", 1, 1, OddsData.SYMBOLS.NORMAL_7),
      new SymbolDimensions ("NORMAL_8", 1, 1, OddsData.SYMBOLS.NORMAL_8)
    };
    /// <summary>
    /// Public, so the XML can change the wild's height, which hasTall, IsTallWilds and stop-spin
    /// all read.
    /// </summary>
    public SymbolDimensions wildDimensions = new SymbolDimensions ("WILD", 1, 1, OddsData.SYMBOLS.WILD);
    /// <summary>
    /// Scatter, bonus and jackpot dimensions are private, so XmlSerializer never sets them and they
    /// keep these 1x1 values.
    /// </summary>
    SymbolDimensions scatterDimensions = new SymbolDimensions ("SCATTER", 1, 1, OddsData.SYMBOLS.SCATTER);
    SymbolDimensions bonusDimensions = new SymbolDimensions ("BONUS", 1, 1, OddsData.SYMBOLS.BONUS);
    SymbolDimensions jackpotDimensions = new SymbolDimensions ("JACKPOT", 1, 1, OddsData.SYMBOLS.JACKPOT);
    public bool useTallWilds;
    MachineType machineType;
    bool hasJackpot;

    public void setHasJackpot(bool hasJackpot){
      this.hasJackpot = hasJackpot;
    }
    public void setMachineType(MachineType machineType){
      this.machineType = machineType;
    }
    /// <summary>
    /// Scatter, bonus, jackpot and added symbols are not clamped; only regular and wild heights are
    /// raised to at least 1.
    /// </summary>
    public void makeSureSizeIsPositive(){
      for(int i = 0; i < regularSymbols.Length; i++){
        regularSymbols[i].height = Mathf.Max(1, regularSymbols[i].height);
      }
      wildDimensions.height = Mathf.Max(1, wildDimensions.height);
    }
    /// <summary>
    /// Builds a 12-slot height table indexed by symbol enum value. Regular symbols fill slots by
    /// position, and scatter, bonus, wild and jackpot fill the slots of their enum values, so those
    /// values and the regular count must stay below 12. Slots that are not written stay 0.
    /// </summary>
    public int[] getSizesInArray(){
      int[] res = new int[12];
      for(int i = 0; i < regularSymbols.Length; i++){
        res[i] = regularSymbols[i].height;
      }
      res[(int)OddsData.SYMBOLS.SCATTER] = scatterDimensions.height;
      res[(int)OddsData.SYMBOLS.BONUS] = bonusDimensions.height;
      res[(int)OddsData.SYMBOLS.WILD] = wildDimensions.height;
      res[(int)OddsData.SYMBOLS.JACKPOT] = jackpotDimensions.height;
      return res;
    }
    /// <summary>
    /// Only regular and wild heights count here; scatter, bonus, jackpot and added symbols are
    /// ignored.
    /// </summary>
    public bool hasTall(){
      for(int i = 0; i < regularSymbols.Length; i++){
        if(1 < regularSymbols[i].height){
          return true;
        }
      }
      if(1 < wildDimensions.height){
        return true;
      }
      return false;
    }
    /// <summary>
    /// The order is fixed: jackpot (when enabled), then scatter, wild and bonus (except on CLASSIC
    /// machines), then added symbols, then regular ones. The lookups below return the first match,
    /// so an added symbol with a regular symbol's item id or type hides that regular entry.
    /// </summary>
    public List<SymbolDimensions> getFullSymbolDimensionList(){
      List<SymbolDimensions> dims = new List<SymbolDimensions>();
      if(hasJackpot){
        dims.Add(jackpotDimensions);
      }
      if(machineType != MachineType.CLASSIC){
        dims.Add(scatterDimensions);
        dims.Add(wildDimensions);
        dims.Add(bonusDimensions);
      }
      if(addedSymbols != null){
        dims.AddRange(addedSymbols);
      }
      dims.AddRange(regularSymbols);
      return dims;
    }
    /// <summary>
    /// Returns null when no symbol in the filtered list has this item id, for example the jackpot
    /// on a machine without one.
    /// </summary>
    public SymbolDimensions getSymbolDimensionByItemId(string itemId){
      foreach(SymbolDimensions dim in getFullSymbolDimensionList()){
        if(dim.itemIdentifier == itemId){
          return dim;
        }
      }
      return null;
    }
    public string getDefaultIdentifierForType(OddsData.SYMBOLS type){
      foreach(SymbolDimensions dim in getFullSymbolDimensionList()){
        if(dim.symbolIdentifier == type){
          return dim.itemIdentifier;
        }
      }
      return null;
    }
    /// <summary>
    /// Starts from 0, so heights of 0 or less never raise the result. It scans the filtered list,
    /// so a tall jackpot counts only when hasJackpot was set.
    /// </summary>
    public int getMaxSymbolHeight(){
      int res = 0;
      foreach(SymbolDimensions dim in getFullSymbolDimensionList()){
        if(res < dim.height){
          res = dim.height;
        }
      }
      return res;
    }
  }

  [System.Serializable]
  public class SymbolDimensions{
    public SymbolDimensions(string itemIdentifier, int width, int height, OddsData.SYMBOLS symbolIdentifier){
      this.itemIdentifier = itemIdentifier;
      this.symbolIdentifier = symbolIdentifier;
      this.height = height;
      this.width = width;
    }
    /// <summary>
    /// Parameterless constructor needed by XmlSerializer. It leaves itemIdentifier null and takes
    /// height, width and odds of 1 from the field initializers.
    /// </summary>
    public SymbolDimensions(){

    }
    public string itemIdentifier;
    public OddsData.SYMBOLS symbolIdentifier;
    public int height = 1, width = 1, odds = 1;
    [System.ComponentModel.DefaultValue(0)]
    public List<int> specificReelsList = new List<int>();

    /// <summary>
    /// False for the default empty list; any entry makes it true.
    /// </summary>
    public bool isLimitedToSpecificReels{
      get{return 0 < specificReelsList.Count;}
    }
  }

  [System.Serializable]
  public class SpecialEffectsConfiguration{
    public bool animateSymbolsOnWin;
    public bool scatterTorches = true;
  }

  [System.Serializable]
  public class BonusConfiguration{
    public bool fixedOptionBonus;
    public FixedOptionBonusType fixedOptionBonusType;
  }
}
