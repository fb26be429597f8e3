using UnityEngine;

/// <summary>
/// Description             : Follows a car round the track's waypoints, the player's car too: keeps
///                           its next waypoint and the race distance left, and drives the car
///                           toward the waypoints when no player does.
/// </summary>
public class VehicleAI : MonoBehaviour {

    public bool IsPlayerControlled;                         // On in the player's car until the race ends.
    [HideInInspector]
    public Players player;
    [HideInInspector]
    public float m_fDistFromLastWp;                         // Path length left to the finish, which ranks the cars.

    private GameInfo m_Game;
    private SimpleCarControl m_CarControl;
    private WayPoint[] m_WayPoints;                         // In track order; waypoint 0 stands at the start line.
    private int m_iNextWayPoint;
    private float m_fLapLength;
    private bool m_bRaceOver;

    void Awake() {
        player = GetComponent<Players>();
        m_CarControl = GetComponent<SimpleCarControl>();
    }

    void Start() {
        m_Game = GameObject.Find("GameInfo").GetComponent<GameInfo>();
        m_WayPoints = m_Game.wayPointsGO.GetComponentsInChildren<WayPoint>();
        for (int i = 0; i < m_WayPoints.Length; i++) {
            m_fLapLength += LegLength(i);
        }
    }

    void Update() {
        // A waypoint counts as reached anywhere within its road width.
        WayPoint next = m_WayPoints[m_iNextWayPoint];
        if ((next.transform.position - transform.position).magnitude < next.roadWidth) {
            m_iNextWayPoint = (m_iNextWayPoint + 1) % m_WayPoints.Length;
        }

        if (m_bRaceOver) {
            m_fDistFromLastWp = 0;
        } else {
            m_fDistFromLastWp = DistanceTillEndOfRace(player.CurrentLap, Globals.m_iTotalLaps);
        }

        if (!IsPlayerControlled && m_Game.IsRaceStarted) {
            Drive();
        }
    }

    /// <summary>
    /// Steers toward the next waypoint at full throttle, and brakes while the car is close to it
    /// and faster than its arrival speed, both squared as GameInfo scales them.
    /// </summary>
    void Drive() {
        WayPoint next = m_WayPoints[m_iNextWayPoint];
        Vector3 localTarget = transform.InverseTransformPoint(next.transform.position);
        m_CarControl.steerInput = Mathf.Clamp(localTarget.x / localTarget.magnitude, -1f, 1f);

        float sqrDistance = (next.transform.position - transform.position).sqrMagnitude;
        if (sqrDistance < next.ArrivalSqDistToApplyBrake && rigidbody.velocity.sqrMagnitude > next.ArrivalSqSpeed) {
            m_CarControl.motorInput = 0;
            m_CarControl.brakeInput = 1;
        } else {
            m_CarControl.motorInput = 1;
            m_CarControl.brakeInput = 0;
        }
    }

    // Length of the leg from waypoint i to the one after it, round the track.
    float LegLength(int i) {
        return (m_WayPoints[(i + 1) % m_WayPoints.Length].transform.position - m_WayPoints[i].transform.position).magnitude;
    }

    /// <summary>
    /// The distance to the next waypoint, the legs from there round to waypoint 0, and a whole lap
    /// for each lap still to drive after the current one.
    /// </summary>
    float DistanceTillEndOfRace(int currentLap, int totalLaps) {
        float fDistance = (m_WayPoints[m_iNextWayPoint].transform.position - transform.position).magnitude;
        for (int i = m_iNextWayPoint; i != 0; i = (i + 1) % m_WayPoints.Length) {
            fDistance += LegLength(i);
        }
        return fDistance + (totalLaps - currentLap - 1) * m_fLapLength;
    }

    public float GetSqrDistanceTillEndOfRace(int currentLap, int totalLaps) {
        float fDistance = DistanceTillEndOfRace(currentLap, totalLaps);
        return fDistance * fDistance;
    }

    /// <summary>
    /// The start line counted a lap; a car that did not pass within waypoint 0's road width heads
    /// on to the next one.
    /// </summary>
    public void OnLapComplete() {
        if (m_iNextWayPoint == 0) {
            m_iNextWayPoint = 1 % m_WayPoints.Length;
        }
    }

    public void GameOver() {
        m_bRaceOver = true;
        m_fDistFromLastWp = 0;
    }

    public void SwitchToAI() {
        IsPlayerControlled = false;
    }

    /// <summary>
    /// Puts the car, stopped, on its nearest waypoint, facing as the waypoint does.
    /// </summary>
    public void ResetToClosestWaypoint() {
        int closest = 0;
        for (int i = 1; i < m_WayPoints.Length; i++) {
            if ((m_WayPoints[i].transform.position - transform.position).sqrMagnitude <
                (m_WayPoints[closest].transform.position - transform.position).sqrMagnitude) {
                closest = i;
            }
        }
        transform.position = m_WayPoints[closest].transform.position;
        transform.rotation = m_WayPoints[closest].transform.rotation;
        rigidbody.velocity = Vector3.zero;
        m_iNextWayPoint = (closest + 1) % m_WayPoints.Length;
    }
}
