// Stand-in for the Unity engine's physics, written for this project: box colliders as axis-aligned
// boxes, trigger and collision messages as Unity sends them, raycasts and overlap boxes, rigidbodies
// falling under gravity onto the ground (the plane y = 0, or the top of a static box they stand on or
// step onto), and wheels that are grounded within their suspension distance.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's four force modes exist; Acceleration and VelocityChange are absent.
    /// </summary>
    public enum ForceMode { Force, Impulse }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        internal virtual bool Box(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box ignores the transform's rotation and stays aligned to the world axes, while
        /// Unity's BoxCollider turns with its object.
        /// </summary>
        internal override bool Box(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            min = c - half;
            max = c + half;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        bool kinematic;
        /// <summary>A body made kinematic stops: its velocity is cleared.</summary>
        public bool isKinematic
        {
            get => kinematic;
            set { if (value) velocity = angularVelocity = Vector3.zero; kinematic = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
        }
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.35f;
        public float suspensionDistance = 0.2f;
        public bool isGrounded => transform.position.y - radius <= Physics.GroundHeight(transform.position, transform.position.y, gameObject.layer) + suspensionDistance;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider.transform;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        /// <summary>The highest rise a body steps up onto.</summary>
        public const float StepHeight = 0.3f;
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { ignoredLayers.Clear(); touching.Clear(); }

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((a, b)); ignoredLayers.Add((b, a)); }
            else { ignoredLayers.Remove((a, b)); ignoredLayers.Remove((b, a)); }
        }

        static IEnumerable<Collider> Active() => Engine.AllObjects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed && !(c is WheelCollider));

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax) =>
            amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;

        /// <summary>The ground under a point: the plane y = 0, or the highest static box top a body at height y stands on or steps onto;
        /// boxes on a layer that the body's layer ignores are not ground.</summary>
        internal static float GroundHeight(Vector3 p, float y, int layer)
        {
            float ground = 0;
            foreach (Collider c in Active())
            {
                if (c.isTrigger || c.attachedRigidbody != null || ignoredLayers.Contains((layer, c.gameObject.layer)) || !c.Box(out Vector3 min, out Vector3 max)) continue;
                if (p.x >= min.x && p.x <= max.x && p.z >= min.z && p.z <= max.z && max.y <= y + StepHeight && max.y > ground)
                    ground = max.y;
            }
            return ground;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Box(out Vector3 min, out Vector3 max)) continue;
                if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y && origin.z >= min.z && origin.z <= max.z) continue;
                float tmin = 0, tmax = float.MaxValue;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float v = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                    float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                    float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                    if (Math.Abs(v) < 1e-8f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    tmin = Math.Max(tmin, Math.Min(t1, t2));
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                    if (tmin > tmax) miss = true;
                }
                if (!miss && tmin <= best)
                {
                    best = tmin;
                    hit = new RaycastHit { collider = c, distance = tmin, point = origin + d * tmin };
                }
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            // The orientation argument is never read; the query box stays aligned to the world
            // axes, unlike Unity, which rotates it by that orientation.
            Vector3 amin = center - halfExtents, amax = center + halfExtents;
            return Active().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Box(out Vector3 min, out Vector3 max) && Overlap(amin, amax, min, max)).ToArray();
        }

        /// <summary>One fixed step: bodies move, land on the ground, and contacts send their messages.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                if (rb.isKinematic) continue;
                rb.velocity += gravity * dt;
                rb.velocity *= 1f / (1f + rb.drag * dt);
                Transform t = rb.transform;
                Vector3 p = t.position + rb.velocity * dt;
                float ground = GroundHeight(p, t.position.y, rb.gameObject.layer);
                if (p.y <= ground)
                {
                    p.y = ground;
                    if (rb.velocity.y < 0) rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                }
                t.position = p;
            }

            // Overlapping colliders are never pushed apart: only the ground stops a body, and
            // contacts just send messages, while Unity's solver separates colliding bodies.
            List<Collider> all = Active().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    if (!a.Box(out Vector3 amin, out Vector3 amax) || !b.Box(out Vector3 bmin, out Vector3 bmax) || !Overlap(amin, amax, bmin, bmax)) continue;
                    // a body standing on a static box's top is not hitting it
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (amax.y - bmin.y <= StepHeight || bmax.y - amin.y <= StepHeight)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) Contact(a, b, trigger, true);
                }
            foreach ((Collider, Collider) gone in touching.Where(p => !now.Contains(p)).ToList())
                if (gone.Item1.isTrigger || gone.Item2.isTrigger) Contact(gone.Item1, gone.Item2, true, false);
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Contact(Collider a, Collider b, bool trigger, bool enter)
        {
            void To(Collider self, Collider other)
            {
                object arg = trigger ? other : new Collision { collider = other };
                // Only OnTriggerEnter, OnTriggerExit and OnCollisionEnter are sent; Unity also
                // sends OnTriggerStay, OnCollisionStay and OnCollisionExit, and an ended collision
                // sends nothing here.
                string msg = trigger ? (enter ? "OnTriggerEnter" : "OnTriggerExit") : "OnCollisionEnter";
                Engine.SendToObject(self.gameObject, msg, arg);
                Rigidbody body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, msg, arg);
            }
            To(a, b);
            To(b, a);
        }
    }
}
