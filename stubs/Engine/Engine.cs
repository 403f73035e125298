// The engine stand-in's frame loop and scene loading, which the host and the tests drive. It plays
// the part of the Unity player: it sends the engine's messages to the scripts by reflection, runs
// their coroutines, steps the plain physics and loads scenes that the host registered by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        public static string DataFolder = "data";
        public static bool Online = true;
        public static GameObject MouseTarget;
        public static Vector3 MousePosition;
        public static bool MouseHeld;
        public static readonly List<string> Events = new List<string>();

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<UnityEngine.Object> toDestroy = new List<UnityEngine.Object>();
        internal static List<Action> nextFrame = new List<Action>();
        internal static int frameCount;
        internal static double time, realTime;
        internal static float deltaTime;
        internal static bool mouseDown, mouseUp;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static string activeScene, pendingScene;
        static HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        static bool wasHeld, loading;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        public static string Scene { get { return activeScene; } }

        public static void Seed(int seed)
        {
            UnityEngine.Random.generator = new System.Random(seed);
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Clears the whole world, kept objects too, as a fresh start of the program.
        /// </summary>
        public static void Reset()
        {
            objects.ForEach(o => o.components.ForEach(c => c.destroyed = o.destroyed = true));
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            toDestroy = new List<UnityEngine.Object>();
            nextFrame = new List<Action>();
            Physics.touching.Clear();
            Events.Clear();
            frameCount = 0;
            time = realTime = 0;
            Time.timeScale = 1;
            MouseHeld = wasHeld = false;
            pendingScene = null;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.kept)
                {
                    DestroyNow(go);
                }
            }
            activeScene = name;
            Events.Add("scene loaded: " + name);
            loading = true;
            scenes[name]();
            loading = false;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    Activated(go);
                }
            }
            FlushDestroys();
        }

        /// <summary>
        /// Where on the screen a direction from the camera shows, the inverse of ScreenPointToRay.
        /// </summary>
        public static Vector2 ScreenPoint(Camera camera, Vector3 direction)
        {
            Vector3 d = Quaternion.Inverse(camera.transform.rotation) * direction;
            return new Vector2((d.x / d.z / (Camera.TanHalf * Camera.Width / Camera.Height) + 1) / 2 * Camera.Width, (d.y / d.z / Camera.TanHalf + 1) / 2 * Camera.Height);
        }

        public static Color ColorOf(Material material, string property)
        {
            object value;
            return material.properties.TryGetValue(property, out value) ? (Color)value : material.color;
        }

        public static void PressKey(KeyCode key)
        {
            pressedKeys.Add(key);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frameCount++;
            deltaTime = FrameTime * Time.timeScale;
            time += deltaTime;
            realTime += FrameTime;
            mouseDown = MouseHeld && !wasHeld;
            mouseUp = !MouseHeld && wasHeld;
            wasHeld = MouseHeld;
            keysDown = pressedKeys;
            pressedKeys = new HashSet<KeyCode>();
            List<Action> actions = nextFrame;
            nextFrame = new List<Action>();
            actions.ForEach(a => a());
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && IsLive(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // FixedUpdate runs once a frame with the frame's scaled delta. Unity's fixed step
            // instead runs zero or several times a frame as Time.timeScale changes.
            SendAll("FixedUpdate");
            Physics.Step(deltaTime);
            if (MouseTarget != null && MouseTarget.activeInHierarchy)
            {
                string message = mouseDown ? "OnMouseDown" : mouseUp ? "OnMouseUp" : MouseHeld ? "OnMouseDrag" : null;
                if (message != null)
                {
                    foreach (MonoBehaviour b in MouseTarget.components.OfType<MonoBehaviour>().Where(IsLive).ToList())
                    {
                        Send(b, message);
                    }
                }
            }
            SendAll("Update");
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                foreach (Coroutine c in b.coroutines.ToArray())
                {
                    // A coroutine on an inactive object is only skipped and resumes when the
                    // object is reactivated; Unity stops a deactivated object's coroutines.
                    if (!b.destroyed && b.gameObject.activeInHierarchy && b.coroutines.Contains(c) && c.Ready)
                    {
                        c.Step(b);
                    }
                }
            }
            SendAll("LateUpdate");
            FlushDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>
        /// Sends a message to every live behaviour, as the engine does with OnApplicationPause.
        /// </summary>
        public static void SendAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Live())
            {
                if (IsLive(b))
                {
                    Send(b, message, args);
                }
            }
        }

        static List<MonoBehaviour> Live()
        {
            return behaviours.Where(IsLive).ToList();
        }

        static bool IsLive(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy && !toDestroy.Contains(b.gameObject);
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            string key = target.GetType().FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= args.Length);
                }
                messages[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Awake for the behaviours of an object that is now active, as the engine does when an
        // object is created or first activated.
        internal static void Activated(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Activated(child.gameObject);
            }
        }

        static void FlushDestroys()
        {
            List<UnityEngine.Object> list = toDestroy;
            toDestroy = new List<UnityEngine.Object>();
            foreach (UnityEngine.Object o in list)
            {
                if (o is GameObject)
                {
                    DestroyNow((GameObject)o);
                }
                else if (o is Component && !o.destroyed)
                {
                    o.destroyed = true;
                    ((Component)o).gameObject.components.Remove((Component)o);
                    behaviours.Remove(o as MonoBehaviour);
                }
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            Transform t = go.transform;
            foreach (Transform child in t.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            if (t.parentTransform != null)
            {
                t.parentTransform.children.Remove(t);
            }
            // No OnDisable or OnDestroy is sent to the destroyed behaviours, here or when a single
            // component is destroyed; Unity sends both.
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                behaviours.Remove(c as MonoBehaviour);
            }
            go.destroyed = true;
            objects.Remove(go);
        }
    }
}
