/*
 * Drives whole races built by RaceScene, and holds the base class that MenuAndPluginTests also
 * derives from. Before each test, GameTest's constructor resets the host and marks the application
 * not alive. Its helpers build either a race already past its countdown or a single component on a
 * fresh object. The race tests then move time with Drive, Frame or Run, work pedals and buttons
 * with Press and Click, and put cars through checkpoints with Pass. They check laps, positions,
 * HUD labels, results, AI inputs and saved stats.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world, as a new run of the game.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        // xUnit makes a new instance for every test, so this reset runs before each one.
        Host.Reset();
        Globals.ApplicationAlive = false;
    }

    /// <summary>The race scene, run through its three-second countdown.</summary>
    protected static RaceScene Started(EGameMode mode = EGameMode.Exclusive)
    {
        RaceScene scene = RaceScene.Build(mode);
        // 3.2 s is past the three-second countdown, so the race has started when the scene is
        // returned.
        scene.Drive(3.2f);
        return scene;
    }

    protected static T Make<T>(string name = "Test") where T : Component { return new GameObject(name).AddComponent<T>(); }
}

public class RaceTests : GameTest
{
    static Players Rival(RaceScene scene) { return scene.Cars[1]; }

    void Lap(RaceScene scene, Players car, params int[] checkpoints)
    {
        // Checkpoint 0 is the start line, so the order 1, 2, 0 completes a lap.
        foreach (int i in checkpoints) scene.Pass(car, scene.Checkpoints[i].gameObject);
    }

    [Fact]
    public void PracticeHidesRivalsNitroAndRaceLabels()
    {
        RaceScene scene = RaceScene.Build(EGameMode.Practice);
        Host.Frame(0.1f);
        // Practice starts the race on the first frame, with no countdown. It hides every rival,
        // the pickup, the position and time labels, and the NOS button.
        Assert.True(scene.Game.IsRaceStarted);
        Assert.All(scene.Cars.Skip(1), car => Assert.False(car.gameObject.activeSelf));
        Assert.False(scene.Pickup.activeSelf);
        Assert.False(scene.Hud.PositionLabel.gameObject.activeSelf);
        Assert.False(scene.Hud.TimeLabel.gameObject.activeSelf);
        Assert.False(scene.Hud.HUDUIButtons[(int)HUDHandler.HUDUIButton.NOS].gameObject.activeSelf);
    }

    [Fact]
    public void QuickMatchHidesNitroOnly()
    {
        RaceScene scene = RaceScene.Build(EGameMode.QuickMatch);
        Host.Frame(0.1f);
        // Unlike Practice, a quick match still waits for its countdown and keeps its rivals. Only
        // the pickup and NOS are hidden.
        Assert.False(scene.Game.IsRaceStarted);
        Assert.False(scene.Pickup.activeSelf);
        Assert.False(scene.Hud.HUDUIButtons[(int)HUDHandler.HUDUIButton.NOS].gameObject.activeSelf);
        Assert.True(Rival(scene).gameObject.activeSelf);
    }

    [Theory]
    [InlineData(EGameDifficulty.Easy, 200f, 900f, 1)]
    [InlineData(EGameDifficulty.Medium, 300f, 750f, 2)]
    public void DifficultyScalesWaypointsAndSetsLaps(EGameDifficulty difficulty, float sqSpeed, float sqBrake, int laps)
    {
        // Every waypoint takes the difficulty's squared arrival speed and squared brake distance.
        // The lap count is 1 at Easy and 2 at Medium.
        RaceScene scene = RaceScene.Build(EGameMode.Exclusive, difficulty);
        Host.Frame(0.1f);
        Assert.All(scene.WayPoints, wp => Assert.Equal(sqSpeed, wp.ArrivalSqSpeed));
        Assert.All(scene.WayPoints, wp => Assert.Equal(sqBrake, wp.ArrivalSqDistToApplyBrake));
        Assert.Equal(laps, Globals.m_iTotalLaps);
    }

    [Fact]
    public void CountdownStartsTheRaceAfterThreeSeconds()
    {
        RaceScene scene = RaceScene.Build();
        scene.Drive(2.9f);
        // Before three seconds the accelerator is ignored, and the countdown sprite's fill is 0.66
        // at 2.9 s.
        scene.Press("Accel", true);
        Assert.False(scene.Game.IsRaceStarted);
        Assert.Equal(0f, scene.Player.GetComponent<CarControl>().m_fAccelerate);
        Assert.Equal(0.66f, scene.Hud.CountdownSprite.fillAmount, 3);

        // In total 5.3 s have passed, 2.3 s of them racing, and the label shows whole seconds as
        // "0 : 02".
        scene.Drive(2.4f);
        Assert.True(scene.Game.IsRaceStarted);
        Assert.Equal("0 : 02", scene.Hud.TimeLabel.text);
        Assert.Equal(0f, scene.Hud.CountdownSprite.fillAmount);
        // Two beeps, then one go, which the reset a step later does not sound again.
        Assert.Equal(2, GameObject.Find("BeepOne").audio.timesPlayed);
        Assert.Equal(1, GameObject.Find("BeepGo").audio.timesPlayed);
    }

    [Fact]
    public void ACountdownWithoutABeepSourceStartsTheRaceSilently()
    {
        RaceScene scene = RaceScene.Build();
        // Only BeepGo's source is removed, yet the race must still start, and BeepOne is never
        // heard.
        Object.Destroy(GameObject.Find("BeepGo").audio);
        scene.Drive(3.2f);
        Assert.True(scene.Game.IsRaceStarted);
        Assert.Equal(0, GameObject.Find("BeepOne").audio.timesPlayed);
    }

    [Fact]
    public void CheckpointsInOrderThenTheStartLineCompleteALap()
    {
        RaceScene scene = Started();
        // The first lap's time must track the 2 s driven before it, within 0.1 s.
        scene.Drive(2f);
        Lap(scene, scene.Player, 1, 2, 0);
        Assert.Equal(1, scene.Player.CurrentLap);
        Assert.InRange(scene.Player.GetLapTime(0), 1.9f, 2.1f);

        Lap(scene, Rival(scene), 1, 2, 0);
        Assert.Equal(1, Rival(scene).CurrentLap);
    }

    [Fact]
    public void CheckpointsOutOfOrderDoNotCountALap()
    {
        RaceScene scene = Started();
        // Passing 2 before 1 does not count a lap. Neither does 1 then 0 afterwards, since
        // checkpoint 2 is skipped.
        Lap(scene, scene.Player, 2, 1, 0);
        Assert.Equal(0, scene.Player.CurrentLap);
        Lap(scene, scene.Player, 1, 0);
        Assert.Equal(0, scene.Player.CurrentLap);
    }

    [Fact]
    public void ThePlayersLastLapEndsTheRace()
    {
        RaceScene scene = Started();
        scene.Press("Accel", true);
        // The race is two laps long, so the second pass over the start line ends it for the
        // player.
        scene.Drive(5f);
        Lap(scene, scene.Player, 1, 2, 0);
        scene.Drive(5f);
        // Each car's distance left is taken just before the finish, as the basis for its projected
        // time.
        float[] left = scene.Cars.Select(car => car.vehicleAi.m_fDistFromLastWp).ToArray();
        Lap(scene, scene.Player, 1, 2, 0);

        Assert.True(scene.Player.RaceOver);
        Assert.False(scene.Screens.AllUIScreens[(int)UIMenuScreen.HUD].activeSelf);
        Assert.True(scene.Screens.AllUIScreens[(int)UIMenuScreen.GameOverScreen].activeSelf);
        Assert.All(scene.Cars.Skip(1), car => Assert.True(car.RaceOver && car.TotalRaceTime > scene.Player.TotalRaceTime));
        // Each rival still racing is timed at its average speed over the distance it has left.
        for (int i = 1; i < scene.Cars.Count; i++)
            Assert.Equal(scene.Player.TotalRaceTime + left[i] / scene.Cars[i].AvgSpeed, scene.Cars[i].TotalRaceTime, 3);
        // Slot 1 of the replaceable stats holds the race time and slot 0 the first lap's time.
        Assert.Equal(scene.Player.TotalRaceTime, GlobalStatsManager.fPlayerStatReplacable[1]);
        Assert.Equal(scene.Player.GetLapTime(0), GlobalStatsManager.fPlayerStatReplacable[0]);
        // Once the race is over, user input is off and the AI takes over the player's car.
        Assert.False(scene.Player.GetComponent<CarControl>().readUserInput);
        Assert.False(scene.Player.vehicleAi.IsPlayerControlled);

        // The AI drives the player's car on behind the results screen.
        scene.Drive(1f);
        Assert.Equal(1f, scene.Player.GetComponent<CarControl>().motorInput);
    }

    [Fact]
    public void ResultsShowTheFinishersRankTimeAndAward()
    {
        RaceScene scene = Started();
        scene.Drive(1f);
        // The player laps at 1 s and 3 s, so the race time reads "0 : 03". Rivals that never pass
        // a checkpoint stay behind.
        Lap(scene, scene.Player, 1, 2, 0);
        scene.Drive(2f);
        Lap(scene, scene.Player, 1, 2, 0);
        scene.Drive(1.5f);

        // A lap ahead of the others, the player finishes first: 1000 a rank point at Medium.
        Assert.Equal("1st", scene.RankLabel.text);
        Assert.Equal("0 : 03", scene.RaceTimeLabel.text);
        Assert.Equal("2100", scene.CurrencyLabel.text);
        Assert.Equal(1f, scene.Results.GetComponentsInChildren<UISprite>()[0].fillAmount);
        // The leaderboard key joins the track, "Circuit" and the difficulty, as BeerMugCircuitHard
        // also shows.
        Assert.Equal(scene.Player.TotalRaceTime, scene.Leaderboard.Scores["BuddhCircuitMedium"].Single(), 3);
    }

    [Fact]
    public void ARivalFinishingFirstLeavesTheNextFinisherSecond()
    {
        // Hard has three laps. The rival finishes all of them before the player crosses the line.
        RaceScene scene = RaceScene.Build(EGameMode.Exclusive, EGameDifficulty.Hard);
        scene.Drive(3.2f);
        for (int lap = 0; lap < 3; lap++) Lap(scene, Rival(scene), 1, 2, 0);
        for (int lap = 0; lap < 3; lap++)
        {
            scene.Drive(0.1f);
            Lap(scene, scene.Player, 1, 2, 0);
        }

        // Rank 2 at Hard pays 2500, the same as ScoreCalculatorAwardsByRankAndTime.
        Assert.Equal("2nd", scene.RankLabel.text);
        Assert.Equal("2500", scene.CurrencyLabel.text);
    }

    [Fact]
    public void ScoreCalculatorAwardsByRankAndTime()
    {
        RaceScene scene = RaceScene.Build(EGameMode.Exclusive, EGameDifficulty.Hard);
        Globals.eSelectedTrack = ESelectedTrack.BeerMug;
        Host.Frame(0.1f);
        // The results panel is activated and given a rank and a time directly, without a race
        // being run.
        scene.Results.gameObject.SetActive(true);
        scene.Results.ShowPlayerRankData(2);
        Assert.Equal("2nd", scene.RankLabel.text);
        Assert.Equal("2500", scene.CurrencyLabel.text);

        scene.Results.ShowPlayerTimeData(125.9f);
        // 125.9 s is 2 minutes and 5.9 s, and the seconds are cut to 05.
        Assert.Equal("2 : 05", scene.RaceTimeLabel.text);
        Assert.Equal(125.9f, scene.Leaderboard.Scores["BeerMugCircuitHard"].Single(), 3);
        // The 2.41-minute target over the 2.098 minutes taken: 1.149 times 100 at difficulty 3.
        Assert.Equal(2500 + 344, Globals.CurrencyInHand);
        Assert.Equal(Globals.CurrencyInHand, PlayerPrefs.GetInt("CurrencyInHand"));
    }

    [Fact]
    public void HudShowsTimePositionSpeedAndLap()
    {
        RaceScene scene = Started();
        scene.Press("Accel", true);
        scene.Drive(2f);
        // A smaller m_fDistFromLastWp means less distance left, so the position is 1 plus the
        // number of cars ahead.
        int ahead = scene.Game.vehicleAI.Count(ai => ai.m_fDistFromLastWp < scene.Player.vehicleAi.m_fDistFromLastWp);
        Assert.Equal("0 : 02", scene.Hud.TimeLabel.text);
        Assert.Equal((ahead + 1).ToString(), scene.Hud.PositionLabel.text);
        // The speedometer shows the whole part of the speed, times 3.
        Assert.Equal(((int)scene.Player.rigidbody.velocity.magnitude * 3).ToString(), scene.Hud.SpeedoLabel.text);
        Assert.NotEqual("0", scene.Hud.SpeedoLabel.text);
        // The lap label shows the current lap, counted from 1, over the total laps.
        Assert.Equal("1 / 2", scene.Hud.LapLabel.text);
    }

    [Fact]
    public void PedalsDriveTheCarAndLightTheBrakes()
    {
        RaceScene scene = Started();
        CarControl car = scene.Player.GetComponent<CarControl>();
        scene.Press("Accel", true);
        scene.Drive(0.1f);
        // The accelerator reaches motorInput only after a step, while the brake below takes effect
        // at the moment it is pressed.
        Assert.Equal(1f, car.motorInput);
        scene.Press("Accel", false);
        scene.Drive(0.1f);
        Assert.Equal(0f, car.motorInput);

        scene.Press("Brake", true);
        Assert.Equal(1f, car.brakeInput);
        // Braking turns the car material's _Color2 red and enables the brake-light flare.
        // Releasing turns it back to white and disables the flare.
        Assert.Equal(Color.red, scene.Game.m_HumanCarMaterial.GetColor("_Color2"));
        Assert.True(scene.Game.brakeLightLensFlare.enabled);
        scene.Press("Brake", false);
        Assert.Equal(0f, car.brakeInput);
        Assert.Equal(Color.white, scene.Game.m_HumanCarMaterial.GetColor("_Color2"));
        Assert.False(scene.Game.brakeLightLensFlare.enabled);

        scene.Press("handbrake", true);
        Assert.Equal(1f, car.handbrakeInput);
    }

    [Fact]
    public void AutoAccelerationThrottlesUnlessBraking()
    {
        PlayerPrefs.SetInt("AutoAccel_flag", 1);
        RaceScene scene = Started();
        CarControl car = scene.Player.GetComponent<CarControl>();
        // With auto acceleration saved on, the accelerator button is hidden and throttle is
        // applied on each step.
        Assert.False(scene.Hud.HUDUIButtons[(int)HUDHandler.HUDUIButton.Accelerator].gameObject.activeSelf);
        scene.Drive(0.1f);
        Assert.Equal(1f, car.m_fAccelerate);

        scene.Press("Brake", true);
        // Throttle is zeroed by hand, so staying at 0 shows that braking holds it off.
        car.m_fAccelerate = 0f;
        scene.Drive(0.1f);
        Assert.Equal(0f, car.m_fAccelerate);
        scene.Press("Brake", false);
        scene.Drive(0.1f);
        Assert.Equal(1f, car.m_fAccelerate);
    }

    [Fact]
    public void CameraButtonTogglesTheDriverCameraAndTiltSteers()
    {
        RaceScene scene = Started();
        // Each click toggles between the driver camera and the chase camera, activating one and
        // hiding the other.
        scene.Click("Camera");
        Assert.Same(scene.Game.FPSCamera, scene.Game.GetCurrentCamera());
        Assert.True(scene.Game.FPSCamera.gameObject.activeSelf);
        Assert.False(scene.ChaseCamera.gameObject.activeSelf);
        scene.Click("Camera");
        Assert.Same(scene.ChaseCamera, scene.Game.GetCurrentCamera());

        // The x tilt of the device goes straight to steerInput.
        Input.acceleration = new Vector3(-0.4f, 0, 0);
        scene.Drive(0.1f);
        Assert.Equal(-0.4f, scene.Player.GetComponent<CarControl>().steerInput);
    }

    [Fact]
    public void NitroPickupFillsTheMeterAndNosBoostsTheWheels()
    {
        RaceScene scene = Started();
        // A rival driving through the pickup does not collect it. Only the player does, which
        // hides the pickup and fills the meter.
        scene.Pass(Rival(scene), scene.Pickup);
        Assert.True(scene.Pickup.activeSelf);
        scene.Pass(scene.Player, scene.Pickup);
        Assert.False(scene.Pickup.activeSelf);
        Assert.Equal(1f, scene.Hud.NOSFillMeter.fillAmount);

        CarControl car = scene.Player.GetComponent<CarControl>();
        scene.Press("NOS", true);
        scene.Drive(0.1f);
        Assert.True(scene.Hud.NOSFillMeter.fillAmount < 1f);
        // NOS doubles the peak from 12 to 24 on the motor and the wheels, turns _Color2 blue, and
        // drains the meter.
        Assert.Equal(24f, car.motorPerformancePeak);
        Assert.Equal(24f, car.WheelColliderRL.performancePeak);
        Assert.Equal(Color.blue, scene.Game.m_HumanCarMaterial.GetColor("_Color2"));

        scene.Press("NOS", false);
        scene.Drive(0.1f);
        Assert.Equal(12f, car.motorPerformancePeak);
        scene.Press("NOS", true);
        // With an empty meter, NOS is held but gives no boost.
        scene.Hud.NOSFillMeter.fillAmount = 0f;
        scene.Drive(0.1f);
        Assert.Equal(12f, car.motorPerformancePeak);
        Assert.Equal(Color.white, scene.Game.m_HumanCarMaterial.GetColor("_Color2"));

        // Finishing a lap brings the pickup back.
        Lap(scene, scene.Player, 1, 2, 0);
        Assert.True(scene.Pickup.activeSelf);
    }

    [Fact]
    public void AiSteersTowardItsWaypointAndBrakesBeforeIt()
    {
        RaceScene scene = Started();
        Players rival = Rival(scene);
        scene.Drive(0.1f);
        // Yawed 30° left of the track, the rival must steer right, between 0.3 and 1, at full
        // throttle.
        rival.transform.rotation = Quaternion.Euler(0, -30, 0);
        Host.Frame(0.1f);
        Assert.InRange(rival.GetComponent<SimpleCarControl>().steerInput, 0.3f, 1f);
        Assert.Equal(1f, rival.GetComponent<SimpleCarControl>().motorInput);

        // Default Medium values apply here: 10 m out gives a squared distance of 100, inside 750,
        // and 30 m/s gives 900, over 300, so the rival brakes.
        rival.transform.position = scene.WayPoints[1].transform.position - new Vector3(0, 0, 10);
        rival.rigidbody.velocity = new Vector3(0, 0, 30);
        Host.Frame(0.1f);
        Assert.Equal(0f, rival.GetComponent<SimpleCarControl>().motorInput);
        Assert.Equal(1f, rival.GetComponent<SimpleCarControl>().brakeInput);
    }

    [Fact]
    public void TheDistanceLeftOrdersThePositions()
    {
        RaceScene scene = Started();
        Players rival = Rival(scene);
        rival.transform.position = scene.PointAt(60f);
        scene.Player.transform.position = scene.PointAt(30f);
        scene.Cars[2].transform.position = scene.PointAt(10f);
        Host.Run(0.2f);
        // Positions count from 0: the rival at 60 leads, the player at 30 is second and car 2 at
        // 10 is third.
        Assert.Equal(new[] { 1, 0, 2 }, scene.Cars.Select(car => car.CurrentPosition));
        // 10 to waypoint 1, 230 on round to waypoint 0, and the second lap.
        Assert.Equal(10f + 230f + 280f, rival.vehicleAi.m_fDistFromLastWp, 1);
        // With arguments 1 and 2 it gives the square of 240, only the 10 + 230 left in this lap.
        Assert.Equal(240f * 240f, rival.vehicleAi.GetSqrDistanceTillEndOfRace(1, 2), 0);

        // After GameOver, the distance left drops to 0.
        rival.vehicleAi.GameOver();
        Host.Run(0.2f);
        Assert.Equal(0f, rival.vehicleAi.m_fDistFromLastWp);
    }

    [Fact]
    public void TopResetPutsACarBackOnItsClosestWaypoint()
    {
        RaceScene scene = Started();
        TopReset reset = Make<TopReset>("Reset");
        Players rival = Rival(scene);
        rival.transform.position = new Vector3(35, 3, 52);
        rival.rigidbody.velocity = new Vector3(5, 5, 5);
        // The hit comes from the rival's last child collider, and the reset still moves the whole
        // car.
        reset.gameObject.SendMessage("OnCollisionEnter", new Collision(rival.GetComponentsInChildren<Collider>().Last()));
        // From (35, 3, 52) the car goes to waypoint 2's position, faces 180°, and loses its
        // velocity.
        Assert.Equal(scene.WayPoints[2].transform.position, rival.transform.position);
        Assert.Equal(180f, rival.transform.eulerAngles.y, 2);
        Assert.Equal(Vector3.zero, rival.rigidbody.velocity);
    }

    [Fact]
    public void PauseClosesTheHudAndShowsThePauseScreen()
    {
        RaceScene scene = RaceScene.Build();
        scene.Drive(1f);
        // During the countdown, pause is ignored and the HUD stays open.
        scene.Click("Pause");
        Assert.True(scene.Screens.AllUIScreens[(int)UIMenuScreen.HUD].activeSelf);

        scene.Drive(2.2f);
        scene.Click("Pause");
        // Once racing, pause hides the HUD and minimap, shows the pause screen, and sets the time
        // scale to 0.
        Assert.False(scene.Screens.AllUIScreens[(int)UIMenuScreen.HUD].activeSelf);
        Assert.True(scene.Screens.AllUIScreens[(int)UIMenuScreen.PauseScreen].activeSelf);
        Assert.False(scene.Game.m_MiniMap.activeSelf);
        Assert.Equal(0f, Globals.fTimeScale);
    }
}
