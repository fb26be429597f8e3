/*
 * Builds the race from the game's components on inactive root objects and wires their fields,
 * directly or by reflection. It then activates the roots in creation order and tells the sound
 * manager that a level loaded. After that, Drive hands MoveCars to the host each frame. Each car's
 * speed follows its controller's throttle, and its position comes from PointAt as a path length
 * along the closed waypoint loop. A checkpoint or pickup gets OnTriggerEnter only on the frame a
 * car's collider box first overlaps it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The race scene, built from the game's own components as Unity's scene loader would build it:
/// each object inactive, wired, then activated. Drive plays the host's physics, which is not
/// rebuilt: each car moves along the waypoints at its own pace, and the host reports the
/// checkpoints and pickups that it passes.
/// </summary>
public class RaceScene
{
    // A closed track; waypoint 0 stands at the start line. Path positions along it:
    static readonly Vector3[] track = {
        new Vector3(0, 0, 0), new Vector3(0, 0, 50), new Vector3(40, 0, 50), new Vector3(40, 0, -50), new Vector3(0, 0, -50) };
    /// <summary>
    /// The lap is 280 long (legs 50, 40, 100, 40, 50), so checkpoint 1 at 90 sits on waypoint 2 and
    /// checkpoint 2 at 190 on waypoint 3. The pickup at 140 is halfway down the 100-long leg, at
    /// (40, 0, 0).
    /// </summary>
    const float checkpoint1At = 90f, checkpoint2At = 190f, pickupAt = 140f;

    public GameInfo Game;
    public HUDHandler Hud;
    public UIScreensHandler Screens;
    public ScoreCalculator Results;
    public UILabel RankLabel, RaceTimeLabel, CurrencyLabel;
    public UltimateMobile Leaderboard;
    public GlobalSoundManager Sound;
    public MinimapSystem MiniMap;
    public Camera ChaseCamera;
    public Players Player;
    public readonly List<Players> Cars = new List<Players>();
    public WayPoint[] WayPoints;
    public Checkpoint[] Checkpoints;
    public GameObject Pickup;

    /// <summary>
    /// Per car: path is the length driven from waypoint 0 and keeps growing past a lap (PointAt
    /// wraps it). speed is in track units a second, pace scales the target speed, and lane is the
    /// offset to the car's right.
    /// </summary>
    class Motion { public Players car; public Collider collider; public float path, speed, pace, lane; }
    readonly List<Motion> motions = new List<Motion>();
    readonly List<GameObject> triggers = new List<GameObject>();
    /// <summary>
    /// Pairs of car collider and trigger that overlapped at the last check; keeping them limits
    /// OnTriggerEnter to one message per entry.
    /// </summary>
    readonly HashSet<(Collider, GameObject)> touching = new HashSet<(Collider, GameObject)>();
    readonly List<GameObject> roots = new List<GameObject>();
    float lapLength;

    /// <summary>Sets Globals as the menu would, then loads the scene.</summary>
    public static RaceScene Build(EGameMode mode = EGameMode.Exclusive, EGameDifficulty difficulty = EGameDifficulty.Medium)
    {
        Globals.eGameMode = mode;
        Globals.eGameDifficulty = difficulty;
        Globals.eSelectedTrack = ESelectedTrack.BudhCircuit;
        Globals.eSelectedHelmet = Helmet.Green;
        RaceScene scene = new RaceScene();
        scene.Load();
        return scene;
    }

    void Load()
    {
        Host.RegisterResource("Green", new Texture2D(new byte[0]));     // blank placeholder helmet
        for (int i = 0; i < track.Length; i++) lapLength += (track[(i + 1) % track.Length] - track[i]).magnitude;

        // GameInfo comes first, as its Start sets the lap count that the cars' Starts read.
        Game = Root("GameInfo").AddComponent<GameInfo>();
        ChaseCamera = Root("Main Camera").AddComponent<Camera>();
        Camera rear = Root("Rear Camera").AddComponent<Camera>(), driver = Root("Driver Camera").AddComponent<Camera>();

        GameObject ui = Root("UI Root");
        Screens = ui.AddComponent<UIScreensHandler>();
        GameObject hudScreen = Child("HUD", ui), pause = Child("PauseScreen", ui), over = Child("GameOverScreen", ui);
        // Pause and game over start hidden. The array follows UIMenuScreen's order, HUD,
        // PauseScreen, GameOverScreen, because UIScreensHandler indexes it by that enum.
        pause.SetActive(false);
        over.SetActive(false);
        Screens.AllUIScreens = new[] { hudScreen, pause, over };

        Hud = hudScreen.AddComponent<HUDHandler>();
        Hud.m_GameEventHandler = hudScreen.AddComponent<GameEventHandler>();
        Hud.m_cUIScreensHandler = Screens;
        // EventHandler passes on the button object's name and Button looks buttons up by it, so
        // these names are what Press and Click must be given.
        Hud.HUDUIButtons = new[] { "Camera", "Brake", "NOS", "Accel", "Pause", "handbrake" }.Select(name =>
        {
            GameObject button = Child(name, hudScreen);
            button.AddComponent<EventHandler>();
            return button.AddComponent<UIButton>();
        }).ToArray();
        Hud.TimeLabel = Child("Time", hudScreen).AddComponent<UILabel>();
        Hud.PositionLabel = Child("Position", hudScreen).AddComponent<UILabel>();
        Hud.LapLabel = Child("Lap", hudScreen).AddComponent<UILabel>();
        Hud.SpeedoLabel = Child("Speed", hudScreen).AddComponent<UILabel>();
        Hud.UITimeObject = new[] { Hud.TimeLabel.gameObject };
        Hud.UIPositionObject = new[] { Hud.PositionLabel.gameObject };
        Hud.UILapObject = new[] { Hud.LapLabel.gameObject };
        Hud.NOSFillMeter = Child("NOS Meter", hudScreen).AddComponent<UISprite>();
        Hud.CountdownSprite = Child("Countdown", hudScreen).AddComponent<UISprite>();
        Hud.CountdownSprite.fillAmount = 0f;                            // the lights start empty
        Hud.wrongwaySprite = Child("Wrong Way", hudScreen).AddComponent<UISprite>();

        Results = over.AddComponent<ScoreCalculator>();
        RankLabel = Child("Rank", over).AddComponent<UILabel>();
        RaceTimeLabel = Child("Race Time", over).AddComponent<UILabel>();
        CurrencyLabel = Child("Currency", over).AddComponent<UILabel>();
        // Wire finds each private field by name. A misspelled name makes GetField return null, and
        // SetValue then throws a NullReferenceException.
        Wire(Results, "PlayerRankLabel", RankLabel);
        Wire(Results, "PlayerTimeLabel", RaceTimeLabel);
        Wire(Results, "PlayerCurrencyLabel", CurrencyLabel);
        Wire(Results, "PlayerRankFillImage", Child("Rank Bar", over).AddComponent<UISprite>());
        Wire(Results, "PlayerTimeImage", Child("Time Bar", over).AddComponent<UISprite>());
        Wire(Results, "RaceDataOffset", Child("Race Data", over));

        foreach (string beep in new[] { "BeepOne", "BeepGo" })
        {
            GameObject source = Root(beep);
            source.tag = "Sfx";
            source.AddComponent<AudioSource>();
        }
        GameObject manager = Root("Global Game Manager");
        manager.AddComponent<AudioSource>();
        Sound = manager.AddComponent<GlobalSoundManager>();
        Root("GlobalStatsManager").AddComponent<GlobalStatsManager>();
        Root("CurrencyManager").AddComponent<CurrencyManager>();
        Leaderboard = Root("UltimateMobile").AddComponent<UltimateMobile>();

        // Centred at x 20 and 200 wide, the road covers the whole track, which spans x 0 to 40 and
        // z -50 to 50.
        GameObject ground = Root("Ground", new Vector3(20, -0.5f, 0));
        ground.tag = "Road";
        ground.transform.localScale = new Vector3(200, 1, 200);
        ground.AddComponent<Collider>();

        GameObject wayPoints = Root("WayPoints");
        WayPoints = track.Select((p, i) =>
        {
            GameObject wp = Child("WayPoint" + i, wayPoints, p);
            // Each waypoint faces the next one round the loop, and ResetToClosestWaypoint gives
            // that rotation to a car.
            wp.transform.rotation = Heading(track[(i + 1) % track.Length] - p);
            return wp.AddComponent<WayPoint>();
        }).ToArray();

        float[] checkpointsAt = { 0f, checkpoint1At, checkpoint2At };
        Checkpoints = checkpointsAt.Select((at, i) =>
        {
            GameObject go = Root("Checkpoint" + i, PointAt(at));
            go.transform.localScale = new Vector3(10, 4, 10);
            go.AddComponent<Collider>();
            Checkpoint checkpoint = go.AddComponent<Checkpoint>();
            checkpoint.m_iCheckpointNo = i;
            // Only checkpoint 0, at path 0 on the start line, is the starting point; all three go
            // into triggers for MoveCars to test.
            checkpoint.m_eCheckpointType = i == 0 ? ECheckpointType.StartingPoint : ECheckpointType.Intermediate;
            triggers.Add(go);
            return checkpoint;
        }).ToArray();
        Pickup = Root("Nitro", PointAt(pickupAt));
        Pickup.transform.localScale = new Vector3(3, 3, 3);
        Pickup.AddComponent<Collider>();
        Pickup.AddComponent<BonusActivator>();
        triggers.Add(Pickup);

        // The grid, just before the start line: the player's car and two AI cars at their own pace.
        Player = Car("Player", "You", -2f, 1.5f);
        Car("AICars", "Rival 1", 0f, 1.2f);
        Car("AICars", "Rival 2", 2f, 1.0f);

        GameObject miniMap = Root("MiniMap");
        MiniMap = miniMap.AddComponent<MinimapSystem>();
        GameObject[] icons = Cars.Select(car =>
        {
            GameObject icon = Child(car.sPlayerName + " Icon", miniMap);
            icon.AddComponent<Minimap_2DIcon>().carTransform = car.transform;
            return icon;
        }).ToArray();
        MiniMap._MainPlayer = icons[0];
        MiniMap._AI = icons.Skip(1).ToArray();

        CamFollow follow = ChaseCamera.gameObject.AddComponent<CamFollow>();
        follow.target = Player.transform;

        Game.Driver = new Material();
        Game.m_HumanCarMaterial = new Material();
        // Both arrays follow the grid order in Cars, player first, so index i of one matches index
        // i of the other.
        Game.allPlayers = Cars.ToArray();
        Game.vehicleAI = Cars.Select(car => car.GetComponent<VehicleAI>()).ToArray();
        Game.m_HumanPlayer = Hud.m_HumanPlayer = Player;
        Game.NitroObjects = new[] { Pickup };
        Game.m_cScreenHandler = Screens;
        Game.wayPointsGO = wayPoints;
        Game.hud = Hud;
        Game.GameCamera = ChaseCamera;
        Game.RearCamera = rear;
        Game.FPSCamera = driver;
        Game.brakeLightLensFlare = Game.gameObject.AddComponent<LensFlare>();
        Game.m_MiniMap = miniMap;

        // Components on an inactive object wake only when it becomes active, so activating the
        // roots last lets them start with every reference wired.
        foreach (GameObject root in roots) root.SetActive(true);
        // Unity tells the kept sound manager that a track scene (level 3) has loaded.
        manager.SendMessage("OnLevelWasLoaded", 3);
    }

    Players Car(string tag, string name, float lane, float pace)
    {
        // PointAt(-1.5) is (0, 0, -1.5), 1.5 before the start line on the leg heading +z, so
        // shifting by lane along x moves the car to its right.
        GameObject root = Root(name, PointAt(-1.5f) + new Vector3(lane, 0, 0));
        root.tag = tag;
        root.AddComponent<Rigidbody>();
        Players car = root.AddComponent<Players>();
        car.sPlayerName = name;
        Wire(car, "m_Game", Game);
        // Only the car tagged Player is player-controlled and gets CarControl; the others get the
        // base SimpleCarControl, so control sets the shared fields either way.
        root.AddComponent<VehicleAI>().IsPlayerControlled = tag == "Player";
        SimpleCarControl control = tag == "Player" ? root.AddComponent<CarControl>() : root.AddComponent<SimpleCarControl>();
        control.CenterOfMass = Child("CenterOfMass", root, new Vector3(0, 0.3f, 0)).transform;
        // Negative x is left and positive z the front, so the wheels come out FL, FR, RL, RR in
        // that order.
        CarWheel[] wheels = new[] { new Vector3(-0.8f, 0.4f, 1.3f), new Vector3(0.8f, 0.4f, 1.3f), new Vector3(-0.8f, 0.4f, -1.3f), new Vector3(0.8f, 0.4f, -1.3f) }
            .Select((p, i) =>
            {
                GameObject wheel = Child("Wheel" + i, root, p);
                wheel.AddComponent<WheelCollider>();
                return wheel.AddComponent<CarWheel>();
            }).ToArray();
        control.WheelColliderFL = wheels[0];
        control.WheelColliderFR = wheels[1];
        control.WheelColliderRL = wheels[2];
        control.WheelColliderRR = wheels[3];
        GameObject body = Child("Body", root);
        body.tag = tag;
        // This child's 1.8 by 1 by 4 box is what Overlap tests against the triggers, and Pass
        // sends its collider as the one entering.
        GameObject collider = Child("Collider", body, new Vector3(0, 0.5f, 0));
        collider.transform.localScale = new Vector3(1.8f, 1, 4);
        Cars.Add(car);
        motions.Add(new Motion { car = car, collider = collider.AddComponent<Collider>(), path = -1.5f, pace = pace, lane = lane });
        return car;
    }

    /// <summary>
    /// Runs the host for the given seconds at 30 frames a second: each frame it moves the cars, sets
    /// their bodies' velocity, and sends OnTriggerEnter to each checkpoint and pickup whose box a
    /// car's collider enters.
    /// </summary>
    public void Drive(float seconds) { Host.Run(seconds, MoveCars); }

    void MoveCars(float frame)
    {
        foreach (Motion m in motions)
        {
            if (!m.car.gameObject.activeInHierarchy) continue;
            SimpleCarControl control = m.car.GetComponent<SimpleCarControl>();
            // Target speed is throttle times the rear-left wheel's performancePeak times the car's
            // pace. With no throttle the target is 0 and the car slows toward a stop.
            float target = control.motorInput * control.WheelColliderRL.performancePeak * m.pace;
            float rate = control.brakeInput > 0 || control.handbrakeInput > 0 ? 3f : 1f;
            // Speed closes part of the gap to the target each frame: at 1/30 s that is 1/30 of it,
            // or 1/10 while braking, and Min stops a long frame from overshooting. For example, a
            // target of 30 from rest gives 1 after one frame.
            m.speed += (target - m.speed) * Mathf.Min(1f, rate * frame);
            m.path += m.speed * frame;
            // The direction probes 0.1 further along the path, so within 0.1 of a waypoint it cuts
            // across the corner.
            Vector3 direction = PointAt(m.path + 0.1f) - PointAt(m.path);
            // Heading turns +x into the car's right, so the lane offset keeps its side through
            // every turn.
            Vector3 lane = Heading(direction) * Vector3.right * m.lane;
            m.car.transform.position = PointAt(m.path) + lane;
            m.car.transform.rotation = Heading(direction);
            // Velocity is set so that code reading the rigidbody, such as VehicleAI's braking
            // test, sees the car's speed along the track.
            m.car.rigidbody.velocity = direction.normalized * m.speed;
            // A pair that stops overlapping is forgotten so the car can enter again next lap. Add
            // returns true only on the first overlapping frame.
            foreach (GameObject trigger in triggers)
                if (!Overlap(m.collider.transform, trigger.transform)) touching.Remove((m.collider, trigger));
                else if (touching.Add((m.collider, trigger))) Pass(m.car, trigger);
        }
    }

    /// <summary>What the host sends a checkpoint or pickup that a car's collider enters.</summary>
    public void Pass(Players car, GameObject trigger) { trigger.SendMessage("OnTriggerEnter", motions.First(m => m.car == car).collider); }

    /// <summary>What NGUI sends a HUD button's object when it is pressed or released.</summary>
    public void Press(string button, bool down) { Button(button).SendMessage("OnPress", down); }
    public void Click(string button) { Button(button).SendMessage("OnClick"); }
    /// <summary>
    /// First throws an InvalidOperationException when no HUD button has that name.
    /// </summary>
    GameObject Button(string name) { return Hud.HUDUIButtons.First(b => b.name == name).gameObject; }

    /// <summary>Whether two colliders' boxes, their transforms' position and scale, overlap.</summary>
    static bool Overlap(Transform a, Transform b)
    {
        // The boxes are axis-aligned and rotation is ignored. A car collider (1.8, 1, 4) and a
        // checkpoint (10, 4, 10) overlap once their centres are within 7 along z, 5.9 along x and
        // 2.5 along y.
        Vector3 gap = a.position - b.position, reach = (a.lossyScale + b.lossyScale) * 0.5f;
        return Mathf.Abs(gap.x) <= reach.x && Mathf.Abs(gap.y) <= reach.y && Mathf.Abs(gap.z) <= reach.z;
    }

    /// <summary>The point at a path length along the track from waypoint 0, round and round.</summary>
    public Vector3 PointAt(float path)
    {
        // The double modulo wraps a negative path, or one past a lap, into [0, 280): -1.5 becomes
        // 278.5.
        path = ((path % lapLength) + lapLength) % lapLength;
        // Walks the legs from waypoint 0 and interpolates on the leg that holds the remainder. For
        // example, 140 passes legs of 50 and 40 and lands 50 into the 100-long leg, at (40, 0, 0).
        for (int i = 0; ; i++)
        {
            Vector3 a = track[i], b = track[(i + 1) % track.Length];
            float leg = (b - a).magnitude;
            if (path <= leg) return a + (b - a) * (path / leg);
            path -= leg;
        }
    }

    /// <summary>
    /// Yaw only, as atan2(x, z) in degrees: +z gives 0 and +x gives 90.
    /// </summary>
    static Quaternion Heading(Vector3 direction) { return Quaternion.Euler(0, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0); }

    /// <summary>Sets a private [SerializeField] field, as Unity's loader does.</summary>
    public static void Wire(object target, string field, object value)
    {
        // GetType with NonPublic reaches private fields declared on the object's own class, not
        // those of its base classes.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    GameObject Root(string name, Vector3 position = new Vector3())
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        roots.Add(go);
        return go;
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition = new Vector3())
    {
        GameObject go = new GameObject(name);
        // The parent is set first, so localPosition is relative to it; the child wakes when its
        // root is activated.
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }
}
