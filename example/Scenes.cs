// The two scenes that the scripts load by name, built as the Unity editor would have laid them out, with the same wiring.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>
	/// Builds the title scene: every title button calls a handler on one Button_GameStart, which
	/// holds both panels that those handlers open and close.
	/// </summary>
	public static void Title() {
		GameObject manager = Make("TitleManager");
		manager.AddComponent<TitleManager>();
		Button_GameStart start = manager.AddComponent<Button_GameStart>();
		// A null parent leaves the button at the root, so it stays active whichever panel is
		// hidden.
		Btn("Btn_Start", null, start.OnStartBtnClicked);
		Btn("Btn_Howto", null, start.OnHowtoBtnClicked);
		Btn("Btn_Edit", null, start.OnEditBtnClicked);
		start.panel = Make("Panel");
		start.panel.AddComponent<PanelBehavior>();
		for (int i = 1; i <= 10; i++) {
			// A copy per pass, since the lambdas would otherwise all share i and see 11 after the
			// loop; here Btn_Lv3 passes 3.
			int level = i;
			Label("Text", Btn("Btn_Lv" + i, start.panel.transform, () => start.onLevelBtnClick(level)));
		}
		Btn("Btn_Close", start.panel.transform, start.onPanelCloseBtnClick);
		start.panel_howto = Make("Panel_Howto");
		start.panel_howto.AddComponent<PanelBehavior>();
		Label("text_howto", start.panel_howto.transform);
		Btn("Btn_HowtoClose", start.panel_howto.transform, start.onHowtoPanelCloseBtnClick);
	}

	/// <summary>
	/// The camera is tagged MainCamera so Camera.main finds it; the game manager is handed
	/// references to the objects and prefabs built below.
	/// </summary>
	public static void MainScene() {
		GameObject camera = Make("Main Camera");
		camera.tag = "MainCamera";
		MainGameManager game = Make("MainGameManager").AddComponent<MainGameManager>();
		game.mainCamera = camera.AddComponent<Camera>();
		game.audio = game.gameObject.AddComponent<AudioSource>();
		game.audio.clip = new AudioClip { name = "bgm" };
		// The field has a MeshCollider: rays hit it as a plane, but Physics.Step leaves it out of
		// bouncing.
		game.fieldObject = Shape<MeshCollider>("Field", "Plane", new Color(0.2f, 0.5f, 0.2f));
		// Collider as the type argument adds no collider, so rays pass through the cue and nothing
		// bounces off it.
		game.cueObject = Shape<Collider>("Cue", "Untagged", new Color(1, 1, 1));
		game.txtMessage = Label("txtMessage", null).gameObject;
		game.txtBalls = Label("txtBalls", null).gameObject;
		game.txtMode = Label("txtMode", null).gameObject;
		game.canvas = Make("Canvas").AddComponent<Canvas>();
		Transform ui = game.canvas.transform;

		game.panel_settings = Make("panel_settings", ui);
		game.input = Make("InputField", game.panel_settings.transform).AddComponent<InputField>();
		game.slider_maxmove = Make("Slider", game.panel_settings.transform).AddComponent<Slider>();
		SliderChanged changed = game.slider_maxmove.gameObject.AddComponent<SliderChanged>();
		changed.text_label = Label("Label", game.panel_settings.transform).gameObject;
		// Replacing onValueChanged sends every slider change to the SliderChanged script, which is
		// given the label above.
		game.slider_maxmove.onValueChanged = changed.onChanged;
		Button_Editor editor = game.canvas.gameObject.AddComponent<Button_Editor>();
		editor.gameMan = game;
		Btn("Btn_Settings_Close", game.panel_settings.transform, () => editor.OnSettingsBtnClick(0));
		Btn("Btn_Settings_Apply", game.panel_settings.transform, () => editor.OnSettingsBtnClick(1));
		// Hidden only after wiring; while hidden, its scripts neither start nor update and
		// Program.Find cannot reach its controls.
		game.panel_settings.SetActive(false);
		game.panel_result = Make("panel_result", ui);
		game.txt_result = Label("txt_result", game.panel_result.transform);
		game.panel_result.SetActive(false);

		Button_InGame inGame = game.canvas.gameObject.AddComponent<Button_InGame>();
		inGame.gameMan = game;
		game.retryBtn = Btn("Btn_Restart", ui, inGame.OnRestartButtonClicked);
		Label("Text", game.retryBtn.transform);
		Btn("Btn_Back", ui, inGame.OnBackButtonClicked);
		// Btn is called before the Button_Camera exists, so onClick is wired afterwards to that
		// button's own script.
		foreach (string name in new[] { "Btn_Move_U", "Btn_Move_D", "Btn_Move_L", "Btn_Move_R", "Btn_Move_C", "Btn_ZoomIn", "Btn_ZoomOut" }) {
			Button b = Btn(name, ui, null);
			Button_Camera c = b.gameObject.AddComponent<Button_Camera>();
			c.gameMan = game;
			b.onClick = c.onClick;
		}
		// Each button is tagged with its group's name and passes its number to
		// Button_Editor.OnClick.
		EditBtn("EditBtn_Add", ui, editor, ("Btn_Edit_AddWall", 0), ("Btn_Edit_AddPlus", 1), ("Btn_Edit_AddMinus", 2), ("Btn_Edit_Save", 99));
		EditBtn("EditBtn_Move", ui, editor, ("Btn_Edit_EnlargeW", 10), ("Btn_Edit_EnlargeH", 11), ("Btn_Edit_Move_U", 12), ("Btn_Edit_Move_L", 13),
			("Btn_Edit_Move_D", 14), ("Btn_Edit_Move_R", 15), ("Btn_Edit_EnsmallW", 16), ("Btn_Edit_EnsmallH", 17), ("Btn_Edit_Remove", 20));

		// Prefab takes the explosion out of the scene, so it is never found or updated itself; the
		// plus and minus balls keep it as their explosion.
		GameObject explosion = Engine.Prefab(Shape<Collider>("Explosion", "Untagged", new Color(1, 0.8f, 0.3f)));
		ExplosionBehavior blast = explosion.AddComponent<ExplosionBehavior>();
		blast.snd = new AudioClip { name = "explosion" };
		game.playerObject = Ball("Player", new Color(1, 1, 1), null);
		game.plusObject = Ball("Plus", new Color(1, 0, 0), explosion);
		// Colour channels written as 0–255 values divided by 255.
		game.minusObject = Ball("Minus", new Color(6f / 255, 111f / 255, 1), explosion);
		game.wallObject = Engine.Prefab(Shape<BoxCollider>("Wall", "Wall", new Color(124f / 255, 73f / 255, 26f / 255)));
		// The edit prefabs get sphere colliders but no Rigidbody, so physics never moves them
		// while rays can still hit them.
		game.editPlayerObject = Engine.Prefab(Shape<SphereCollider>("EditPlayer", "Player", new Color(1, 1, 1)));
		game.editPlusObject = Engine.Prefab(Shape<SphereCollider>("EditPlus", "Plus", new Color(1, 0, 0)));
		game.editMinusObject = Engine.Prefab(Shape<SphereCollider>("EditMinus", "Minus", new Color(6f / 255, 111f / 255, 1)));
	}

	/// <summary>
	/// A prefab ball whose name and tag are both the given word; the Rigidbody lets Physics.Step
	/// move it.
	/// </summary>
	static GameObject Ball(string tag, Color color, GameObject explosion) {
		GameObject ball = Engine.Prefab(Shape<SphereCollider>(tag, tag, color));
		ball.AddComponent<Rigidbody>();
		SphereBehavior sphere = ball.AddComponent<SphereBehavior>();
		sphere.snd_bounce = new AudioClip { name = "bounce" };
		sphere.snd_hibounce = new AudioClip { name = "hit" };
		sphere.explode = explosion;
		return ball;
	}

	/// <summary>
	/// Each (name, type) pair becomes a button under parent that calls editor.OnClick(type), tagged
	/// with tag.
	/// </summary>
	static void EditBtn(string tag, Transform parent, Button_Editor editor, params (string name, int type)[] buttons) {
		foreach ((string name, int type) in buttons) {
			Btn(name, parent, () => editor.OnClick(type)).gameObject.tag = tag;
		}
	}

	// A coloured shape; Collider itself stands for none.
	static GameObject Shape<T>(string name, string tag, Color color) where T : Collider, new() {
		GameObject g = Make(name);
		g.tag = tag;
		g.AddComponent<MeshRenderer>().material.color = color;
		if (typeof(T) != typeof(Collider)) {
			g.AddComponent<T>();
		}
		return g;
	}

	static GameObject Make(string name, Transform parent = null) {
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent);
		return g;
	}

	static Button Btn(string name, Transform parent, Action onClick) {
		Button b = Make(name, parent).AddComponent<Button>();
		b.onClick = onClick;
		return b;
	}

	static Text Label(string name, Component parent) => Make(name, parent?.transform).AddComponent<Text>();
}
