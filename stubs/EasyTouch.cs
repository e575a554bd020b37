// Replaces the EasyTouch plug-in (not EasyTouch): an on-screen joystick and button. The host holds
// the stick or presses the button; they answer only while enabled (and the stick visible).
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
	public bool visible = true;
	Vector2 held;

	public Vector2 JoystickAxis { get { return enabled && visible && gameObject.activeInHierarchy ? held : Vector2.zero; } }

	public void Hold(Vector2 axis) { held = axis; }
	public void Release() { held = Vector2.zero; }
}

public class EasyButton : MonoBehaviour
{
	public enum ButtonState { Down, Press, Up, None }

	bool held;

	public ButtonState buttonState { get { return held && enabled && gameObject.activeInHierarchy ? ButtonState.Press : ButtonState.None; } }

	public void Press() { held = true; }
	public void Release() { held = false; }
}
