// Stand-in for the Unity engine (UnityEngine): physics value types (LayerMask with the game's layer table, RaycastHit, enums).
using System;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    /// <summary>
    /// Unity also has Impulse and Acceleration; this stub has only these two.
    /// </summary>
    public enum ForceMode { Force = 0, VelocityChange = 2 }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112 }

    public struct LayerMask
    {
        /// <summary>
        /// The names are fixed here; Unity takes them from the project's layer settings.
        /// </summary>
        static readonly string[] s_names = BuildNames();
        static string[] BuildNames()
        {
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI"; n[8] = "Ground";
            n[9] = "Interactable"; n[10] = "PlayerObject"; n[11] = "CreepObject"; n[12] = "Ladder"; n[13] = "Player_TriggerCollider";
            return n;
        }

        int m_Mask;
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(s_names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
    }
}
