// Stand-in for Unity's physics: box colliders, a Rigidbody marker, RaycastAll, and the
// trigger checks that Engine.Frame runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual Box Bounds() { return new Box(transform.position, Vector3.zero); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Box Bounds()
        {
            var scale = transform.lossyScale;
            var half = Vector3.Scale(size, scale) / 2;
            return new Box(transform.position + Vector3.Scale(center, scale), new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z)));
        }
    }

    public class Rigidbody : Component
    {
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    internal struct Box
    {
        public Vector3 min, max;

        public Box(Vector3 center, Vector3 half) { min = center - half; max = center + half; }

        public bool Overlaps(Box other)
        {
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y
                && min.z <= other.max.z && max.z >= other.min.z;
        }

        /// <summary>Whether the segment from origin along direction for distance crosses the box.</summary>
        public bool Crossed(Vector3 origin, Vector3 direction, float distance)
        {
            float near = 0, far = distance;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far;
        }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            float length = (float)Math.Sqrt(Vector3.Dot(direction, direction));
            return Engine.Active<Collider>()
                .Where(c => c.Bounds().Crossed(origin, direction / length, maxDistance))
                .Select(c => new RaycastHit { transform = c.transform }).ToArray();
        }
    }
}
