// The scenes, built in code as the editor's scene files would hold them: the objects, their
// components and the values the Inspector would set. Art is a blank placeholder.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;

namespace Player
{
    /// <summary>
    /// Builds the two scenes in code and keeps the objects that Host reads later in static fields.
    /// Each build overwrites these fields. The prototypes scene sets only Frog, so Canvas,
    /// LoadingScreen and SkipButton keep whatever an earlier game build left in them.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// The y of the water surface. Host reports the frog as in the water below this height. The
        /// Water object sits at WaterTop - 2.4, so its 4.8-high box spans y -12.4 to -7.6 and its
        /// top lies exactly at WaterTop.
        /// </summary>
        public const float WaterTop = -7.6f;
        public static GameObject Canvas, LoadingScreen, SkipButton, Frog;

        /// <summary>
        /// The game builder sits in a lambda that captures serverUrl, so that URL is still used
        /// whenever the "game" scene is built later. The prototypes scene needs no arguments and is
        /// passed as a method group.
        /// </summary>
        public static void Register(string serverUrl)
        {
            Engine.RegisterScene("game", () => Build(serverUrl));
            Engine.RegisterScene("prototypes", BuildPrototypes);
        }

        /// <summary>
        /// With a null parent the object is a root, and localPosition is then its world position.
        /// The active flag is set at creation, and an inactive object also hides all its children.
        /// </summary>
        static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y, z);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Each call adds another collider, so one object can carry several of them. The platform
        /// model uses this for a solid box plus a landing trigger. Center and size are in local
        /// units, so the object's scale stretches them.
        /// </summary>
        static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// Creates an asset that carries only a name. The length is applied only when the asset is
        /// an AudioClip and is ignored for Materials or AnimationClips.
        /// </summary>
        static T Named<T>(string name, float length = 0) where T : Object, new()
        {
            T asset = new T();
            asset.name = name;
            if (asset is AudioClip)
            {
                (asset as AudioClip).length = length;
            }
            return asset;
        }

        /// <summary>
        /// Each source gets its own new clip, so two objects given the same clip name still hold
        /// different clip objects.
        /// </summary>
        static AudioSource Audio(GameObject go, string clip, float length)
        {
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = Named<AudioClip>(clip, length);
            return source;
        }

        /// <summary>
        /// The Text sits on a new child object. Host reports every Text under the Canvas by its
        /// object name, so the name chosen here becomes the key in the printed screen.
        /// </summary>
        static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Make(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// The Animation is added before T so that reflection can put it into T's MyAnim. T must
        /// declare a public instance field named MyAnim; otherwise GetField returns null and
        /// SetValue throws.
        /// </summary>
        static T Panel<T>(string name, Transform parent) where T : MonoBehaviour, new()
        {
            GameObject go = Make(name, parent);
            go.AddComponent<Animation>();
            T panel = go.AddComponent<T>();
            typeof(T).GetField("MyAnim").SetValue(panel, go.GetComponent<Animation>());
            return panel;
        }

        // A private field marked [SerializeField], as the Inspector sets it.
        static void Serialized(object target, string field, object value)
        {
            // The lookup searches only instance fields visible on the target's runtime type. A
            // private field declared in a base class is not found, and the call then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// The order of steps matters: the frog's accessories must exist before the achievement
        /// list refers to them, the platforms before frog.tar is set, the Frog before the camera's
        /// FollowTarget, and the ApiManager and tutorial before BuildCanvas.
        /// </summary>
        static void Build(string serverUrl)
        {
            // Managers kept across loads: each on a root object of its own.
            ApiManager api = Make("ApiManager", null).AddComponent<ApiManager>();
            api.Uri = serverUrl;
            api.getInfos = "/player";
            api.postRegister = "/player/register";
            Make("CheckInternet", null).AddComponent<CheckInternet>();
            Make("AdsManager", null).AddComponent<AdsManager>();
            Make("FacebookManager", null).AddComponent<FacebookManager>();
            Make("PushManager", null).AddComponent<PushManager>();
            GameObject music = Make("SoundList", null);
            SoundList sounds = music.AddComponent<SoundList>();
            sounds.audioList = new List<AudioClip> { Named<AudioClip>("Swamp theme", 60), Named<AudioClip>("Night theme", 45) };
            sounds.audioSource = music.AddComponent<AudioSource>();
            // The music source starts on the first theme of the list.
            sounds.audioSource.clip = sounds.audioList[0];

            Transform world = Make("World", null).transform;
            Transform managers = Make("Managers", world).transform;
            // The tutorial starts inactive and without a parent. BuildCanvas later moves it under
            // the Canvas, and GameManager holds it as TuToMotion.
            GameObject tutorial = Make("Tutorial", null, active: false);

            // The frog stands on platform 0; its feet are its pivot.
            Frog = Make("Frog", world, 0, -7.29f, 0);
            Frog.tag = "PlayerMain";
            Rigidbody body = Frog.AddComponent<Rigidbody>();
            // A unit box centred at y 0.5 has its bottom exactly at the pivot, so the frog stands
            // on the platform top instead of sinking into it.
            Box(Frog, new Vector3(0, 0.5f, 0), Vector3.one, false);
            Animator frogAnimator = Frog.AddComponent<Animator>();
            Frog.AddComponent<TurnTable>().enabled = false;
            // The root carries the solid collider tagged PlayerMain. The smaller trigger sits on a
            // separate child tagged Player, so the two colliders belong to different objects with
            // different tags.
            GameObject frogBody = Make("Body", Frog.transform);
            frogBody.tag = "Player";
            Box(frogBody, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 0.6f, 0.8f), true);
            SkinnedMeshRenderer mesh = Make("Mesh", Frog.transform).AddComponent<SkinnedMeshRenderer>();
            PlayerController frog = Frog.AddComponent<PlayerController>();
            frog.audioFrog = Frog.AddComponent<AudioSource>();
            frog.FrogAnimator = frogAnimator;
            frog.myMesh = mesh;
            frog.splashClip = Named<AudioClip>("Splash", 1);
            frog.jumpClip = Named<AudioClip>("Jump", 0.5f);
            frog.collectClip = Named<AudioClip>("Collect", 0.5f);
            frog.TimeSwipe = 0.5f;
            // This y is below WaterTop (-7.6), so the frog passes the water surface before
            // reaching it.
            frog.GoDeadY = -9f;
            frog.JumpPs = Make("JumpFx", world).AddComponent<ParticleSystem>();
            frog.SplashPs = Make("SplashFx", world).AddComponent<ParticleSystem>();
            // The piranha group starts hidden and has its own audio source.
            frog.PiranahGroupe = Make("PiranhaGroup", world, active: false);
            Audio(frog.PiranahGroupe, "Piranhas", 2);
            frog.Accessories = new List<GameObject>();
            // The order Crown, Hat, Glasses fixes their indices 0 to 2. The achievement loop
            // relies on it: skin i takes accessory i - 1, so Gold gets Crown, Ninja gets Hat and
            // Cool gets Glasses, and Green gets none.
            foreach (string accessory in new[] { "Crown", "Hat", "Glasses" })
            {
                frog.Accessories.Add(Make(accessory, Frog.transform, active: false));
            }
            Engine.MouseTarget = Frog;

            GameObject gm = Make("GameManager", managers);
            Audio(gm, "Beep", 0.2f);
            gm.AddComponent<GameManager>().TuToMotion = tutorial;

            AchievementManager achievements = Make("AchievementManager", managers).AddComponent<AchievementManager>();
            achievements.achList = new List<Achievement>();
            string[] skins = { "Green", "Gold", "Ninja", "Cool" };
            // JumpToAchieve is i * i, which gives 0, 1, 4 and 9 for Green, Gold, Ninja and Cool.
            // Green therefore needs no jumps and has empty accessory lists.
            for (int i = 0; i < skins.Length; i++)
            {
                achievements.achList.Add(new Achievement
                {
                    name = skins[i],
                    JumpToAchieve = i * i,
                    MainMat = new Material(skins[i]),
                    Acc = i == 0 ? new List<GameObject>() : new List<GameObject> { frog.Accessories[i - 1] },
                    AccMat = i == 0 ? new List<Material>() : new List<Material> { new Material(skins[i] + " " + frog.Accessories[i - 1].name) },
                    MyMesh = mesh
                });
            }
            achievements.LockedMat = new Material("Locked");

            // Twelve platforms: the root at PlatformPosition, the model below it with its top at
            // y -7.29 and its landing trigger there, the four type children and the Target as
            // child 4, and a firefly with its own body, so its trigger is not the landing one.
            PlatformsManager platforms = Make("PlatformsManager", managers).AddComponent<PlatformsManager>();
            // Four weights, one per platform type; only the first is non-zero.
            platforms.Weights = new List<float> { 100, 0, 0, 0 };
            platforms.piranahWeight = 50;
            platforms.MinDistanceBetweenPlatforms = 17;
            platforms.clips = new List<AnimationClip> { Named<AnimationClip>("UPDOWN"), Named<AnimationClip>("DOWNUP") };
            platforms.platforms = new List<Transform>();
            platforms.matrials = new List<Material>();
            Transform platformRoot = Make("Platforms", world).transform;
            // Twelve platforms placed at z 0, 15, 30 and so on up to 165, all at the manager's
            // PlatformPosition height.
            for (int i = 0; i < 12; i++)
            {
                GameObject p = Make("Platform " + i, platformRoot, 0, platforms.PlatformPosition, i * 15);
                p.AddComponent<Rigidbody>().isKinematic = true;
                p.GetComponent<Rigidbody>().useGravity = false;
                Audio(p, "Crack", 0.5f);
                p.AddComponent<LandingScript>().time = 3;
                // The Model is created first, so it is child 0 of the platform; the FireFly comes
                // later as child 1.
                GameObject model = Make("Model", p.transform, 0, -4.8f, 0);
                // With the y scale of 2, the solid box covers 0 to 6 above the model's origin and
                // the trigger covers 6 to 7.6. The Target at local y 3 therefore lands at 6, the
                // solid top.
                model.transform.localScale = new Vector3(2.5f, 2, 2.5f);
                model.AddComponent<Animation>().enabled = false;
                Box(model, new Vector3(0, 1.5f, 0), new Vector3(2, 3, 2), false);
                Box(model, new Vector3(0, 3.4f, 0), new Vector3(2, 0.8f, 2), true);
                // The four type objects are children 0 to 3 of the Model, and the Target made
                // after them is child 4. Only Normal starts active.
                foreach (string type in new[] { "Normal", "Falling", "UpDown", "LeftRight" })
                {
                    Make(type, model.transform, active: type == "Normal");
                }
                Make("Target", model.transform, 0, 3, 0);
                GameObject firefly = Make("FireFly", p.transform, active: false);
                firefly.AddComponent<FireFly>();
                firefly.AddComponent<Rigidbody>().isKinematic = true;
                Box(firefly, new Vector3(0, 1.7f, 0), new Vector3(6.2f, 1.5f, 6.2f), true);
                platforms.platforms.Add(p.transform);
            }
            // Platform 0, then its Model (child 0), then the Target (child 4). Host walks back up
            // two parents from tar to find the platform's LandingScript.
            frog.tar = platforms.platforms[0].GetChild(0).GetChild(4);

            platforms.piranahs = new List<Transform>();
            // Three piranhas start hidden at y -7, just above WaterTop. Each has a 4 by 3 by 4
            // trigger.
            for (int i = 0; i < 3; i++)
            {
                GameObject piranha = Make("Piranha " + i, world, 0, -7, 0, false);
                Box(piranha, Vector3.zero, new Vector3(4, 3, 4), true);
                piranha.AddComponent<ResetPosition>();
                PiranahJump jump = piranha.AddComponent<PiranahJump>();
                jump.PiranaGroupe = Make("Piranhas", piranha.transform, active: false);
                jump.BubblesFx = Make("Bubbles", piranha.transform, active: false);
                platforms.piranahs.Add(piranha.transform);
            }

            GameObject water = Make("Water", world, 0, WaterTop - 2.4f, 0);
            water.AddComponent<WaterController>();
            // The water box is 400 wide and a million deep along z, so it lies under every
            // platform however far the run goes.
            Box(water, Vector3.zero, new Vector3(400, 4.8f, 1000000), true);

            EnviromentController environments = Make("EnviromentController", managers).AddComponent<EnviromentController>();
            environments.EnvList = new List<Transform>();
            for (int i = 0; i < 3; i++)
            {
                // The three environments sit at z -300, 40 and 380, each 340 apart. Each keeps its
                // index in myNum, and only its first scenery child starts active.
                GameObject env = Make("Environment " + i, world, 0, 0, -300 + 340 * i);
                env.AddComponent<EnvDetect>().myNum = i;
                for (int v = 0; v < 3; v++)
                {
                    Make("Scenery " + v, env.transform, active: v == 0);
                }
                environments.EnvList.Add(env.transform);
            }
            environments.envLight = new Material("Swamp light");
            environments.speed = 0.2f;
            environments.color = new Color[10];
            for (int i = 0; i < 10; i++)
            {
                // i / 9 runs from 0 to exactly 1, so color[0] is the first colour and color[9] is
                // (0.9, 0.4, 0.8), with eight even steps between them.
                environments.color[i] = Color.Lerp(new Color(0.2f, 0.9f, 0.4f), new Color(0.9f, 0.4f, 0.8f), i / 9f);
            }

            Make("LocalizationManager", managers).AddComponent<LocalizationManager>();
            Make("SampleWebView", managers).AddComponent<SampleWebView>().Url = "https://example.com/";

            GameObject dolly = Make("CameraDolly", null);
            dolly.AddComponent<Animation>();
            // With the dolly at the origin, the camera starts 12 behind the frog at z 0.
            // FollowTarget records that z offset of -12 and keeps it while moving only z.
            GameObject cam = Make("Main Camera", dolly.transform, 0, 2, -12);
            cam.tag = "MainCamera";
            cam.transform.localRotation = Quaternion.Euler(25, 0, 0);
            cam.AddComponent<Camera>();
            cam.AddComponent<FollowTarget>().target = Frog.transform;

            BuildCanvas(api, tutorial);
            Make("EventSystem", null).AddComponent<EventSystem>();
        }

        static void BuildCanvas(ApiManager api, GameObject tutorial)
        {
            // The Canvas is stored statically because Host reads every Text and Button under it.
            // The tutorial is moved into the canvas hierarchy here.
            Canvas = Make("Canvas", null);
            Transform c = Canvas.transform;
            tutorial.transform.parent = c;
            UiManager ui = Canvas.AddComponent<UiManager>();
            ui.CanvasAnim = Canvas.AddComponent<Animator>();
            // These object names appear as keys in Host's screen output.
            ui.TimeText = Label("Time", c);
            ui.JumpText = Label("Jumps", c);
            ui.SkinName = Label("Skin", c);
            ui.SkinJumps = Label("Skin jumps", c);
            ui.SelectButton = Make("Select", c).AddComponent<Button>();
            ui.SelectButton.gameObject.AddComponent<Animator>();
            ui.BuyAll = Make("Buy all", c).AddComponent<Button>();
            ui.Toast = Make("Toast", c).AddComponent<Animation>();
            ui.ToastText = Label("Toast text", ui.Toast.transform);
            ui.AdsPanel = Make("Ads panel", c, active: false);
            ui.ContinueText = Label("Continue", ui.AdsPanel.transform);
            ui.AdButton = Make("Watch ad", ui.AdsPanel.transform).AddComponent<Button>();
            // The Skip button is kept statically so Host can check it. It lies inside the inactive
            // ads panel, so it is not active in the hierarchy until that panel is shown.
            SkipButton = Make("Skip", ui.AdsPanel.transform);
            SkipButton.AddComponent<Button>();
            ui.GameOverPanel = Make("Game over panel", c, active: false);
            ui.GameOver = Label("Game over", ui.GameOverPanel.transform);

            PanelLang lang = Panel<PanelLang>("Lang panel", c);
            lang.face = Label("Facebook", lang.transform);
            // The account label starts on the key "facebook". PanelBuy.UpdatePlayerInfo later
            // switches this key when the connection state changes.
            lang.face.gameObject.AddComponent<LocalizedText>().key = "facebook";
            Panel<PanelAction>("Action panel", c);
            Panel<PanelFB>("Facebook panel", c);
            Panel<PanelFloos>("Floos panel", c);
            Panel<PanelPause>("Pause panel", c);
            PanelBuy buy = Panel<PanelBuy>("Buy panel", c);
            buy.Nickname = Label("Nickname", buy.transform);
            buy.Floos = Label("Floos", buy.transform);
            PanelPopup popup = Panel<PanelPopup>("Popup", c);
            popup.Message = Label("Message", popup.transform);

            GameObject loading = Make("Loading", c);
            loading.tag = "Loading";
            // The loading screen starts hidden and is put into ApiManager's private Loading field.
            LoadingScreen = Make("Loading screen", loading.transform, active: false);
            Serialized(api, "Loading", LoadingScreen);
        }

        // The second scene: a ground, a target and a frog with the prototype scripts.
        static void BuildPrototypes()
        {
            // The ground's box is centred at y -1 with height 2, so its top is at y 0. The frog's
            // box bottom starts at y 1, so its Rigidbody drops it one unit onto the ground.
            Box(Make("Ground", null, 0, -1, 0), Vector3.zero, new Vector3(100, 2, 100), false);
            GameObject target = Make("Target", null, 0, 0, 8);
            Frog = Make("Frog", null, 0, 1, 0);
            Frog.AddComponent<Rigidbody>();
            Box(Frog, new Vector3(0, 0.5f, 0), Vector3.one, false);
            FrogController controller = Frog.AddComponent<FrogController>();
            controller.target = target.transform;
            // initialAngle is private, so it is set the way the Inspector would set it.
            Serialized(controller, "initialAngle", 45f);
            controller.myanim = Frog.AddComponent<Animator>();
            Frog.AddComponent<LookAtPointer>();
            SpawnFx effect = Frog.AddComponent<SpawnFx>();
            effect.Frog = Frog;
            // The effect is its own root object, not a child of the frog, so it does not move with
            // the frog.
            effect.Fx = Make("Fx", null);
            effect.Fx.AddComponent<ParticleSystem>();
            Engine.MouseTarget = Frog;

            GameObject cam = Make("Main Camera", null, 0, 4, -8);
            cam.tag = "MainCamera";
            cam.transform.localRotation = Quaternion.Euler(20, 0, 0);
            cam.AddComponent<Camera>();
        }
    }
}
