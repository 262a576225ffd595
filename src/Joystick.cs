using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Both is zero, so it is the default.
/// </summary>
public enum AxisOptions { Both, Horizontal, Vertical }
/// <summary>
/// Fixed is zero, so it is the default.
/// </summary>
public enum JoystickType { Fixed, Floating, Dynamic }
