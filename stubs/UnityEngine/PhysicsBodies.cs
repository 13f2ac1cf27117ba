// Stand-in for the Unity engine (UnityEngine): Rigidbody (integrated by Physics.Internal_Simulate) and CharacterController (swept Move).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        static readonly List<Rigidbody> s_all = new List<Rigidbody>();
        public Rigidbody() { s_all.Add(this); }

        public bool useGravity = true;
        public bool isKinematic = false;
        public RigidbodyConstraints constraints = RigidbodyConstraints.None;

        Vector3 _velocity, _accel, _velChange;
        public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }

        // Forces are applied at the next physics step, as in Unity (mass is Unity's default, 1).
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // ForceMode.Impulse and Acceleration are treated here like Force and change velocity
            // by force × dt at the next step, while in Unity an impulse changes velocity by force
            // / mass at once.
            if (mode == ForceMode.VelocityChange) _velChange += force; else _accel += force;
        }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }

        internal static List<Rigidbody> Internal_Live()
        {
            s_all.RemoveAll(r => r == null);
            return new List<Rigidbody>(s_all);
        }

        // The box around the body's live solid (non-trigger) colliders; false when it has none.
        internal bool Internal_SolidBox(out Vector3 mn, out Vector3 mx)
        {
            bool any = false; mn = Vector3.zero; mx = Vector3.zero;
            foreach (Collider c in Collider.Internal_Live())
            {
                if (c.isTrigger || !ReferenceEquals(c.attachedRigidbody, this)) continue;
                PhysShape s = c.Internal_Shape();
                mn = any ? Vector3.Min(mn, s.min) : s.min; mx = any ? Vector3.Max(mx, s.max) : s.max; any = true;
            }
            return any;
        }

        // One physics step: forces, gravity, constraints, then a sweep against solid colliders.
        internal void Internal_Step(float dt)
        {
            Vector3 accel = _accel, change = _velChange;
            _accel = Vector3.zero; _velChange = Vector3.zero;
            if (isKinematic || gameObject == null || !gameObject.activeInHierarchy) return;

            Vector3 v = _velocity + change + accel * dt;
            if (useGravity) v += Physics.gravity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;

            Vector3 d = v * dt;
            if (d != Vector3.zero)
            {
                if (Internal_SolidBox(out Vector3 mn, out Vector3 mx))
                {
                    int blocked;
                    d = Physics.Internal_Sweep((mn + mx) * 0.5f, (mx - mn) * 0.5f, d, gameObject.scene,
                        c => ReferenceEquals(c.attachedRigidbody, this), out blocked);
                    if ((blocked & 1) != 0) v.x = 0f;
                    if ((blocked & 2) != 0 && v.y < 0f && useGravity)
                    {
                        // Resting on ground: friction (coefficient 0.6, Unity's default material) slows the sliding.
                        Vector3 flat = new Vector3(v.x, 0f, v.z);
                        float speed = flat.magnitude, slow = 0.6f * Math.Abs(Physics.gravity.y) * dt;
                        Vector3 kept = speed > slow ? flat * ((speed - slow) / speed) : Vector3.zero;
                        v.x = kept.x; v.z = kept.z;
                    }
                    if ((blocked & 2) != 0) v.y = 0f;
                    if ((blocked & 4) != 0) v.z = 0f;
                }
                transform.position += d;
            }
            _velocity = v;
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;

        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        internal override PhysShape Internal_Shape() { return Capsule(center, radius, height, 1); }

        // Moves by motion, axis by axis (x, z, then y), stopped by solid colliders outside its own hierarchy, sliding along them.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return CollisionFlags.None;
            PhysShape s = Internal_Shape();
            Transform self = transform;
            int blocked;
            // slopeLimit and stepOffset are not used here, so, unlike Unity's controller, this one
            // neither climbs steps nor stops on steep slopes. isGrounded is set only when a
            // downward move is stopped.
            Vector3 d = Physics.Internal_Sweep(s.c, s.h, motion, gameObject.scene, c => IsUnder(c.transform, self), out blocked);
            CollisionFlags f = CollisionFlags.None;
            if ((blocked & 5) != 0) f |= CollisionFlags.Sides;
            if ((blocked & 2) != 0) f |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
            transform.position += d;
            collisionFlags = f;
            isGrounded = (f & CollisionFlags.Below) != 0;
            return f;
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (ReferenceEquals(t, root)) return true;
            return false;
        }
    }
}
