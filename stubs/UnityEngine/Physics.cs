// Stand-in for UnityEngine.Physics: rays against the colliders that exist, each seen as a box in its local space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        // Hits nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            var dir = ray.direction.normalized;
            foreach (var go in Engine.s_Objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.m_Layer)) == 0) continue;
                foreach (var c in go.m_Components)
                    if (c is Collider col && col.enabled && Hit(col, ray.origin, dir, out var hit) && hit.distance <= maxDistance) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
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
            var normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < lo[i] || os[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i], side = -1f;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    side = 1f;
                }
                if (t1 > near)
                {
                    near = t1;
                    normal = new Vector3(i == 0 ? side : 0f, i == 1 ? side : 0f, i == 2 ? side : 0f);
                }
                far = Math.Min(far, t2);
            }
            if (near < 0f || near > far) return false;
            hit = new RaycastHit(c, origin + dir * near, (t.rotation * normal).normalized, near);
            return true;
        }
    }
}
