/*
 * Forwards a camera button click to the matching move or zoom handler on the game manager,
 * choosing the handler by this GameObject's name.
 */
using UnityEngine;

public class Button_Camera : MonoBehaviour  {
	public MainGameManager gameMan;

	void Start () {
		
	}
	

	void Update () {
		
	}

	public void onClick() {
		// Names must match exactly; any other name makes the click do nothing.
		if (gameObject.name.Equals("Btn_Move_D")) {
			gameMan.OnMoveDownBtnClick();
		}else if (gameObject.name.Equals("Btn_Move_U")) {
			gameMan.OnMoveUpBtnClick();
		}else if (gameObject.name.Equals("Btn_Move_L")) {
			gameMan.OnMoveLeftBtnClick();
		}else if (gameObject.name.Equals("Btn_Move_R")) {
			gameMan.OnMoveRightBtnClick();
		}else if (gameObject.name.Equals("Btn_Move_C")) {
			gameMan.OnMoveCenterBtnClick();
		}else if (gameObject.name.Equals("Btn_ZoomOut")) {
			gameMan.OnZoomOutBtnClick();
		}else if (gameObject.name.Equals("Btn_ZoomIn")) {
			gameMan.OnZoomInBtnClick();
		}
	}
}
