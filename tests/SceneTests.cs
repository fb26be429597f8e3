/*
 * Exercises the racing scene's components under xUnit by building objects, stepping the simulated
 * host, then asserting on their state. Each test creates objects with the Make helper or from a
 * built RaceScene and sets public inputs or fields. It then calls Host.Frame for one step of a
 * given length, or Host.Run for a longer span so smoothed values can settle. The car tests share
 * ParkedCar, and the expected numbers come from the drive, steering geometry, camera offsets and
 * popup positions traced below.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The car's drive model, the cameras, the minimap, wheel trails, popups and checkpoints.</summary>
public class SceneTests : GameTest
{
    /// <summary>An AI car of the race scene before the start, when nothing but the test drives it.</summary>
    static SimpleCarControl ParkedCar()
    {
        RaceScene scene = RaceScene.Build();
        // One 0.1-second frame runs before the car is handed back, so inputs the test sets
        // afterwards act on a scene that has already stepped once.
        Host.Frame(0.1f);
        return scene.Cars[1].GetComponent<SimpleCarControl>();
    }

    [Fact]
    public void ThrottleGoesToTheRearWheelsAndBrakesToAll()
    {
        SimpleCarControl car = ParkedCar();
        car.motorInput = 1f;
        car.brakeInput = 1f;
        Host.Frame(0.1f);
        // Rear-wheel drive; at rest the slip is the whole throttle, 15.
        Assert.Equal(0f, car.WheelColliderFL.motorInput);
        // The front-left wheel gets no drive and the rear-right gets the whole 15, while the brake
        // value of 2.7 is the same on a front and a rear wheel.
        Assert.Equal(15f, car.WheelColliderRR.motorInput);
        Assert.Equal(2.7f, car.WheelColliderFR.brakeInput, 4);
        Assert.Equal(2.7f, car.WheelColliderRL.brakeInput, 4);

        // Moving, the slip fades with the wheel's speed, then stays at the tyre's peak slip.
        car.rigidbody.velocity = new Vector3(0, 0, 10);
        Host.Frame(0.1f);
        // At 10 m/s the drive is 5, down from 15 at rest; at 20 m/s it is held at 1 rather than
        // falling further.
        Assert.Equal(5f, car.WheelColliderRL.motorInput, 4);
        car.rigidbody.velocity = new Vector3(0, 0, 20);
        Host.Frame(0.1f);
        Assert.Equal(1f, car.WheelColliderRL.motorInput, 4);
    }

    [Fact]
    public void GearsHandbrakeAndRollingFriction()
    {
        SimpleCarControl car = ParkedCar();
        car.motorInput = 1f;
        car.gearInput = -1;
        Host.Frame(0.1f);
        // Reverse gear flips the sign of the rest throttle, 15 becoming -15, and gear 0 gives no
        // drive at all.
        Assert.Equal(-15f, car.WheelColliderRL.motorInput);
        car.gearInput = 0;
        Host.Frame(0.1f);
        Assert.Equal(0f, car.WheelColliderRL.motorInput);

        car.handbrakeInput = 1f;
        Host.Frame(0.1f);
        // The handbrake adds 2.5 to the rear wheels only; the front wheel's value here is 0.
        Assert.Equal(2.5f, car.WheelColliderRR.brakeInput);
        Assert.Equal(0f, car.WheelColliderFR.brakeInput);

        // No throttle: a small drag of 0.05 / 4 on every wheel.
        car.handbrakeInput = 0f;
        car.motorInput = 0f;
        Host.Frame(0.1f);
        Assert.Equal(0.0125f, car.WheelColliderFL.brakeInput, 4);

        // In the air the wheel's spin brakes it too: 1000 rpm is 104.7 radians a second.
        car.transform.position = new Vector3(0, 10, 0);
        // Lifting the car to y = 10 takes it off the ground, and 1000 rpm is 1000 × 2π / 60 ≈
        // 104.7 rad/s, which adds 2.1932 to the rolling drag.
        car.WheelColliderFL.getWheelCollider().rpm = 1000f;
        Host.Frame(0.1f);
        Assert.Equal(0.0125f + 2.1932f, car.WheelColliderFL.brakeInput, 3);
    }

    [Fact]
    public void TheInsideWheelSteersMoreThanTheOutside()
    {
        SimpleCarControl car = ParkedCar();
        car.steerInput = 30f / 45f;
        // Run rather than Frame gives the steering 0.2 s to reach its target; an input of 2/3 maps
        // to 30°, so full input is 45°.
        Host.Run(0.2f);
        // Track 1.6, wheelbase 2.6: cot(outer) = cot(30) + 1.6 / 2.6.
        Assert.Equal(30f, car.WheelColliderFR.getWheelCollider().steerAngle, 3);
        // Worked: cot 30° = 1.7321, plus 0.6154 gives 2.3475, and atan(1 / 2.3475) ≈ 23.07°.
        Assert.Equal(23.07f, car.WheelColliderFL.getWheelCollider().steerAngle, 2);
        car.steerInput = -30f / 45f;
        Host.Run(0.2f);
        // Steering left mirrors the case, so the front-left wheel is now the inner one at the full
        // angle.
        Assert.Equal(-30f, car.WheelColliderFL.getWheelCollider().steerAngle, 3);
        Assert.Equal(-23.07f, car.WheelColliderFR.getWheelCollider().steerAngle, 2);
    }

    [Fact]
    public void ChaseCameraFollowsBehindAndAWallPullsItIn()
    {
        Rigidbody car = Make<Rigidbody>("Car");
        CamFollow follow = Make<CamFollow>("Main Camera");
        follow.gameObject.AddComponent<Camera>();
        follow.target = car.transform;
        CollisionDetect detect = Make<CollisionDetect>("Driver Camera");
        detect.Target = car.transform;
        detect.transform.position = new Vector3(0, 1, -10);
        // Three seconds let the chase camera settle about 10 units behind the car, approaching a
        // height of 5 from below.
        Host.Run(3f);
        Assert.Equal(0f, follow.transform.position.x, 2);
        Assert.Equal(-10f, follow.transform.position.z, 2);
        Assert.InRange(follow.transform.position.y, 4.9f, 5f);
        Assert.Equal(-10f, detect.transform.position.z, 2);

        GameObject wall = new GameObject("Wall");
        wall.layer = LayerMask.NameToLayer("Raycast");
        wall.transform.position = new Vector3(0, 0, -6);
        // The wall is 1 unit thick and centred at z = -6, so its face toward the car is at z =
        // -5.5.
        wall.transform.localScale = new Vector3(10, 20, 1);
        wall.AddComponent<Collider>();
        // A single 1/30-second frame is enough for both cameras to reach that face.
        Host.Frame(1f / 30f);
        Assert.Equal(-5.5f, follow.transform.position.z, 2);
        Assert.Equal(-5.5f, detect.transform.position.z, 2);
    }

    [Fact]
    public void MinimapHidesRivalsInSingleplayerAndIconsFollowTheirCars()
    {
        Globals.eGameMode = EGameMode.Singleplayer;
        MinimapSystem map = Make<MinimapSystem>("MiniMap");
        map._MainPlayer = new GameObject("Player Icon");
        map._AI = new[] { new GameObject("Rival Icon") };
        Minimap_2DIcon icon = Make<Minimap_2DIcon>("Icon");
        icon.carTransform = new GameObject("Car").transform;
        icon.carTransform.position = new Vector3(3, 0, 4);
        icon.carTransform.rotation = Quaternion.Euler(0, 30, 0);
        Host.Frame(0.1f);
        Assert.False(map._AI[0].activeSelf);
        Assert.True(map._MainPlayer.activeSelf);
        Assert.Equal(icon.carTransform.position, icon.transform.position);
        // The icon's yaw is the car's 30° plus 180°, giving 210°.
        Assert.Equal(210f, icon.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void WheelTrailsFollowTheSurface()
    {
        WheelParticleTrailManager trails = Make<WheelParticleTrailManager>("Wheel");
        GameObject dust = new GameObject("Dust"), grass = new GameObject("Grass");
        RaceScene.Wire(trails, "DustParticleEffectObjs", new List<GameObject> { dust });
        RaceScene.Wire(trails, "GrassParticleEffectObjs", new List<GameObject> { grass });
        Host.Frame(0.1f);
        // Both trail effects start switched off before any surface is touched.
        Assert.False(dust.activeSelf || grass.activeSelf);

        foreach (var (surface, dusty, grassy) in new[] { ("Dirt", true, false), ("Grass", false, true), ("Road", false, false) })
        {
            Collider ground = Make<Collider>(surface);
            ground.tag = surface;
            // Each loop pass sends a new collision, so Grass must also turn off the dust that Dirt
            // turned on, and Road clears both.
            trails.gameObject.SendMessage("OnCollisionEnter", new Collision(ground));
            Assert.Equal(dusty, dust.activeSelf);
            Assert.Equal(grassy, grass.activeSelf);
        }
    }

    [Fact]
    public void PopupsSlideInAndTheModeButtonsHideThem()
    {
        HUDPopUpHandler popups = Make<HUDPopUpHandler>("Popups");
        popups.PopUpInActivePosition = new GameObject("Off").transform;
        // The hidden slot sits at x = 1000 and the shown slot at the origin, so the x position
        // tells which way a popup has slid.
        popups.PopUpInActivePosition.position = new Vector3(1000, 0, 0);
        popups.PopUpActivePosition = new GameObject("On").transform;
        popups.AllUIPopups = new[] { new GameObject("Quit"), new GameObject("Restart") };
        Make<MultiplayerModePopup>("Mode").m_cUIPopUpHandler = popups;
        Host.Frame(0.1f);
        Assert.False(popups.AllUIPopups[1].activeSelf);

        popups.ShowPopup(1);
        Host.Run(1f);
        Assert.True(popups.AllUIPopups[1].activeSelf);
        Assert.InRange(popups.AllUIPopups[1].transform.position.x, 0f, 10f);

        Make<EventHandler>("cross").gameObject.SendMessage("OnClick");
        Assert.False(popups.AllUIPopups[1].activeSelf);
        // Index 1 is reported as ConfirmRestart once the cross button hides it.
        Assert.Equal(HUDPopUpHandler.UIPopups.ConfirmRestart, popups.GetPreviousPopup());
        Host.Run(1f);
        // After another second the hidden popup is back near the hidden slot.
        Assert.InRange(popups.AllUIPopups[1].transform.position.x, 900f, 1000f);
    }

    [Theory]
    [InlineData(ECheckpointType.StartingPoint, 1, "Starting Checkpoint has to be 0")]
    [InlineData(ECheckpointType.Intermediate, 0, "Only Starting Checkpoint can be 0")]
    public void CheckpointsMustBeNumberedFromTheStartLine(ECheckpointType type, int number, string error)
    {
        // GameInfo is present but disabled during these checks.
        Make<GameInfo>("GameInfo").enabled = false;
        Checkpoint checkpoint = Make<Checkpoint>("Checkpoint");
        checkpoint.m_eCheckpointType = type;
        checkpoint.m_iCheckpointNo = number;
        // The next frame must throw a UnityException whose message is the expected numbering rule:
        // only the starting checkpoint may be 0.
        Assert.Equal(error, Assert.Throws<UnityException>(() => Host.Frame(0.1f)).Message);
    }
}
