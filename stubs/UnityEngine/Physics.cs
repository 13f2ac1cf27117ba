// Stand-in for the Unity engine (UnityEngine): physics queries (raycast, sphere cast, overlap) over all scenes or one scene, and the per-frame physics step.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return default(PhysicsScene).Raycast(origin, direction, maxDistance, layerMask, queryTriggerInteraction); }

        // ---- queries -------------------------------------------------------------------------------------------

        static IEnumerable<Collider> Candidates(bool oneScene, Scene scene, int mask, QueryTriggerInteraction q)
        {
            foreach (Collider c in Collider.Internal_Live())
            {
                if ((mask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && q == QueryTriggerInteraction.Ignore) continue;
                if (oneScene && !(c.gameObject.scene == scene)) continue;
                yield return c;
            }
        }

        internal static List<Collider> Internal_Overlap(bool oneScene, Scene scene, Vector3 p, float radius, int mask, QueryTriggerInteraction q)
        {
            var list = new List<Collider>();
            var probe = new PhysShape { sphere = true, c = p, r = radius, h = new Vector3(radius, radius, radius) };
            foreach (Collider c in Candidates(oneScene, scene, mask, q))
                if (Overlaps(probe, c.Internal_Shape())) list.Add(c);
            return list;
        }

        // Ray (radius 0) or sphere cast. Shapes already touching the start are not hit, as in Unity.
        internal static bool Internal_Cast(bool oneScene, Scene scene, Vector3 origin, Vector3 direction, float radius, float maxDistance,
            int mask, QueryTriggerInteraction q, List<RaycastHit> all, out RaycastHit best)
        {
            best = default(RaycastHit);
            float len = direction.magnitude;
            if (len < 1e-8f) return false;
            Vector3 dir = direction / len;
            bool found = false;
            foreach (Collider c in Candidates(oneScene, scene, mask, q))
            {
                // Each shape is a world-space axis-aligned box or a sphere, so rotated boxes and
                // capsules are hit at their axis-aligned bounds, unlike Unity's exact oriented
                // shapes. A sphere cast against a box also widens the box with square corners
                // instead of rounded ones.
                PhysShape s = c.Internal_Shape();
                float t; Vector3 n, point;
                if (s.sphere)
                {
                    if (!RaySphere(origin, dir, s.c, s.r + radius, out t)) continue;
                    Vector3 at = origin + dir * t;
                    n = (at - s.c).normalized;
                    point = s.c + n * s.r;
                }
                else
                {
                    Vector3 e = new Vector3(radius, radius, radius);
                    if (!RayBox(origin, dir, s.min - e, s.max + e, out t, out n)) continue;
                    Vector3 at = origin + dir * t;
                    point = radius > 0f ? Vector3.Min(Vector3.Max(at, s.min), s.max) : at;
                }
                if (t > maxDistance) continue;
                var hit = new RaycastHit { m_Collider = c, point = point, normal = n, distance = t };
                if (all != null) all.Add(hit);
                if (!found || t < best.distance) { best = hit; found = true; }
            }
            return found;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            t = 0f;
            Vector3 m = o - c;
            float cc = Vector3.Dot(m, m) - r * r;
            if (cc <= 0f) return false; // starts inside
            float b = Vector3.Dot(m, d);
            if (b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - (float)Math.Sqrt(disc);
            return true;
        }

        static bool RayBox(Vector3 o, Vector3 d, Vector3 mn, Vector3 mx, out float t, out Vector3 normal)
        {
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = Get(mn, i), hi = Get(mx, i);
                if (Math.Abs(di) < 1e-12f)
                {
                    if (oi < lo || oi > hi) { t = 0f; normal = Vector3.zero; return false; }
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tEnter) { tEnter = t1; axis = i; }
                if (t2 < tExit) tExit = t2;
            }
            t = tEnter;
            normal = Set(Vector3.zero, axis, Get(d, axis) > 0f ? -1f : 1f);
            return tEnter <= tExit && tEnter >= 0f; // tEnter < 0: starts inside or behind
        }

        internal static bool Overlaps(PhysShape a, PhysShape b)
        {
            if (a.sphere && b.sphere) { float r = a.r + b.r; return (a.c - b.c).sqrMagnitude <= r * r; }
            if (a.sphere || b.sphere)
            {
                PhysShape s = a.sphere ? a : b, x = a.sphere ? b : a;
                Vector3 closest = Vector3.Min(Vector3.Max(s.c, x.min), x.max);
                return (closest - s.c).sqrMagnitude <= s.r * s.r;
            }
            Vector3 amn = a.min, amx = a.max, bmn = b.min, bmx = b.max;
            return amn.x <= bmx.x && amx.x >= bmn.x && amn.y <= bmx.y && amx.y >= bmn.y && amn.z <= bmx.z && amx.z >= bmn.z;
        }

        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        static Vector3 Set(Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; return v; }

        // ---- movement ------------------------------------------------------------------------------------------

        // Moves the box (center c, half size h) by motion along x, z, then y; each axis stops at the first solid
        // (non-trigger) collider ahead in the same scene, excluding those matched by `own`. An obstacle whose near face
        // is past the box's center counts as ahead, so a box slightly sunk into the ground is lifted back onto it.
        // blocked: bit 0 x, bit 1 y, bit 2 z. Returns the displacement actually made.
        internal static Vector3 Internal_Sweep(Vector3 c, Vector3 h, Vector3 motion, Scene scene, Func<Collider, bool> own, out int blocked)
        {
            blocked = 0;
            var solids = new List<PhysShape>();
            foreach (Collider col in Collider.Internal_Live())
                if (!col.isTrigger && col.gameObject.scene == scene && !own(col)) solids.Add(col.Internal_Shape());
            const float eps = 1e-4f;
            Vector3 moved = Vector3.zero;
            foreach (int k in new[] { 0, 2, 1 })
            {
                float d = Get(motion, k);
                if (d == 0f) continue;
                Vector3 mn = c + moved - h, mx = c + moved + h;
                float center = Get(c + moved, k), allowed = Math.Abs(d);
                foreach (PhysShape s in solids)
                {
                    Vector3 smn = s.min, smx = s.max;
                    bool side = true;
                    for (int j = 0; j < 3; j++)
                        if (j != k && !(Get(smn, j) < Get(mx, j) - eps && Get(smx, j) > Get(mn, j) + eps)) side = false;
                    if (!side) continue;
                    float gap;
                    if (d > 0f) { if (Get(smn, k) < center) continue; gap = Get(smn, k) - Get(mx, k); }
                    else { if (Get(smx, k) > center) continue; gap = Get(mn, k) - Get(smx, k); }
                    if (gap < allowed) { allowed = gap; blocked |= 1 << k; }
                }
                moved = Set(moved, k, Math.Sign(d) * allowed);
            }
            return moved;
        }

        // ---- per-frame step ------------------------------------------------------------------------------------

        sealed class PairComparer : IEqualityComparer<(Collider a, Collider b)>
        {
            public bool Equals((Collider a, Collider b) x, (Collider a, Collider b) y)
            {
                return (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
            }
            public int GetHashCode((Collider a, Collider b) p) { return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b); }
        }
        static HashSet<(Collider a, Collider b)> s_pairs = new HashSet<(Collider a, Collider b)>(new PairComparer());

        // Called by the core once per frame after FixedUpdate: overlapping bodies apart, rigidbodies, then trigger Enter/Stay/Exit.
        internal static void Internal_Simulate(float dt)
        {
            // Solid contacts are handled only by the positional push in Separate and the per-axis
            // stop in each body's step, with no bounce and no spin, unlike Unity's solver, which
            // also changes velocities and rotation.
            Separate();
            foreach (Rigidbody rb in Rigidbody.Internal_Live()) if (rb != null) rb.Internal_Step(dt);

            List<Collider> live = Collider.Internal_Live();
            int n = live.Count;
            var shapes = new PhysShape[n]; var bodies = new Rigidbody[n]; var hasBody = new bool[n];
            for (int i = 0; i < n; i++)
            {
                shapes[i] = live[i].Internal_Shape();
                bodies[i] = live[i].attachedRigidbody;
                hasBody[i] = bodies[i] != null || live[i].GetComponentInParent<CharacterController>() != null;
            }
            var now = new HashSet<(Collider a, Collider b)>(new PairComparer());
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    if (!live[i].isTrigger && !live[j].isTrigger) continue;
                    if (!hasBody[i] && !hasBody[j]) continue;
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    // Colliders in different scenes never meet in this stub, here and in Separate
                    // and the sweeps, even in scenes made without local physics, which in Unity
                    // share one physics world.
                    if (!(live[i].gameObject.scene == live[j].gameObject.scene)) continue;
                    if (Overlaps(shapes[i], shapes[j])) now.Add((live[i], live[j]));
                }
            var events = new List<(string msg, Collider a, Collider b)>();
            // Only trigger messages are sent. Solid colliders that touch raise no
            // OnCollisionEnter, Stay or Exit here, unlike Unity.
            foreach (var p in now) events.Add((s_pairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p.a, p.b));
            foreach (var p in s_pairs) if (!now.Contains(p)) events.Add(("OnTriggerExit", p.a, p.b));
            s_pairs = now;
            foreach (var e in events) { Send(e.a, e.msg, e.b); Send(e.b, e.msg, e.a); }
        }

        // A moving body whose solid colliders' box overlaps another body's is pushed out of it the short way (along the
        // axis of least overlap), so bodies at one point part sideways instead of climbing onto each other without end.
        static void Separate()
        {
            var boxes = new Dictionary<Rigidbody, (Vector3 mn, Vector3 mx)>();
            foreach (Rigidbody rb in Rigidbody.Internal_Live())
                if (rb.Internal_SolidBox(out Vector3 mn, out Vector3 mx)) boxes[rb] = (mn, mx);
            var bodies = new List<Rigidbody>(boxes.Keys);
            foreach (Rigidbody a in bodies)
            {
                if (a.isKinematic) continue;
                foreach (Rigidbody b in bodies)
                {
                    if (ReferenceEquals(a, b) || !(a.gameObject.scene == b.gameObject.scene)) continue;
                    var (amn, amx) = boxes[a]; var (bmn, bmx) = boxes[b];
                    int axis = 0; float least = float.MaxValue;
                    for (int k = 0; k < 3 && least > 0f; k++)
                    {
                        float o = Math.Min(Get(amx, k), Get(bmx, k)) - Math.Max(Get(amn, k), Get(bmn, k));
                        if (o < least) { least = o; axis = k; }
                    }
                    if (least <= 0f) continue;
                    Vector3 push = Set(Vector3.zero, axis, Get(amn + amx, axis) >= Get(bmn + bmx, axis) ? least : -least);
                    a.transform.position += push;
                    boxes[a] = (amn + push, amx + push);
                }
            }
        }

        // To the collider's object, and to its rigidbody's object when that is another one (as Unity does).
        static void Send(Collider c, string msg, Collider other)
        {
            if (c == null) return;
            GameObject go = c.gameObject;
            if (go == null || !go.activeInHierarchy) return;
            go.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
        }
    }

    public struct PhysicsScene
    {
        internal bool m_OneScene; internal Scene m_Scene;

        public bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { RaycastHit h; return Physics.Internal_Cast(m_OneScene, m_Scene, origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, null, out h); }
        public bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Physics.Internal_Cast(m_OneScene, m_Scene, origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo); }
        public bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Physics.Internal_Cast(m_OneScene, m_Scene, origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo); }
        public int OverlapSphere(Vector3 position, float radius, Collider[] results, int layerMask = Physics.AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = Physics.Internal_Overlap(m_OneScene, m_Scene, position, radius, layerMask, queryTriggerInteraction);
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }
    }

    public static class PhysicsSceneExtensions
    {
        /// <summary>
        /// Queries through this scene only ever see that scene's colliders here, while in Unity a
        /// scene made without local physics returns the shared default physics scene, which covers
        /// all such scenes.
        /// </summary>
        public static PhysicsScene GetPhysicsScene(this Scene scene) { return new PhysicsScene { m_OneScene = true, m_Scene = scene }; }
    }
}
