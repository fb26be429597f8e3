using UnityEngine;

/// <summary>
/// Description             :This file provides global access to common variables and data
/// </summary>
public class Globals {

    /// <summary>
    /// A placeholder value; leaderboard reports go to whatever board this names.
    /// </summary>
    public const string GLOBAL_LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

  
    public static float fTimeScale = 1.0f;
    #region -- Configurable Variables --

    #region -- Game Settings --

    #region -- Selectables --

    /// <summary>
    /// The value each run starts with until a menu sets another mode.
    /// </summary>
    public static EGameMode eGameMode = EGameMode.Exclusive;
    public static Helmet eSelectedHelmet=Helmet.Green;

    /// <summary>
    /// Its enum ordinal is used directly as the lap count outside practice.
    /// </summary>
    public static EGameDifficulty eGameDifficulty = EGameDifficulty.Medium;                 //Help in calculating number of laps.
    public static int m_iTotalLaps = 1;
    #endregion

    #region --Metrics --
    /// <summary>
    /// Constants here describe the track and field: the last intermediate checkpoint's number, and
    /// the size of GameInfo's car arrays.
    /// </summary>
    public const int m_iTotalCheckpoints = 2;
    public const int m_iTotalCars = 6;
    #endregion

    //currency
    public static int m_iStartingCurrency = 100;            //Staring Currency for each player.


    #region -- Buff Settings --
    
    //===========================
    //Buff multipliers for all cars.
    public static float budh_easy = 1.0f;
    public static float budh_medium = 1.6f;
    public static float budh_hard = 2.41f;
                                                        
    public static float beerMug_easy = 1.0f;
    public static float beerMug_medium = 1.6f;
    public static float beerMug_hard = 2.41f;

    public static float bird_easy = 1.0f;
    public static float bird_medium = 1.6f;
    public static float bird_hard = 2.41f;

    /// <summary>
    /// The easy value is far above the medium and hard values, unlike the other buffs where easy is
    /// lowest.
    /// </summary>
    public static float beerBottle_easy = 55.0f;
    public static float beerBottle_medium = 1.70f;
    public static float beerBottle_hard = 2.10f;
    #endregion

    public static string GetStringForDifficultyEnum(  EGameDifficulty eVal) {
        switch(eVal) {
        case        EGameDifficulty.Easy   : return "EASY";
        case        EGameDifficulty.Medium : return "MEDIUM";
        case        EGameDifficulty.Hard   : return "HARD";  
        // Infinite and any other value fall through to "EASY".
        default                            : return "EASY";
        }
    }

    //==========================
    #endregion

    #region -- Hud Settings --


    #region -- Nitro Settings --

    public const float NOSTime = 4.0f;              //Applying nitro for 4 seconds at a go.
    #endregion

    #endregion
    #endregion
    #region -- Runtime Variables --
    public static bool ApplicationAlive = false;

    /// <summary>
    /// All members are static, so the _CurrentPlayer instance holds no data of its own.
    /// </summary>
    public struct PlayerDetails
    {
        public static string PlayerName = "You";
        public static int PlayerAge;
        public static double PlayerMobile;
        public static string EmailID;
        public static string City;
        public static string Profession;
         
    }
        
    #endregion

    //-----------------------------------------------
    public static ESelectedTrack eSelectedTrack;
    //-------------------------------------

    public static bool bMusicFlag;
    public static bool bSFXFlag;

    public static bool bAutoAccelerationFlag;
    public static PlayerDetails _CurrentPlayer;

    public static int CurrencyInHand;
}
