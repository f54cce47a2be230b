// The start: does Unity's part. Builds the two scenes, opens Scene_Title, runs frames and reads typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program {
	public static void Main(string[] args) {
		// "Android" as the first argument changes the reported platform before any scene is built,
		// so scripts see it from their first Start.
		if (args.Length > 0 && args[0] == "Android") {
			Application.platform = RuntimePlatform.Android;
		}
		Open();
		string line;
		// Each command runs inside Engine.Call, so one that throws, such as "slide abc", prints
		// the error and the next line is read; reading stops at end of input or once
		// Application.Quit sets Engine.quit.
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			Engine.Call(() => Run(line));
		}
		// As Unity does when the player quits.
		PlayerPrefs.Save();
	}

	public static void Open() {
		SceneManager.scenes["Scene_Title"] = Scenes.Title;
		SceneManager.scenes["MainScene"] = Scenes.MainScene;
		Engine.Open("Scene_Title");
	}

	public static void Run(string line) {
		// At most two parts, so "type hello world" keeps "hello world" as one argument.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "click":
			// Only active objects are searched, so a button on a hidden panel answers "no active
			// button".
			Button button = Find(arg)?.GetComponent<Button>();
			if (button == null) {
				Console.WriteLine("no active button " + arg);
			} else {
				Engine.Frame(button.onClick);
			}
			break;
		case "type":
			Find<InputField>().text = arg;
			break;
		case "slide":
			float value = float.Parse(arg, CultureInfo.InvariantCulture);
			// The value is set inside a frame, so onValueChanged runs there; setting the value it
			// already has calls nothing.
			Engine.Frame(() => Find<Slider>().value = value);
			break;
		case "press":
		case "drag":
		case "release":
			float[] xy = arg.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			Input.mousePosition = new Vector3(xy[0], xy[1], 0);
			// Press and drag hold the mouse and release lets go; Input compares with the previous
			// frame, so "press 400 300" gives a button-down frame and a later "release" a
			// button-up frame.
			Input.mouseHeld = words[0] != "release";
			Engine.Frame();
			break;
		case "key":
			// Escape is the only key, so any argument presses it.
			Input.keyDown = KeyCode.Escape;
			Engine.Frame();
			break;
		case "frames":
			for (int i = int.Parse(arg); i > 0; i--) {
				Engine.Frame();
			}
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("commands: click NAME, type TEXT, slide N, press X Y, drag X Y, release X Y, key escape, frames N, show");
			break;
		}
	}

	public static GameObject Find(string name) =>
		Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.name == name);

	public static T Find<T>() where T : Component => (T)Object.FindObjectsOfType(typeof(T)).FirstOrDefault();

	static void Show() {
		if (Camera.main != null) {
			Console.WriteLine("camera " + Camera.main.transform.position);
		}
		foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject))) {
			string line = g.name + (g.tag == "Untagged" ? "" : " [" + g.tag + "]");
			MeshRenderer r = g.GetComponent<MeshRenderer>();
			if (r != null) {
				line += " at " + g.transform.position + " scale " + g.transform.localScale + " " + r.material.color;
			}
			string text = g.GetComponent<Text>()?.text ?? g.GetComponent<InputField>()?.text;
			if (text != null) {
				// Newlines are escaped so each object stays on one output line.
				line += " \"" + text.Replace("\n", "\\n") + "\"";
			}
			Console.WriteLine(line);
		}
	}
}
