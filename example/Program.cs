/*
 * Builds a medium-difficulty race, then runs the host's frames until the game-over screen holding
 * ScoreCalculator becomes active or the frame cap is reached, printing what the game's labels and
 * lists show. RaceScene carries all control: Drive advances time and Press stands in for the HUD
 * buttons. The loop watches the HUD's nitro meter to decide when to press and release NOS.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the host's part for one race. It loads the race scene, lets the countdown run,
/// drives the player's car through the HUD's buttons, and prints what the game's code shows.
/// </summary>
static class Program
{
    static void Main()
    {
        RaceScene scene = RaceScene.Build(EGameMode.Exclusive, EGameDifficulty.Medium);
        Console.WriteLine("Race on " + Globals.eSelectedTrack + ", " + Globals.eGameMode + " mode, "
                          + Globals.GetStringForDifficultyEnum(Globals.eGameDifficulty) + ", " + scene.Cars.Count + " cars");

        scene.Drive(3.2f);
        Console.WriteLine("Countdown over, race started: " + scene.Game.IsRaceStarted);
        scene.Press("Accel", true);

        int[] lapsShown = new int[scene.Cars.Count];
        bool nitroOn = false;
        // The cap of 30 * 120 = 3600 frames ends the loop after two minutes of race time at 30
        // frames a second if the results screen never opens.
        for (int frame = 1; !scene.Results.gameObject.activeInHierarchy && frame < 30 * 120; frame++)
        {
            scene.Drive(1f / 30f);
            if (!nitroOn && scene.Hud.NOSFillMeter.fillAmount >= 1f)
            {
                Console.WriteLine("Nitro picked up: NOS pressed");
                scene.Press("NOS", true);
                nitroOn = true;
            }
            else if (nitroOn && scene.Hud.NOSFillMeter.fillAmount <= 0f)
            {
                // The empty meter cuts the throttle, so the player presses the accelerator again.
                scene.Press("NOS", false);
                scene.Press("Accel", false);
                scene.Press("Accel", true);
                nitroOn = false;
            }
            for (int i = 0; i < scene.Cars.Count; i++)
            {
                Players car = scene.Cars[i];
                // lapsShown[i] catches up with the car's CurrentLap, so each counted lap prints
                // once, with GetLapTime's zero-based index: Lap 1 reads index 0.
                for (; lapsShown[i] < car.CurrentLap; lapsShown[i]++)
                    Console.WriteLine(string.Format("  Lap {0} counted for {1}: {2:F1} s", lapsShown[i] + 1, car.sPlayerName, car.GetLapTime(lapsShown[i])));
            }
            // Every 30th frame, once a second of race time, prints the HUD's labels.
            if (frame % 30 == 0)
                Console.WriteLine(string.Format("time {0}   position {1}   lap {2}   speed {3}", scene.Hud.TimeLabel.text,
                                                scene.Hud.PositionLabel.text, scene.Hud.LapLabel.text, scene.Hud.SpeedoLabel.text));
        }

        scene.Drive(1.5f);
        Console.WriteLine("Finished. Results screen: rank " + scene.RankLabel.text + ", time " + scene.RaceTimeLabel.text
                          + ", currency " + scene.CurrencyLabel.text);
        foreach (Players car in scene.Game._PlayersListOnGameOver)
            Console.WriteLine(string.Format("  {0}: {1:F1} s", car.sPlayerName, car.TotalRaceTime));
        foreach (var board in scene.Leaderboard.Scores)
            Console.WriteLine("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value.Select(s => s.ToString("F1"))));
    }
}
