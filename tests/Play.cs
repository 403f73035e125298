using System;
using System.IO;
using System.Linq;
using Player;
using UnityStandIn;

namespace Tests
{
    /// <summary>
    /// Plays the game through the host, as a person types commands.
    /// </summary>
    static class Play
    {
        public static string Folder()
        {
            return Path.Combine(Path.GetTempPath(), "frog-tests", Guid.NewGuid().ToString("N"));
        }

        public static string Start(string data = null, string scene = "game", double tokenHours = 1)
        {
            return Host.Start(data ?? Folder(), 1, scene, null, TimeSpan.FromHours(tokenHours));
        }

        public static string Do(params string[] commands)
        {
            return string.Concat(commands.Select(Host.Command));
        }

        // A swipe aimed at the next platform, and the time to land on it.
        public static string Jump()
        {
            return Do(Host.Aim(), "wait 1");
        }

        // A swipe that misses the next platform, far to its other side.
        public static string Miss()
        {
            return Do("swipe 540 584 " + (PlayerController.Instance.tar.position.x > 0 ? 0 : 1080) + " 1900", "wait 1.5");
        }

        // The player's info as the server has it, asked through the game's own ApiManager.
        public static Value Server()
        {
            Value value = null;
            ApiManager.Instance.GetInfos(r => value = r.data.value);
            Do("wait 0.1");
            return value;
        }

        public static LandingScript Next()
        {
            return PlayerController.Instance.tar.parent.parent.GetComponent<LandingScript>();
        }

        public static void Prefs(string json, string data)
        {
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "playerprefs.json"), json);
        }
    }
}
