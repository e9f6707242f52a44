// Stand-in for Unity's physics queries: colliders, layers and Physics.Raycast against upright
// capsules and axis-aligned boxes. No collisions are simulated.
using System;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;

        // Distance along a unit ray to where it enters this collider, if it does.
        internal abstract float? Hit(Vector3 origin, Vector3 direction);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override float? Hit(Vector3 origin, Vector3 direction)
        {
            // Unlike Unity's box collider, this box ignores the transform's rotation and scale.
            Vector3 c = transform.position + center;
            float enter = 0;
            float exit = float.MaxValue;
            float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] half = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (Math.Abs(o[i]) > half[i])
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i];
                float t2 = (half[i] - o[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            // A ray starting inside the box hits at distance 0 here, whereas Unity's Raycast skips
            // a collider that contains its origin.
            return enter <= exit ? enter : null;
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;

        // Taken as an upright cylinder of the capsule's radius and height.
        internal override float? Hit(Vector3 origin, Vector3 direction)
        {
            Vector3 c = transform.position + center;
            float ox = origin.x - c.x;
            float oz = origin.z - c.z;
            float a = direction.x * direction.x + direction.z * direction.z;
            float b = 2 * (ox * direction.x + oz * direction.z);
            float disc = b * b - 4 * a * (ox * ox + oz * oz - radius * radius);
            // A vertical ray always misses here, whereas Unity would hit the capsule's end.
            if (a < 1e-8f || disc < 0)
            {
                return null;
            }
            float t = (-b - (float)Math.Sqrt(disc)) / (2 * a);
            float y = origin.y + direction.y * t - c.y;
            return t >= 0 && Math.Abs(y) <= height / 2 ? t : null;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class LayerMask
    {
        static string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Ground" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layers, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 unit = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float? d = c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 ? c.Hit(origin, unit) : null;
                if (d <= maxDistance && (hitInfo.collider == null || d < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, point = origin + unit * d.Value, distance = d.Value };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Empty here; in Unity it makes the two colliders stop colliding with each other.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
        }
    }
}
