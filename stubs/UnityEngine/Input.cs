// Stand-ins for UnityEngine's Input and immediate-mode GUI. The host feeds the mouse, touches and keys per
// frame (the methods marked as the host's) and reads back what GUI drew.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		static Vector3 mouse;
		static readonly bool[] down = new bool[3], up = new bool[3];
		static Touch[] touchList = new Touch[0];
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		/// <summary>The host's: moves the mouse (screen pixels, y from the bottom).</summary>
		public static void SetMousePosition(Vector3 position) { mouse = position; }
		/// <summary>The host's: the button goes down in the next frame.</summary>
		public static void PressMouse(int button = 0) { down[button] = true; }
		/// <summary>The host's: the button comes up in the next frame.</summary>
		public static void ReleaseMouse(int button = 0) { up[button] = true; }
		/// <summary>The host's: the fingers on the screen in the next frame.</summary>
		public static void SetTouches(params Touch[] fingers) { touchList = fingers; }
		/// <summary>The host's: the key comes up in the next frame.</summary>
		public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }

		/// <summary>Down/up and touches last one frame.</summary>
		internal static void EndFrame() {
			for (int i = 0; i < 3; i++) { down[i] = up[i] = false; }
			keysUp.Clear();
			touchList = new Touch[0];
		}
		internal static void Reset() {
			EndFrame();
			mouse = Vector3.zero;
		}
	}

	/// <summary>GUI positions run from the top left. A Button or Toggle is clicked when the mouse comes up
	/// this frame inside its rect as GUI.matrix places it on the screen.</summary>
	public static class GUI {
		/// <summary>What a control drew: its kind, its rect on the screen, its text and a toggle's value.</summary>
		public struct Drawn {
			public string control, text;
			public Rect rect;
			public bool value;
			/// <summary>The host's: the mouse position (y from the bottom) at the middle of the control.</summary>
			public Vector3 mousePosition { get { return new Vector3(rect.x + rect.width / 2f, Screen.height - (rect.y + rect.height / 2f), 0f); } }
		}
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// <summary>The host's: the controls drawn in this frame's OnGUI calls, in order.</summary>
		public static readonly List<Drawn> drawn = new List<Drawn>();

		public static bool Button(Rect position, string text) { return Clicked(Draw("Button", position, text, false)); }
		public static bool Toggle(Rect position, bool value, string text) {
			return Clicked(Draw("Toggle", position, text, value)) ? !value : value;
		}
		public static void Label(Rect position, string text) { Draw("Label", position, text, false); }

		static Rect Draw(string control, Rect position, string text, bool value) {
			Vector3 min = matrix.MultiplyPoint3x4(new Vector3(position.xMin, position.yMin, 0));
			Vector3 max = matrix.MultiplyPoint3x4(new Vector3(position.xMax, position.yMax, 0));
			var rect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
			drawn.Add(new Drawn { control = control, rect = rect, text = text, value = value });
			return rect;
		}
		static bool Clicked(Rect rect) {
			return Input.GetMouseButtonUp(0) && rect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
		internal static void BeginFrame() { drawn.Clear(); matrix = Matrix4x4.identity; }
	}
}
