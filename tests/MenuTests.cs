/*
 * xUnit checks of the menus and of what goes on around a run. Each test starts the game through
 * Play, drives it with Play.Do commands such as presses, swipes, waits and going offline, and
 * asserts on the text those calls return and on singletons such as GameManager, PlayerPrefs and
 * AchievementManager. Tests that need saved progress first make a folder with Play.Folder, seed it
 * with Play.Prefs and pass it to Play.Start. A later Play.Start on the same folder then shows what
 * the earlier run saved or deleted.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    // Jobs 9 to 11 and 18 to 24: restarts, the skin shop, panels and what goes on around the run.
    public class MenuTests
    {
        [Fact]
        public void RestartAndQuitRunReloadTheSceneKeepingTheBestScore()
        {
            Play.Start();
            Play.Jump();
            Play.Jump();

            string restarted = Play.Do("press restart");
            Assert.Contains("state: BeforeStart", restarted);
            Assert.Contains("frog: on platform 1", restarted);
            // The best score survives the reload: after the two jumps it reads 1, while the scene
            // is back on platform 1.
            Assert.Equal(1, GameManager.Instance.bestJumpCount);

            Play.Jump();
            Assert.Contains("state: BeforeStart", Play.Do("press quit-run"));
            ApiManager.Instance.OpenLoadingScreen();
            // The loading screen is checked through a zero-length wait rather than straight after
            // the call.
            Assert.Contains("Loading screen: shown", Play.Do("wait 0"));
        }

        [Fact]
        public void TheShopShowsEachSkinKeepsAnUnlockedOneAndShakesOnALockedOne()
        {
            string data = Play.Folder();
            // Ten saved jumps are what Gold needs (see the unlock test below), so Gold is open
            // here and Cool is not.
            Play.Prefs("{\"JumpCount\":10}", data);
            Play.Start(data);

            string shop = Play.Do("press shop", "wait 1");
            Assert.Contains("state: Shop", shop);
            Assert.Contains("0.0, -1.0)", shop);
            Assert.Contains("animation CameraDolly: CameraDolly", shop);
            Assert.Contains("frog facing", Play.Do("swipe 500 500 600 500 0.2"));

            // From the starting skin, previous wraps round to Cool, which ten jumps leave locked
            // and grey. Its Select button is disabled, so pressing it only plays the shake.
            string last = Play.Do("press previous");
            Assert.Contains("frog skin: Cool (locked, grey) with Glasses", last);
            Assert.Contains("Select button: disabled", last);
            Assert.Contains("animation Select: Shake", Play.Do("press select"));

            // From Cool, two presses of next go past Green to Gold, index 1. Selecting an unlocked
            // skin leaves the shop and saves CurrentSkin as 1.
            Play.Do("press next", "press next");
            Assert.Contains("state: BeforeStart", Play.Do("press select"));
            Assert.Equal(1, PlayerPrefs.GetInt("CurrentSkin", 0));

            // The shop is closed after browsing, without selecting, so the next start on the same
            // folder still shows the saved Gold skin.
            Play.Do("press shop", "press next", "press close-shop");
            Assert.Contains("frog skin: Gold with Crown", Play.Start(data));
        }

        [Fact]
        public void ReachingASkinsJumpsUnlocksItWithAToast()
        {
            Play.Start();
            Play.Jump();
            // With the count set to 9, the next landing reaches the ten jumps Gold needs. Gold is
            // entry 1 of achList, so that entry turns achieved and the toast names it.
            GameManager.Instance.jumpCount = 9;

            string landed = Play.Jump();

            Assert.Contains("Toast text: Gold", landed);
            Assert.Contains("animation Toast: Toast", landed);
            Assert.True(AchievementManager.Instance.achList[1].isAchieved);
        }

        [Fact]
        public void PanelsOpenAndCloseAndMoreGamesOpensTheStore()
        {
            Play.Start();

            Assert.Contains("Lang panel: Open", Play.Do("press lang"));
            Assert.Contains("Lang panel: Closed", Play.Do("press lang"));
            Assert.Contains("Action panel: Open", Play.Do("press action"));
            Assert.Contains("Facebook panel: Open", Play.Do("press fb-panel"));
            Assert.Contains("Facebook panel: Closed", Play.Do("press close-fb"));
            Assert.Contains("Floos panel: Open", Play.Do("press floos"));
            Assert.Contains("Floos panel: Closed", Play.Do("press close-floos"));
            Assert.Contains("Buy panel: Open", Play.Do("press buy-panel"));
            Assert.Contains("url opened: https://play.google.com/store/apps/developer", Play.Do("press more-games"));
            Play.Jump();
            // Once a run has started, the lang button no longer opens or reports its panel.
            Assert.DoesNotContain("Lang panel", Play.Do("press lang"));
        }

        [Fact]
        public void TheTutorialOpensClosesAndHidesWhenARunStarts()
        {
            Play.Start();

            Assert.Contains("Tutorial: shown", Play.Do("press tutorial"));
            Assert.Contains("Tutorial: hidden", Play.Do("press close-tutorial"));
            Play.Do("press tutorial");
            // The tutorial is opened again first, so the jump itself must be what hides it.
            Assert.Contains("Tutorial: hidden", Play.Jump());
        }

        [Fact]
        public void TheWebViewShowsItsPageAndHides()
        {
            Play.Start();

            Assert.Contains("web view shown: https://example.com/", Play.Do("press web"));
            Assert.Contains("web view hidden", Play.Do("press close-web"));
        }

        [Fact]
        public void TheMusicLoopsAndSwitchesTracks()
        {
            Play.Start();

            // A minute of waiting outlasts the track, and the swamp theme is heard again.
            Assert.Contains("sound: Swamp theme", Play.Do("wait 60"));
            Assert.Contains("sound: Night theme", Play.Do("press music"));
        }

        [Fact]
        public void TheLightCyclesAndEnvironmentsMoveAheadOfTheFrog()
        {
            Play.Start();
            // The glow colour is read before the wait so that the six-second wait can show it has
            // changed.
            Color light = UnityStandIn.Engine.ColorOf(EnviromentController.Instance.envLight, "_MKGlowTexColor");

            Play.Do("wait 6");
            Assert.NotEqual(light, UnityStandIn.Engine.ColorOf(EnviromentController.Instance.envLight, "_MKGlowTexColor"));
            PlayerController.Instance.transform.position = new Vector3(0, -7.29f, 50);
            // With the frog at z 50, the three environments stand 340 apart from z 40, so the
            // whole set is ahead of it or around it.
            Assert.Contains("environments at z: 40, 380, 720", Play.Do("wait 0.1"));
        }

        [Fact]
        public void DeleteClearsTheSavedDataForTheNextStart()
        {
            string data = Play.Folder();
            Play.Prefs("{\"JumpCount\":10,\"CurrentSkin\":1}", data);
            Assert.Contains("frog skin: Gold", Play.Start(data));

            Play.Do("press delete");

            // A new start on the same folder proves the delete reached the saved prefs: both the
            // jump count and the skin are back to their defaults.
            string next = Play.Start(data);
            Assert.Contains("Jumps: 0", next);
            Assert.Contains("frog skin: Green", next);
        }
    }
}
