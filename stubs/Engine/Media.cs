// Stand-in for the Unity engine's look and sound (UnityEngine, UnityEngine.UI): animators,
// animations, audio, particles, materials and UI widgets keep their state for the host to print;
// the art itself is a blank placeholder.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public struct AnimatorTransitionInfo
    {
        // No state machine runs here, so no transition is ever under way.
        public bool IsUserName(string name)
        {
            return false;
        }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
            Engine.Events.Add("animation " + name + ": " + stateName);
        }

        /// <summary>
        /// The value is dropped, whereas Unity's Animator stores the parameter for its state
        /// machine.
        /// </summary>
        public void SetBool(string parameter, bool value)
        {
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer)
        {
            return new AnimatorTransitionInfo();
        }
    }

    public class AnimationClip : Object
    {
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;

        public void Play()
        {
            Play(clip == null ? "" : clip.name);
        }

        public void Play(string animation)
        {
            Engine.Events.Add("animation " + name + ": " + animation);
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        double startedAt = double.MinValue;

        public bool isPlaying
        {
            get { return clip != null && Engine.realTime < startedAt + clip.length; }
        }

        public void Play()
        {
            startedAt = Engine.realTime;
            Engine.Events.Add("sound: " + (clip == null ? name : clip.name));
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Play(true);
        }

        /// <summary>
        /// withChildren is ignored and only an event is logged; Unity also plays child systems when
        /// it is true.
        /// </summary>
        public void Play(bool withChildren)
        {
            Engine.Events.Add("particles " + name + " at " + transform.position);
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(string name)
        {
            this.name = name;
        }

        public void SetFloat(string property, float value) { properties[property] = value; }
        public void SetColor(string property, Color value) { properties[property] = value; }
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material material;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
    }
}
