// Stands in for the Unity engine: colliders and trigger messages in the x-y plane, layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// In this stub Collider has no isTrigger, and Step reports any two overlapping colliders.
    /// Unity sends trigger messages only when one of the pair is a trigger and a Rigidbody takes
    /// part.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>The world shape: a rectangle (centre, half sizes) grown by a radius.</summary>
        internal virtual void Shape(out Vector3 c, out float hx, out float hy, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.position; hx = Math.Abs(s.x) / 2; hy = Math.Abs(s.y) / 2; r = 0;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        /// <summary>
        /// The box ignores any centre offset and rotation in this stub, while Unity's BoxCollider
        /// has a center property and turns with its transform.
        /// </summary>
        internal override void Shape(out Vector3 c, out float hx, out float hy, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.position;
            hx = Math.Abs(size.x * s.x) / 2; hy = Math.Abs(size.y * s.y) / 2; r = 0;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override void Shape(out Vector3 c, out float hx, out float hy, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.position; hx = hy = 0; r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    /// <summary>Upright capsule: Unity's defaults, radius 0.5 and height 2, times the object's scale.</summary>
    public sealed class CapsuleCollider : Collider
    {
        internal float radius = 0.5f, height = 2;

        internal override void Shape(out Vector3 c, out float hx, out float hy, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.position; hx = 0; r = radius * Math.Abs(s.x);
            hy = Math.Max(0, height * Math.Abs(s.y) / 2 - r);
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player" };

        /// <summary>Unity's built-in layers 0-5 and the game's "Player" (8); -1 for any other name.</summary>
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
    }

    /// <summary>One fixed step: OnTriggerEnter/Stay/Exit between enabled colliders of active objects.</summary>
    internal static class Physics
    {
        static Dictionary<long, (Collider a, Collider b)> touching = new Dictionary<long, (Collider, Collider)>();

        internal static void Clear() { touching.Clear(); }

        internal static void Step()
        {
            var cols = new List<Collider>();
            foreach (var go in EngineHost.objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Collider col && col.enabled && !col.destroyed) cols.Add(col);
            var shapes = new (Vector3 c, float hx, float hy, float r)[cols.Count];
            for (int i = 0; i < cols.Count; i++) cols[i].Shape(out shapes[i].c, out shapes[i].hx, out shapes[i].hy, out shapes[i].r);
            // sweep along x: only pairs whose x extents meet are tested
            var order = new int[cols.Count];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            Array.Sort(order, (p, q) => MinX(shapes[p]).CompareTo(MinX(shapes[q])));
            var now = new Dictionary<long, (Collider, Collider)>();
            for (int i = 0; i < order.Length; i++)
            {
                var si = shapes[order[i]];
                float maxX = si.c.x + si.hx + si.r;
                for (int j = i + 1; j < order.Length && MinX(shapes[order[j]]) <= maxX; j++)
                {
                    Collider a = cols[order[i]], b = cols[order[j]];
                    if (!Overlap(si, shapes[order[j]]) || Related(a.transform, b.transform)) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now[key] = (a, b);
                }
            }
            foreach (var p in now)
                Send(p.Value.Item1, p.Value.Item2, touching.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in touching)
                if (!now.ContainsKey(p.Key) && Live(p.Value.a) && Live(p.Value.b)) Send(p.Value.a, p.Value.b, "OnTriggerExit");
            touching = now;
        }

        static float MinX((Vector3 c, float hx, float hy, float r) s) { return s.c.x - s.hx - s.r; }

        static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        static bool Related(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t.parentTr) if (t == b) return true;
            for (Transform t = b; t != null; t = t.parentTr) if (t == a) return true;
            return false;
        }

        /// <summary>
        /// Overlap compares only the x-y footprints and ignores z, unlike Unity's three-dimensional
        /// collision tests.
        /// </summary>
        static bool Overlap((Vector3 c, float hx, float hy, float r) p, (Vector3 c, float hx, float hy, float r) q)
        {
            float dx = Math.Max(0, Math.Abs(p.c.x - q.c.x) - p.hx - q.hx);
            float dy = Math.Max(0, Math.Abs(p.c.y - q.c.y) - p.hy - q.hy);
            float r = p.r + q.r;
            return dx * dx + dy * dy <= r * r;
        }

        static void Send(Collider a, Collider b, string message)
        {
            if (!Live(a) || !Live(b)) return;
            Deliver(a.gameObject, b, message);
            if (Live(b)) Deliver(b.gameObject, a, message);
        }

        static void Deliver(GameObject go, Collider other, string message)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed) EngineHost.Send(m, message, other, true);
        }
    }
}
