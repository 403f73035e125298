using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    // Jobs 6, 7 and 12 to 15: the ad, the purchase, Facebook and push, through their stand-ins.
    public class ServiceTests
    {
        [Fact]
        public void AWatchedAdResetsTheFrogOnItsPlatformAndTheClockResumes()
        {
            Play.Start();
            Play.Jump();
            // Online, a miss offers an ad instead of ending the run.
            Assert.Contains("Ads panel: shown", Play.Miss());
            int left = GameManager.Instance.countDown;
            // The next platform's firefly is turned off so that the one-second wait changes the
            // clock by exactly one, giving left - 1.
            Play.Next().transform.Find("FireFly").gameObject.SetActive(false);

            string watched = Play.Do("press watch-ad", "wait 1");

            Assert.Contains("ad finished", watched);
            Assert.Contains("state: inProgress", watched);
            Assert.Contains("Ads panel: hidden", watched);
            Assert.Contains("frog: on platform 3", watched);
            Assert.Equal(left - 1, GameManager.Instance.countDown);

            Assert.Contains("Ads panel: shown", Play.Miss());
            // A failed ad still prints "ad finished" but must end the run. The result is set back
            // to Finished straight after, so later tests see the default.
            Ads.Result = UnityEngine.Monetization.ShowResult.Failed;
            string failed = Play.Do("press watch-ad", "wait 1");
            Ads.Result = UnityEngine.Monetization.ShowResult.Finished;
            Assert.Contains("ad finished", failed);
            Assert.Equal(GameState.GameOver, GameManager.Instance.gameState);
        }

        [Fact]
        public void NoAdToShowGivesThePopupAndGameOverAndSkipRestarts()
        {
            Play.Start();
            Play.Jump();
            Play.Miss();

            // Offline there is no ad to load, so pressing watch-ad shows the popup and ends the
            // run.
            string none = Play.Do("offline", "press watch-ad", "wait 0.1");
            Assert.Contains("Message: No ad to show right now", none);
            Assert.Contains("state: GameOver", none);

            Play.Do("online", "press restart");
            Play.Jump();
            Play.Miss();
            // Skip reloads the game scene, which starts over in BeforeStart.
            Assert.Contains("scene loaded: game", Play.Do("press skip"));
            Assert.Equal(GameState.BeforeStart, GameManager.Instance.gameState);
        }

        [Fact]
        public void OnlyAPaidPurchaseUnlocksEverySkinAndAnotherAccountRestoresIt()
        {
            string data = Play.Folder();
            Play.Start(data);

            // The store declines by default, and TestButtonBuy must stay true after a declined
            // payment.
            string unpaid = Play.Do("press buy");
            Assert.Contains("store: payment declined", unpaid);
            Assert.True(AchievementManager.Instance.TestButtonBuy());

            // Payment succeeds only between these two calls. It is reset at once so that no other
            // test buys by accident.
            Store.SetPaidForTest(true);
            string paid = Play.Do("press buy");
            Store.SetPaidForTest(false);
            Assert.Contains("animation Toast: Toast", paid);
            Assert.Contains("Buy all button: disabled", paid);
            Assert.False(Player.GameScene.LoadingScreen.activeSelf);
            Assert.False(AchievementManager.Instance.TestButtonBuy());
            Assert.Equal("skins_pack_1", Play.Server().items[0].name);

            // A restart on the same folder reads the purchase back and keeps the button disabled.
            Assert.Contains("Buy all button: disabled", Play.Start(data) + Play.Do("wait 0.1"));

            // Deleting the account and starting again gives a new guest, Guest2. The store still
            // holds the purchase, so buying reports it as already bought and restores it.
            Play.Do("press delete");
            Play.Start(data);
            Assert.True(AchievementManager.Instance.TestButtonBuy());
            Assert.Contains("store: already bought", Play.Do("press buy"));
            Assert.False(AchievementManager.Instance.TestButtonBuy());
            Assert.Equal("Guest2", Play.Server().nickname);
        }

        [Fact]
        public void FacebookLinksTheGuestOrSwitchesToTheLinkedAccountAndUnlinksBack()
        {
            Play.Start();
            string guest1 = ApiManager.Instance.accessToken;

            string linked = Play.Do("fb-user Ann Lee ann@example.com", "press lang", "press fb-connect", "wait 0.2");
            Assert.Contains("Message: Welcome  Ann Lee", linked);
            Assert.Contains("Facebook: Disconnect Facebook", linked);
            Assert.Equal(guest1, ApiManager.Instance.accessToken);
            Assert.Equal(1, PlayerPrefs.GetFloat("merged", 0));

            Assert.Contains("scene loaded: game", Play.Do("press fb-disconnect", "wait 0.1"));
            Assert.Equal("Guest2", Play.Server().nickname);

            // The Facebook user is now linked to Guest1, so connecting from Guest2 switches to
            // Guest1 and sets merged to 0.
            Play.Do("press lang", "press fb-connect", "wait 0.2");
            Assert.Equal("Guest1", Play.Server().nickname);
            Assert.Equal(0, PlayerPrefs.GetFloat("merged", 1));

            Play.Do("press fb-disconnect", "wait 0.1");
            Assert.Equal("Guest2", Play.Server().nickname);
            Assert.Equal(0, PlayerPrefs.GetFloat("connectfb", 1));
        }

        [Fact]
        public void ACancelledFacebookLoginClosesTheLoadingScreenWithoutAPopup()
        {
            Play.Start();

            // No fb-user is set here, so the login is cancelled.
            string cancelled = Play.Do("press lang", "press fb-connect", "wait 0.2");

            Assert.False(Player.GameScene.LoadingScreen.activeSelf);
            Assert.DoesNotContain("Message", cancelled);
            Assert.Equal(0, PlayerPrefs.GetFloat("connectfb", 0));
        }

        [Fact]
        public void PushRegistersTheDeviceOnceAndASecondPressSendsNothing()
        {
            string data = Play.Folder();
            Play.Start(data);
            // A press while offline must not mark the device as sent, so the press after the
            // restart is the one that registers it.
            Play.Do("offline", "press push", "online");
            Play.Start(data);

            Play.Do("press push");
            Assert.Equal("set", PlayerPrefs.GetString("DeviceIDSet"));
            Assert.Contains(PushManager.Instance.DeviceID, File.ReadAllText(Path.Combine(data, "server.json")));

            // After init runs again, the assert reads DeviceID afresh. It passes only if that
            // value never reaches server.json, since DeviceIDSet already holds "set".
            OneSignal.StartInit(null, null).EndInit();
            Play.Do("press push");
            Assert.DoesNotContain(PushManager.Instance.DeviceID, File.ReadAllText(Path.Combine(data, "server.json")));
        }
    }
}
