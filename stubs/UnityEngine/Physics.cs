// Stand-in for Unity's physics queries and layers (UnityEngine: Physics, RaycastHit, Collider,
// BoxCollider, LayerMask). Rays are tested against the enabled BoxColliders of active objects: the
// box is size around center in the object's local space, placed in the world by its transform.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        // distance along the ray to this collider, or NaN when missed
        internal virtual float Intersect(Ray ray) { return float.NaN; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override float Intersect(Ray ray)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;  // local step per world unit
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return float.NaN;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                if (t1 > tNear) tNear = t1;
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return float.NaN;
            }
            if (tFar < 0f) return float.NaN;
            if (tNear < 0f) tNear = 0f;   // origin inside the box
            return tNear;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;   // all but "Ignore Raycast"

        // every enabled collider of an active object on the mask that the ray meets, nearest first
        internal static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var go in Engine.LiveObjects(false).ToArray())
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.GetComponents<Collider>())
                {
                    if (!c.enabled) continue;
                    float d = c.Intersect(ray);
                    if (float.IsNaN(d) || d > maxDistance) continue;
                    hits.Add(new RaycastHit { m_Collider = c, distance = d, point = ray.GetPoint(d) });
                }
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = Hits(ray, maxDistance, layerMask);
            hitInfo = all.Count > 0 ? all[0] : default;
            return all.Count > 0;
        }
    }

    // Unity's built-in layers plus the project's user layers (8 "left", 9 "right" as the headset
    // scenes use them).
    public struct LayerMask
    {
        internal static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "left"; names[9] = "right";
        }
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }
}
