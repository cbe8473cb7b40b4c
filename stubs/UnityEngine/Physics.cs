/*
 * Stand-in for the Unity engine's physics, kept plain: colliders have axis-aligned bounds from
 * their transform and size; Physics.Raycast hits the nearest enabled collider on the ray within
 * the layer mask, but not one the ray starts inside; OnTriggerEnter and OnTriggerExit are sent
 * when a collider's bounds begin or stop overlapping a trigger's; a CharacterController moves its
 * object and is stopped by the other solid colliders; a Rigidbody that is not kinematic falls and
 * moves by its velocity.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public class PhysicMaterial : Object
    {
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;

        public PhysicMaterial sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }

        internal virtual Bounds LocalBox
        {
            get { return new Bounds(Vector3.zero, Vector3.one); }
        }

        public Bounds bounds
        {
            get
            {
                Bounds b = LocalBox;
                return Physics.WorldBounds(transform, b.center, b.size);
            }
        }

        internal bool Live
        {
            get { return enabled && !destroyed && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBox
        {
            get { return new Bounds(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds LocalBox
        {
            get { return new Bounds(center, Vector3.one * radius * 2f); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Bounds LocalBox
        {
            get { return new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 velocity;
        public CollisionFlags collisionFlags;

        internal override Bounds LocalBox
        {
            get { return new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
        }

        public bool isGrounded
        {
            get { return (collisionFlags & CollisionFlags.Below) != 0; }
        }

        // Moves one axis at a time, stopping at the solid colliders in the way.
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            for (int axis = 0; axis < 3; axis++)
            {
                float step = motion[axis];
                if (step == 0f)
                    continue;
                Bounds box = bounds;
                foreach (Collider c in Physics.All())
                {
                    if (c == this || c.isTrigger || !c.Live || c is CharacterController)
                        continue;
                    Bounds other = c.bounds;
                    if (!Physics.Overlap(box, other, axis))
                        continue;
                    float gap = step > 0 ? other.min[axis] - box.max[axis] : other.max[axis] - box.min[axis];
                    if (step > 0 ? gap >= -1e-4f && gap < step : gap <= 1e-4f && gap > step)
                    {
                        step = gap;
                        flags |= axis == 1 ? (motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
                    }
                }
                Vector3 p = transform.position;
                p[axis] += step;
                transform.position = p;
            }
            collisionFlags = flags;
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        /// <summary>
        /// The velocity changes at once, even on a kinematic body, where Unity applies the force at
        /// the next physics step and does nothing for kinematic bodies; Force divides by mass and
        /// fixedDeltaTime, so a force of 10 on mass 2 at 0.02 s adds 0.1.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Impulse)
                velocity += force / mass;
            else if (mode == ForceMode.VelocityChange)
                velocity += force;
            else if (mode == ForceMode.Acceleration)
                velocity += force * Time.fixedDeltaTime;
            else
                velocity += force / mass * Time.fixedDeltaTime;
        }

        /// <summary>
        /// The position is ignored, so no torque results, unlike Unity when the point is off the
        /// center of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
        }

        /// <summary>
        /// Unlike Unity, no inertia tensor is used, and Step never turns the body by
        /// angularVelocity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque)
        {
            if (!freezeRotation)
                angularVelocity += transform.TransformDirection(torque) / mass * Time.fixedDeltaTime;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<int> ignored = new HashSet<int>();
        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }

        // Whether the boxes overlap on the two axes other than the given one.
        internal static bool Overlap(Bounds a, Bounds b, int axis)
        {
            for (int i = 0; i < 3; i++)
                if (i != axis && (a.max[i] <= b.min[i] + 1e-4f || a.min[i] >= b.max[i] - 1e-4f))
                    return false;
            return true;
        }

        internal static List<Collider> All()
        {
            var all = new List<Collider>();
            foreach (GameObject go in Scene.Objects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.Live)
                            all.Add(col);
            return all;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            IgnoreLayerCollision(layer1, layer2, true);
        }

        /// <summary>
        /// Here the setting only stops trigger messages; CharacterController.Move still stops at
        /// colliders on ignored layers, unlike Unity.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore)
                ignored.Add(key);
            else
                ignored.Remove(key);
        }

        static bool Ignored(Collider a, Collider b)
        {
            int l1 = a.gameObject.layer, l2 = b.gameObject.layer;
            return ignored.Contains(Math.Min(l1, l2) * 32 + Math.Max(l1, l2));
        }

        /// <summary>
        /// Rays test each collider's world bounds box, so spheres and capsules are hit at their box
        /// and the normal is that box face's axis, unlike Unity's exact shapes.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in All())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Bounds b = c.bounds;
                float d;
                if (b.Contains(ray.origin))
                    continue;
                if (!b.IntersectRay(ray, out d) || d > distance || (found && d >= hitInfo.distance))
                    continue;
                found = true;
                Vector3 point = ray.GetPoint(d);
                Vector3 local = point - b.center;
                Vector3 n = Vector3.zero;
                int axis = 0;
                float best = -1;
                for (int i = 0; i < 3; i++)
                {
                    float f = b.extents[i] > 0 ? Mathf.Abs(local[i]) / b.extents[i] : 0;
                    if (f > best)
                    {
                        best = f;
                        axis = i;
                    }
                }
                n[axis] = Mathf.Sign(local[axis]);
                hitInfo = new RaycastHit { point = point, normal = n, distance = d, collider = c };
            }
            return found;
        }

        public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        }

        // After FixedUpdate: moves the bodies, then sends the trigger messages.
        internal static void Step()
        {
            foreach (GameObject go in Scene.Objects())
            {
                if (!go.activeInHierarchy)
                    continue;
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body == null || body.isKinematic)
                    continue;
                if (body.useGravity)
                    body.velocity += gravity * Time.fixedDeltaTime;
                body.velocity *= Mathf.Clamp01(1f - body.drag * Time.fixedDeltaTime);
                go.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            List<Collider> all = All();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider trigger in all)
            {
                if (!trigger.isTrigger)
                    continue;
                Bounds tb = trigger.bounds;
                foreach (Collider other in all)
                    if (other != trigger && other.gameObject != trigger.gameObject && !Ignored(trigger, other) && tb.Intersects(other.bounds))
                        now.Add(new KeyValuePair<Collider, Collider>(trigger, other));
            }
            foreach (KeyValuePair<Collider, Collider> pair in now)
                if (!touching.Contains(pair))
                    Pair(pair, "OnTriggerEnter");
            foreach (KeyValuePair<Collider, Collider> pair in touching)
                if (!now.Contains(pair) && !pair.Key.destroyed && !pair.Value.destroyed)
                    Pair(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        // Both sides hear of it, each with the other's collider; a trigger hears it as its own pair.
        static void Pair(KeyValuePair<Collider, Collider> pair, string message)
        {
            pair.Key.gameObject.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
            if (!pair.Value.destroyed && !pair.Value.isTrigger)
                pair.Value.gameObject.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
        }
    }
}
