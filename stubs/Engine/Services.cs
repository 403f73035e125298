// Stand-in for the Unity engine's services (UnityEngine and its sub-namespaces): time, input,
// application, debug log, saved preferences, JSON, resources, scenes, the camera and the event
// system, with the members the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityStandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space = 32
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public struct Touch
    {
        public int fingerId;
    }

    public static class Time
    {
        /// <summary>
        /// timeScale is stored but read by nothing here, so deltaTime and time are unscaled; in
        /// Unity it scales both.
        /// </summary>
        public static float timeScale = 1;
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.mouseUp; }
        /// <summary>
        /// The left mouse button stands in for one touch: touchCount is 1 while the button is held
        /// or in the frame it is released, and GetTouch carries only the index as fingerId, with no
        /// position or phase as Unity's Touch has.
        /// </summary>
        public static int touchCount { get { return Engine.MouseHeld || Engine.mouseUp ? 1 : 0; } }
        public static Touch GetTouch(int index) { return new Touch { fingerId = index }; }
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// A fixed value, whatever the build settings name.
        /// </summary>
        public static string identifier { get { return "com.example.frog"; } }

        public static NetworkReachability internetReachability
        {
            get { return Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>
        /// Only records the name in Engine.pendingScene; nothing is loaded in this call, unlike
        /// Unity, which begins loading the scene.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.pendingScene = name;
        }

        public static void OpenURL(string url)
        {
            // No browser opens; the URL is only logged as an event.
            Engine.Events.Add("url opened: " + url);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here, whatever the build, and DrawRay below draws nothing.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>
    /// Kept in playerprefs.json in the data folder that the host names, written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Engine.DataFolder, "playerprefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, (long)value); }
        public static void SetFloat(string key, float value) { Set(key, (double)value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue) { return (int)Get<long>(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return (float)Get<double>(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    /// <summary>
    /// Hands on to Newtonsoft.Json over public fields (and [SerializeField] ones). Like the engine's
    /// serializer it leaves no field of a [Serializable] class type, array or list null after FromJson.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            T value = JsonConvert.DeserializeObject<T>(json, settings);
            Fill(value, 0);
            return value;
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        static void Fill(object obj, int depth)
        {
            if (obj == null || depth > 10)
            {
                return;
            }
            if (obj is IList)
            {
                foreach (object item in (IList)obj)
                {
                    Fill(item, depth + 1);
                }
                return;
            }
            if (!obj.GetType().IsDefined(typeof(SerializableAttribute)) || obj is string)
            {
                return;
            }
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type t = f.FieldType;
                if (!Serialized(f) || t == typeof(string))
                {
                    continue;
                }
                if (f.GetValue(obj) == null)
                {
                    if (t.IsArray)
                    {
                        f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                    }
                    else if ((t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || (t.IsClass && t.IsDefined(typeof(SerializableAttribute))))
                    {
                        f.SetValue(obj, Activator.CreateInstance(t));
                    }
                }
                Fill(f.GetValue(obj), depth + 1);
            }
        }

        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(Array.FindAll(objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), Serialized));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/&lt;path&gt;.json beside the program.
        /// </summary>
        public static T Load<T>(string path) where T : TextAsset
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? (T)new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    /// <summary>
    /// A plain pinhole camera of a 1080x1920 portrait screen with a 60 degree field of view.
    /// </summary>
    public class Camera : Behaviour
    {
        internal const float Width = 1080, Height = 1920;
        internal static readonly float TanHalf = (float)Math.Tan(30 * Math.PI / 180);
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = new Vector3((position.x / Width * 2 - 1) * TanHalf * Width / Height, (position.y / Height * 2 - 1) * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x / Width * 2 - 1) * TanHalf * Width / Height, (position.y / Height * 2 - 1) * TanHalf, 1) * position.z;
            return transform.position + transform.rotation * local;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Touches on the frog are never over the UI here.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void Awake()
        {
            current = this;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T>(T arg);
}

namespace UnityEngine.Audio
{
    // The scripts name this namespace; they use nothing in it.
    public class AudioMixer : Object
    {
    }
}
