using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    // Jobs 1 (the server's part), 5, 6, 9, 16 and 17: the account on the game's server stand-in.
    public class ServerTests
    {
        /// <summary>
        /// Each load prints one "scene loaded" line, so the count of matches is the number of loads
        /// in that screen text.
        /// </summary>
        static int Loads(string screen)
        {
            return Regex.Matches(screen, "scene loaded").Count;
        }

        [Fact]
        public void TheFirstStartRegistersAndLaterStartsReconcileTheScoreBothWays()
        {
            string data = Play.Folder();
            Play.Start(data);
            Assert.NotEqual("", PlayerPrefs.GetString("access_Token"));
            // The server's score is raised to 25 behind the game's back. The next start must pull
            // it into the local Jumps, and then a local 30 must be pushed back up.
            ApiManager.Instance.SyncPlayer("{\"score\":25}", r => { });

            string later = Play.Start(data);
            Assert.Contains("Nickname: Guest1", later);
            Assert.Contains("Floos: 0", later);
            Assert.Contains("Jumps: 25", later);

            PlayerPrefs.SetInt("JumpCount", 30);
            Play.Start(data);
            Assert.Equal(30, Play.Server().score);
        }

        [Fact]
        public void GameOverAndQuitRunSyncTheScore()
        {
            Play.Start();
            Play.Jump();
            Play.Jump();
            Play.Do("press quit-run");
            Assert.Equal(1, Play.Server().score);

            Play.Jump();
            Play.Jump();
            Play.Jump();
            Assert.Contains("Ads panel: shown", Play.Miss());
            Assert.Contains("state: GameOver", Play.Do("wait 6"));
            Assert.Equal(2, Play.Server().score);
        }

        [Fact]
        public void AnExpiredAccessTokenIsRefreshedAndTheSceneReloads()
        {
            string data = Play.Folder();
            // 1/3600 of an hour gives a token that lives one second. Sleeping 1100 ms makes it
            // expire before the second start.
            Play.Start(data, tokenHours: 1.0 / 3600);
            string token = PlayerPrefs.GetString("access_Token");
            Thread.Sleep(1100);

            string screen = Play.Start(data, tokenHours: 1.0 / 3600);

            Assert.Equal(2, Loads(screen));
            Assert.NotEqual(token, PlayerPrefs.GetString("access_Token"));
            Assert.Contains("Nickname: Guest1", screen + Play.Do("wait 0.1"));
        }

        [Fact]
        public void AnUnknownTokenIsDroppedForANewGuestAndTheSceneReloads()
        {
            string data = Play.Folder();
            Play.Start(data);
            // Stopping the server and deleting server.json wipes every account, so the saved token
            // is unknown. The new guest is named Guest1 again.
            GameServer.Stop();
            File.Delete(Path.Combine(data, "server.json"));

            Assert.Equal(2, Loads(Play.Start(data)));
            Assert.Equal("Guest1", Play.Server().nickname);
        }

        [Fact]
        public void AnUnknownRefreshTokenAfterExpiryAlsoGivesANewGuest()
        {
            string data = Play.Folder();
            Play.Start(data, tokenHours: 1.0 / 3600);
            // The refresh token is replaced with one the server never issued. Guest1 still exists
            // on the server, so the fresh account becomes Guest2.
            PlayerPrefs.SetString("refresh_Token", "lost");
            Thread.Sleep(1100);

            Assert.Equal(2, Loads(Play.Start(data, tokenHours: 1.0 / 3600)));
            Assert.Equal("Guest2", Play.Server().nickname);
        }

        [Fact]
        public void WithNoServerRequestsFailQuietlyAndTheLoadingScreenCloses()
        {
            // Instead of the null that Play.Start passes, the server address is loopback port 1. A
            // failed request must still close the loading screen, show a message and cause no
            // reload.
            string screen = Host.Start(Play.Folder(), 1, "game", "http://127.0.0.1:1", System.TimeSpan.FromHours(1)) + Play.Do("wait 0.5");

            Assert.Contains("Loading screen: hidden", screen);
            Assert.Contains("Message: ", screen);
            Assert.Equal(1, Loads(screen));
        }

        [Fact]
        public void TheLeaderboardPagesByScoreAndANicknameCanBeEdited()
        {
            Play.Start();
            ApiManager.Instance.SyncPlayer("{\"score\":5}", r => { });
            // Dropping the token and registering again makes a second account, Guest2. It scores 9
            // and is renamed Froggy, while Guest1 keeps 5.
            ApiManager.Instance.DeleteToken();
            ApiManager.Instance.Register(r => { });
            Play.Do("wait 0.1");
            ApiManager.Instance.SyncPlayer("{\"score\":9}", r => { });
            ApiManager.Instance.EditNickname("{\"nickname\":\"Froggy\"}", r => { });
            Data page = null;

            // With two accounts and one entry per page there are two pages, and the page asked for
            // holds Guest1 with 5.
            ApiManager.Instance.GetLeaderBoard(1, 1, r => page = r.data);
            Play.Do("wait 0.1");

            Assert.Equal(2, page.totalPages);
            Assert.Equal("Guest1", page.items[0].nickname);
            Assert.Equal(5, page.items[0].score);
            Assert.Equal("Froggy", Play.Server().nickname);

            Response refused = null;
            // An empty nickname must come back as an Invalid error rather than being saved.
            ApiManager.Instance.EditNickname("{\"nickname\":\"\"}", r => refused = r);
            Play.Do("wait 0.1");
            Assert.Equal(ResponseCode.Invalid, refused.error.code);
        }
    }
}
