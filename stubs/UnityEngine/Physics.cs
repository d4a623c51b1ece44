// Stand-in for UnityEngine.Physics: rays against the colliders that exist, each seen as a box in its local space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Hits nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var go in Engine.s_Objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.m_Layer)) == 0) continue;
                foreach (var c in go.m_Components)
                    if (c is Collider col && col.enabled && Hit(col, ray.origin, ray.direction, out var hit) && hit.distance <= maxDistance) hits.Add(hit);
            }
            // Unity gives RaycastAll hits in no set order; this stub sorts them by distance.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Slab test in the collider's local space (the ray parameter is the same there); rays starting inside miss.
        static bool Hit(Collider c, Vector3 origin, Vector3 dir, out RaycastHit hit)
        {
            hit = default;
            var t = c.transform;
            var o = t.InverseTransformPoint(origin);
            var d = t.InverseTransformPoint(origin + dir) - o;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
            float[] lo = { c.Center.x - c.Size.x / 2f, c.Center.y - c.Size.y / 2f, c.Center.z - c.Size.z / 2f };
            float[] hi = { c.Center.x + c.Size.x / 2f, c.Center.y + c.Size.y / 2f, c.Center.z + c.Size.z / 2f };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < lo[i] || os[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near < 0f || near > far) return false;
            hit = new RaycastHit(origin + dir * near, near);
            return true;
        }
    }
}
