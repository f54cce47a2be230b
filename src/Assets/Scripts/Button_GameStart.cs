/*
 * Drives the title screen. On start it labels the level buttons from saved PlayerPrefs progress,
 * fills the how-to text by system language, and may reopen the level panel at once. Button
 * handlers slide two PanelBehavior panels in and out. The level and edit handlers write mode keys
 * to PlayerPrefs and save them before loading MainScene. On Android the back key closes the level
 * panel or quits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Button_GameStart : MonoBehaviour {
	public GameObject panel;
	public GameObject panel_howto;

	void Start () {
		setButtonTexts ();
		// Every GameObject in the scene is scanned, and each one named text_howto gets the same
		// localized text.
		foreach(GameObject gobj in GameObject.FindObjectsOfType(typeof(GameObject))) {
			if (gobj.name.Equals ("text_howto")) {
				string strhowto = string.Empty;
				if (Application.systemLanguage.ToString ().Equals ("Japanese")) {
					strhowto = "全ての赤いボールと青いボールを破壊してください" + "\n\n";
					strhowto += "赤いボールと青いボールがぶつかると壊れます" + "\n\n";
					strhowto += "白いボールを引っ張って離すと飛んでいきますので" + "\n";
					strhowto += "これを他のボールにぶつけてうまいこと動かしてください" + "\n";
					strhowto += "Destroy them all!";
				} else {
					strhowto = "Destroy all red/blue balls!" + "\n\n";
					strhowto += "When a red ball hits a blue ball, balls will be destroyed." + "\n\n";
					strhowto += "Pull the white ball and release it: you can shoot the ball." + "\n";
					strhowto += "Move red/blue balls with the white ball and" + "\n";
					strhowto += "destroy them all!";
				}
				gobj.GetComponent<Text> ().text = strhowto;
			}
		}
		// When this flag is 1 the level-select panel opens straight away. It is reset and saved
		// first, so a later start shows the plain title screen.
		if (PlayerPrefs.GetInt ("EnterFromGame", 0) == 1) {
			PlayerPrefs.SetInt ("EnterFromGame", 0);
			PlayerPrefs.Save();
			OnStartBtnClicked ();
		}
	}

	/// <summary>
	/// Writes a three-line label into each object named Btn_Lv1 to Btn_Lv10 from its saved status
	/// and score. The arrays have LEVELMAX+1 slots so index i matches level i; slot 0 is never
	/// used.
	/// </summary>
	private void setButtonTexts() {
		int LEVELMAX = 10;
		int LV_NOTYET = 0;
		int LV_CLEARED = 1;
		int[] st = new int[LEVELMAX + 1];
		int[] sc = new int[LEVELMAX + 1];

		// level status
		for (int i = 1; i <= LEVELMAX; i++) {
			st [i] = PlayerPrefs.GetInt ("LV"+i+"ST",LV_NOTYET);
			sc [i] = PlayerPrefs.GetInt ("LV"+i+"SC",0);
		}

		string str;

		// Each scene object is checked against all ten button names, so the work grows as objects
		// times ten.
		foreach(GameObject gobj in GameObject.FindObjectsOfType(typeof(GameObject))) {
			for (int i = 1; i <= LEVELMAX; i++) {
				if (gobj.name.Equals ("Btn_Lv" + i)) {
					str = "";
					// A status other than 0 or 1 adds no leading line, so that label has one line
					// fewer.
					if (st [i] == LV_CLEARED) {
						str = "[Cleared!]\n";
					} else if (st [i] == LV_NOTYET) {
						str = "\n";
					}
					str += "Level " + i;
					// Example: status 1 with score 1 gives "[Cleared!]\nLevel 1\n HI: 1 Move", and
					// score 3 ends in "Moves". A cleared level with score 0 shows no HI line.
					if (st [i] == LV_CLEARED && sc [i] > 0) {
						str += "\n HI: " + sc [i] + " Move" + (sc [i] > 1 ? "s" : "");
					} else if (st [i] == LV_NOTYET) {
						str += "\n";
					}
					gobj.GetComponentInChildren<Text> ().text = str;
				}
			}
		}
	}

	void Update () {
		// KeyCode.Escape is the Android back key. Only the start panel's activeSelf is checked, so
		// an open how-to panel does not stop the quit.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape)) {
			if (panel.activeSelf) {
				onPanelCloseBtnClick ();
			} else {
				Application.Quit ();
			}
			return;
		}
	}

	public void OnHowtoBtnClicked() {
		PanelBehavior panel_script_howto = panel_howto.GetComponent<PanelBehavior> ();
		panel_script_howto.SlideIn ();
	}
	public void OnStartBtnClicked() {
		PanelBehavior panel_script = panel.GetComponent<PanelBehavior> ();
		panel_script.SlideIn ();
	}

	public void onLevelBtnClick(int level) {
		//通常モード
		startGameWithLevel(level);
	}

	public void onPanelCloseBtnClick() {
		PanelBehavior panel_script = panel.GetComponent<PanelBehavior> ();
		panel_script.SlideOut ();
	}
	public void onHowtoPanelCloseBtnClick() {
		PanelBehavior panel_script_howto = panel_howto.GetComponent<PanelBehavior> ();
		panel_script_howto.SlideOut();
	}

	public void OnEditBtnClicked() {
		//編集モード
		startEditor();
	}

	private void startEditor() {
		// The flag is saved before the scene load so it is already stored when MainScene starts.
		PlayerPrefs.SetInt ("MODE_EDITOR", 1);
		PlayerPrefs.Save ();
		SceneManager.LoadScene ("MainScene");
	}

	/// <summary>
	/// Clears the editor flag, stores the level number and its layout string, and marks the play
	/// mode, then saves everything before loading MainScene. A level outside the cases keeps the
	/// empty default string.
	/// </summary>
	private void startGameWithLevel(int level) {
		PlayerPrefs.SetInt ("MODE_EDITOR", 0);
		PlayerPrefs.SetInt ("SELECTEDLEVEL", level);

		// Each layout is a comma-separated list of integers, stored as-is without being parsed
		// here.
		string levelData = "";
		switch (level) {
		case 1:
			levelData = "1,1,20,20,4,0,1,1,-5,0,0,-7,11,4,0,7,11,4,11,0,1,11,-10,1,1,10,-1,0,5,0";
			break;
		case 2:
			levelData = "1,3,20,20,6,0,2,2,-6,-3,0,-10,11,1,0,7,11,4,11,0,1,11,-10,1,1,10,-3,1,6,2,-3,-7,6,2,7,-8,4,-2,7,1,4,-5";
			break;
		case 3:
			levelData = "1,3,20,20,4,0,3,3,6,-6,10,0,1,10,0,10,11,2,0,-10,11,2,-10,0,1,9,-4,5,-4,-6,6,1,-3,1,-3,-2,6,7";
			break;
		case 4:
			levelData = "1,3,20,20,4,0,1,1,0,-1,10,0,1,11,1,7,10,4,0,-10,9,1,-10,0,1,11,8,-8,-8,-8";
			break;
		case 5:
			levelData = "1,5,20,20,7,0,3,3,-5,-5,0,-9,9,1,0,9,9,1,-8,0,1,8,9,0,1,10,-2,-4,1,4,-2,6,1,4,6,-4,3,4,1,-6,-5,3,7,1,1,-3,-5,6,4,1";
			break;
		case 6:
			levelData = "1,3,20,20,5,0,2,2,-5,-2,-10,0,1,9,0,-10,11,2,0,10,11,2,10,0,1,10,0,0,2,3,4,-1,4,-4,7,1,-7,2";
			break;
		case 7:
			levelData = "1,3,20,20,4,0,6,6,-5,0,10,0,1,10,0,10,11,2,0,-10,11,2,-10,0,1,9,1,6,1,-6,4,-4,5,0,4,4,-8,0,-2,0,0,1,0,-1,2,0,2,2,2,-2";
			break;
		case 8:
			levelData = "1,5,20,20,8,0,2,2,0,0,0,-9,9,1,0,9,9,1,-8,0,1,8,9,0,1,10,-3,4,1,1,-3,-3,1,1,-5,2,2,1,5,-2,3,1,-5,7,1,-6,4,6,5,-4";
			break;
		case 9:
			levelData = "1,3,20,20,9,0,2,2,1,2,8,8,1,1,-8,-8,1,1,0,-2,4,1,-10,0,1,11,0,-10,9,1,1,10,10,1,10,0,1,11,-8,8,1,1,4,5,1,1,-2,-6,4,2,2,-6,-4,1,";
			break;
		case 10:
			levelData = "1,3,20,20,8,0,6,6,-8,0,8,-8,1,1,8,8,1,1,-8,-8,1,1,-10,0,1,11,0,-10,9,1,1,10,10,1,10,0,1,10,-8,8,1,1,1,2,0,4,0,-4,1,-2,-2,-1,-2,1,2,6,-5,4,-5,-4,2,-6,-8,6,-8,-6,";
			break;
		case 11:
			levelData = "";
			break;
		case 12:
			levelData = "";
			break;
		}
		PlayerPrefs.SetString ("LEVELDATA", levelData);
		PlayerPrefs.SetString ("PLAYMODE", "NORMAL");
		PlayerPrefs.Save ();
		SceneManager.LoadScene ("MainScene");
	}
}
