// Stand-in for Unity's Input: not Unity, a plain replacement. The host sets the mouse, key and touches before a frame.
namespace UnityEngine {
	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		public static KeyCode? keyDown;
		public static Touch[] touches = new Touch[0];
		static bool wasHeld;

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKeyDown(KeyCode key) => keyDown == key;
		public static bool GetMouseButton(int button) => mouseHeld;
		public static bool GetMouseButtonDown(int button) => mouseHeld && !wasHeld;
		public static bool GetMouseButtonUp(int button) => !mouseHeld && wasHeld;

		internal static void NextFrame() {
			wasHeld = mouseHeld;
			keyDown = null;
		}
	}
}
