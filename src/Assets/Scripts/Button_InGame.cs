/*
 * Sends the in-game restart and back button clicks straight to the game manager's matching
 * handlers.
 */
using UnityEngine;

public class Button_InGame : MonoBehaviour {
	public MainGameManager gameMan;
	
	void Start () {

	}
	
	void Update () {

	}

	public void OnRestartButtonClicked() {
		gameMan.OnRestartBtnClick();
	}

	public void OnBackButtonClicked() {
		gameMan.OnBackBtnClick();
	}
}
