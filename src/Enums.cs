/// <summary>
/// Description             : Enumerations shared by the game's scripts.
/// </summary>

public enum EGameMode {
    Practice,
    QuickMatch,
    Exclusive,
    Singleplayer
}

/// <summary>
/// The ordinal is the lap count and the award multiplier, so Easy, Medium and Hard must stay 1, 2
/// and 3.
/// </summary>
public enum EGameDifficulty {
    Easy = 1,
    Medium,
    Hard,
    Infinite
}

public enum ECheckpointType {
    StartingPoint,
    Intermediate
}

public enum ESelectedTrack {
    BudhCircuit,
    BeerMug,
    BeerBottle,
    Bird
}

/// <summary>
/// Each name is also the Resources path of the helmet's texture.
/// </summary>
public enum Helmet {
    Green
}

/// <summary>
/// Stats that a larger value replaces; the ordinal is the stat's index in GlobalStatsManager.
/// </summary>
public enum EPlayerStatsReplacable {
    LapTime,
    RaceTime
}

/// <summary>
/// Stats counted up by one; GlobalStatsManager uses the finishing position as the index.
/// </summary>
public enum EPlayerStatsIncremental {
    FirstPlace,
    SecondPlace,
    ThirdPlace
}

public enum LeaderboardIDs {
    BuddhCircuitEasy,
    BuddhCircuitMedium,
    BuddhCircuitHard,
    BirdCircuitEasy,
    BirdCircuitMedium,
    BirdCircuithard,
    BeerMugCircuitEasy,
    BeerMugCircuitMedium,
    BeerMugCircuitHard,
    BeerBottleCircuitEasy,
    BeerBottleCircuitMedium,
    BeerBottleCircuitHard
}

/// <summary>
/// Values double as indexes into UIScreensHandler's screens, so the inspector array must follow
/// this order.
/// </summary>
public enum UIMenuScreen {
    HUD,
    PauseScreen,
    GameOverScreen
}
