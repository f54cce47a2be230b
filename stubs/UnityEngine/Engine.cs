// Stand-in for Unity's player loop and scene loading: not Unity, a plain replacement. The host opens a scene and runs frames with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
		public static bool quit;

		// Takes an object that the host made out of the scene, as a prefab that only fields point at.
		public static GameObject Prefab(GameObject obj) {
			objects.Remove(obj);
			return obj;
		}

		// Replaces the scene with the one the host registered under this name, then runs its first frame.
		public static void Open(string scene) {
			objects.ForEach(g => g.destroyed = true);
			objects.Clear();
			SceneManager.scenes[scene]();
			Frame();
		}

		// One frame: a physics step, Start where it is due, the host's input events (a button's handler), Update,
		// then the frame's destroys and scene load.
		public static void Frame(Action events = null) {
			Physics.Step(Physics.step);
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started && b.gameObject.activeInHierarchy) {
					b.started = true;
					Send(b, "Start");
				}
			}
			if (events != null) {
				Call(events);
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started && b.gameObject.activeInHierarchy && !b.isGone) {
					Send(b, "Update");
				}
			}
			destroyQueue.ForEach(Kill);
			destroyQueue.Clear();
			Input.NextFrame();
			if (SceneManager.pending != null) {
				string scene = SceneManager.pending;
				SceneManager.pending = null;
				Open(scene);
			}
		}

		static List<MonoBehaviour> Behaviours() =>
			objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		static void Kill(GameObject g) {
			g.destroyed = true;
			objects.Remove(g);
			g.transform.children.ForEach(c => Kill(c.gameObject));
		}

		// Calls a script's message; as in Unity, an exception is logged and the frame goes on.
		internal static void Send(MonoBehaviour b, string message, params object[] args) {
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) {
				Call(() => m.Invoke(b, args));
			}
		}

		public static void Call(Action action) {
			try {
				action();
			} catch (Exception e) {
				Console.Error.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// The host's scene builders, by scene name.
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pending;

		// Switches the scene at the end of the frame.
		public static void LoadScene(string sceneName) => pending = sceneName;
	}
}
