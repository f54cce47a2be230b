// Stand-in for Unity's object model (Object, GameObject, Component, Transform, MonoBehaviour): not Unity, a plain replacement so the scripts run here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
#pragma warning disable CS0660, CS0661
	public class Object {
		public string name;
		internal bool destroyed;

		internal virtual bool isGone => destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.isGone, bNull = b is null || b.isGone;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static GameObject Instantiate(GameObject original) => original.Clone(null);

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject clone = original.Clone(null);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		public static void Destroy(GameObject obj) => Engine.destroyQueue.Add(obj);

		public static Object[] FindObjectsOfType(Type type) =>
			Engine.objects.Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.Prepend<Object>(g)).Where(type.IsInstanceOfType).ToArray();
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Inactive children are searched here too, unlike Unity, whose default skips components on
		/// inactive objects.
		/// </summary>
		public T GetComponentInChildren<T>() where T : class =>
			GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		// Clones the object with its components, their field values and its children into the scene.
		internal GameObject Clone(Transform parent) {
			GameObject clone = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
			clone.transform.SetParent(parent);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localScale = transform.localScale;
			clone.transform.rotation = transform.rotation;
			foreach (Component c in components.Skip(1)) {
				clone.components.Add(c.CloneTo(clone));
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Clone(clone.transform);
			}
			return clone;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		internal override bool isGone => gameObject.isGone;

		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();

		internal virtual Component CloneTo(GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;
		public Transform parent { get; private set; }
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// World position here is only the sum of local offsets, ignoring the parents' rotation and
		/// scale, unlike Unity.
		/// </summary>
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		/// <summary>
		/// The local position is kept, so the world position shifts, unlike Unity's SetParent,
		/// which by default keeps the world position.
		/// </summary>
		public void SetParent(Transform p) {
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}

		// A direct child by name, active or not.
		public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
	}

	// Start and Update, when a script has them, are called by Engine.Frame.
	public class MonoBehaviour : Component {
		internal bool started;
	}
}
