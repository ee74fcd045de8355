// Stand-in for UnityEngine physics: colliders hold their values and Physics.Raycast tests rays against the bounds of enabled colliders;
// the physics step sends the trigger messages of overlapping bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        protected virtual Bounds LocalBounds
        {
            get { var mf = GetComponent<MeshFilter>(); return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one); }
        }
        public Bounds bounds { get { return Renderer.TransformBounds(transform, LocalBounds); } }
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        protected override Bounds LocalBounds { get { return new Bounds(center, size); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        protected override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2f); } }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        protected override Bounds LocalBounds { get { return new Bounds(center, new Vector3(radius * 2f, height, radius * 2f)); } }
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        protected override Bounds LocalBounds
        {
            get { var m = sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh; return m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.zero); }
        }
    }
    public class PhysicMaterial : Object { }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        /// <summary>
        /// Every mode other than VelocityChange is applied as Force, velocity += force *
        /// fixedDeltaTime / mass, and isKinematic is not checked; in Unity, Acceleration ignores
        /// mass, Impulse skips the time step, and a kinematic body takes no force.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { if (mode == ForceMode.VelocityChange) velocity += force; else velocity += force * Time.fixedDeltaTime / mass; }
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity) { return Raycast(ray.origin, ray.direction, out _, maxDistance, -1); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) { return Raycast(origin, direction, out _, maxDistance, -1); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, -1); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, -1); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var all = RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default;
            return all.Length > 0;
        }
        /// <summary>Every enabled collider whose world bounds the ray crosses within the distance, nearest first; as in Unity, a
        /// collider that holds the ray's origin (met at distance 0) is not hit.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            // Rays are tested against each collider's world axis-aligned bounds, not its sphere,
            // capsule or mesh shape, and the normal is always the reversed ray direction; Unity
            // tests the real shape and returns the surface normal.
            return Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                .Select(c => { float d; bool hit = c.bounds.IntersectRay(ray, out d); return (c, hit, d); })
                .Where(x => x.hit && x.d > 0f && x.d <= maxDistance)
                .OrderBy(x => x.d)
                .Select(x => new RaycastHit { collider = x.c, distance = x.d, point = ray.GetPoint(x.d), normal = -ray.direction })
                .ToArray();
        }

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        /// <summary>The physics step's trigger contacts, as in Unity: a trigger and another enabled collider whose bounds overlap,
        /// one of the two on a Rigidbody (not both on the same one), send OnTriggerEnter to both objects when they meet and
        /// OnTriggerExit when they part while both are still there; each behaviour of the object, a disabled one too, gets it.</summary>
        internal static void SendTriggerMessages()
        {
            // Only enter and exit messages are sent; Unity also sends OnTriggerStay on each
            // physics step while a pair stays overlapping.
            var all = new HashSet<Collider>(Object.FindObjectsOfType<Collider>().Where(c => c.enabled));
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in all.Where(c => c.isTrigger))
                foreach (var b in all)
                    if (a != b && !now.Contains((b, a)) && a.attachedRigidbody != b.attachedRigidbody && a.bounds.Intersects(b.bounds)) now.Add((a, b));
            foreach (var (a, b) in now.Except(touching)) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
            foreach (var (a, b) in touching.Except(now)) if (all.Contains(a) && all.Contains(b)) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
            touching = now;
        }
        static void Send(Collider to, string message, Collider other)
        {
            foreach (var m in to.GetComponents<MonoBehaviour>()) PlayerLoop.CallMessage(m, message, other);
        }
    }
}
