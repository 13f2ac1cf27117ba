using System;
using UnityEngine;

/// <summary>
/// Key names shown in the UI for the current bindings.
/// </summary>
[Serializable]
public class InputProfile
{
    public string interactInput = "E";
}

/// <summary>
/// Holds the key bindings and the movement axes read from them.
/// </summary>
public class InputControlManager : MonoBehaviour
{
    public static InputControlManager current;

    [Header("Input Type")]
    public AnalogAxisType axisType = AnalogAxisType.Axis_Mouse;
    public bool isGamePad_Actionbar = false;
    public bool isLockDirectionToggled = false;
    public InputProfile inputProfile = new InputProfile();

    [Header("Movement Keys")]
    public KeyCode up = KeyCode.W;
    public KeyCode down = KeyCode.S;
    public KeyCode left = KeyCode.A;
    public KeyCode right = KeyCode.D;
    public KeyCode jump = KeyCode.Space;
    public KeyCode dash = KeyCode.LeftShift;
    public KeyCode lockDirection = KeyCode.Mouse1;

    [Header("Action Keys")]
    public KeyCode attack = KeyCode.Mouse0;
    public KeyCode interact = KeyCode.E;
    public KeyCode target = KeyCode.T;
    public KeyCode tabMenu = KeyCode.Tab;

    [Header("Action Bar Keys")]
    public KeyCode actionBar_0 = KeyCode.Alpha1;
    public KeyCode actionBar_1 = KeyCode.Alpha2;
    public KeyCode actionBar_2 = KeyCode.Alpha3;
    public KeyCode actionBar_3 = KeyCode.Alpha4;
    public KeyCode actionBar_4 = KeyCode.Alpha5;
    public KeyCode actionBar_5 = KeyCode.Alpha6;

    // Read from the keys when asked, so every script sees this frame's keys whatever the update order.
    public float horiz_input => (Input.GetKey(right) ? 1f : 0f) - (Input.GetKey(left) ? 1f : 0f);
    public float vert_input => (Input.GetKey(up) ? 1f : 0f) - (Input.GetKey(down) ? 1f : 0f);

    void Awake()
    {
        current = this;
        inputProfile.interactInput = interact.ToString();
    }
}
