/*
 * Passes editor and settings button clicks on to the game manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Editor : MonoBehaviour {
	public MainGameManager gameMan;

	void Start () {
	
	}
	

	void Update () {
	
	}

	public void OnClick(int type) {
		// Codes below 10 add items; 10 and above go to the edit-move handler.
		if (type < 10) {
			gameMan.onAddBtnClick(type);
		} else {
			gameMan.onEditMoveBtnClick(type);
		}
	}

	public void OnSettingsBtnClick(int type) {
		gameMan.onSettingsBtnClick(type);
	}
}
