/*
 * Keeps the player's persistent statistics in two static arrays, one slot per member of
 * EPlayerStatsReplacable and EPlayerStatsIncremental, mirrored in PlayerPrefs under GameStat_ plus
 * the member's name. Start allocates and loads the arrays and keeps this object across scene
 * loads, so it must run before any update or getter call. Values reach disk only when
 * PlayerPrefs.Save runs.
 */
using UnityEngine;

public class GlobalStatsManager : MonoBehaviour {

    public static float[] fPlayerStatReplacable;

    public static int[] iPlayerStatIncremental;  

   
	// Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        fPlayerStatReplacable = new float[System.Enum.GetValues(typeof(EPlayerStatsReplacable)).Length];
        iPlayerStatIncremental = new int[System.Enum.GetValues(typeof(EPlayerStatsIncremental)).Length];
        LoadPlayerStats();
	}
    void OnLevelWasLoaded(int level)
    {
    }
    public void LoadPlayerStats() {

        
        
        for(int i = 0; i < fPlayerStatReplacable.Length; i++) {
            // A stat with no stored key keeps the default 0.
            if(PlayerPrefs.HasKey("GameStat_"+ System.Enum.GetName(typeof(EPlayerStatsReplacable), i))) {
                fPlayerStatReplacable[i] = PlayerPrefs.GetFloat("GameStat_"+ System.Enum.GetName(typeof(EPlayerStatsReplacable), i));
            }
        }
        for(int i = 0; i < iPlayerStatIncremental.Length; i++) {
            if(PlayerPrefs.HasKey("GameStat_"+ System.Enum.GetName(typeof(EPlayerStatsIncremental), i))) {
                iPlayerStatIncremental[i] = PlayerPrefs.GetInt("GameStat_"+ System.Enum.GetName(typeof(EPlayerStatsIncremental), i));
            }
        }
    }


    public void UpdateStatValueReplacable(int statIndex, float value, int position= 6)
    {

       
        // Keeps the largest value seen: a stored 90 is replaced by 95 but not by 80, and an equal
        // value is written again.
        if(value >= fPlayerStatReplacable[statIndex]) {
            fPlayerStatReplacable[statIndex] = value;
            PlayerPrefs.SetFloat ("GameStat_"+ System.Enum.GetName(typeof(EPlayerStatsReplacable), statIndex), value);
            // On Android and iOS the value, cut to a whole number, goes to the one global
            // leaderboard, whichever stat it is.
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                // Report score
                Social.ReportScore((long)value, Globals.GLOBAL_LEADERBOARD_ID, success => { });
            }
        }
        
        // Only the race time stat with positions 0 to 2 bumps the first, second or third place
        // counter; the default 6 never counts.
        if(statIndex == (int)EPlayerStatsReplacable.RaceTime && position < 3) {
            switch (position) {
                case 0 :UpdateIncrementStatValue(0);
                break;
                case 1: UpdateIncrementStatValue(1);
                break;
                case 2: UpdateIncrementStatValue(2);
                break;
            }
        }
    }

    public void UpdateIncrementStatValue(int statIndex) {
        // Increments the count in memory and writes the new count to PlayerPrefs at once.
        ++iPlayerStatIncremental[statIndex];
        PlayerPrefs.SetInt("GameStat_"+ System.Enum.GetName(typeof(EPlayerStatsIncremental), statIndex), iPlayerStatIncremental[statIndex]);
    }
    public void SaveStatsToDisk() {
        PlayerPrefs.Save();
    }
    public float GetStatValueOfReplacableStat(EPlayerStatsReplacable plyerStat)
    { 
        // Indexes by the enum's integer value; this works only after Start has allocated the
        // arrays.
        return fPlayerStatReplacable[(int)plyerStat];
    }

    public int GetStatValueOfIncrementalStat(EPlayerStatsIncremental plyerStat)
    {
        return iPlayerStatIncremental[(int)plyerStat];
    }

}
