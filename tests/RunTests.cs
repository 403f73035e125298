/*
 * Drives the game through the Play helpers and checks the screen text that each Host command
 * prints back. Each test starts a host on a fresh temporary folder, unless a folder is seeded with
 * saved prefs first. Play.Jump aims at the next platform and waits one second, so every call moves
 * the frog on by one platform from platform 1. The swipe of the first jump starts the run and is
 * not counted.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    // Jobs 1 to 6 and 8: the start and a run.
    public class RunTests
    {
        [Fact]
        public void StartShowsTheBestScoreAndTheSavedSkinAndLandsTheFrog()
        {
            string data = Play.Folder();
            // The saved best score and skin index are written before start, so the start screen
            // has to read them back from playerprefs.json.
            Play.Prefs("{\"JumpCount\":40,\"CurrentSkin\":2}", data);

            string screen = Play.Start(data);

            Assert.Contains("Time: Best score", screen);
            Assert.Contains("Jumps: 40", screen);
            Assert.Contains("frog skin: Ninja with Hat", screen);
            Assert.Contains("Loading screen: hidden", screen);
            Assert.Contains("frog: on platform 1", screen);
            Assert.Contains("next platform: 2", screen);
        }

        [Fact]
        public void OnlyAQuickUpwardSwipeStartsTheRunAndTheClockTicks()
        {
            Play.Start();

            // The first swipe goes downward. The second goes upward but takes 0.8 s, and neither
            // may start the run or print a state.
            Assert.DoesNotContain("state:", Play.Do("swipe 540 1195 540 584", "swipe 540 584 540 1195 0.8"));
            string started = Play.Do("swipe 540 584 540 1195");
            Assert.Contains("state: inProgress", started);
            Assert.Contains("animation Canvas: ToGameMenu", started);
            // About 2.1 s after the start, the clock should read 58, which points to a 60-second
            // run.
            Assert.Contains("Time: 58", Play.Do("wait 2.1"));
        }

        [Fact]
        public void AnAimedJumpLandsCountsAndSavesTheBestScore()
        {
            Play.Start();
            Play.Jump();

            // Two jumps put the frog on platform 3, yet the count reads 1 because the first jump
            // only started the run.
            string landed = Play.Jump();

            Assert.Contains("frog: on platform 3", landed);
            Assert.Contains("Jumps: 1", landed);
            Assert.Equal(1, PlayerPrefs.GetInt("JumpCount", 0));
            // The next target has moved on to platform 4.
            Assert.Equal(4, Play.Next().mynum);
        }

        [Fact]
        public void LandingOnAFireflyAddsTenSeconds()
        {
            Play.Start();
            for (int i = 0; i < 5; i++)
            {
                Play.Jump();
            }
            // Platform 7 is the target of the sixth jump, and its firefly is forced on here.
            Play.Next().transform.Find("FireFly").gameObject.SetActive(true);

            string landed = Play.Jump();

            Assert.Contains("sound: Collect", landed);
            // Six seconds gone, and platforms 3 and 5 had fireflies of their own.
            Assert.Contains("Time: 84", landed);
            Assert.Contains("frog: on platform 7", landed);
            Assert.Contains("frog: on platform 8", Play.Jump());
        }

        [Fact]
        public void TheCountdownBeepsAndEndsTheRun()
        {
            Play.Start();
            Play.Jump();

            // 62 s is more than the whole clock, so the countdown must run out during this wait.
            string end = Play.Do("wait 62");

            Assert.Contains("sound: Beep", end);
            Assert.Contains("Time: 0", end);
            Assert.Contains("state: GameOver", end);
            Assert.Contains("Game over panel: shown", end);
        }

        [Fact]
        public void OfflineAMissedPlatformEndsTheRunAtOnce()
        {
            Play.Start();
            Play.Jump();

            // Going offline first is what makes a miss end the run at once, instead of showing the
            // ads panel as it does online.
            string end = Play.Do("offline") + Play.Miss();

            Assert.Contains("frog: in the water", end);
            Assert.Contains("state: GameOver", end);
            Assert.Contains("Game over: Game over", end);
        }

        [Fact]
        public void APausedClockDoesNotTick()
        {
            Play.Start();
            Play.Jump();

            Assert.Contains("Pause panel: Open", Play.Do("press pause"));
            // While paused, a wait must print no clock update at all.
            Assert.DoesNotContain("Time:", Play.Do("wait 3"));
            Assert.Contains("Pause panel: Closed", Play.Do("press resume"));
            Assert.Contains("Time:", Play.Do("wait 1"));
        }
    }
}
