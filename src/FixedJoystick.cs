/// <summary>
/// The movement stick that stays where it was placed; PlayerController reads it.
/// </summary>
public class FixedJoystick : Joystick
{
}
