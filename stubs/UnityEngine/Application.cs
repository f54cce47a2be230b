// Stand-in for Unity's Application, Debug, PlayerPrefs and audio: not Unity, a plain replacement with no sound device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Android }
	public enum SystemLanguage { English, Japanese, Unknown }

	public static class Application {
		public static RuntimePlatform platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
			: OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		// The language of the machine's UI culture.
		public static SystemLanguage systemLanguage {
			get {
				CultureInfo c = CultureInfo.CurrentUICulture;
				return Enum.TryParse((c.IsNeutralCulture ? c : c.Parent).EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
			}
		}

		public static void Quit() => Engine.quit = true;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	// Int and String values; Save writes them to the file at path, where the next start reads them.
	public static class PlayerPrefs {
		public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "PlayerPrefs.txt");
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values => values ??= File.Exists(path)
			? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		public static int GetInt(string key, int defaultValue) =>
			Values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;

		public static string GetString(string key, string defaultValue) =>
			Values.TryGetValue(key, out string v) && v[0] == 's' ? v.Substring(1) : defaultValue;

		public static void SetInt(string key, int value) => Values[key] = "i" + value;
		public static void SetString(string key, string value) => Values[key] = "s" + value;
		public static void DeleteAll() => values = new Dictionary<string, string>();

		public static void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, Values.Select(kv => kv.Key + "\t" + kv.Value));
		}
	}

	public class AudioClip : Object {}

	// Prints the clip it would play.
	public class AudioSource : Component {
		public AudioClip clip;
		public void Play() => PlayOneShot(clip);
		public void PlayOneShot(AudioClip c) => Debug.Log("(sound: " + c.name + ")");
	}

	// Keeps its material's colour as a value; nothing is drawn.
	public class MeshRenderer : Component {
		public Material material = new Material();

		internal override Component CloneTo(GameObject owner) {
			MeshRenderer r = (MeshRenderer)base.CloneTo(owner);
			r.material = new Material { color = material.color };
			return r;
		}
	}

	public class Material {
		public Color color = new Color(1, 1, 1);
	}

	public class Canvas : Component {}
}
