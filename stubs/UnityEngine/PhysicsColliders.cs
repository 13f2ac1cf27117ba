// Stand-in for the Unity engine (UnityEngine): colliders as world-space axis-aligned shapes (box, sphere, capsule box, mesh box).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // World shape of a collider: an axis-aligned box (c +- h) or a sphere (c, r; h = r on each axis).
    internal struct PhysShape
    {
        public bool sphere; public Vector3 c, h; public float r;
        public Vector3 min { get { return c - h; } }
        public Vector3 max { get { return c + h; } }
    }

    public class Collider : Component
    {
        static readonly List<Collider> s_all = new List<Collider>();
        public Collider() { s_all.Add(this); }

        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // Live colliders: not destroyed, enabled, on an active object (registry of every collider ever created).
        internal static List<Collider> Internal_Live()
        {
            s_all.RemoveAll(c => c == null);
            var live = new List<Collider>();
            foreach (Collider c in s_all)
                if (c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy) live.Add(c);
            return live;
        }

        internal virtual PhysShape Internal_Shape() { return Box(Vector3.zero, Vector3.one); }

        internal Vector3 AbsScale()
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }
        internal Vector3 WorldCenter(Vector3 center)
        {
            Vector3 s = transform.lossyScale;
            return transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
        }
        internal PhysShape Box(Vector3 center, Vector3 size)
        {
            Vector3 s = AbsScale();
            return new PhysShape { c = WorldCenter(center), h = new Vector3(Math.Abs(size.x) * s.x, Math.Abs(size.y) * s.y, Math.Abs(size.z) * s.z) * 0.5f };
        }
        // Capsule as its bounding box: half length along the axis is max(height/2, radius).
        internal PhysShape Capsule(Vector3 center, float radius, float height, int direction)
        {
            Vector3 s = AbsScale();
            float along = Math.Max(height * 0.5f, radius);
            Vector3 half = new Vector3(direction == 0 ? along : radius, direction == 1 ? along : radius, direction == 2 ? along : radius);
            return new PhysShape { c = WorldCenter(center), h = new Vector3(half.x * s.x, half.y * s.y, half.z * s.z) };
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override PhysShape Internal_Shape() { return Box(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override PhysShape Internal_Shape()
        {
            Vector3 s = AbsScale();
            float r = Math.Abs(radius) * Math.Max(s.x, Math.Max(s.y, s.z));
            return new PhysShape { sphere = true, c = WorldCenter(center), r = r, h = new Vector3(r, r, r) };
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1; // 0 X, 1 Y, 2 Z
        internal override PhysShape Internal_Shape() { return Capsule(center, radius, height, direction); }
    }
}
