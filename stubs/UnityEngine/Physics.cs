// Stand-in for the Unity engine's physics: Physics.Raycast, Rigidbody, the colliders, Collision and Cloth.
// Nothing moves by itself and nothing collides: components hold state, and the host sends the contacts.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>
        /// The nearest enabled collider on an active object that the ray meets within maxDistance.
        /// Sphere and capsule colliders count as spheres (radius times the largest scale), box
        /// colliders as axis-aligned boxes (size times scale), all around their object's position.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Runtime.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()))
            {
                if (!c || !c.enabled) continue;
                float? d = c.Intersect(ray);
                if (d == null || d.Value > maxDistance) continue;
                if (found && d.Value >= hitInfo.distance) continue;
                found = true;
                hitInfo.collider = c;
                hitInfo.distance = d.Value;
                hitInfo.point = ray.GetPoint(d.Value);
            }
            return found;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        bool _sleeping;

        public void Sleep() => _sleeping = true;
        public void WakeUp() => _sleeping = false;
        public bool IsSleeping() => _sleeping;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>Distance along the ray to this collider's shape, or null if the ray misses it.</summary>
        internal virtual float? Intersect(Ray ray) => null;

        internal static float? IntersectSphere(Ray ray, Vector3 center, float radius)
        {
            Vector3 m = ray.origin - center;
            float b = Vector3.Dot(m, ray.direction);
            float c = Vector3.Dot(m, m) - radius * radius;
            if (c > 0 && b > 0) return null;
            float disc = b * b - c;
            if (disc < 0) return null;
            float t = -b - (float)Math.Sqrt(disc);
            return t < 0 ? 0 : t;
        }

        internal float LargestScale()
        {
            Vector3 s = transform.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float? Intersect(Ray ray) => IntersectSphere(ray, transform.position, radius * LargestScale());
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;

        internal override float? Intersect(Ray ray) => IntersectSphere(ray, transform.position, radius * LargestScale());
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override float? Intersect(Ray ray)
        {
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Vector3 min = transform.position - half, max = transform.position + half;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < Math.Min(min[i], max[i]) || o > Math.Max(min[i], max[i])) return null;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || far < 0) return null;
            return near < 0 ? 0 : near;
        }
    }

    /// <summary>A contact, as the host delivers it with OnCollisionEnter: the other object and the speed.</summary>
    public class Collision
    {
        public Collision(GameObject other, Vector3 relativeVelocity)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
        }

        public GameObject gameObject { get; }
        public Vector3 relativeVelocity { get; }
        public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
    }

    public class Cloth : Component
    {
        public bool enabled = true;
        public ClothSphereColliderPair[] sphereColliders = new ClothSphereColliderPair[0];
    }

    public struct ClothSphereColliderPair
    {
        public SphereCollider first, second;

        public ClothSphereColliderPair(SphereCollider a) { first = a; second = null; }
        public ClothSphereColliderPair(SphereCollider a, SphereCollider b) { first = a; second = b; }
    }
}
