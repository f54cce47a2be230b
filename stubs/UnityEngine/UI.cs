// Stand-in for Unity's UI and event system: not Unity, a plain replacement with no layout and no drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}

	public class InputField : Component {
		public string text = "";
	}

	// As in Unity, a change of value calls onValueChanged.
	public class Slider : Component {
		public Action onValueChanged;
		float current;

		public float value {
			get => current;
			set {
				if (current != value) {
					current = value;
					onValueChanged?.Invoke();
				}
			}
		}
	}

	// The host wires onClick and calls it when the button is pressed.
	public class Button : Component {
		public Action onClick;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem {
		public static EventSystem current = new EventSystem();

		// No UI element is ever hit: there is no layout to hit.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {}
	}

	public class PointerEventData {
		public Vector3 position;
		public PointerEventData(EventSystem eventSystem) {}
	}

	public struct RaycastResult {
		public GameObject gameObject;
	}
}
