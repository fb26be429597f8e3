/*
 * Runs one race scene. At start it sets up cameras, HUD labels, nitro pickups and AI cars for the
 * selected game mode, scales every waypoint's arrival speed and braking distance by difficulty,
 * and sets the lap count. Each frame it ranks the vehicles by distance from the last waypoint and
 * refreshes the time, position, speed and lap labels. Checkpoints report crossings through
 * CheckpointReached, which advances laps, writes stats to GlobalStatsManager and, when the human
 * finishes, fills in times for unfinished AI cars and opens the game-over screen. Brake,
 * hand-brake and rear-camera events from GameEventHandler drive the brake light and camera
 * switching.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Description         : This class is the root for HUD update and storing
///                       main informations about the game.
/// </summary>
public class GameInfo : MonoBehaviour {

    [Space(30)]
    public Material Driver;
    /// <summary>
    /// Every car in the scene, the human included. Start copies their transforms into
    /// carTransforms, and CheckpointReached looks up the crossing car here by name and tag.
    /// </summary>
    public Players[]    allPlayers;
    [HideInInspector]
    public List<Players> _PlayersListOnGameOver;
    /// <summary>
    /// Nitro pickups. They are hidden in Practice and QuickMatch, and shown again each time the
    /// human completes a lap in Exclusive mode.
    /// </summary>
    public GameObject[] NitroObjects;
    public UIScreensHandler m_cScreenHandler;
    public GameObject wayPointsGO;
    public HUDHandler hud;
    /// <summary>
    /// False during the countdown in non-Practice modes until StartRace sets it; true at once in
    /// Practice.
    /// </summary>
    public bool IsRaceStarted;
    public Players m_HumanPlayer;
    public Camera GameCamera;
    public Camera RearCamera;
    public Camera FPSCamera;
    /// <summary>
    /// Its _Color2 is the brake/nitro light colour, written by both BrakesApplied and NosApplied.
    /// </summary>
    public Material m_HumanCarMaterial;

    public int[] iRank;                                     // Containst information about ranks for ai cars and human player.
    public VehicleAI[] vehicleAI;                           // List of all vehicleAi
    private float[] fCarDistances;                          // Container to store sorted distances of vehicles from last waypoint
    private Transform[]    carTransforms;                   // List of transform component of vehicles
    private List<WayPoint> wayPointsList;                   // List of WayPoints
    private GameTime gameTime;                              // Component responsible for handling gametime
    public LensFlare brakeLightLensFlare;                  // Lens flare for the brake light of game controller.
    public GameObject m_MiniMap;

    private Camera currentCamera;                           // Reference to the current camera showing the player's car
    private bool bDriverCam;                                // Whether the car is toggelled to driver head camera.
    
    
    /// <summary>
    /// Once set, CheckpointReached ignores every later crossing.
    /// </summary>
    private bool bGameOver=false; 
    private WayPoint[] potentialWaypoints;
    /// <summary>
    /// Null when the scene has no object named GlobalStatsManager, and every stat write is then
    /// skipped.
    /// </summary>
    private GlobalStatsManager m_cGlobalStatsManager;


    void Awake() {
        Application.targetFrameRate = 30;
    
    }

    void Start() {
        

        GameObject m_CGlobalStatsGO = GameObject.Find("GlobalStatsManager");
        if (m_CGlobalStatsGO != null)
        {
            m_cGlobalStatsManager = m_CGlobalStatsGO.GetComponent<GlobalStatsManager>();
        }
        currentCamera = GameCamera;

        _PlayersListOnGameOver = new List<Players>();
        m_cScreenHandler.ShowMenu(UIMenuScreen.HUD);
        // Reuses a GameTime already on this object or adds one; its clock stays stopped until
        // StartRace.
        gameTime = gameObject.GetComponent<GameTime>();
        //For now rear camera is OFF
        RearCamera.gameObject.SetActive(false);
        FPSCamera.gameObject.SetActive(false);
        if (gameTime == null) {
            gameTime = gameObject.AddComponent<GameTime>();
        }
        
        Shader.SetGlobalFloat("fPlaneLoc",0.02f);
        switch(Globals.eGameMode) {
        // Practice is a solo run: AI cars tagged AICars are turned off, nitros are hidden, and the
        // position, time and NOS controls are removed. The lap label shows only for three laps or
        // fewer. Exclusive mode needs no changes here.
        case EGameMode.Practice               :  for(int i = 0; i < allPlayers.Length; i++) {
                                                    if(allPlayers[i].gameObject != null && allPlayers[i].gameObject.tag == "AICars") {
                                                        allPlayers[i].gameObject.SetActive(false);
                                                    }
                                                }
                                                foreach(GameObject go in NitroObjects) {
                                                     if(go != null) {
                                                         go.SetActive(false);
                                                     }
                                                }
                                                hud.TogglePositionLabel(false);
                                                hud.ToggleTimeLabel(false);
                                                if(Globals.m_iTotalLaps > 3) {
                                                    hud.ToggleLapLabel(false);    
                                                } else {
                                                    hud.ToggleLapLabel(true);
                                                }
                                                hud.ToggleNosBtn(false);
                                                break;
        // QuickMatch keeps the AI cars but has no nitro.
        case EGameMode.QuickMatch             :  hud.ToggleNosBtn(false);
                                                foreach(GameObject go in NitroObjects) {
                                                     if(go != null) {
                                                         go.SetActive(false);
                                                     }
                                                }
                                                break;
        }
        // Sized by Globals.m_iTotalCars; more vehicleAI entries than that would overflow
        // CalculateRanks.
        iRank 			= new int[Globals.m_iTotalCars];
        fCarDistances 		= new float[Globals.m_iTotalCars];                         
        

        // Outside Practice, the HUD coroutine runs the countdown lights and the race waits for
        // StartRace; Practice starts driving at once.
        if (Globals.eGameMode != EGameMode.Practice)
        {
            hud.StartCoroutine("ShowContdownLights", 1.0f);
            IsRaceStarted = false;
        }
        else
        {
            IsRaceStarted = true;
        }

        //Converting waypoints to normal list for easy access.
        if (wayPointsGO != null) {
            // wayPointsGO must be assigned, because the difficulty loop below walks wayPointsList.
            potentialWaypoints = wayPointsGO.GetComponentsInChildren<WayPoint>();
            wayPointsList = new List<WayPoint>();
            foreach(WayPoint wp in potentialWaypoints) {
                wayPointsList.Add(wp);
            }
        }
        switch(Globals.eGameDifficulty) {
        // Edits the scene's WayPoint components in place. Easy halves ArrivalSqSpeed and scales
        // ArrivalSqDistToApplyBrake by 1.5, so 400 becomes 200 and 100 becomes 150. Medium uses
        // 0.75 and 1.25, and Hard and Infinite keep the authored values.
        case EGameDifficulty.Easy       :       foreach(WayPoint wp in wayPointsList) {
                                                        wp.ArrivalSqSpeed = wp.ArrivalSqSpeed * 0.5f;
                                                        wp.ArrivalSqDistToApplyBrake = wp.ArrivalSqDistToApplyBrake * 1.5f;
                                                }
                                                break;
        case EGameDifficulty.Medium     :       foreach(WayPoint wp in wayPointsList) {
                                                        wp.ArrivalSqSpeed = wp.ArrivalSqSpeed * 0.75f;
                                                        wp.ArrivalSqDistToApplyBrake = wp.ArrivalSqDistToApplyBrake * 1.25f;
                                                }
                                                break;
        case EGameDifficulty.Hard       :       foreach(WayPoint wp in wayPointsList) {
                                                        wp.ArrivalSqSpeed = wp.ArrivalSqSpeed * 1.0f;
                                                        wp.ArrivalSqDistToApplyBrake = wp.ArrivalSqDistToApplyBrake * 1.0f;
                                                }
                                                break;
       case EGameDifficulty.Infinite    :       foreach(WayPoint wp in wayPointsList) {
                                                        wp.ArrivalSqSpeed = wp.ArrivalSqSpeed * 1.0f;
                                                        wp.ArrivalSqDistToApplyBrake = wp.ArrivalSqDistToApplyBrake * 1.0f;
                                                }
                                                break;
       }
        if (Globals.eGameMode != EGameMode.Practice)
        {
            // The lap count is the difficulty's enum value, or zero if that value is above 3; a
            // value of 2 gives two laps. Practice keeps whatever m_iTotalLaps already holds.
            int diff = (int)Globals.eGameDifficulty;
            if (diff > 3) {
                Globals.m_iTotalLaps = 0;
            } else {
                Globals.m_iTotalLaps = diff;
            }
        }
	
        // Sized by Globals.m_iTotalCars; one more non-null player would overflow this array.
        carTransforms = new Transform[Globals.m_iTotalCars];
        //Initializing the car transforms ...
        int k = 0;
        // Copies the non-null players' transforms in order with no gaps, so an index in
        // carTransforms need not match the same index in allPlayers.
        for(int i = 0; i < allPlayers.Length; i++) {
            if (allPlayers[i].gameObject != null) {
                carTransforms[k] = allPlayers[i].gameObject.transform;
                k++;
            }
        }

        // Loads the helmet texture from Resources by the enum member's name and puts it on the
        // driver material.
        Driver.mainTexture=(Texture)Resources.Load(""+Globals.eSelectedHelmet);


    }

    /// <summary>
    /// OnEnable runs before Start, so UI events raised at any time while this object is enabled
    /// reach it. Brake and hand brake share one handler.
    /// </summary>
    void OnEnable() {
        GameEventHandler.OnRearCam += ToggleRearViewCam;
        GameEventHandler.OnBrake += BrakesApplied;
        GameEventHandler.OnHandBrake += BrakesApplied;
    }

    /// <summary>
    /// The static events hold a reference to this instance; removing the handlers stops them firing
    /// on a disabled or destroyed component.
    /// </summary>
    void OnDisable() {
        GameEventHandler.OnRearCam -= ToggleRearViewCam;
        GameEventHandler.OnBrake -= BrakesApplied;
        GameEventHandler.OnHandBrake -= BrakesApplied;
    }

    void Update() {

        // HUD label's update ...

        if (Globals.eGameMode != EGameMode.Practice) {
            // Ranking and the time and position labels are skipped in Practice, where those labels
            // are hidden.
            CalculateRanks();
            hud.TimeLabel.text      = FormatTimeInMinutes(gameTime.GameTimeValue);
            // CurrentPosition is zero-based, so the leader shows 1.
            hud.PositionLabel.text  = (m_HumanPlayer.CurrentPosition + 1) + "" ;
        }
        
        // The cast applies before the multiply: a speed of 12.9 is cut to 12 and shown as 36.
        hud.SpeedoLabel.text = "" + (int)m_HumanPlayer.gameObject.GetComponent<Rigidbody>().velocity.magnitude * 3;
        hud.LapLabel.text       = "" + (m_HumanPlayer.CurrentLap + 1) + " / " + Globals.m_iTotalLaps;
    }

	void OnApplicationQuit()
	{
		// Flushes the stats that GlobalStatsManager wrote with PlayerPrefs.SetFloat and SetInt.
		PlayerPrefs.Save();
	}

    /// <summary>
    /// Returns GameCamera or FPSCamera, whichever ToggleRearViewCam last turned on.
    /// </summary>
    public Camera GetCurrentCamera() {
        return currentCamera;
    }
    /// <summary>
    ///  When the brakes are applied we need to turn on the brake lights
    /// Also we set the camera on which brake/nos lense fare needs to be shown.
    /// </summary>
    /// <param name="val"></param>
    void BrakesApplied(float val) {
        // Only a value of exactly 1.0 lights the brake, with a red material colour and a red
        // flare. Any other value, such as 0.5, sets white and hides the flare. Brake, hand brake
        // and NosApplied all write the same colour and flare, so the latest call wins.
        if(val == 1.0f)
        {
            m_HumanCarMaterial.SetColor("_Color2", Color.red);
            brakeLightLensFlare.color = Color.red;
            brakeLightLensFlare.enabled = true;
        }
        else
        {
            m_HumanCarMaterial.SetColor("_Color2", Color.white);
            brakeLightLensFlare.enabled = false;
        }

    }
    /// <summary>
    /// Blue while nitro is on; false restores the white, flare-off state that BrakesApplied also
    /// uses.
    /// </summary>
    public void NosApplied(bool flag) {
        if(flag)
        {
            m_HumanCarMaterial.SetColor("_Color2", Color.blue);
            brakeLightLensFlare.color = Color.blue;
            brakeLightLensFlare.enabled = true;
        }
        else
        {
            m_HumanCarMaterial.SetColor("_Color2", Color.white);
            brakeLightLensFlare.enabled = false;
        }
    }

    /// <summary>
    /// Slow and costly. Boll !!! :p !!!
    /// </summary>
    void CalculateRanks() {

        // Cars whose rank is already decided get distance 0, so they sort to the front and the
        // remaining cars take the positions after them.
        for(int i = 0; i < vehicleAI.Length; i++) {
            if(vehicleAI[i].player.m_bRankDecided) {
                fCarDistances[i] = 0.0f;
            } else {
                fCarDistances[i] = vehicleAI[i].m_fDistFromLastWp;
            }
        }

        // Sorts only the distances, in ascending order; the next loop maps each sorted value back
        // to its car by equality.
        for(int i = 0; i < vehicleAI.Length -1; i++) {
            for(int j = i+1; j < vehicleAI.Length; j++) {
                if(fCarDistances[i] > fCarDistances[j]) {
                    float f = fCarDistances[i];
                    fCarDistances[i] = fCarDistances[j];
                    fCarDistances[j] = f;
                }
            }
        }
        
        // For slot i, every undecided car whose distance equals that slot's value gets position i.
        // Example: one finished car plus cars at 5 and 2 sort as 0, 2, 5, so the car at 2 gets
        // position 1 and the car at 5 gets position 2. Two undecided cars with equal distances
        // both match two slots, and both end on the later one. Decided cars keep their positions.
        for(int i = 0; i < vehicleAI.Length; i++) {
            for(int t = 0; t < vehicleAI.Length; t++) {
                if(!vehicleAI[t].player.m_bRankDecided && fCarDistances[i] == vehicleAI[t].m_fDistFromLastWp) {
                    iRank[i] = t;
                    vehicleAI[t].player.CurrentPosition = i;     
                }
            }
        }
    }

    void ResetNitroObjects()
    {
        // Only Exclusive mode brings the nitro pickups back; this runs each time the human
        // completes a lap that is not the last.
        if (Globals.eGameMode != EGameMode.Exclusive)
            return;
        foreach (GameObject nos in NitroObjects)
        {
            if (nos != null)
            {
                nos.SetActive(true);
            }
        }
    }

    public void StartRace()
    {
        // The GameTime clock advances only after this call, so the lap times passed to
        // OnLapComplete count from here.
        IsRaceStarted = true;
        gameTime.ToggleTime(true);
    }
    string FormatTimeInMinutes(float time) {
        // The cast applies before / and %: 125.7 seconds gives 2 minutes and 5 seconds, shown as 2
        // : 05.
        int iMinutes = (int)time / 60;
        int iSeconds = (int)time % 60; 
        if(iSeconds < 10) {
            return iMinutes + " : 0" + iSeconds;
        } else {
            return iMinutes + " : " + iSeconds;
        }

    }
    public void NOSAdded(Players p) {
        // Only the car tagged Player adds to the HUD nitro count.
        if(p.gameObject.tag == "Player") {
            hud.AddNos();
        }
    }

    /// <summary>
    /// The flag is ignored. Each call swaps between the chase camera and FPSCamera, and bDriverCam
    /// records which one is live. RearCamera is never turned on here.
    /// </summary>
    public void  ToggleRearViewCam(bool flag) {
        if(!bDriverCam) {
            currentCamera = FPSCamera;
            FPSCamera.gameObject.SetActive(true);
            GameCamera.gameObject.SetActive(false);
            bDriverCam = true;
        } else {
            currentCamera = GameCamera;
            FPSCamera.gameObject.SetActive(false);
            GameCamera.gameObject.SetActive(true);
            bDriverCam = false;
        }
    }

    /// <summary>
    /// CheckpointReached calls this when the human finishes in the top five. Each simulated AI is
    /// appended after the human in _PlayersListOnGameOver, in allPlayers order rather than by
    /// simulated time.
    /// </summary>
    public void SimulateTimeForRemainingPlayers()
    {
        for (int i = 0; i < allPlayers.Length; i++)
        {
            // Skips the human; each unfinished AI gets the human's time plus the root of the squared
            // remaining distance over its squared average speed, e.g. sqrt(400 / (10*10)) adds 2 seconds.
            if (allPlayers[i].gameObject.tag == "Player") continue;
            // Practice skips simulation entirely, and AI cars that already finished keep their
            // real times.
            if(!allPlayers[i].RaceOver && (Globals.eGameMode != EGameMode.Practice)) {
                allPlayers[i].SetExplicitCompletionTime(m_HumanPlayer.TotalRaceTime + Mathf.Sqrt(allPlayers[i].vehicleAi.GetSqrDistanceTillEndOfRace(allPlayers[i].CurrentLap, Globals.m_iTotalLaps) / (allPlayers[i].AvgSpeed * allPlayers[i].AvgSpeed)));
                allPlayers[i].RaceOver = true;
                allPlayers[i].vehicleAi.GameOver();
                _PlayersListOnGameOver.Add(allPlayers[i]);
            }
        }
    }


    /// <param name="checkpointNo"> checkpoint num. Starting point = 0 </param>
    /// <param name="playerGO">the tagged car object whose collider crossed the checkpoint</param>
    public void CheckpointReached(ECheckpointType type, int checkpointNo, GameObject playerGO) {
        // Once the human has finished in the top five, every crossing is ignored.
        if (bGameOver) return;
        Players p = null;
        Debug.Log("Tag of playerGo: " + playerGO.tag);
        for (int i = 0; i < allPlayers.Length; i++)
        {
            // Matches on the name in the Players component of playerGO's parent and on playerGO's
            // tag, so playerGO must have a parent that carries Players.
            if (allPlayers[i].sPlayerName == playerGO.transform.parent.gameObject.GetComponent<Players>().sPlayerName && allPlayers[i].tag == playerGO.tag)
            {
                Debug.Log("Inside for loop of GameInfor's CheckpointReached.");
                p = allPlayers[i];
                break;
            }
        }
        // Unknown cars and cars that have already finished are ignored, so a finished car passing
        // a checkpoint changes nothing.
        if (p == null || p.RaceOver) return;
        switch (type)
        {
            case ECheckpointType.Intermediate:
                p.OnCheckpointReached(checkpointNo);
                break;
            case ECheckpointType.StartingPoint:
                // OnLapComplete, given the current game time, decides whether this crossing counts
                // as a lap; when it returns false, nothing else happens.
                if (!p.OnLapComplete(gameTime.GameTimeValue)) {
                    return;
                }
           
                // With 2 laps, a crossing that leaves CurrentLap at 1 continues the race, and one
                // that leaves it at 2 finishes it.
                if (p.CurrentLap < Globals.m_iTotalLaps)
                {
                    if (p.gameObject.tag == "Player")
                    {
                        ResetNitroObjects();
                        if (m_cGlobalStatsManager)
                        {
                            // Stores the just-finished lap; CurrentLap was already advanced, hence
                            // the minus one.
                            m_cGlobalStatsManager.UpdateStatValueReplacable((int)EPlayerStatsReplacable.LapTime, p.GetLapTime(p.CurrentLap - 1), 6);
                        }
                    }
                }
                else
                {
                    p.RaceOver = true;
                    p.vehicleAi.GameOver();
                    _PlayersListOnGameOver.Add(p);
                    if (p.gameObject.tag == "Player")
                    {
                        // Positions are zero-based, so below 5 means the top five; only then are
                        // the remaining AI times simulated and later crossings blocked.
                        if (p.CurrentPosition < 5)
                        {
                            bGameOver = true;
                            SimulateTimeForRemainingPlayers();
                        }
                        if (m_cGlobalStatsManager != null)
                        {
                            // Stores the total race time, and the finishing position feeds the
                            // podium counters.
                            m_cGlobalStatsManager.UpdateStatValueReplacable((int)EPlayerStatsReplacable.RaceTime, p.TotalRaceTime, p.CurrentPosition);
                        }
                        GameObject GlobalGameManager= GameObject.Find("Global Game Manager");
                        if(GlobalGameManager!=null)
                        {
                            // Sets game-over audio: sound effects off, and music on or off from
                            // the global music flag.
                            GlobalGameManager.GetComponent<GlobalSoundManager>().TogglebSFXFlag(false);
                            GlobalGameManager.GetComponent<GlobalSoundManager>().TogglebMusicFlag(Globals.bMusicFlag);
                        }
                        m_cScreenHandler.CloseMenu(UIMenuScreen.HUD);
                        m_cScreenHandler.ShowMenu(UIMenuScreen.GameOverScreen);
                        // Hands the result to the results screen, which shows it, awards currency
                        // and posts the time to the leaderboard.
                        ScoreCalculator scoreCalculator = FindObjectOfType<ScoreCalculator>();
                        scoreCalculator.ShowPlayerRankData(p.CurrentPosition + 1);
                        scoreCalculator.ShowPlayerTimeData(p.TotalRaceTime);
                        // Stops the clock, then hands the human car to the AI: CarControl stops
                        // reading input and SimpleCarControl is enabled in its place.
                        gameTime.ToggleTime(false);
                        m_HumanPlayer.vehicleAi.SwitchToAI();
                        m_MiniMap.SetActive(false);
                        p.GetComponent<CarControl>().readUserInput = false;
                        p.GetComponent<SimpleCarControl>().enabled = true;
                    }
                }
                break;
        }
    }
}
