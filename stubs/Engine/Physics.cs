// Stand-in for the Unity engine's physics (UnityEngine): bodies that fall by gravity, boxes around
// their transforms (scaled, not rotated), trigger and collision messages, and a falling body that
// meets a solid box resting on its top. Plain, as the game needs; no rotation or friction.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse = 1
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezeRotationX = 16,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        // The scripts push only with impulses.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // mode is not read, so any force changes velocity at once by force divided by mass, as
            // an Impulse does; in Unity, ForceMode.Force would also scale the change by the time
            // step.
            velocity += force / mass;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal virtual Vector3 Min { get { return transform.position; } }
        internal virtual Vector3 Max { get { return transform.position; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Min { get { return Centre - Half; } }
        internal override Vector3 Max { get { return Centre + Half; } }
        Vector3 Centre { get { return transform.position + Vector3.Scale(transform.lossyScale, center); } }

        Vector3 Half
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size) / 2;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        const float Contact = 0.01f;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float margin)
        {
            return amin.x < bmax.x + margin && bmin.x < amax.x + margin
                && amin.y < bmax.y + margin && bmin.y < amax.y + margin
                && amin.z < bmax.z + margin && bmin.z < amax.z + margin;
        }

        internal static void Step(float dt)
        {
            List<Collider> colliders = Engine.objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            Dictionary<Collider, Rigidbody> bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            foreach (Rigidbody body in bodies.Values.Distinct().Where(b => b != null && !b.isKinematic && dt > 0 && b.gameObject.activeInHierarchy).ToList())
            {
                if (body.useGravity)
                {
                    body.velocity += gravity * dt;
                }
                List<Collider> own = colliders.Where(c => !c.isTrigger && bodies[c] == body).ToList();
                Dictionary<Collider, float> bottoms = own.ToDictionary(c => c, c => c.Min.y);
                body.transform.position += body.velocity * dt;
                // Only bodies moving down or level are checked, and only against box tops;
                // sideways overlaps are never pushed apart, unlike Unity, whose solver separates
                // bodies in every direction.
                if (body.velocity.y > 0)
                {
                    continue;
                }
                foreach (Collider c in own)
                {
                    foreach (Collider floor in colliders.Where(f => !f.isTrigger && bodies[f] != body))
                    {
                        Vector3 min = c.Min, max = c.Max, top = floor.Max;
                        // A collider lands when its bottom began this step no lower than 0.01
                        // under the floor top and the boxes now overlap by more than 0.01 on every
                        // axis: a bottom moving from 1.0 to 0.9 onto a top at 1.0 lifts the body
                        // 0.1 and zeroes its velocity.
                        if (bottoms[c] >= top.y - Contact && min.y < top.y && Overlap(min, max, floor.Min, top, -Contact))
                        {
                            body.transform.position += new Vector3(0, top.y - min.y, 0);
                            body.velocity = Vector3.zero;
                        }
                    }
                }
            }
            Vector3[] mins = colliders.Select(c => c.Min).ToArray(), maxs = colliders.Select(c => c.Max).ToArray();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Rigidbody ra = bodies[colliders[i]], rb = bodies[colliders[j]];
                    if ((ra != null || rb != null) && ra != rb && Overlap(mins[i], maxs[i], mins[j], maxs[j], Contact))
                    {
                        now.Add(Tuple.Create(colliders[i], colliders[j]));
                    }
                }
            }
            foreach (Tuple<Collider, Collider> pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                Message(pair, "Enter");
            }
            foreach (Tuple<Collider, Collider> pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                if (bodies.ContainsKey(pair.Item1) && bodies.ContainsKey(pair.Item2))
                {
                    Message(pair, "Exit");
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Message(Tuple<Collider, Collider> pair, string phase)
        {
            bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
            Deliver(pair.Item1, pair.Item2, trigger, phase);
            Deliver(pair.Item2, pair.Item1, trigger, phase);
        }

        // Trigger messages go to the collider's object and its body's; collision messages to the body.
        static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            Rigidbody body = self.attachedRigidbody;
            List<GameObject> targets = new List<GameObject>();
            if (trigger || body == null)
            {
                targets.Add(self.gameObject);
            }
            if (body != null && !targets.Contains(body.gameObject))
            {
                targets.Add(body.gameObject);
            }
            foreach (MonoBehaviour b in targets.SelectMany(t => t.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!b.destroyed && b.awoken)
                {
                    Engine.Send(b, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? (object)other : new Collision { collider = other });
                }
            }
        }
    }
}
