// A stand-in for the Unity engine: colliders, their world bounds, and raycasts
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
    }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }

        // How far along the ray (of unit direction) it is hit, or infinity
        internal abstract float Hit(Vector3 origin, Vector3 direction);
    }

    // The triangles of its object's mesh
    public class MeshCollider : Collider
    {
        internal Vector3[] vertices = new Vector3[0];
        internal int[] triangles = new int[0];

        public override Bounds bounds
        {
            get
            {
                // Vertices are moved and turned but not scaled, whereas Unity's bounds follow the
                // object's scale.
                N.Vector3[] world = vertices.Select(v => (N.Vector3)(transform.position + transform.rotation * v)).ToArray();
                return new Bounds { min = world.Aggregate(N.Vector3.Min), max = world.Aggregate(N.Vector3.Max) };
            }
        }

        internal override float Hit(Vector3 origin, Vector3 direction)
        {
            Quaternion back = Quaternion.Inverse(transform.rotation);
            N.Vector3 o = back * (origin - transform.position), d = back * direction;
            float nearest = float.PositiveInfinity;
            for (int i = 0; i < triangles.Length; i += 3)
            {
                N.Vector3 a = vertices[triangles[i]], e1 = (N.Vector3)vertices[triangles[i + 1]] - a, e2 = (N.Vector3)vertices[triangles[i + 2]] - a;
                N.Vector3 p = N.Vector3.Cross(d, e2), s = o - a, q = N.Vector3.Cross(s, e1);
                float det = N.Vector3.Dot(e1, p);
                float u = N.Vector3.Dot(s, p) / det, v = N.Vector3.Dot(d, q) / det, t = N.Vector3.Dot(e2, q) / det;
                if (det != 0 && u >= 0 && v >= 0 && u + v <= 1 && t >= 0 && t < nearest)
                {
                    nearest = t;
                }
            }
            return nearest;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get { return new Bounds { min = transform.position - radius * new Vector3(1, 1, 1), max = transform.position + radius * new Vector3(1, 1, 1) }; }
        }

        internal override float Hit(Vector3 origin, Vector3 direction)
        {
            N.Vector3 m = origin - transform.position;
            float b = N.Vector3.Dot(m, direction), c = m.LengthSquared() - radius * radius;
            // An origin inside the sphere counts as a hit at distance 0, whereas Unity's raycast
            // misses a collider it starts inside.
            if (c <= 0)
            {
                return 0;
            }
            float t = -b - System.MathF.Sqrt(b * b - c);
            return t >= 0 ? t : float.PositiveInfinity;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            RaycastHit hit;
            // ~0 takes every layer, whereas Unity's default mask leaves out the Ignore Raycast
            // layer.
            return Raycast(origin, direction, out hit, distance, ~0);
        }

        // The nearest hit within distance on a collider of an active object outside the masked layers
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            Vector3 unit = direction.normalized;
            float nearest = distance;
            foreach (Collider collider in Engine.All<Collider>().Where(c => c.gameObject.activeInHierarchy && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float t = collider.Hit(origin, unit);
                if (t <= nearest)
                {
                    nearest = t;
                    hit = new RaycastHit { point = origin + unit * t, transform = collider.transform };
                }
            }
            return hit.transform != null;
        }
    }
}
