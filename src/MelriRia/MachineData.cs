/*
 * Keeps one machine's jackpot value in PlayerPrefs, under a key built from the machine name. The
 * constructor starts from INITIAL_DEFAULT_JACKPOT and then load replaces it only when a stored
 * value exists. Every assignment to Jackpot writes through save, which stores the value with
 * Tools.setLong and then flushes PlayerPrefs, so no separate save call is needed after a change.
 */
namespace MelriRia {
  using UnityEngine;

  public class MachineData : IMachineData {
    private long jackpot;
    public const long INITIAL_DEFAULT_JACKPOT = 1000000L;
    public static readonly string JACKPOT_ENTRY_TAG = "jackpot";
    string machineName;
    public long Jackpot{get{return jackpot;} set{
        jackpot = value;
        save();
      }
    }
    public MachineData(string machineName){
      this.machineName = machineName;
      this.jackpot = INITIAL_DEFAULT_JACKPOT;
      load();
    }
    public bool hasJackpotBeenSet(){
      if(PlayerPrefs.HasKey(getMachineKey(JACKPOT_ENTRY_TAG))){
        return true;
      }
      return false;
    }
    public void save(){
      Tools.setLong(getMachineKey(JACKPOT_ENTRY_TAG), jackpot);
      PlayerPrefs.Save();
    }
    /// <summary>
    /// A machine named "Reels" uses the key "Reels_jackpot". Two instances built with the same name
    /// read and write the same stored jackpot.
    /// </summary>
    private string getMachineKey(string key){
      return machineName+"_"+key;
    }
    public void load(){
      if(PlayerPrefs.HasKey(getMachineKey(JACKPOT_ENTRY_TAG))){
        jackpot = Tools.getLong(getMachineKey(JACKPOT_ENTRY_TAG));
      }
      Debug.Log("Machine "+machineName+" data loaded");
    }
  }
}
