// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// transforms, behaviours and coroutines. The frame loop that drives them is UnityStandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj)
        {
            Engine.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            // This stub keeps the root of a nested object. Unity applies DontDestroyOnLoad only to
            // root objects and warns otherwise.
            Transform t = obj is Component ? ((Component)obj).transform : ((GameObject)obj).transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            t.gameObject.kept = true;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Activated(clone);
            return clone;
        }

        internal Object CloneObject() { return (Object)MemberwiseClone(); }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        string objectTag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        internal void Check()
        {
            if (destroyed)
            {
                // Unity throws a MissingReferenceException here. This stub throws
                // InvalidOperationException, and only from the members that call Check.
                throw new InvalidOperationException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
        }

        public string tag
        {
            get { Check(); return objectTag; }
            // Any tag is accepted in this stub, unlike Unity, which throws when a tag is not
            // defined.
            set { objectTag = value; }
        }

        public Transform transform
        {
            get { Check(); return (Transform)components[0]; }
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            Check();
            // No OnEnable or OnDisable is sent here, unlike Unity; activating only triggers a
            // pending Awake.
            active = value;
            if (value)
            {
                Engine.Activated(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour)
            {
                Engine.behaviours.Add((MonoBehaviour)(Component)c);
                Engine.Activated(this);
            }
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            Check();
            return GetComponent(typeof(T)) as T;
        }

        internal Component GetComponent(Type type)
        {
            return components.Find(c => type.IsInstanceOfType(c));
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) where T : class
        {
            List<T> found = new List<T>();
            Collect(found, true, includeInactive);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            List<T> found = new List<T>();
            Collect(found, false, false);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool first, bool inactive) where T : class
        {
            if (!(inactive || activeInHierarchy) || (first && found.Count > 0))
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add(c as T);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, first, inactive);
            }
        }

        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return Engine.objects.Find(o => !o.destroyed && o.objectTag == tag && o.activeInHierarchy);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject go = (GameObject)CloneObject();
            go.components = new List<Component>();
            foreach (Component c in components)
            {
                // Components are copied field by field, so lists and other reference fields stay
                // shared with the original. A clone of a behaviour that has already awoken keeps
                // awoken and started set and receives no Awake or Start, whereas Unity sends both
                // to every clone.
                Component copy = (Component)c.CloneObject();
                copy.gameObject = go;
                go.components.Add(copy);
            }
            Transform t = go.transform;
            t.children = new List<Transform>();
            t.parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(t);
            }
            foreach (Transform child in components[0].transform.children)
            {
                child.gameObject.Clone(t);
            }
            Engine.objects.Add(go);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) where T : class { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() where T : class { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                // World position and rotation are kept, but localScale is left unchanged, so the
                // world scale changes under a scaled parent; Unity also adjusts the scale to keep
                // it.
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 l = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                Vector3 s = parentTransform.lossyScale;
                localPosition = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string childName)
        {
            // Only a direct child's name matches, whereas Unity's Find also accepts a
            // slash-separated path to deeper children.
            return children.Find(c => c.gameObject.name == childName);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            // worldUp is ignored here; the result has no roll, as Unity gives for Vector3.up.
            Vector3 forward = worldPosition - position;
            if (forward.magnitude > 1e-5f)
            {
                rotation = Quaternion.LookRotation(forward);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: changing it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine);
            coroutines.Add(c);
            c.Step(this);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                coroutines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public sealed class Coroutine
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        double resumeAt;
        int steppedFrame;

        internal Coroutine(IEnumerator routine)
        {
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (steppedFrame == Engine.frameCount)
                {
                    return false;
                }
                return !(waitingFor is WaitForSeconds) || Engine.time + 1e-4 >= resumeAt;
            }
        }

        // Runs the routine up to its next yield; a finished routine leaves its owner's list.
        internal void Step(MonoBehaviour owner)
        {
            steppedFrame = Engine.frameCount;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    stack.Clear();
                }
                if (!more)
                {
                    if (stack.Count > 0)
                    {
                        stack.Pop();
                    }
                    continue;
                }
                waitingFor = top.Current;
                if (waitingFor is IEnumerator)
                {
                    stack.Push((IEnumerator)waitingFor);
                    continue;
                }
                // Only nested enumerators and WaitForSeconds are waited on. Any other yielded
                // value, a Coroutine included, resumes on the next frame, whereas Unity waits for
                // a yielded Coroutine to finish.
                if (waitingFor is WaitForSeconds)
                {
                    resumeAt = Engine.time + ((WaitForSeconds)waitingFor).seconds;
                }
                return;
            }
            owner.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // A web request's operation is done by the time the coroutine waiting on it resumes.
    public class AsyncOperation
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
