// The host's commands and screen: it starts the game on the engine stand-in, turns each typed
// command into touches, key presses or button presses, and prints what changed on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace Player
{
    /// <summary>
    /// Turns text commands into engine input and prints only the parts of the screen state that
    /// changed since the last print, followed by the events collected since then.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Holds the last printed value for each state key. Start clears it, so the first screen
        /// prints every entry.
        /// </summary>
        static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
        /// <summary>
        /// Records that quit already ran, so Stop does not send OnApplicationQuit a second time.
        /// </summary>
        static bool quit;

        /// <summary>
        /// Each action looks up its singleton only when pressed, so these presses need the game
        /// scene to be loaded.
        /// </summary>
        static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>
        {
            { "pause", () => GameManager.Instance.Pause() },
            { "resume", () => GameManager.Instance.Unpause() },
            { "shop", () => PlayerController.Instance.OpenShop() },
            { "next", () => PlayerController.Instance.Next() },
            { "previous", () => PlayerController.Instance.Previous() },
            { "select", () => PlayerController.Instance.Select() },
            { "close-shop", () => PlayerController.Instance.Close() },
            { "buy", Buy },
            { "buy-panel", () => PanelBuy.Instance.Open() },
            { "close-buy", () => PanelBuy.Instance.Close() },
            { "lang", () => PanelLang.Instance.OpenClose() },
            { "fb-connect", () => PanelLang.Instance.ConnectFB() },
            { "fb-disconnect", () => PanelLang.Instance.DisconnectFB() },
            { "action", () => PanelAction.Instance.OpenClose() },
            { "fb-panel", () => PanelFB.Instance.Open() },
            { "close-fb", () => PanelFB.Instance.Close() },
            { "floos", () => PanelFloos.Instance.Open() },
            { "close-floos", () => PanelFloos.Instance.Close() },
            { "more-games", () => PanelFloos.Instance.OpenLormeTra() },
            { "tutorial", () => GameManager.Instance.OpenTuto() },
            { "close-tutorial", () => GameManager.Instance.CloseTuto() },
            { "web", () => GameManager.Instance.LunchWebview() },
            { "close-web", () => GameManager.Instance.CloseWebview() },
            { "watch-ad", () => AdsManager.Instance.InitAds() },
            { "skip", () => AdsManager.Instance.Skip() },
            { "restart", () => GameManager.Instance.DoOver() },
            { "quit-run", () => GameManager.Instance.Quit() },
            { "delete", () => GameManager.Instance.Delete() },
            { "music", () => SoundList.Instance.Switch() },
            { "push", () => PushManager.Instance.SetUpDevice() }
        };

        // The commands that take arguments, as the README writes them.
        static readonly Dictionary<string, string> usages = new Dictionary<string, string>
        {
            { "wait", "wait S" },
            { "swipe", "swipe X1 Y1 X2 Y2 [S]" },
            { "press", "press NAME" },
            { "fb-user", "fb-user FIRST LAST EMAIL" }
        };

        /// <summary>
        /// Starts the program: the server stand-in (unless a server URL is given) and the scene.
        /// </summary>
        public static string Start(string dataFolder, int seed, string scene, string serverUrl, TimeSpan tokenLifetime)
        {
            // The engine, the frame seed, the fake account and the printed state are all reset, so
            // a second Start begins from scratch.
            Engine.Reset();
            Engine.DataFolder = dataFolder;
            Engine.Online = true;
            Engine.Seed(seed);
            FacebookUser.Person = null;
            quit = false;
            shown.Clear();
            // The local server starts only when no URL is given; its returned URL is then used by
            // the scene.
            GameScene.Register(serverUrl ?? GameServer.Start(dataFolder, tokenLifetime));
            Engine.LoadScene(scene);
            // A tenth of a second of frames runs so the scene's components start before the first
            // screen is read.
            Engine.Run(0.1f);
            return Screen();
        }

        public static void Stop()
        {
            // An unfinished session is quit first, so OnApplicationQuit still reaches the scene
            // before the server stops.
            if (!quit)
            {
                Command("quit");
            }
            GameServer.Stop();
        }

        public static string Command(string line)
        {
            // Text after '#' is dropped, and words are split on spaces and tabs. A blank or
            // comment-only line returns nothing and runs no frames.
            string[] w = line.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                return "";
            }
            string usage;
            float parsed;
            // The required word count is the number of usage words that do not start with '['. For
            // swipe that is 5, so "swipe 1 2 3" is refused while the optional seconds may be left
            // out. For wait and swipe, every argument must also parse as an invariant float.
            if (usages.TryGetValue(w[0], out usage) && (w.Length < usage.Split(' ').Count(a => a[0] != '[')
                || (w[0] == "wait" || w[0] == "swipe") && !w.Skip(1).All(a => float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))))
            {
                return "usage: " + usage + "\n";
            }
            // For wait and swipe the check above guarantees that this parse succeeds.
            Func<int, float> number = i => float.Parse(w[i], CultureInfo.InvariantCulture);
            switch (w[0])
            {
                case "wait":
                    Engine.Run(number(1));
                    break;
                case "swipe":
                    // Without a fifth number the swipe lasts 0.1 s.
                    Swipe(new Vector3(number(1), number(2), 0), new Vector3(number(3), number(4), 0), w.Length > 5 ? number(5) : 0.1f);
                    break;
                case "press":
                    Action press;
                    if (!buttons.TryGetValue(w[1], out press))
                    {
                        return "no button " + w[1] + "\n";
                    }
                    // An unknown name and a button that cannot be pressed give different messages,
                    // and neither runs any frames.
                    if (!Pressable(w[1]))
                    {
                        return "the " + w[1] + " button can't be pressed now\n";
                    }
                    press();
                    // After a press, 0.1 s of frames runs so its effects appear on the screen.
                    Engine.Run(0.1f);
                    break;
                case "key":
                    // Always presses Space and runs a single frame.
                    Engine.PressKey(KeyCode.Space);
                    Engine.Frame();
                    break;
                case "offline":
                case "online":
                    Engine.Online = w[0] == "online";
                    break;
                case "fb-user":
                    FacebookUser.Person = new[] { w[1], w[2], w[3] };
                    break;
                case "quit":
                    quit = true;
                    // No further frames run after quitting; the screen is read as it stands and
                    // "bye" is added.
                    Engine.SendAll("OnApplicationQuit");
                    return Screen() + "bye\n";
                default:
                    return "unknown command " + w[0] + "\n";
            }
            return Screen();
        }

        /// <summary>
        /// Only buy, watch-ad and skip map to scene buttons; every other name is always pressable.
        /// A mapped button counts only when it is interactable and active in the hierarchy, so Skip
        /// inside a hidden ads panel is refused.
        /// </summary>
        static bool Pressable(string name)
        {
            Button button = name == "buy" ? UiManager.Instance.BuyAll
                : name == "watch-ad" ? UiManager.Instance.AdButton : name == "skip" ? GameScene.SkipButton.GetComponent<Button>() : null;
            return button == null || (button.interactable && button.gameObject.activeInHierarchy);
        }

        // The IAP button of the scene: asks the store for the skins pack and hands on its answer.
        static void Buy()
        {
            Store.Purchase(AchievementManager.kProductIDNonConsumable, p => AchievementManager.Instance.UnlockAll(p), (p, reason) => AchievementManager.Instance.CheckError(p, reason));
        }

        // A touch on the frog dragged from one point to another over some seconds.
        static void Swipe(Vector3 from, Vector3 to, float seconds)
        {
            Engine.MousePosition = from;
            Engine.MouseHeld = true;
            Engine.Frame();
            // The drag lasts as many frames as the seconds take, rounded, with at least one. For
            // example, with a FrameTime of 0.02, a 0.1 s swipe gives 5 moving frames, plus the
            // press frame before them and the release frame after.
            int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
            for (int i = 1; i <= frames; i++)
            {
                // The position moves linearly and reaches exactly `to` on the last frame, when i
                // equals frames.
                Engine.MousePosition = from + (to - from) * ((float)i / frames);
                Engine.Frame();
            }
            Engine.MouseHeld = false;
            Engine.Frame();
        }

        /// <summary>
        /// The swipe, from the frog up to the point whose ray reaches the next platform.
        /// </summary>
        public static string Aim()
        {
            Camera cam = Camera.main;
            Vector3 tar = PlayerController.Instance.tar.position;
            // The direction's z is chosen so that d has unit length. For a target at x 0, y -7.3,
            // this gives d = (0, -0.292, about 0.956).
            Vector3 d = new Vector3(tar.x / 50, tar.y / 25, 0);
            d.z = Mathf.Sqrt(1 - d.x * d.x - d.y * d.y);
            Vector2 from = Engine.ScreenPoint(cam, GameScene.Frog.transform.position - cam.transform.position);
            Vector2 to = Engine.ScreenPoint(cam, d);
            // The end y is kept at least 100 pixels above the start, and the result is written as
            // a swipe command that can be typed back in.
            return string.Format(CultureInfo.InvariantCulture, "swipe {0:F0} {1:F0} {2:F0} {3:F0}", from.x, from.y, to.x, Math.Max(to.y, from.y + 100));
        }

        static Dictionary<string, string> State()
        {
            Dictionary<string, string> state = new Dictionary<string, string>();
            Transform frog = GameScene.Frog.transform;
            // The prototypes scene reports only the frog's position and facing.
            if (Engine.Scene == "prototypes")
            {
                state["frog"] = "at " + frog.position + ", facing " + (frog.rotation * Vector3.forward);
                return state;
            }
            state["state"] = GameManager.Instance.gameState.ToString();
            foreach (Text text in GameScene.Canvas.GetComponentsInChildren<Text>())
            {
                // Newlines are flattened so each entry stays on one line; two Texts with the same
                // name leave the later value.
                state[text.name] = text.text.Replace("\n", " ");
            }
            foreach (Button button in GameScene.Canvas.GetComponentsInChildren<Button>())
            {
                state[button.name + " button"] = button.interactable ? "enabled" : "disabled";
            }
            foreach (MonoBehaviour panel in new MonoBehaviour[] { PanelLang.Instance, PanelAction.Instance, PanelFB.Instance, PanelFloos.Instance, PanelPause.Instance })
            {
                // Each of these panel types must have a public MyState field, read through
                // reflection.
                state[panel.name] = panel.GetType().GetField("MyState").GetValue(panel).ToString();
            }
            state[PanelBuy.Instance.name] = PanelBuy.Instance.isOpen ? "Open" : "Closed";
            foreach (GameObject go in new[] { GameScene.LoadingScreen, UiManager.Instance.AdsPanel, UiManager.Instance.GameOverPanel, GameManager.Instance.TuToMotion })
            {
                state[go.name] = go.activeSelf ? "shown" : "hidden";
            }
            PlayerController player = PlayerController.Instance;
            // A red channel below 1 is reported as the locked grey look. Active accessories are
            // appended in list order.
            state["frog skin"] = player.myMesh.material.name + (player.myMesh.material.color.r < 1 ? " (locked, grey)" : "")
                + string.Concat(player.Accessories.Where(a => a.activeSelf).Select(a => " with " + a.name));
            state["frog facing"] = (frog.rotation * Vector3.forward).ToString();
            LandingScript on = frog.parent == null ? null : frog.parent.GetComponent<LandingScript>();
            // The checks run in order: below WaterTop counts as in the water even while on a
            // parent, then a platform parent, then a piranha parent, and otherwise the frog is in
            // the air.
            state["frog"] = frog.position.y < GameScene.WaterTop ? "in the water" : on != null ? "on platform " + on.mynum
                : frog.parent != null && frog.parent.GetComponent<PiranahJump>() != null ? "held by a piranha" : "in the air";
            // From the Target to the Model, then to the platform root, which holds the
            // LandingScript.
            LandingScript next = player.tar.parent.parent.GetComponent<LandingScript>();
            state["next platform"] = next.mynum + " (" + next.myType + (next.transform.Find("FireFly").gameObject.activeSelf ? ", firefly" : "") + ")";
            state["aim"] = Aim();
            state["camera z"] = Camera.main.transform.position.z.ToString("F0", CultureInfo.InvariantCulture);
            state["piranhas"] = string.Join(", ", PlatformsManager.Instance.piranahs.Where(p => p.gameObject.activeSelf).Select(p => "x " + p.position.x.ToString("F1", CultureInfo.InvariantCulture) + " z " + p.position.z.ToString("F0", CultureInfo.InvariantCulture)));
            state["environments at z"] = string.Join(", ", EnviromentController.Instance.EnvList.Select(e => e.position.z.ToString("F0", CultureInfo.InvariantCulture)));
            Color light = Engine.ColorOf(EnviromentController.Instance.envLight, "_MKGlowTexColor");
            state["light"] = string.Format(CultureInfo.InvariantCulture, "red {0:F1} green {1:F1} blue {2:F1}", light.r, light.g, light.b);
            return state;
        }

        /// <summary>
        /// What changed on the screen since the last command, then the sounds, animations and
        /// other things that happened meanwhile.
        /// </summary>
        public static string Screen()
        {
            // An entry prints only when it is new or its value differs from the last printed one.
            // The events are then printed and cleared, so each event appears once.
            StringBuilder output = new StringBuilder();
            foreach (KeyValuePair<string, string> line in State())
            {
                string before;
                if (!shown.TryGetValue(line.Key, out before) || before != line.Value)
                {
                    output.Append("  " + line.Key + ": " + line.Value + "\n");
                    shown[line.Key] = line.Value;
                }
            }
            foreach (string e in Engine.Events)
            {
                output.Append("  * " + e + "\n");
            }
            Engine.Events.Clear();
            return output.ToString();
        }
    }
}
