// Stands in for UnityEngine.Input and KeyCode: keys and the mouse button (a touch), fed by the host; a game controller
// when env STANDIN_CONTROLLER=1, with the Horizontal axis on the arrow keys.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7,
		JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15,
		JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static bool nextDown;
		static bool mouse, mouseDown, mouseUp;
		static float horizontal;

		internal static void Reset() { pressed.Clear(); down.Clear(); up.Clear(); nextDown = mouse = mouseDown = mouseUp = false; horizontal = 0f; }

		// Start of a frame: keys pressed since the last frame go down now and up the frame after.
		internal static void NextFrame()
		{
			up = down;
			down = new HashSet<KeyCode>(pressed);
			pressed.Clear();
			mouseDown = nextDown && !mouse;
			mouseUp = !nextDown && mouse;
			mouse = nextDown;
			// An arrow key pushes the axis to the end at once; released, it is back at rest four frames later.
			if (down.Contains(KeyCode.RightArrow)) horizontal = 1f;
			else if (down.Contains(KeyCode.LeftArrow)) horizontal = -1f;
			else horizontal = Mathf.MoveTowards(horizontal, 0f, 0.25f);
		}

		public static bool GetKeyDown(KeyCode _key) => down.Contains(_key) || _key == KeyCode.Mouse0 && mouseDown;
		public static bool GetKeyUp(KeyCode _key) => up.Contains(_key) || _key == KeyCode.Mouse0 && mouseUp;

		public static bool GetMouseButtonDown(int _button) => _button == 0 && mouseDown;

		public static float GetAxis(string _axis) => _axis == "Horizontal" ? horizontal : 0f;
		public static string[] GetJoystickNames() => System.Environment.GetEnvironmentVariable("STANDIN_CONTROLLER") == "1" ? new[] { "Gamepad" } : new string[0];
	}
}
