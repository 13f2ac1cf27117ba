// Stand-in for the DynamicBone asset (global namespace): a behaviour with only `enabled`; no bone simulation.
using UnityEngine;

public class DynamicBone : MonoBehaviour { }
