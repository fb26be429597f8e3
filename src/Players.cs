/*
 * Tracks one car's race state: checkpoint order, laps, per-lap and total times, position and nitro
 * boost. OnCheckpointReached takes checkpoint numbers, and OnLapComplete takes the race time at
 * the line and accepts a lap only if the checkpoints were taken in sequence. ApplyNos switches the
 * CarControl engine peak between 12 and 24 and reports each change to GameInfo. Start caches the
 * components and sizes the lap array, so it must run before laps or NOS are used.
 */
using UnityEngine;

public class Players : MonoBehaviour
{

    [Space(15)]
    [SerializeField]
    GameInfo m_Game;

    [Space(15)]
    [SerializeField]
    private int iCurrentLap;

    [Space(15)]
    [SerializeField]
    private int iLastCheckpointCollected;

    [Space(15)]
    [SerializeField]
    private int iLapProgress;

    [Space(15)]
    public string sPlayerName;

    [Space(15)]
    [SerializeField]
    private float[] fLapsTiming;

    /// <summary>
    /// Race time at the end of the last completed lap; each new lap time is measured from it.
    /// </summary>
    [Space(15)]
    [SerializeField]
    private float fTotalTime;

    [Space(15)]
    public bool bRaceOver;

    [Space(15)]
    [SerializeField]
    private int m_iCurrentPosition;


    [Space(15)]
    [SerializeField]
    private float m_fAvgSpeed = 100;

    [Space(15)]
    public bool m_bRankDecided;

    [Space(15)]
    public VehicleAI vehicleAi;

    [Space(15)]
    [SerializeField]
    private CarControl carCntrl;

    [SerializeField]
    private GameObject NOSFXObj;
    void Start()
    {
        if (NOSFXObj)
        {
            NOSFXObj.gameObject.SetActive(false);
        }
        // Player-controlled cars take their name from Globals.PlayerDetails; other cars keep the
        // name set in the inspector.
        if (gameObject.GetComponent<VehicleAI>().IsPlayerControlled)
        {
            sPlayerName = Globals.PlayerDetails.PlayerName;
        }

        vehicleAi = gameObject.GetComponent<VehicleAI>();
        carCntrl = gameObject.GetComponent<CarControl>();

        // One timing slot per lap, sized from Globals.m_iTotalLaps.
        fLapsTiming = new float[Globals.m_iTotalLaps];
    }

    public int CurrentPosition
    {
        get
        {
            return m_iCurrentPosition;
        }
        set
        {
            m_iCurrentPosition = value;
        }
    }

    public float AvgSpeed
    {
        get
        {
            return m_fAvgSpeed;
        }
    }

    public void SetExplicitCompletionTime(float val)
    {
        fTotalTime = val;
    }
    /// <summary>
    /// The peak checks make a repeated call with the same flag do nothing, so the HUD can call this
    /// every frame without resending NosApplied. Boost raises the peak from 12 to 24 and sets
    /// m_fAccelerate to 1; turning it off restores 12 and 0.
    /// </summary>
    public void ApplyNos(bool flag)
    {
        if (flag && carCntrl.motorPerformancePeak != 24)
        {
            if (NOSFXObj)
            {
                NOSFXObj.SetActive(true);
            }
            carCntrl.motorPerformancePeak = 24;
            carCntrl.m_fAccelerate = 1;
            m_Game.NosApplied(true);
        }
        else if (!flag && carCntrl.motorPerformancePeak != 12)
        {
            if (NOSFXObj)
            {
                NOSFXObj.SetActive(false);
            }
            carCntrl.motorPerformancePeak = 12;
            carCntrl.m_fAccelerate = 0;
            m_Game.NosApplied(false);
        }
    }


    public bool OnLapComplete(float time)
    {
        // A lap counts only if the last checkpoint was reached in order; otherwise progress toward
        // the line is reset.
        if (iLastCheckpointCollected != Globals.m_iTotalCheckpoints || iLapProgress != Globals.m_iTotalCheckpoints)
        {
            iLastCheckpointCollected = 0;
            return false;
        }

        iLapProgress = 0;
        iLastCheckpointCollected = 0;
        // If the previous lap ended at 40 s and this one at 95 s, 55 is stored at index
        // iCurrentLap and the total becomes 95.
        fLapsTiming[iCurrentLap] = time - fTotalTime;
        fTotalTime = time;
        iCurrentLap++;

        vehicleAi.OnLapComplete();
        return true;
    }

    /// <summary>
    /// Touching checkpoint n right after n-1 advances iLapProgress to n; out of order, only the
    /// last checkpoint changes. For example, 1, 2, 4 leaves progress at 2 with the last checkpoint
    /// at 4.
    /// </summary>
    public void OnCheckpointReached(int chkpntNo)
    {
        if ((chkpntNo - 1) != iLastCheckpointCollected)
        {
            iLastCheckpointCollected = chkpntNo;
        }
        else
        {
            iLastCheckpointCollected = chkpntNo;
            iLapProgress = chkpntNo;
        }
    }

    public int CurrentLap
    {
        get
        {
            return iCurrentLap;
        }
    }
    public int LastCheckpointCollected
    {
        get
        {
            return iLastCheckpointCollected;
        }
    }
    public int LapProgress
    {
        get
        {
            return iLapProgress;
        }
    }
    public bool RaceOver
    {
        get
        {
            return bRaceOver;
        }
        // Setting this either way also marks the rank as decided.
        set
        {
            bRaceOver = value;
            m_bRankDecided = true;
        }
    }

    public float TotalRaceTime
    {
        get
        {
            return fTotalTime;
        }
    }

    public float GetLapTime(int lap)
    {
        return fLapsTiming[lap];
    }
}
